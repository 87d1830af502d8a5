using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 7: the Kitchen, built as its scene holds it and loaded as the castle loads it.</summary>
public class KitchenTests : World
{
    KIT_Prince prince;
    Collider2D range, ground;
    MS_KIT kit;
    Camera cam;

    static GameObject Thing(string name, float x, float y = 0, GameObject parent = null, string tag = null)
    {
        GameObject go = Obj(name, parent, tag);
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>();
        return go;
    }

    static ActionButton Button(GameObject prop, ActionType type)
    {
        GameObject go = Obj("ActionButton", prop, "UI");
        go.AddComponent<UISprite>();
        go.AddComponent<TweenScale>().enabled = false;
        go.AddComponent<BoxCollider2D>();
        ActionButton b = go.AddComponent<ActionButton>();
        b.m_ActionType = type;
        return b;
    }

    T Prop<T>(string name, float x, float y = 0) where T : Component
    {
        GameObject go = Thing(name, x, y);
        go.AddComponent<Animator>();
        return go.AddComponent<T>();
    }

    public KitchenTests()
    {
        Random.InitState(7);
        RegisterApp();
        Clips("touch_blinking", "human_ouch", "human_gasp", "touch_pork", "grass_down", "box_open", "box_close",
              "wood_hit", "small_box_open");
        foreach (string p in new[] { "Apple", "Onion", "Radish", "Pig", "BigBox", "BigBoxClose", "SmallBoxOpen", "PotFall" })
            UnityHost.Prefab(p, () => new GameObject(p));
        UnityHost.LevelBuilder = level =>
        {
            cam = Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            cam.gameObject.AddComponent<CameraFollow>();
            Obj("UI Camera", null, "UICamera").AddComponent<Camera>().transform.position = new Vector3(0, 500, 0);
            kit = Obj("MS_KIT").AddComponent<MS_KIT>();
            kit.gameObject.AddComponent<CheckUnlock>()._LevelType = CheckUnlock.LevelType.Kitchen;
            kit.m_Page1 = Obj("Page1").transform;
            kit.m_Page2 = Obj("Page2").transform;
            kit.m_Page2.position = new Vector3(73.63f, 0, 0);
            GameObject p = Thing("Prince", 0, 0, null, "Prince");
            p.AddComponent<Animator>();
            prince = p.AddComponent<KIT_Prince>();
            prince.m_WalkSpeed = 4;
            cam.GetComponent<CameraFollow>().m_Target = p.transform;
            kit.m_Prince = p;
            range = Thing("Action Range", 0, 0, p, "Action Range").collider2D;
            ground = Thing("Ground", 0, -3, null, "Ground").collider2D;
            Build();
        };
        Application.LoadLevel("Kitchen");
        Run(0.1f);
    }

    Soup soup; Fat fat; Fruit fruit; Barbecue bbq; Shake pork; Mouse mouse; BigBox box; Besom besom; ClickAnim small; ClickAnimStay pot;

