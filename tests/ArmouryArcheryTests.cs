/*
 * Loads the armoury and archery levels through Application.LoadLevel, using a LevelBuilder that
 * creates the cameras, a prince tagged "Prince" with the requested Prince subclass and an "Action
 * Range" child, and the scene manager with its CheckUnlock. Each test adds its props and prefabs
 * through the props callback, which runs after the prince and manager exist. Press gets the prince
 * into a prop's button range, taps the button and waits for the action prefab's clone, and
 * PrinceBack checks whether he was handed back. The animation events and trigger messages that
 * clips and physics would raise are sent by hand with UnityHost.Send, in the order the actions
 * expect.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ArmouryArcheryTests : World
{
    /// <summary>
    /// Both fields are set inside the level builder, so they are valid only after Load has run.
    /// </summary>
    GameObject prince, range;
    Prince P { get { return prince.GetComponent<Prince>(); } }

    // Loads the level as the game does, in a paid edition (open), with the objects its scene holds.
    T Load<T, TPrince>(string level, CheckUnlock.LevelType type, Action<T> props) where T : MgrScene where TPrince : Prince
    {
        // Assigned inside the builder closure and read after the level has loaded.
        T ms = null;
        RegisterApp(ExportType.GooglePaid);
        Clips("touch_blinking", "birds-forest_loop", "mouse_touch", "mouse_loop", "arrow_whizz", "arrow_hited", "horsewalk_loop");
        UnityHost.LevelBuilder = name =>
        {
            Obj("Main Camera", null, "MainCamera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
            Obj("UI Camera", null, "UICamera").AddComponent<Camera>().transform.position = new Vector3(0, 100, -10);
            prince = Sprite("Prince"); prince.tag = "Prince";
            prince.AddComponent<Animator>(); prince.AddComponent<BoxCollider2D>(); prince.AddComponent<TPrince>();
            range = Obj("Action Range", prince, "Action Range"); range.AddComponent<BoxCollider2D>();
            ms = Obj("MS").AddComponent<T>();
            ms.gameObject.AddComponent<CheckUnlock>()._LevelType = type;
            // Set through reflection because T is generic. T must have a public field named
            // m_Prince, otherwise GetField returns null and this line throws.
            typeof(T).GetField("m_Prince").SetValue(ms, prince);
            // Runs last, so callbacks can use prince, range and fields such as m.m_BG that were
            // set just before.
            props(ms);
        };
        Application.LoadLevel(level);
        // A tenth of a second lets the new objects start before the test touches them.
        Run(0.1f);
        return ms;
    }

    MS_ARM Armoury(Action<MS_ARM> props)
    {
        // The two pages sit 59.6 apart. The loop check in the shield test depends on that gap.
        return Load<MS_ARM, ARM_Prince>("Armour", CheckUnlock.LevelType.Armour, m => { m.m_Page1 = L("Page1", 0); m.m_Page2 = L("Page2", 59.6f); props(m); });
    }

    MS_ARC Forest(Action<MS_ARC> props)
    {
        return Load<MS_ARC, ARC_Prince>("Archery", CheckUnlock.LevelType.Archery, m =>
        {
            // Each layer has two copies, one at x 0 and one at x 49.
            m.m_BG = new MS_ARC.BG { m_BgNear1 = L("N1", 0), m_BgNear2 = L("N2", 49), m_BgMid1 = L("M1", 0), m_BgMid2 = L("M2", 49), m_BgFar1 = L("F1", 0), m_BgFar2 = L("F2", 49) };
            props(m);
        });
    }

    static Transform L(string name, float x) { return Sprite(name, null, x).transform; }

    static GameObject Sprite(string name, GameObject parent = null, float x = 0)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<SpriteRenderer>().transform.position = new Vector3(x, 0);
        return go;
    }

    // A prefab the action plays: an animated sprite.
    static void Prefab(string name, Action<GameObject> add = null)
    {
        // Every action prefab is a sprite with an Animator. add attaches anything extra, such as
        // SheJian on QuGong.
        UnityHost.Prefab(name, () => { GameObject go = Sprite(name); go.AddComponent<Animator>(); if (add != null) add(go); return go; });
    }

    /// <summary>
    /// Unity adds the "(Clone)" suffix to instantiated objects, so this finds only the spawned
    /// copy.
    /// </summary>
    static GameObject Find(string name) { return GameObject.Find(name + "(Clone)"); }

    // A prop at x with its action button of this type.
    static T Prop<T>(float x, ActionType type) where T : MonoBehaviour
    {
        // T must have a public m_ActionButton field, which is filled through reflection with the
        // child button.
        GameObject go = Sprite(typeof(T).Name, null, x), b = Obj("Button", go);
        b.AddComponent<UISprite>(); b.AddComponent<TweenScale>(); b.AddComponent<ActionButton>().m_ActionType = type;
        T t = go.AddComponent<T>();
        typeof(T).GetField("m_ActionButton").SetValue(t, b.GetComponent<ActionButton>());
        return t;
    }

    // The prince stands in the button's range and a finger presses it; he walks there and acts.
    GameObject Press(MonoBehaviour prop, string prefab)
    {
        GameObject b = prop.GetComponentInChildren<ActionButton>().gameObject;
        // The range collider staying in the button's trigger makes the button appear, so the tap
        // can press it.
        UnityHost.Send(b, "OnTriggerStay2D", range.GetComponent<Collider2D>());
        Tap(b);
        // Waits up to 3 s for the action prefab. It also requires the prince to stand exactly at
        // the prop's x, which shows he walked there.
        Assert.True(UnityHost.RunUntil(() => Find(prefab) != null, 3) && prince.transform.position.x == prop.transform.position.x);
        return Find(prefab);
    }

    // Shown, touchable and under the player's control again, or not.
    void PrinceBack(bool back)
    {
        // All three checks are compared as one array, so a failure shows which of renderer,
        // collider or Control state is off.
        Assert.Equal(new[] { back, back, back }, new[] { prince.GetComponent<SpriteRenderer>().enabled, prince.GetComponent<Collider2D>().enabled, P.m_State == Prince.State.Control });
    }

    static ActionButton.State Button(MonoBehaviour prop) { return prop.GetComponentInChildren<ActionButton>().m_State; }

    [Fact]
    public void ShieldActionHidesShieldAndPrinceThenGivesThemBackAndPagesLoop()
    {
        DunPai d = null;
        Prefab("DunPai");
        MS_ARM arm = Armoury(m => { d = Prop<DunPai>(-1, ActionType.DunPai); d.m_Dun = Sprite("Dun", d.gameObject); d.m_AnimName = "DunPai"; d.m_AnimTime = 2; });
        GameObject anim = Press(d, "DunPai");
        Assert.True(prince.transform.localScale.x > 0 && !d.m_Dun.activeSelf); // walked left, faces right
        PrinceBack(false);
        Run(2);
        Assert.True(d.m_Dun.activeSelf && anim == null && Button(d) == ActionButton.State.Disappear);
        PrinceBack(true);
        // Moving the prince far right should make the pages loop.
        prince.transform.position = new Vector3(60, 0);
        UnityHost.Frame();
        // Page1 jumps from 0 past Page2 by two gaps: 0 + 2 × 59.6 = 119.2.
        Assert.Equal(119.2f, arm.m_Page1.position.x, 3);
    }

    [Fact]
    public void HelmetRaisesThePrinceThenLowersHimAndGivesHimBack()
    {
        Head h = null;
        Prefab("Head1");
        Armoury(m => { h = Prop<Head>(1, ActionType.Head1); h.m_Head = Sprite("Helmet", h.gameObject); h.m_AnimName = "Head1"; h.m_AnimTime = 1; h.m_Delay1 = 0.5f; });
        Animator a = prince.GetComponent<Animator>();
        Press(h, "Head1");
        // While raised, the prince plays Up1, the helmet is hidden and Down is not yet set.
        Assert.True(a.currentState == "Up1" && !h.m_Head.activeSelf && !a.GetBool("Down"));
        PrinceBack(false);
        Run(1);
        // After m_AnimTime the helmet is back and Down is set, but control only returns on
        // ActionEnd.
        Assert.True(h.m_Head.activeSelf && a.GetBool("Down") && prince.GetComponent<SpriteRenderer>().enabled);
        UnityHost.Send(prince, "ActionEnd");   // the prince's Down clip ends the action
        PrinceBack(true);
    }

    /// <summary>
    /// Lifts any earlier finger before pressing, and converts the world point to screen space
    /// through Camera.main.
    /// </summary>
    static void Finger(Vector3 world) { FingerGestures.FingersUp(); FingerGestures.FingerDown(Camera.main.WorldToScreenPoint(world)); }

    [Fact]
    public void ForestLayersWrapBothWaysAndMidAndFarFollowThePrince()
    {
        // The prince starts at 48.5, just left of the second copies at 49, and walks right towards
        // the finger at 52.
        MS_ARC.BG bg = Forest(m => prince.transform.position = new Vector3(48.5f, 0)).m_BG;
        Finger(new Vector3(52, 0));
        Run(1.5f);
        float walked = prince.transform.position.x - 48.5f;
        // Near1 wrapped from 0 to 98, which is 49 + 49, one layer width past Near2.
        Assert.True(walked > 1.5f && bg.m_BgNear1.position.x == 98);
        // Mid and far layers follow at 0.2 and 0.5 of the prince's walk. For example, a walk of 2
        // gives 49.4 and 50.
        Assert.Equal(49 + 0.2f * walked, bg.m_BgMid2.position.x, 1);
        Assert.Equal(49 + 0.5f * walked, bg.m_BgFar2.position.x, 1);
        // Walking back left unwraps Near1 to 0.
        Finger(new Vector3(40, 0));
        Run(1.5f);
        Assert.Equal(0, bg.m_BgNear1.position.x, 3);
    }

    // The digging mouse on the first page at x, its start hole there too, the prince 4 to its left.
    ARC_Mouse Mouse(float x)
    {
        ARC_Mouse mouse = null;
        // Road clones form the dug trail that the test counts.
        GameObject road = UnityHost.Prefab("Road", () => Sprite("Road"));
        Forest(m =>
        {
            prince.transform.position = new Vector3(x - 4, 0);
            // The mouse is a child of the first near page, so it moves with that page.
            GameObject go = Sprite("Mouse", m.m_BG.m_BgNear1.gameObject, x);
            go.AddComponent<Animator>(); mouse = go.AddComponent<ARC_Mouse>();
            mouse.m_Road = road; mouse.m_StartHole = Sprite("StartHole", null, x);
            mouse.m_MoveRoad = Sprite("MoveRoad", go); mouse.m_Hole = Sprite("Hole", go); mouse.m_Hole2 = Sprite("Hole2", go);
            mouse.m_Page1 = m.m_BG.m_BgNear1; mouse.m_Page2 = m.m_BG.m_BgNear2;
        });
        return mouse;
    }

    [Fact]
    public void MouseDigsWithItsTrailSurfacesGoesDownAndResetsOutOfSight()
    {
        ARC_Mouse mouse = Mouse(1);
        // Counts live Road clones. A reset must bring this back to 0.
        Func<int> trail = () => UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name == "Road(Clone)");
        UnityHost.Send(mouse.gameObject, "OnClick");
        // After 4.9 s the mouse is still walking down, past x 14, with a trail of 9 to 30 pieces.
        Run(4.9f);
        Assert.True(mouse.m_State == ARC_Mouse.State.WalkDown && mouse.transform.position.x > 14);
        Assert.InRange(trail(), 9, 30);
        Run(0.2f);
        // About 0.2 s later it has surfaced, showing its hole.
        Assert.True(mouse.m_State == ARC_Mouse.State.UpIdle && mouse.m_Hole.activeSelf);
        Assert.True(UnityHost.RunUntil(() => mouse.m_State == ARC_Mouse.State.Down, 7));
        // The animator's history must be exactly this sequence, with no extra clips.
        Assert.Equal(new[] { "Walk", "Idle2", "Walk", "Down" }, mouse.GetComponent<Animator>().played);
        UnityHost.Send(mouse.gameObject, "End"); // the Down clip's last event
        Assert.True(mouse.m_State == ARC_Mouse.State.WaitEnd && mouse.m_Hole2.activeSelf);
        UnityHost.Send(mouse.gameObject, "OnBecameInvisible"); // out of view ahead of the prince: kept
        // With the prince at 40 the mouse is now behind him, so the next invisibility resets it.
        prince.transform.position = new Vector3(40, 0);
        Assert.Equal(ARC_Mouse.State.WaitEnd, mouse.m_State);
        UnityHost.Send(mouse.gameObject, "OnBecameInvisible");
        Run(0.1f);
        // A reset clears the whole trail and hides the second hole.
        Assert.True(mouse.m_State == ARC_Mouse.State.DownIdle && trail() == 0 && !mouse.m_Hole2.activeSelf);
    }

    [Fact]
    public void ResetPutsTheMouseBackUprightOnItsPageAndDropsItsPendingMoves()
    {
        ARC_Mouse mouse = Mouse(40);   // digs on into the second page
        Transform page1 = mouse.transform.parent;
        UnityHost.Send(mouse.gameObject, "OnClick");
        Run(3);
        // After 3 s the mouse has crossed onto Page2 and is tilted.
        Assert.True(mouse.transform.parent == mouse.m_Page2 && mouse.transform.rotation.eulerAngles.z != 0);
        UnityHost.Send(mouse.m_StartHole, "OnBecameInvisible");   // the prince is left of the start hole
        Assert.True(mouse.transform.parent == page1 && mouse.transform.rotation.eulerAngles.z == 0);
        // Back at its start x of 40 on page 1.
        Assert.Equal(40, mouse.transform.position.x, 3);
        Run(2.5f);   // past the first dig's end
        Assert.Equal(ARC_Mouse.State.DownIdle, mouse.m_State);

        UnityHost.Send(mouse.gameObject, "OnClick");
        // A new dig surfaces after about 5.1 s, so the reset below hits a surfaced mouse.
        Run(5.1f);
        Assert.Equal(ARC_Mouse.State.UpIdle, mouse.m_State);
        UnityHost.Send(mouse.m_StartHole, "OnBecameInvisible");
        Run(7);   // past surfacing and walking up
        // The animator must also be back in Idle, so no surfacing or walking move is left pending.
        Assert.True(mouse.m_State == ARC_Mouse.State.DownIdle && mouse.GetComponent<Animator>().currentState == "Idle");
    }

    [Fact]
    public void BowActionShootsAnArrowAndGivesBackPrinceBowArrowAndButton()
    {
        SheJianRoot r = null;
        // The arrow prefab is set as m_Jian2 and spawns as the flying shot.
        GameObject arrow = UnityHost.Prefab("Arrow", () => Sprite("Arrow"));
        Prefab("QuGong", g => g.AddComponent<SheJian>());
        Forest(m =>
        {
            r = Prop<SheJianRoot>(1, ActionType.SheJIan);
            r.m_Jian = Sprite("Arrow0", r.gameObject); r.m_Gong = Sprite("Bow", r.gameObject); r.m_Jian2 = arrow;
            r.m_Jian1 = Sprite("Arrow1", r.gameObject); r.m_Jian1.AddComponent<Animator>(); r.m_Jian1.SetActive(false);
        });
        GameObject qg = Press(r, "QuGong");
        // The bow clip's events are sent in order. "Anim_SheJin2" is the event name as the clip
        // uses it.
        foreach (string e in new[] { "Anim_Gong", "Anim_Jian", "Anim_SheJian1", "Anim_SheJin2" }) UnityHost.Send(qg, e);
        Assert.True(!r.m_Gong.activeSelf && !r.m_Jian.activeSelf && r.m_Jian1.GetComponent<Animator>().currentState == "Shoot");
        // Looked up after the events, because one of them spawns the shot.
        GameObject shot = Find("Arrow");
        Run(0.4f);
        Assert.InRange(shot.transform.localPosition.x, 6.2f, 6.9f); // under the bow's root
        UnityHost.Send(shot, "OnBecameInvisible");
        UnityHost.Send(qg, "Anim_End");
        Run(0.1f);
        // Unity's == null is true for destroyed objects, so the shot and the bow clip are gone,
        // and the bow and arrow props are restored.
        Assert.True(shot == null && qg == null && r.m_Gong.activeSelf && r.m_Jian.activeSelf && !r.m_Jian1.activeSelf);
        PrinceBack(true);
        Assert.Equal(ActionButton.State.Disappear, Button(r));
    }

    [Fact]
    public void RideSteersByTouchUntilOutRangeThenWaitsForBothHorsesOutOfView()
    {
        HorseRoot h = null;
        GameObject target = null, edge = null;
        Prefab("Horse");
        Forest(m =>
        {
            // The main camera follows the prince, so moving him later also moves the view away
            // from the horses.
            GameObject.Find("Main Camera").AddComponent<CameraFollow>().m_Target = prince.transform;
            h = Prop<HorseRoot>(1, ActionType.Horse);
            target = Sprite("HorseTarget", null, 3);
            h.m_HorseTarget = target; h.m_Visible = target.GetComponent<SpriteRenderer>(); h.m_SceneHorse = Sprite("SceneHorse", null, 3);
            edge = Obj("Edge", null, "Out Range"); edge.AddComponent<BoxCollider2D>().isTrigger = true;
        });
        UnityEngine.Random.InitState(1); // the horse plays Up (mount and ride), not Jump
        GameObject horse = Press(h, "Horse");
        UnityHost.Send(h.gameObject, "Anim_ChangeCharacter"); // the horse clips' events, for HorseRoot
        // 0.85 s after the change-character event, the horse is under the player's control.
        Run(0.85f);
        Assert.Equal(HorseRoot.State.Control, h.m_State);
        // A finger 3 units right of the horse target steers it right.
        Finger(target.transform.position + new Vector3(3, 0));
        Run(1);
        // The target has moved from 3 past 4.5, and the prince moves at the horse's speed.
        Assert.True(target.transform.position.x > 4.5f && P.m_Speed == h.m_Speed);
        // Entering a trigger tagged "Out Range" ends the ride, and the horse plays Down.
        UnityHost.Send(target, "OnTriggerEnter2D", edge.GetComponent<Collider2D>());
        Assert.Equal("Down", horse.GetComponent<Animator>().currentState);
        float x = target.transform.position.x;
        Run(0.6f);
        // The target stops, and the prince is no longer parented to the horse.
        Assert.True(target.transform.position.x == x && prince.transform.parent == null);
        foreach (string e in new[] { "Anim_HorseAppear", "Anim_HorseEnd" }) UnityHost.Send(h.gameObject, e);
        FingerGestures.FingersUp();
        Run(0.1f);
        // After its appear and end events, the scene horse shows again and the ridden clone is
        // destroyed.
        Assert.True(h.m_SceneHorse.activeSelf && horse == null);
        UnityHost.Send(h.m_SceneHorse, "OnBecameInvisible"); // the ridden horse is still in view
        Assert.Equal(HorseRoot.State.LostControl, h.m_State);
        prince.transform.position = new Vector3(-40, 0);
        Run(1);   // the camera follows him off the horses
        // Only when the target also goes out of view does the horse wait, reset to x 3, and hide
        // its button.
        UnityHost.Send(target, "OnBecameInvisible");
        Assert.True(h.m_State == HorseRoot.State.Wait && target.transform.position.x == 3 && Button(h) == ActionButton.State.Disappear);
    }
}
