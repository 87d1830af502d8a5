/*
 * Builds the bedroom level in code through a LevelBuilder and loads it in the constructor, so
 * every test starts 2.1 s after load with the prince in control. The level holds the cameras, the
 * prince (BED_Prince, animator, sprite, body collider and an "Action Range" child), two pages, a
 * window, a bed with bird and cat, a tub, a wardrobe, room zones and a door. Tests make a button
 * appear by sending OnTriggerStay2D with the range collider, then tap it. Press waits until the
 * prince is in Action state with no iTween left. Clip events such as ActionEnd, PrinceMove and
 * PrinceActionEnd are sent by hand, and random choices are pinned with Random.InitState.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BedroomTests : World
{
    /// <summary>
    /// Every Build overwrites these fields, so after a reload they point at the new level's
    /// objects.
    /// </summary>
    BED_Prince prince; Animator anim; SpriteRenderer sprite; Collider2D range, body; MS_BED ms;
    ActionButton sleepBtn, windowBtn, washBtn, clothBtn, exitBtn;
    Window window; Wash wash; BED_Cloth wardrobe; Room room; Animator bird, cat;

    public BedroomTests()
    {
        RegisterApp();
        Clips("touch_blinking", "stage_click", "snoring_loop");
        // Plain empty prefabs; the tests only check that their clones appear and disappear.
        foreach (string n in new[] { "ChangeEffect", "Kitchen", "EnterCloth0", "EnterCloth2", "EnterCloth3", "EnterCloth4" })
            UnityHost.Prefab(n, () => new GameObject(n));
        // The tub's Animator starts in "Enter", which the wash test expects first in its played
        // list.
        UnityHost.Prefab("Wash", () => { GameObject go = new GameObject("Wash"); go.AddComponent<Animator>().defaultState = "Enter"; return go; });
        // The cloth clips carry EndCloth, so Wardrobe can find the spawned clip with
        // GetComponentInChildren.
        foreach (string n in new[] { "Cloth2", "Cloth3", "Cloth4" })
            UnityHost.Prefab(n, () => { GameObject go = new GameObject(n); go.AddComponent<EndCloth>(); return go; });
        // Only "Bedroom" builds anything, so loading "Select" leaves an empty scene.
        UnityHost.LevelBuilder = level => { if (level == "Bedroom") Build(); };
        Load();
    }

    /// <summary>
    /// One frame lets the level build. The 2.1 s that follow let its start-up finish before a test
    /// acts.
    /// </summary>
    void Load() { Application.LoadLevel("Bedroom"); UnityHost.Frame(); Run(2.1f); }

    static GameObject At(string name, float x, GameObject parent = null, string tag = null)
    {
        GameObject go = Obj(name, parent, tag);
        go.transform.position = Vector3.right * x;
        return go;
    }

    static ActionButton Button(GameObject prop, ActionType type)
    {
        // Each button is a child of its prop, at the prop's x.
        GameObject go = At("Button", prop.transform.position.x, prop);
        go.AddComponent<UISprite>();
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<TweenScale>().enabled = false;
        ActionButton b = go.AddComponent<ActionButton>();
        b.m_ActionType = type;
        return b;
    }

    void Build()
    {
        Obj("Main Camera", null, "MainCamera").AddComponent<Camera>().orthographicSize = 20;
        At("UI Camera", 1000, null, "UICamera").AddComponent<Camera>();
        GameObject p = At("Prince", 0, null, "Prince");
        prince = p.AddComponent<BED_Prince>();
        anim = p.AddComponent<Animator>();
        sprite = p.AddComponent<SpriteRenderer>();
        body = p.AddComponent<BoxCollider2D>();
        range = Obj("Range", p, "Action Range").AddComponent<BoxCollider2D>();
        ms = Obj("MS_BED").AddComponent<MS_BED>();
        ms.gameObject.AddComponent<CheckUnlock>();
        ms.m_Prince = p;
        ms.m_Page1 = At("Page1", -50).transform;
        // The pages start 59.07 apart (from -50 to 9.07). The walking test uses that gap.
        ms.m_Page2 = At("Page2", 9.07f).transform;
        // The props stand at x -4, 2, -2 and 4. The door at -8 gets only a plain button.
        GameObject w = At("Window", -4), bd = At("Bed", 2), ws = At("Tub", -2), wd = At("Wardrobe", 4);
        window = w.AddComponent<Window>();
        window.m_WindowAnimator = Obj("Frame", w).AddComponent<Animator>();
        window.m_ActionButton = windowBtn = Button(w, ActionType.Window);
        Bed bed = bd.AddComponent<Bed>();
        bed.m_Bird = bird = Obj("Bird", bd).AddComponent<Animator>();
        bed.m_Cat = Obj("Cat", bd).AddComponent<Cat>();
        cat = bed.m_Cat.gameObject.AddComponent<Animator>();
        bed.m_Window = window;
        bed.m_ActionButton = sleepBtn = Button(bd, ActionType.Sleep);
        wash = ws.AddComponent<Wash>();
        ws.AddComponent<BoxCollider2D>();
        wash.m_WashOrg = Obj("WashOrg", ws);
        wash.m_ActionButton = washBtn = Button(ws, ActionType.Wash);
        wardrobe = wd.AddComponent<BED_Cloth>();
        wardrobe.m_Close = Obj("Close", wd);
        wardrobe.m_Open = Obj("Open", wd).AddComponent<Animator>();
        wardrobe.m_OutPos = At("Out", 6, wd);
        wardrobe.m_ActionButton = clothBtn = Button(wd, ActionType.Cloth);
        room = Obj("Rooms").AddComponent<Room>();
        room.m_Room0 = Obj("Zone0"); room.m_Room1 = Obj("Zone1"); room.m_Room2 = Obj("Zone2");
        GameObject ex = At("Door", -8);
        ex.AddComponent<BoxCollider2D>();
        exitBtn = Button(ex, ActionType.Exit);
    }

    void Stay(ActionButton b) { UnityHost.Send(b.gameObject, "OnTriggerStay2D", range); }

    void Press(ActionButton b, bool untilAction = true)
    {
        Stay(b);
        Assert.Equal(ActionButton.State.Appear, b.m_State);
        Tap(b.gameObject);
        // The wait ends once the action itself has begun, after the walk to the prop has finished.
        if (untilAction) Assert.True(UnityHost.RunUntil(() => prince.m_State == Prince.State.Action && !prince.GetComponent<iTween>(), 10));
    }

    /// <summary>A wardrobe visit to the cloth clip's last event; returns the new cloth.</summary>
    BED_Prince.Cloth Wardrobe()
    {
        // The clip spawned on entry is named after the cloth the prince wore before the visit.
        BED_Prince.Cloth before = prince.m_Cloth;
        Press(clothBtn);
        Run(0.1f);
        Assert.NotNull(wardrobe.transform.FindChild("Enter" + before + "(Clone)"));
        Assert.False(sprite.enabled || wardrobe.m_Open.gameObject.activeSelf);
        Run(2f);
        Assert.NotNull(wardrobe.transform.FindChild("Kitchen(Clone)"));
        // By 3.7 s after the press, the new cloth's clip has replaced the earlier ones.
        Run(1.6f);
        GameObject clip = wardrobe.GetComponentInChildren<EndCloth>().gameObject;
        Assert.NotEqual(before, prince.m_Cloth);
        Assert.Equal("Cloth" + (int)prince.m_Cloth + "(Clone)", clip.name);
        // The animator's Cloth float is the cloth index over 5. For example, Cloth3 gives 0.6.
        Assert.Equal((int)prince.m_Cloth / 5f, anim.GetFloat("Cloth"));
        // PrinceMove walks him to m_OutPos within a second. PrinceActionEnd then returns control
        // and destroys the clip.
        UnityHost.Send(clip, "PrinceMove");
        Run(1f);
        Assert.Equal(wardrobe.m_OutPos.transform.position, prince.transform.position);
        UnityHost.Send(clip, "PrinceActionEnd");
        Run(0.4f);
        Assert.True(prince.m_State == Prince.State.Control && sprite.enabled && body.enabled && clip == null);
        return prince.m_Cloth;
    }

    [Fact]
    public void EachWardrobeVisitGivesAnotherClothOfTwoToFourAndControlBack()
    {
        // With seed 7, eight visits must show each of clothes 2, 3 and 4 at least once, and
        // Wardrobe itself checks that every visit changes the cloth.
        Random.InitState(7);
        var seen = new HashSet<BED_Prince.Cloth>();
        for (int i = 0; i < 8; i++) seen.Add(Wardrobe());
        Assert.Equal(new[] { 2, 3, 4 }, seen.Select(c => (int)c).OrderBy(c => c));
        Assert.True(wardrobe.m_Open.gameObject.activeSelf);
        // After the visits, the wardrobe's button can appear again.
        Stay(clothBtn);
        Assert.Equal(ActionButton.State.Appear, clothBtn.m_State);
    }

    [Fact]
    public void SleepEndsWithABirdOrTheWindowAndACat()
    {
        bool birdSeen = false, catSeen = false;
        // Tries up to 19 seeds and stops as soon as both endings have been seen.
        for (int seed = 1; seed < 20 && !(birdSeen && catSeen); seed++)
        {
            bird.Play("Stop"); cat.Play("Idle");
            // A cat ending leaves the window open, so it is closed first to give every run the
            // same start.
            if (window.m_State == Window.State.Open) { Press(windowBtn); Run(0.8f); UnityHost.Send(prince.gameObject, "ActionEnd"); }
            Random.InitState(seed);
            Press(sleepBtn);
            float start = Time.time;
            Assert.Equal("GoToBed", anim.currentState);
            Run(1.9f);
            Assert.True(App.Mgr.MgrAudio.IsPlaying("snoring_loop"));
            Run(3.5f);
            Assert.True(UnityHost.RunUntil(() => anim.currentState == "WakeUp", 5.2f));
            // From the press, waking up takes between 5.5 and 10.5 s.
            Assert.InRange(Time.time - start, 5.5f, 10.5f);
            Assert.False(App.Mgr.MgrAudio.IsPlaying("snoring_loop"));
            bool byBird = bird.currentState == "Bird", byCat = cat.currentState == "Appear";
            // Exactly one of the bird and the cat wakes him, never both.
            Assert.True(byBird ^ byCat);
            Assert.Equal(byCat ? Window.State.Open : Window.State.Close, window.m_State);
            birdSeen |= byBird; catSeen |= byCat;
            UnityHost.Send(prince.gameObject, "ActionEnd");
            Assert.Equal(Prince.State.Control, prince.m_State);
        }
        Assert.True(birdSeen && catSeen);
    }

    [Fact]
    public void WindowTogglesAfterThePrinceMovesHisArm()
    {
        Press(windowBtn);
        // The window's state flips after 0.6 s and its frame animator's clip after 0.8 s. Each
        // press alternates between the two.
        Assert.Equal("CloseWindow", anim.currentState);
        Run(0.6f);
        Assert.Equal(Window.State.Open, window.m_State);
        Run(0.2f);
        Assert.Equal("Close", window.m_WindowAnimator.currentState);
        UnityHost.Send(prince.gameObject, "ActionEnd");
        Press(windowBtn);
        Assert.Equal("OpenWindow", anim.currentState);
        Run(0.8f);
        Assert.Equal("Open", window.m_WindowAnimator.currentState);
    }

    [Fact]
    public void WashTakesFifteenSecondsAndTwoAndAHalfMorePerPressOnAFinishedClip()
    {
        Press(washBtn);
        float start = Time.time;
        Run(0.1f);
        Animator tub = wash.m_WashAnim;
        Assert.False(wash.m_WashOrg.activeSelf || sprite.enabled);
        // Taps land 0.6, 1.3, 1.6 and 2.5 s after the press.
        foreach (float t in new[] { 0.5f, 0.7f, 0.3f, 0.9f }) { Run(t); Tap(wash.gameObject); }
        // Only two of the four taps add a Disturb, because a tap counts only once the previous
        // clip has finished.
        Assert.Equal(new[] { "Enter", "Disturb", "Disturb" }, tub.played);
        // 15 s plus 2.5 s for each of the two counted taps gives 20 s. At 19.9 s the tub is still
        // busy, and by 20.2 s it plays End.
        Run(start + 19.9f - Time.time);
        Assert.False(wash.m_WashOrg.activeSelf);
        Run(0.3f);
        Assert.Equal("End", tub.currentState);
        Assert.True(wash.m_WashOrg.activeSelf);
        Run(0.8f);
        Assert.True(tub == null && sprite.enabled && prince.m_State == Prince.State.Control);
        // Washing leaves him in Cloth1.
        Assert.Equal(BED_Prince.Cloth.Cloth1, prince.m_Cloth);
    }

    [Fact]
    public void InAnotherClothHeChangesBackToCloth0BeforeTheAction()
    {
        Wardrobe();
        Vector3 at = prince.transform.position;
        // untilAction is false because he changes back to Cloth0 before the action starts.
        Press(sleepBtn, false);
        Run(0.1f);
        Assert.NotNull(prince.transform.FindChild("ChangeEffect(Clone)"));
        Run(0.4f);
        Assert.Equal(BED_Prince.Cloth.Cloth0, prince.m_Cloth);
        Assert.Equal(0f, anim.GetFloat("Cloth"));
        Run(0.8f);
        // The change happens in place: he is back where he stood before walking to the bed.
        Assert.Equal(at, prince.transform.position);
        Assert.True(UnityHost.RunUntil(() => anim.currentState == "GoToBed", 5));
        Assert.Null(prince.transform.FindChild("ChangeEffect(Clone)"));
    }

    [Fact]
    public void OneActionButtonAtATimeAndOnlyWhileHeIsInControl()
    {
        Stay(windowBtn);
        Stay(washBtn);
        Run(0.4f);
        // Only the first button to appear shows, fully opaque. The second stays hidden.
        Assert.Equal(new[] { 1f, 0f }, new[] { windowBtn, washBtn }.Select(b => b.GetComponent<UISprite>().alpha));
        UnityHost.Send(windowBtn.gameObject, "OnTriggerExit2D", range);
        Assert.Equal(ActionButton.State.Disappear, windowBtn.m_State);
        Press(washBtn);
        Run(0.6f);
        Assert.Equal(0f, washBtn.GetComponent<UISprite>().alpha);
        Stay(windowBtn);
        // During an action, no other button can appear.
        Assert.Equal(ActionButton.State.Disappear, windowBtn.m_State);
    }

    [Fact]
    public void ALevelLoadClearsTheShownCountAndTheOldPrince()
    {
        Stay(windowBtn);
        Animator old = anim;
        Load();
        Press(windowBtn);
        // The animator from the first load receives nothing after the reload.
        Assert.DoesNotContain("CloseWindow", old.played);
        Assert.Equal("CloseWindow", anim.currentState);
    }

    [Fact]
    public void RoomZonesSetHisRoom()
    {
        // The zones react to the body collider only. The range collider entering zone 1 leaves the
        // room unchanged.
        UnityHost.Send(room.m_Room2, "OnTriggerEnter2D", body);
        Assert.Equal(BED_Prince.Room.Room2, prince.m_Room);
        UnityHost.Send(room.m_Room1, "OnTriggerEnter2D", range);
        Assert.Equal(BED_Prince.Room.Room2, prince.m_Room);
        UnityHost.Send(room.m_Room1, "OnTriggerEnter2D", body);
        Assert.Equal(BED_Prince.Room.Room1, prince.m_Room);
    }

    [Fact]
    public void ExitWalksHimOutAndLoadsSelect()
    {
        GameObject door = exitBtn.transform.parent.gameObject;
        // The exit uses the door's own trigger with the body collider, not the range.
        UnityHost.Send(door, "OnTriggerStay2D", body);
        Assert.Equal(ActionButton.State.Appear, exitBtn.m_State);
        Tap(exitBtn.gameObject);
        Assert.Contains("sound stage_click", UnityHost.Notes);
        Assert.True(UnityHost.RunUntil(() => anim.currentState == "Exit", 6));
        Assert.Equal(door.transform.position, prince.transform.position);
        // After walking to the door and playing Exit, he loads Select within 3 s.
        Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "Select", 3));
    }

    [Fact]
    public void HeWalksByTouchNotByATapHeldOnAPropAndThePagesLoop()
    {
        // A collider tagged "Prop" sits under the finger, and for the first 0.4 s the prince does
        // not move.
        At("Chest", 25, null, "Prop").AddComponent<BoxCollider2D>();
        FingerGestures.FingerDown(Camera.main.WorldToScreenPoint(new Vector3(25, 0)));
        Run(0.4f);
        Assert.Equal(0f, prince.transform.position.x);
        Run(5.4f);
        Assert.InRange(prince.transform.position.x, 10.2f, 11f);
        // After about 5.8 s he reaches x 10.2 to 11, and Page1 has wrapped by two gaps: -50 + 2 ×
        // 59.07 = 68.14.
        Assert.Equal(-50 + 2 * 59.07f, ms.m_Page1.position.x, 3);
        FingerGestures.FingersUp();
        FingerGestures.FingerDown(Camera.main.WorldToScreenPoint(new Vector3(-15, 0)));
        Run(1f);
        // Walking back left for a second puts both pages at their start positions.
        Assert.Equal(-50f, ms.m_Page1.position.x, 3);
        Assert.Equal(9.07f, ms.m_Page2.position.x, 3);
    }
}