    void Build()
    {
        soup = Prop<Soup>("Soup", 3);
        soup.m_ActionButton = Button(soup.gameObject, ActionType.Soup);
        soup.m_Soup1 = Obj("Soup1", soup.gameObject); soup.m_Soup2 = Obj("Soup2", soup.gameObject);
        soup.m_Soup3 = Obj("Soup3", soup.gameObject); soup.m_Spoon = Obj("Spoon", soup.gameObject);
        foreach (GameObject g in new[] { soup.m_Soup1, soup.m_Soup2, soup.m_Soup3, soup.m_Spoon }) g.SetActive(false);
        fat = Prop<Fat>("Fat", 4);
        fat.m_ActionButton = Button(fat.gameObject, ActionType.Fat);
        fat.m_Button = fat.m_ActionButton.gameObject;
        fat.m_Cat = Thing("Cat", 5, 0, fat.gameObject);
        fat.m_Cat.AddComponent<Animator>(); fat.m_Cat.AddComponent<Cat>();
        fat.m_Wine = Obj("Wine", fat.gameObject); fat.m_Wine.SetActive(false);
        fruit = Prop<Fruit>("Fruit", 2);
        fruit.m_ActionButton = Button(fruit.gameObject, ActionType.Fruit);
        fruit.m_Apple = Thing("Apple", 2, 0, fruit.gameObject); fruit.m_Onion = Thing("Onion", 2, 0, fruit.gameObject);
        fruit.m_Radish = Thing("Radish", 2, 0, fruit.gameObject); fruit.m_Knife = Obj("Knife", fruit.gameObject);
        bbq = Prop<Barbecue>("Barbecue", -2);
        bbq.m_ActionButton = Button(bbq.gameObject, ActionType.Barbecue);
        bbq.m_Pig = Obj("Pig", bbq.gameObject);
        pork = Prop<Shake>("Pork", 0, 4);
        pork.gameObject.tag = "Prop";
        pork.gameObject.layer = LayerMask.NameToLayer("Shake");
        pork.gameObject.AddComponent<Rigidbody2D>();
        mouse = Prop<Mouse>("Mouse", 8, 0);
        mouse.gameObject.tag = "Mouse";
        mouse.m_OutPos = Obj("Out").transform; mouse.m_OutPos.position = new Vector3(8, 0, 0);
        mouse.m_InPos = Obj("In").transform; mouse.m_InPos.position = new Vector3(-8, 0, 0);
        mouse.m_Out = mouse.m_OutPos.gameObject.AddComponent<Animator>();
        mouse.m_In = mouse.m_InPos.gameObject.AddComponent<Animator>();
        box = Prop<BigBox>("BigBox", 5);
        box.m_Origin = Obj("Closed", box.gameObject);
        besom = Prop<Besom>("Besom", 6);
        small = Prop<ClickAnim>("SmallBox", 7);
        small.m_Origin = Obj("Origin", small.gameObject); small.m_AnimName = "SmallBoxOpen"; small.m_AnimTime = 1.5f;
        pot = Prop<ClickAnimStay>("Pot", 7.5f);
        pot.m_Origin = Obj("Origin", pot.gameObject); pot.m_AnimName = "PotFall";
    }

    void Press(ActionButton b)
    {
        UnityHost.Send(b.gameObject, "OnTriggerStay2D", range);
        Assert.Equal(ActionButton.State.Appear, b.m_State);
        UnityHost.Send(b.gameObject, "OnPress", true);
        Assert.True(UnityHost.RunUntil(() => prince.m_State == Prince.State.Action, 5));
    }

    int Sounds(string name) { return UnityHost.Notes.Count(n => n == "sound " + name); }


    /// <summary>What the physics sends both sides when two enabled colliders that don't ignore each other meet.</summary>
    static void Meet(Collider2D a, Collider2D b, bool trigger = false)
    {
        if (!a.enabled || !b.enabled || Physics2D.GetIgnoreCollision(a, b) || Physics2D.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) return;
        UnityHost.Send(a.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? (object)b : new Collision2D(b));
        UnityHost.Send(b.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? (object)a : new Collision2D(a));
    }

    float landed = -1;
    /// <summary>Steps frames with the ground (top at y -2.5) holding up the food; `landed` keeps the speed it hit it at.</summary>
    void OnTheGround(float seconds)
    {
        for (double end = Time.time + seconds - 1e-4; Time.time < end;)
        {
            UnityHost.Frame();
            Rigidbody2D body = pork.rigidbody2D;
            if (body.transform.position.y >= -2.5f || body.velocity == Vector2.zero) continue;
            if (landed < 0) { landed = body.velocity.magnitude; Meet(pork.collider2D, ground); }
            body.transform.position = new Vector3(0, -2.5f, 0);
            body.velocity = Vector2.zero;
        }
    }

    static int Clones(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)"); }

