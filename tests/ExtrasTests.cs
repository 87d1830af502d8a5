/*
 * Checks a set of small components, each built by a helper and then driven by taps, keys, messages
 * and frames. They cover the rate prompt, the back key and Home button, animation sound events,
 * sprite animation, viewport and panel fitting, dragging, event forwarding, rope scaling and the
 * Spine rotate timeline. The rate, Home, back key and sound tests register the app first. Results
 * are read from active flags, sprite names, host notes, opened URLs, loaded levels, player prefs
 * and bone angles.
 */
using System.Collections.Generic;
using System.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;
using Xunit;

/// <summary>The rate prompt, back key and Home, sound events, UI helpers, Spine rotate timeline.</summary>
public class ExtrasTests : World
{
    // ---- 14: Rate ----
    static Rate Launch()
    {
        // Builds one Rate with OK hidden and two skeleton children, then runs a frame so the
        // prompt decides whether to show. A UI Root is added only if none exists, because tests
        // launch repeatedly.
        Rate r = null;
        UnityHost.Scene(() =>
        {
            if (Object.FindObjectOfType<UIRoot>() == null) Obj("UI Root").AddComponent<UIRoot>();
            (r = Obj("Rate").AddComponent<Rate>()).OK = Obj("OK", r.gameObject);
            r.OK.SetActive(false);
            (r._Chinese = Obj("Cn", r.gameObject)).AddComponent<SkeletonAnimation>();
            (r._English = Obj("En", r.gameObject)).AddComponent<SkeletonAnimation>();
        });
        UnityHost.Frame();
        return r;
    }

    /// <summary>
    /// Returns the current animation on track 0 and the one queued after it, as "current&gt;next".
    /// </summary>
    static string Track(GameObject go) { TrackEntry t = go.GetComponent<SkeletonAnimation>().state.GetCurrent(0); return t.Animation + ">" + t.Next.Animation; }

    /// <summary>
    /// The first two launches keep everything hidden. The third shows OK and the Chinese skeleton
    /// because the language is Chinese. Its opening animation, with the idle queued, is still
    /// current at 1.9 s, and by 5.1 s one of three reactions has played. Tapping OK plays a sound
    /// and scales it above 1. A correct quiz answer opens the AmazonFree URL, sets RateInterval to
    /// -3 and destroys the prompt.
    /// </summary>
    [Fact]
    public void RateFromTheThirdStartOkPassesQuizOpensEditionLinkAndResetsCount()
    {
        // Both rate URLs are set, so the one opened shows that the edition picks its own.
        RegisterApp(ExportType.AmazonFree, a => { a._RateUrlAmazonFree = "amazon-rate"; a._RateUrlGoogleFree = "google-rate"; });
        RegisterNumLock();
        Clips("button_press");
        Application.systemLanguage = SystemLanguage.Chinese;
        for (int start = 1; start <= 2; start++)
        {
            Rate early = Launch();
            Assert.False(early.OK.activeSelf || early._English.activeSelf || early._Chinese.activeSelf);
            Object.DestroyImmediate(early.gameObject);
        }
        Rate rate = Launch();
        Assert.True(rate.OK.activeSelf && rate._Chinese.activeSelf && !rate._English.activeSelf);
        Assert.Equal("chuxian>xipaizi", Track(rate._Chinese));
        Run(1.9f);
        Assert.Equal("chuxian>xipaizi", Track(rate._Chinese));
        Run(3.2f); // a reaction within 2-5 s
        Assert.Contains(Track(rate._Chinese), new[] { "xipaizizayan>xipaizi", "yaotouhuangnao>xipaizi", "yaotouhuangnaozayan>xipaizi" });

        Tap(rate.OK);
        Run(0.06f);
        Assert.True(UnityHost.Notes.Contains("sound button_press") && rate.OK.transform.localScale.x > 1); // sound, shake
        Answer(Object.FindObjectOfType<NumLockView>(), true);
        Run(1f);
        Assert.Equal(new[] { "amazon-rate" }, Application.OpenedUrls);
        Assert.True(PlayerPrefs.GetInt("RateInterval", 0) == -3 && rate == null);
        Assert.False(Launch().OK.activeSelf); // the count starts again from -3
        // With the count at 2, the next launch is the one that shows.
        PlayerPrefs.SetInt("RateInterval", 2);
        Application.systemLanguage = SystemLanguage.English;
        Rate en = Launch();
        Assert.True(en._English.activeSelf && !en._Chinese.activeSelf);
    }

