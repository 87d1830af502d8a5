/*
 * Builds the Kitchen scene in code from the constructor, so each test starts with the level
 * loaded, 0.1 s run and the random numbers seeded with 7. The level builder stores the prince, his
 * animator, his action range, the ground and each prop in fields, and helpers then act as the
 * player and the physics: Press shows and presses an action button, Meet sends contact messages to
 * both sides, and OnTheGround holds the falling food on a fake floor. Sounds and Clones count
 * sound notes and live prefab clones, which many checks read.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The Kitchen, built as its scene holds it and loaded as the castle loads it.</summary>
public class KitchenTests : World
{
    /// <summary>
    /// Set by the level builder during the constructor's LoadLevel; xUnit creates a new instance
    /// for each test, so no test sees another's objects.
    /// </summary>
    KIT_Prince prince; Animator anim; Collider2D range, ground;
    Soup soup; Barbecue bbq; Shake pork; Mouse mouse; BigBox box; ClickAnim small;

    /// <summary>
    /// Makes an object at (x, 0, 0) and adds each listed component type in order; with no types it
    /// is a bare object.
    /// </summary>
    static GameObject G(string name, float x, GameObject parent = null, string tag = null, params Type[] parts)
    {
        GameObject go = Obj(name, parent, tag);
        go.transform.position = new Vector3(x, 0, 0);
        foreach (Type t in parts) go.AddComponent(t);
        return go;
    }
    /// <summary>
    /// The parts each clickable prop gets: a renderer, a collider and an Animator.
    /// </summary>
    static readonly Type[] Sprite = { typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Animator) };
    /// <summary>
    /// A prop tagged Prop at x with the sprite parts, carrying T as well.
    /// </summary>
    static T Prop<T>(string name, float x) where T : Component { return G(name, x, null, "Prop", Sprite).AddComponent<T>(); }
    static ActionButton Button(Component prop, ActionType type)
    {
        // The button is a UI-tagged child of its prop with a UISprite and a TweenScale, so it
        // moves with the prop.
        ActionButton b = G("ActionButton", 0, prop.gameObject, "UI", typeof(UISprite), typeof(TweenScale)).AddComponent<ActionButton>();
        b.m_ActionType = type;
        return b;
    }
    /// <summary>
    /// A child of parent's object, active or not as on says; the soup bowls and spoon start
    /// inactive.
    /// </summary>
    static GameObject Child(string name, Component parent, bool on = true) { GameObject go = Obj(name, parent.gameObject); go.SetActive(on); return go; }

    public KitchenTests()
    {
        // A fixed seed makes every random draw repeat from run to run; the mouse's timing checks
        // depend on it.
        UnityEngine.Random.InitState(7);
        RegisterApp();
        Clips("touch_blinking", "human_ouch", "human_gasp", "touch_pork", "grass_down", "box_open", "box_close", "small_box_open");
        // Each prefab the props spawn is a plain object named after it; Instantiate gives copies
        // the "(Clone)" suffix that Clones counts.
        foreach (string p in new[] { "Pig", "BigBox", "BigBoxClose", "SmallBoxOpen" })
            UnityHost.Prefab(p, () => new GameObject(p));
        // The builder ignores the level name and builds the same kitchen for any level loaded.
        UnityHost.LevelBuilder = level =>
        {
            GameObject p = G("Prince", 0, null, "Prince", Sprite);
            prince = p.AddComponent<KIT_Prince>();
            anim = p.GetComponent<Animator>();
            range = G("Action Range", 0, p, "Action Range", typeof(BoxCollider2D)).collider2D;
            G("UI Camera", 500, null, "UICamera", typeof(Camera));
            ground = G("Ground", 0, null, "Ground", typeof(BoxCollider2D)).collider2D;
            MS_KIT kit = G("MS_KIT", 0, null, null, typeof(CheckUnlock)).AddComponent<MS_KIT>();
            kit.GetComponent<CheckUnlock>()._LevelType = CheckUnlock.LevelType.Kitchen;
            // Page1 sits at 0 and Page2 73.63 to its right.
            kit.m_Prince = p; kit.m_Page1 = Obj("Page1").transform; kit.m_Page2 = G("Page2", 73.63f).transform;
            soup = Prop<Soup>("Soup", 3);
            soup.m_ActionButton = Button(soup, ActionType.Soup);
            soup.m_Soup1 = Child("Soup1", soup, false); soup.m_Soup2 = Child("Soup2", soup, false);
            soup.m_Soup3 = Child("Soup3", soup, false); soup.m_Spoon = Child("Spoon", soup, false);
            bbq = Prop<Barbecue>("Barbecue", -2);
            bbq.m_ActionButton = Button(bbq, ActionType.Barbecue); bbq.m_Pig = Child("Pig", bbq);
            pork = Prop<Shake>("Pork", 0);
            // The pork hangs at y 4, the point it must return to after it resets.
            pork.transform.position = new Vector3(0, 4, 0);
            // The Shake layer, which the falling test checks ignores itself.
            pork.gameObject.layer = LayerMask.NameToLayer("Shake");
            pork.gameObject.AddComponent<Rigidbody2D>();
            mouse = G("Mouse", 8, null, "Mouse", Sprite).AddComponent<Mouse>();
            // The mouse's Out end is at x 8 and its In end at -8; the mouse test expects it to
            // appear at Out and stop near -8.
            mouse.m_Out = G("Out", 8, null, null, typeof(Animator)).GetComponent<Animator>();
            mouse.m_In = G("In", -8, null, null, typeof(Animator)).GetComponent<Animator>();
            mouse.m_OutPos = mouse.m_Out.transform; mouse.m_InPos = mouse.m_In.transform;
            (box = Prop<BigBox>("BigBox", 5)).m_Origin = Child("Closed", box);
            small = Prop<ClickAnim>("SmallBox", 7);
            small.m_Origin = Child("Origin", small); small.m_AnimName = "SmallBoxOpen"; small.m_AnimTime = 1.5f;
        };
        // LoadLevel runs the builder above; the 0.1 s after it lets the scene's start-up finish
        // before any test acts.
        Application.LoadLevel("Kitchen");
        Run(0.1f);
    }

    /// <summary>The prince stands in the button's range, it shows, a finger presses it; runs until his action begins.</summary>
    void Press(ActionButton b)
    {
        UnityHost.Send(b.gameObject, "OnTriggerStay2D", range);
        Assert.Equal(ActionButton.State.Appear, b.m_State);
        UnityHost.Send(b.gameObject, "OnPress", true);
        // Fails if his action has not begun within 5 s, which must cover his walk to the prop.
        Assert.True(UnityHost.RunUntil(() => prince.m_State == Prince.State.Action, 5));
    }

    /// <summary>
    /// Counts exact matches, so each repeat of one sound counts.
    /// </summary>
    static int Sounds(string name) { return UnityHost.Notes.Count(n => n == "sound " + name); }
    /// <summary>
    /// FindObjectsOfType skips inactive objects, so a hidden clone is not counted.
    /// </summary>
    static int Clones(string name) { return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)"); }

    /// <summary>What the physics sends both sides when two enabled colliders that don't ignore each other meet.</summary>
    static void Meet(Collider2D a, Collider2D b, bool trigger = false)
    {
        // Returns before sending anything if either side is off or the pair ignores each other;
        // the fallen pork and the idle mouse rely on this.
        if (!a.enabled || !b.enabled || Physics2D.GetIgnoreCollision(a, b)) return;
        // Each side is handed the other: the collider itself for a trigger, a Collision2D wrapping
        // it otherwise.
        UnityHost.Send(a.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? (object)b : new Collision2D(b));
        UnityHost.Send(b.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? (object)a : new Collision2D(a));
    }

    /// <summary>
    /// -1 means not yet landed; OnTheGround records the speed once and leaves it alone while it is
    /// non-negative.
    /// </summary>
    float landed = -1;
    /// <summary>Steps frames with the ground (top at y -2.5) holding up the food; `landed` keeps the speed it hit it at.</summary>
    void OnTheGround(float seconds)
    {
        // Shaving 1e-4 off the end means a Time.time that rounds to just under the end does not
        // step one extra frame.
        for (double end = Time.time + seconds - 1e-4; Time.time < end;)
        {
            UnityHost.Frame();
            Rigidbody2D body = pork.rigidbody2D;
            // Above the ground's top at -2.5 the body falls freely; only below it is it caught.
            if (body.transform.position.y >= -2.5f) continue;
            // The first catch records the landing speed and sends the contact to both sides; later
            // frames only hold it in place.
            if (landed < 0) { landed = body.velocity.magnitude; Meet(pork.collider2D, ground); }
            // Pinned to the ground's top with no velocity, as a resting body would be.
            body.transform.position = new Vector3(0, -2.5f, 0);
            body.velocity = Vector2.zero;
        }
    }

    [Fact]
    public void SoupButtonWalksThePrinceThereAndTheSoupPlaysToItsEnd()
    {
        Press(soup.m_ActionButton);
        // He has walked to the soup at x 3 before his action starts.
        Assert.Equal(3, prince.transform.position.x, 3);
        Assert.Equal("Up", anim.currentState);
        // The animator's integer parameters carry the prince's chosen soup type and result.
        Assert.Equal(new[] { (int)prince.m_SoupType, (int)prince.m_SoupResult }, new[] { anim.GetInteger("SoupType"), anim.GetInteger("SoupResult") });
        GameObject[] shown = { soup.m_Soup1, soup.m_Soup2, soup.m_Soup3, soup.m_Spoon };
        // The clip's events: in front of the bowl, the chosen bowl and the spoon shown; then all back and the clip ends.
        foreach (string e in new[] { "DrinkSoup", "SetSoup", "SetSpoon" }) UnityHost.Send(prince.gameObject, e);
        // While he drinks he is drawn at order 18; afterwards he is back at 60.
        Assert.Equal(18, prince.GetComponent<SpriteRenderer>().sortingOrder);
        // Only the bowl at the soup type's index and the spoon at index 3 show; a type of 1, for
        // example, shows Soup2 and the spoon.
        Assert.Equal(new[] { (int)prince.m_SoupType, 3 }, Enumerable.Range(0, 4).Where(i => shown[i].activeSelf));
        // The same three events again hide what they showed, and ActionEnd hands control back.
        foreach (string e in new[] { "DrinkSoup", "SetSoup", "SetSpoon", "ActionEnd" }) UnityHost.Send(prince.gameObject, e);
        Assert.Equal(60, prince.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.DoesNotContain(shown, g => g.activeSelf);
        Assert.Equal(Prince.State.Control, prince.m_State);
        // A second later the soup button can be pressed again.
        Run(1);
        Press(soup.m_ActionButton);
    }

    [Fact]
    public void SecondPressDropsTheHangingFoodOnlyWhileThePrinceIsInControl()
    {
        Animator a = pork.GetComponent<Animator>();
        // One tap only shakes the hanging food; its animator is off again within 2 s.
        Tap(pork.gameObject);
        Assert.True(a.enabled && a.currentState == "Shake");
        Run(2);
        Assert.False(a.enabled);
        // The barbecue holds him: its pig prefab plays 2 s with the prince hidden.
        Press(bbq.m_ActionButton);
        // Two taps while the barbecue holds the prince sound twice but must not drop the food.
        Tap(pork.gameObject);
        Tap(pork.gameObject);
        Run(0.1f);
        // 0.1 s in, one pig clone plays while the barbecue's own pig and the prince's collider are
        // off.
        Assert.True(Clones("Pig") == 1 && !bbq.m_Pig.activeSelf && !prince.collider2D.enabled);
        Run(2);
        Assert.True(bbq.m_Pig.activeSelf && prince.collider2D.enabled && prince.m_State == Prince.State.Control);
        Assert.True(Clones("Pig") == 0 && Sounds("touch_pork") == 2 && pork.tag == "Prop" && pork.rigidbody2D.isKinematic);
        // Back in control, the second tap drops it: tagged Shake, physics on, shake animator off.
        Tap(pork.gameObject);
        Tap(pork.gameObject);
        Assert.True(Sounds("touch_pork") == 4 && pork.tag == "Shake" && !pork.rigidbody2D.isKinematic && !a.enabled);
        Run(0.5f);
        Assert.True(pork.transform.position.y < 3);
    }

    [Fact]
    public void FallingFoodHurtsThePrinceOnceLandsWithItsSoundFadesAndHangsAgainOutOfSight()
    {
        // Two taps in control drop the pork.
        Tap(pork.gameObject);
        Tap(pork.gameObject);
        Collider2D food = pork.collider2D, body = prince.collider2D;
        Assert.True(Physics2D.GetIgnoreLayerCollision(pork.gameObject.layer, pork.gameObject.layer));
        Assert.True(UnityHost.RunUntil(() => pork.transform.position.y < 1));
        // The food hits him on its way down, before it reaches the ground.
        Meet(body, food);
        Assert.True(prince.m_State == Prince.State.Action && anim.currentState == "Ache");
        Meet(body, food); // a second hit while he aches does nothing
        Assert.Equal(1, Sounds("human_ouch"));
        Run(0.3f);
        // 0.3 s after the hit, food and prince ignore each other so it falls through him.
        Assert.True(Physics2D.GetIgnoreCollision(food, body));
        Run(0.7f);
        // The ache is over within a second of the hit.
        Assert.Equal(Prince.State.Control, prince.m_State);
        OnTheGround(1.5f);
        Assert.Equal(1, Sounds("grass_down"));
        // The landing sound plays once at the landing speed over 5, capped at 1; a landing at 3.5
        // gives 0.7, read from the audio manager's last AudioSource.
        Assert.Equal(Mathf.Clamp01(landed / 5), App.Mgr.MgrAudio.GetComponents<AudioSource>().Last().volume, 3);
        OnTheGround(2.6f);
        // Left lying, the food fades to fully transparent and its collider goes off.
        Assert.True(!food.enabled && pork.GetComponent<SpriteRenderer>().color.a == 0);
        // Leaving view resets it: back at (0, 4, 0), tagged Prop, kinematic, opaque, collider on
        // and able to hit the prince again.
        UnityHost.Send(pork.gameObject, "OnBecameInvisible");
        Run(0.4f);
        Assert.Equal(new Vector3(0, 4, 0), pork.transform.position);
        Assert.True(pork.tag == "Prop" && food.enabled && pork.rigidbody2D.isKinematic && !Physics2D.GetIgnoreCollision(food, body));
        Assert.Equal(1, pork.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void MouseRunsOutAndBackAtRandomAndHurtsOnlyWhileRunning()
    {
        Collider2D m = mouse.collider2D;
        // At rest the mouse's collider is off and it ignores the prince's range.
        Assert.True(!m.enabled && Physics2D.GetIgnoreCollision(m, range));
        // With seed 7 it must not come out in the first 39.9 s but must within 60.1 s.
        Assert.False(UnityHost.RunUntil(() => mouse.m_Out.currentState == "Out", 39.9f));
        Assert.True(UnityHost.RunUntil(() => mouse.m_Out.currentState == "Out", 20.2f));
        Assert.True(mouse.transform.position == mouse.m_OutPos.position && !m.enabled);
        Run(0.3f);
        // 0.3 s after appearing it is running with its collider on.
        Assert.True(m.enabled && mouse.m_AnimState == Mouse.AnimState.Run);
        Assert.True(UnityHost.RunUntil(() => mouse.transform.position.x < 0.5f, 2));
        // A trigger contact while it runs makes the prince ache and gasp once.
        Meet(prince.collider2D, m, true);
        Assert.True(anim.currentState == "Ache" && Sounds("human_gasp") == 1);
        Assert.True(UnityHost.RunUntil(() => mouse.m_AnimState == Mouse.AnimState.Stop, 2));
        // It stops at the In end, between -8.2 and -8, with its collider off again.
        Assert.InRange(mouse.transform.position.x, -8.2f, -8);
        Assert.True(mouse.m_In.currentState == "In" && !m.enabled && prince.m_State == Prince.State.Control);
    }

    [Fact]
    public void BigBoxOpensAndClosesWithItsPrefabsAndIgnoresClicksMidChange()
    {
        // A second tap at once and a third 0.3 s in are ignored: only one open clone appears.
        Tap(box.gameObject);
        Tap(box.gameObject);
        Run(0.3f);
        Tap(box.gameObject);
        Assert.True(Clones("BigBox") == 1 && !box.m_Origin.activeSelf);
        Run(0.4f);
        // 0.7 s after the first tap the box is Open.
        Assert.Equal(BigBox.State.Open, box.m_State);
        // Closing swaps the open clone for a close clone, and the second tap again does nothing.
        Tap(box.gameObject);
        Tap(box.gameObject);
        Run(0.1f);
        Assert.Equal(new[] { 0, 1 }, new[] { Clones("BigBox"), Clones("BigBoxClose") });
        // Exactly one open and one close sound, in that order.
        Assert.Equal(new[] { "sound box_open", "sound box_close" }, UnityHost.Notes.Where(n => n.StartsWith("sound box")));
        Run(0.4f);
        // 0.4 s later it is Closed, its Closed child shows again and the close clone is gone.
        Assert.True(box.m_State == BigBox.State.Close && box.m_Origin.activeSelf && Clones("BigBoxClose") == 0);
    }

    [Fact]
    public void ClickAnimBlocksARepeatClickUntilItRestores()
    {
        Tap(small.gameObject);
        Run(0.1f);
        // The repeat click 0.1 s in spawns nothing more.
        Tap(small.gameObject);
        Run(0.1f);
        Assert.True(Clones("SmallBoxOpen") == 1 && !small.m_Origin.activeSelf);
        // 1.5 s after the click, its m_AnimTime, the clone is gone and the origin shows again.
        Run(1.4f);
        Assert.True(Clones("SmallBoxOpen") == 0 && small.m_Origin.activeSelf);
        // A later click plays again, so two sounds in all.
        Tap(small.gameObject);
        Run(0.1f);
        Assert.Equal(1, Clones("SmallBoxOpen"));
        Assert.Equal(2, Sounds("small_box_open"));
    }

}