    [Fact]
    public void SoupButtonWalksThePrinceThereAndTheSoupPlaysToItsEnd()
    {
        Press(soup.m_ActionButton);
        Assert.Equal(3, prince.transform.position.x, 3);
        Assert.Equal(1, Sounds("touch_blinking"));
        Animator a = prince.GetComponent<Animator>();
        Assert.Equal("Up", a.currentState);
        Assert.Equal((int)prince.m_SoupType, a.GetInteger("SoupType"));
        Assert.Equal((int)prince.m_SoupResult, a.GetInteger("SoupResult"));
        GameObject bowl = new[] { soup.m_Soup1, soup.m_Soup2, soup.m_Soup3 }[(int)prince.m_SoupType];
        // The clip's events: drink (the prince goes in front of the bowl), show the bowl and spoon, and back.
        foreach (string e in new[] { "DrinkSoup", "SetSoup", "SetSpoon" }) UnityHost.Send(prince.gameObject, e);
        Assert.Equal(18, prince.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.True(bowl.activeSelf && soup.m_Spoon.activeSelf);
        Assert.Equal(1, new[] { soup.m_Soup1, soup.m_Soup2, soup.m_Soup3 }.Count(g => g.activeSelf));
        foreach (string e in new[] { "DrinkSoup", "SetSoup", "SetSpoon", "ActionEnd" }) UnityHost.Send(prince.gameObject, e);
        Assert.Equal(60, prince.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.False(bowl.activeSelf || soup.m_Spoon.activeSelf);
        Assert.Equal(Prince.State.Control, prince.m_State);
        Run(1);
        Press(soup.m_ActionButton);
    }

    [Fact]
    public void FruitAndBarbecueHideThePrinceWhileTheirPrefabPlays()
    {
        Press(fruit.m_ActionButton);
        float start = Time.time;
        Run(0.1f);
        string kind = fruit.m_FruitType.ToString();
        Assert.Equal(1, Clones(kind));
        Assert.False(prince.GetComponent<SpriteRenderer>().enabled || prince.collider2D.enabled || fruit.m_Knife.activeSelf);
        Assert.True(UnityHost.RunUntil(() => prince.m_State == Prince.State.Control, 5));
        Assert.Equal(kind == "Radish" ? 2.8f : 3.6f, Time.time - start, 1);
        Assert.True(prince.GetComponent<SpriteRenderer>().enabled && prince.collider2D.enabled && fruit.m_Knife.activeSelf);
        Assert.Equal(0, Clones(kind));

        Press(bbq.m_ActionButton);
        Run(0.1f);
        Assert.False(bbq.m_Pig.activeSelf || prince.collider2D.enabled);
        Assert.Equal(1, Clones("Pig"));
        Run(2);
        Assert.True(bbq.m_Pig.activeSelf && prince.collider2D.enabled);
        Assert.Equal(0, Clones("Pig"));
        Assert.Equal(Prince.State.Control, prince.m_State);
        Assert.Equal(ActionButton.State.Disappear, bbq.m_ActionButton.m_State);
    }

    [Fact]
    public void FatShowsTheWineAndTheCatReactsAsThePrinceWalksAwayWhileThePagesLoop()
    {
        Press(fat.m_ActionButton);
        Assert.Equal("Fat", prince.GetComponent<Animator>().currentState);
        Run(0.4f);
        Assert.False(fat.m_Button.activeSelf || fat.m_Wine.activeSelf);
        Run(0.2f);
        Assert.True(fat.m_Wine.activeSelf);
        Run(1);
        Assert.True(fat.m_Button.activeSelf);
        UnityHost.Send(prince.gameObject, "ActionEnd");
        Animator cat = fat.m_Cat.GetComponent<Animator>();
        Assert.Equal(0, cat.GetInteger("AnimState"));
        // A finger held at the screen's left edge walks him left; the camera follows him.
        FingerGestures.FingerDown(new Vector2(0, 384));
        Assert.True(UnityHost.RunUntil(() => cat.GetInteger("AnimState") == 2, 2));
        Assert.InRange(fat.transform.position.x - prince.transform.position.x, 2, 2.2f);
        Assert.True(UnityHost.RunUntil(() => cat.GetInteger("AnimState") == 0, 6));
        Assert.InRange(fat.transform.position.x - prince.transform.position.x, 20, 20.2f);
        Assert.False(fat.m_Wine.activeSelf);
        Assert.Equal(ActionButton.State.Disappear, fat.m_ActionButton.m_State);
        Assert.Equal(-73.63f, kit.m_Page2.position.x, 2);
        Assert.Equal(0, kit.m_Page1.position.x, 2);
        Assert.True(UnityHost.RunUntil(() => kit.m_Page1.position.x < 0, 15));
        Assert.Equal(-147.26f, kit.m_Page1.position.x, 2);
        Assert.InRange(prince.transform.position.x, -73.8f, -73.6f);
        Assert.True(Physics2D.GetIgnoreLayerCollision(8, 8));
    }

    [Fact]
    public void SecondPressDropsTheHangingFoodOnlyWhileThePrinceIsInControl()
    {
        Tap(pork.gameObject);
        Animator a = pork.GetComponent<Animator>();
        Assert.True(a.enabled);
        Assert.Equal("Shake", a.currentState);
        Assert.Equal(1, Sounds("touch_pork"));
        Run(2);
        Assert.False(a.enabled);
        Press(bbq.m_ActionButton);
        Tap(pork.gameObject);
        Assert.Equal(2, Sounds("touch_pork"));
        Tap(pork.gameObject);
        Assert.Equal(2, Sounds("touch_pork"));
        Run(2.1f);
        Assert.Equal("Prop", pork.tag);
        Assert.True(pork.rigidbody2D.isKinematic);
        Assert.Equal(Prince.State.Control, prince.m_State);
        Tap(pork.gameObject);
        Tap(pork.gameObject);
        Assert.Equal(4, Sounds("touch_pork"));
        Assert.Equal("Shake", pork.tag);
        Assert.False(pork.rigidbody2D.isKinematic || a.enabled);
        Run(0.5f);
        Assert.True(pork.transform.position.y < 3);
    }

    [Fact]
    public void FallingFoodHurtsThePrinceOnceLandsWithItsSoundFadesAndHangsAgainOutOfSight()
    {
        Tap(pork.gameObject);
        Tap(pork.gameObject);
        Collider2D food = pork.collider2D, body = prince.collider2D;
        Assert.True(UnityHost.RunUntil(() => pork.transform.position.y < 1));
        Meet(body, food);
        Assert.Equal(Prince.State.Action, prince.m_State);
        Assert.Equal("Ache", prince.GetComponent<Animator>().currentState);
        Meet(body, food);
        Assert.Equal(1, Sounds("human_ouch"));
        Run(0.3f);
        Assert.True(Physics2D.GetIgnoreCollision(food, body));
        Run(0.7f);
        Assert.Equal(Prince.State.Control, prince.m_State);
        OnTheGround(1.5f);
        Assert.Equal(1, Sounds("grass_down"));
        Assert.Equal(Mathf.Clamp01(landed / 5), App.Mgr.MgrAudio.GetComponents<AudioSource>().Last().volume, 3);
        OnTheGround(2.6f);
        Assert.False(food.enabled);
        Assert.True(pork.rigidbody2D.isKinematic);
        Assert.Equal(0, pork.GetComponent<SpriteRenderer>().color.a, 3);
        UnityHost.Send(pork.gameObject, "OnBecameInvisible");
        Run(0.4f);
        Assert.Equal(new Vector3(0, 4, 0), pork.transform.position);
        Assert.Equal("Prop", pork.tag);
        Assert.True(food.enabled);
        Assert.False(Physics2D.GetIgnoreCollision(food, body));
        Assert.Equal(1, pork.GetComponent<SpriteRenderer>().color.a, 3);
        Tap(pork.gameObject);
        Assert.Equal("Shake", pork.GetComponent<Animator>().currentState);
    }
}