    // ---- 15: QuitApp, Home ----
    static QuitApp Back(QuitApp.BackType type)
    {
        QuitApp q = null;
        // _BackType is private, so it is set by reflection as the component is added.
        UnityHost.Scene(() => typeof(QuitApp).GetField("_BackType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(q = Obj("Back").AddComponent<QuitApp>(), type));
        return q;
    }

    /// <summary>
    /// Escape does nothing for the default type and quits for Quit. For Title it destroys its own
    /// object and loads Title within 2 s. The Quit object is destroyed before the Title one is
    /// added, so only one quit note appears even though Escape stays in the key list.
    /// </summary>
    [Fact]
    public void BackKeyQuitsGoesToTitleOrDoesNothingByType()
    {
        RegisterApp();
        QuitApp none = Back(QuitApp.BackType.Defult), quit = Back(QuitApp.BackType.Quit);
        Run(0.1f);
        Assert.False(Application.QuitCalled);
        Input.keys.Add(KeyCode.Escape);
        UnityHost.Frame();
        Assert.True(Application.QuitCalled);
        Object.DestroyImmediate(quit.gameObject);
        QuitApp title = Back(QuitApp.BackType.Title);
        UnityHost.Frame();
        Assert.True(title == null && none != null);
        Assert.True(UnityHost.RunUntil(() => UnityHost.LoadedLevel == "Title", 2));
        Assert.Single(UnityHost.Notes, "quit");
    }

    static Home HomeButton()
    {
        // Registers the app and builds a Home that loads Select and has lock and unlock children,
        // then runs a frame.
        RegisterApp();
        Home h = null;
        UnityHost.Scene(() =>
        {
            h = Obj("Home").AddComponent<Home>();
            h._LockSprite = Obj("Lock", h.gameObject); h._UnlockSprite = Obj("Unlock", h.gameObject); h._NextLevel = "Select";
        });
        Clips("button_press", "button_confirm");
        UnityHost.Frame();
        return h;
    }

    /// <summary>
    /// The first tap unlocks the button and grows the unlock sprite. A tap within 0.5 s is ignored,
    /// a later one plays the confirm sound, and Select loads 0.3 s after that.
    /// </summary>
    [Fact]
    public void HomeSecondTapWithinTwoSecondsLoadsItsLevel()
    {
        Home home = HomeButton();
        Tap(home.gameObject);
        Run(0.3f);
        Assert.True(!home._Lock && home._UnlockSprite.transform.localScale.x > 0.9f);
        Tap(home.gameObject); // within 0.5 s of the first: ignored
        Run(0.5f);
        Assert.DoesNotContain("sound button_confirm", UnityHost.Notes);
        Tap(home.gameObject);
        Assert.Contains("sound button_confirm", UnityHost.Notes);
        Run(0.28f);
        Assert.Null(UnityHost.LoadedLevel); // loads after 0.3 s
        Assert.True(UnityHost.RunUntil(() => UnityHost.LoadedLevel == "Select", 2));
    }

    /// <summary>
    /// Left alone for 2 s after unlocking, it locks again. The next tap therefore only plays the
    /// press sound a second time, and nothing loads.
    /// </summary>
    [Fact]
    public void HomeRelocksAfterTwoSecondsSoTheNextTapOnlyUnlocks()
    {
        Home home = HomeButton();
        Tap(home.gameObject);
        Run(2.1f);
        Assert.True(home._Lock);
        Tap(home.gameObject);
        Run(3f);
        Assert.Equal(new[] { "sound button_press", "sound button_press" }, UnityHost.Notes);
        Assert.Null(UnityHost.LoadedLevel);
    }

    // ---- 16: sound ----
    static GameObject Animated<T>() where T : Component { GameObject go = Obj("Anim"); go.AddComponent<Animator>(); go.AddComponent<T>(); return go; }

    /// <summary>
    /// AE_Audio plays a clip once, adds overlapping sources with MultPlay, stops every source of a
    /// name, and loops. AnimAudio plays its own _AudioName when the event carries no name. Three
    /// step sources play at once before the stop, and after 2 s only the loop is still going.
    /// </summary>
    [Fact]
    public void AnimationEventsPlayLoopStopAndOverlapSounds()
    {
        RegisterApp();
        Clips("step", "wind", "bell");
        GameObject go = Animated<AE_Audio>(), other = Animated<AnimAudio>();
        other.GetComponent<AnimAudio>()._AudioName = "bell";
        MgrAudio audio = App.Mgr.MgrAudio;
        UnityHost.Send(go, "AE_PlayAudio", "step");
        UnityHost.Send(go, "AE_MultPlayAudio", "step");
        UnityHost.Send(go, "AE_MultPlayAudio", "step");
        Assert.Equal(3, audio.GetComponents<AudioSource>().Count(s => s.clip.name == "step" && s.isPlaying));
        UnityHost.Send(go, "AE_StopAudio", "step");
        Assert.False(audio.IsPlaying("step"));
        UnityHost.Send(go, "AE_PlayLoopAudio", "wind");
        UnityHost.Send(other, "AE_PlayAudio");
        Run(2f);
        Assert.True(audio.IsPlaying("wind") && !audio.IsPlaying("bell"));
        Assert.Equal(new[] { "sound step", "sound step", "sound step", "sound wind", "sound bell" }, UnityHost.Notes);
    }

    [Fact]
    public void RandomAudioPicksEachSpaceSeparatedName()
    {
        RegisterApp();
        Clips("a", "b", "c");
        GameObject go = Animated<AE_Audio>();
        // A fixed seed makes the 60 picks repeatable. All three names appear and nothing is
        // logged, so the spaces split the names as expected.
        Random.InitState(7);
        for (int i = 0; i < 60; i++) UnityHost.Send(go, "AE_PlayRandomAudio", "a b c");
        Assert.Equal(new[] { "sound a", "sound b", "sound c" }, UnityHost.Notes.Distinct().OrderBy(n => n));
        Assert.Empty(UnityHost.Logs);
    }

    // ---- 17: UI helpers ----
    static SpriteAnimation Frames(System.Action<SpriteAnimation> setup)
    {
        // Builds a sprite animation over an atlas whose names are out of order and include walk0.
        // With the prefix run, only run0, run1 and run2 play, in number order. There are no fixed
        // deltas by default, and setup may change any field before the first frame.
        SpriteAnimation a = null;
        UnityHost.Scene(() =>
        {
            GameObject go = Obj("Anim");
            UIAtlas atlas = go.AddComponent<UIAtlas>();
            foreach (string n in new[] { "run2", "walk0", "run0", "run1" }) atlas.spriteList.Add(new UISpriteData { name = n });
            go.AddComponent<UISprite>().atlas = atlas;
            (a = go.AddComponent<SpriteAnimation>()).m_Prefix = "run";
            a.m_FixedDeltas = new float[0];
            setup(a);
        });
        UnityHost.Frame();
        return a;
    }
    static string Shown(SpriteAnimation a) { return a.GetComponent<UISprite>().spriteName; }
    /// <summary>
    /// Records the sprite after each frame and drops consecutive repeats, leaving the sequence of
    /// frames shown.
    /// </summary>
    static List<string> Watch(SpriteAnimation a, int frames)
    {
        var seen = new List<string> { Shown(a) };
        for (int i = 0; i < frames; i++) { UnityHost.Frame(); seen.Add(Shown(a)); }
        return seen.Where((n, i) => i == 0 || n != seen[i - 1]).ToList();
    }

    /// <summary>
    /// With per-frame delays of 0.1, 0.5 and 0.1 it still shows run0, run1 and run2 and loops back.
    /// Pause holds run1 for 1 s, and EndPause lets it move on to run2.
    /// </summary>
    [Fact]
    public void SpriteAnimationPlaysPrefixedFramesWithTheirDelaysAndPauses()
    {
        SpriteAnimation a = Frames(s => s.m_FixedDeltas = new[] { 0.1f, 0.5f, 0.1f });
        Assert.Equal(new[] { "run0", "run1", "run2", "run0", "run1" }, Watch(a, 45));
        a.Pause();
        Run(1f);
        Assert.True(Shown(a) == "run1" && !a.m_IsPlaying);
        a.EndPause();
        Run(0.5f);
        Assert.Equal("run2", Shown(a));
    }

    /// <summary>
    /// At the end, Empty hides the sprite, FirstFrame shows run0 again, and no loop holds run2, and
    /// all three stop. Play(false) runs backward from run2: without looping it stops at run0, and
    /// with looping it wraps to run2.
    /// </summary>
    [Fact]
    public void SpriteAnimationEndsEmptyOnFirstFrameOrHeldAndPlaysBackward()
    {
        SpriteAnimation empty = Frames(s => s.m_LastFrameType = SpriteAnimation.LastFrameType.Empty);
        SpriteAnimation first = Frames(s => s.m_LastFrameType = SpriteAnimation.LastFrameType.FirstFrame);
        SpriteAnimation held = Frames(s => s.m_Loop = false);
        Run(0.25f);
        Assert.Equal("run2", Shown(empty));
        Run(0.2f);
        Assert.True(empty.m_IsHide && !empty.m_IsPlaying && !first.m_IsPlaying && Shown(first) == "run0" && !first.m_IsHide);
        Assert.True(!held.m_IsPlaying && Shown(held) == "run2");

        SpriteAnimation back = Frames(s => { s.m_AutoPlay = false; s.m_Loop = false; });
        back.Play(false);
        Assert.Equal(new[] { "run2", "run1", "run0" }, Watch(back, 30));
        Assert.False(back.m_IsPlaying);
        SpriteAnimation loop = Frames(s => s.m_AutoPlay = false);
        loop.Play(false);
        Assert.Equal(new[] { "run2", "run1", "run0", "run2", "run1" }, Watch(loop, 28));
    }

    /// <summary>
    /// Rounds to 4 places so tiny float differences don't fail the comparisons.
    /// </summary>
    static float[] Fields(Rect r) { return new[] { r.x, r.y, r.width, r.height }.Select(f => (float)System.Math.Round(f, 4)).ToArray(); }

    /// <summary>
    /// The viewport's corner transforms give a rect of (0.5,0.25,0.25,0.5) and an orthographic size
    /// of 2, which is fullSize 4 times the rect's 0.5 height. With the screen 1536 high, the ad
    /// panel's clip is 1476 high, 60 less, and centred at -798, which is -768 less half of 60. A
    /// drag of (10,-20) moves the item from (5,5) to (10,-5), adding half the delta.
    /// </summary>
    [Fact]
    public void ViewportClipAndDragFitTheScreen()
    {
        Camera view = null; UIPanel panel = null; GameObject drag = null;
        try
        {
            UnityHost.Scene(() =>
            {
                Obj("Main", null, "MainCamera").AddComponent<Camera>();
                view = Obj("View").AddComponent<Camera>();
                UIViewport vp = view.gameObject.AddComponent<UIViewport>();
                (vp.topLeft = Obj("TL").transform).position = new Vector3(0, 2.5f, 0);
                (vp.bottomRight = Obj("BR").transform).position = new Vector3(10f / 3, -2.5f, 0);
                vp.fullSize = 4;
            });
            UnityHost.Frame();
            Assert.Equal(new[] { 0.5f, 0.25f, 0.25f, 0.5f }, Fields(view.rect));
            Assert.Equal(2f, view.orthographicSize, 3);

            Screen.height = 1536; // the panel hangs from the screen top: its clip spans below the 60-high title
            UnityHost.Scene(() =>
            {
                (panel = Obj("Ads").AddComponent<UIPanel>()).gameObject.AddComponent<FixAdView>();
                (drag = Obj("Item")).AddComponent<DragItem>();
                drag.transform.localPosition = new Vector3(5, 5, 0);
            });
            UnityHost.Frame();
            Assert.Equal(new[] { 0f, -798f, 2000f, 1476f }, Fields(panel.clipRect));
            UnityHost.Send(drag, "OnDrag", new Vector2(10, -20));
            Assert.Equal(new Vector3(10, -5, 0), drag.transform.localPosition);
        }
        finally { Screen.height = 768; }
    }

    /// <summary>
    /// The helpers raise events for visibility, trigger enter and exit, and collision enter,
    /// passing the object and the other collider. Trigger stay has no listener, so it adds nothing.
    /// When the rope's parent drops from y 100 to 60, the rope's height of 50 grows by that 40 to
    /// 90.
    /// </summary>
    [Fact]
    public void EventHelpersForwardTheirMessagesAndRopeFollowsParent()
    {
        GameObject go = Obj("Thing");
        Collider2D hit = Obj("Other").AddComponent<BoxCollider2D>();
        var got = new List<string>();
        VisibleEvent.Get(go).BecameVisibleEvent += () => got.Add("visible");
        VisibleEvent.Get(go).BecameInvisibleEvent += () => got.Add("invisible");
        Collider2DEvent.Get(go).TriggerEnter2DEvent += (g, c) => got.Add("enter " + g.name + " " + c.name);
        Collider2DEvent.Get(go).TriggerExit2DEvent += (g, c) => got.Add("exit " + c.name);
        Collider2DEvent.Get(go).ColliderEnter2DEvent += (g, c) => got.Add("hit " + c.collider.name);
        foreach (string m in new[] { "OnBecameVisible", "OnBecameInvisible" }) UnityHost.Send(go, m);
        foreach (string m in new[] { "OnTriggerEnter2D", "OnTriggerExit2D", "OnTriggerStay2D" }) UnityHost.Send(go, m, hit);
        UnityHost.Send(go, "OnCollisionEnter2D", new Collision2D(hit));
        Assert.Equal(new[] { "visible", "invisible", "enter Thing Other", "exit Other", "hit Other" }, got);

        GameObject parent = Obj("Bucket");
        parent.transform.localPosition = new Vector3(0, 100, 0);
        UISprite rope = Obj("Rope", parent).AddComponent<UISprite>();
        rope.height = 50; rope.gameObject.AddComponent<RopeScale>();
        UnityHost.Frame();
        parent.transform.localPosition = new Vector3(0, 60, 0);
        UnityHost.Frame();
        Assert.Equal(90, rope.height);
    }

    // ---- 18: Spine rotate timeline ----
    /// <summary>The bone's angle after a timeline of (time, angle) keys is applied.</summary>
    static float Turn(float setup, float start, float time, float alpha, params float[] keys)
    {
        // Builds a skeleton whose bone 1 has the given setup and current rotation. It keys a
        // rotate timeline with (time, angle) pairs, applies it at time with alpha, and returns the
        // rotation rounded to 3 places.
        Skeleton sk = new Skeleton();
        Bone bone = new Bone(new BoneData { rotation = setup }) { rotation = start };
        sk.bones.Add(new Bone(new BoneData())); // the timeline turns bone 1
        sk.bones.Add(bone);
        RotateTimeline tl = new RotateTimeline(keys.Length / 2) { BoneIndex = 1 };
        for (int i = 0; i < keys.Length; i += 2) tl.SetFrame(i / 2, keys[i], keys[i + 1]);
        tl.Apply(sk, 0, time, null, alpha);
        return (float)System.Math.Round(bone.rotation, 3);
    }

    /// <summary>
    /// The keys are 0 at 1, 40 at 2 and 100 at 3, each added to the setup angle. Before the first
    /// key the bone stays at 7. Past the last key it is 10+100=110, and at 2.5 it is 10+70=80. At
    /// 1.5 with alpha 0.5, the target of 20 is mixed halfway from 4, giving 4+(20-4)*0.5=12.
    /// </summary>
    [Fact]
    public void RotateTimelineLeavesTurnsAndInterpolatesScaledByAlpha()
    {
        float[] keys = { 1, 0, 2, 40, 3, 100 };
        Assert.Equal(7f, Turn(10, 7, 0.5f, 1, keys));
        Assert.Equal(110f, Turn(10, 7, 3.5f, 1, keys));
        Assert.Equal(80f, Turn(10, 0, 2.5f, 1, keys));
        Assert.Equal(12f, Turn(0, 4, 1.5f, 0.5f, keys));
    }

    /// <summary>
    /// Between -170 and 170 the 340 difference wraps to -20, so a quarter of the way gives -175.
    /// From 170 to -170, three quarters of the way adds 15 to reach 185, shown as -175. Past a last
    /// key of 350 the result is -10. From 170, halfway to -170 by the short arc gives 180.
    /// </summary>
    [Fact]
    public void RotateTimelineTakesTheShortArcAcrossPlusMinus180()
    {
        Assert.Equal(-175f, Turn(0, 0, 0.25f, 1, 0, -170, 1, 170));
        Assert.Equal(-175f, Turn(0, 0, 0.75f, 1, 0, 170, 1, -170));
        Assert.Equal(-10f, Turn(0, 0, 2f, 1, 0, 0, 1, 350));
        Assert.Equal(180f, Turn(0, 170, 2f, 0.5f, 0, 0, 1, -170));
    }
}
