/*
 * Builds a small Hunting forest scene in code, loads it through the app's loading manager, and
 * checks the scene's behaviours by stepping frames, sending Unity messages and faking finger
 * input. Hunting registers the paid app, the sound clips and a level builder, so each test that
 * calls it gets the prince, parallax layers and animals that BuildForest stores in the fields
 * below. Touch, Tap and Finger stand in for physics contacts and touches, and Heard reads the
 * host's notes for played sounds. The ending, particle and cloud tests build their own objects and
 * never load the forest.
 */
using UnityEngine;
using Xunit;

public class HuntingTests : World
{
    /// <summary>
    /// Handles to the forest objects, assigned by BuildForest while the level loads; they stay null
    /// in a test that has not called Hunting.
    /// </summary>
    GameObject prince, arrow, range, near1, mid1, far1, far2, sq, trigL, trigR, dog, deer, button, rabbit, pig, page2, bird, songShu;
    /// <summary>
    /// The prince's Animator, whose currentState the shooting, squirrel and remount checks read.
    /// </summary>
    Animator anim;

    static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
    /// <summary>
    /// The world position is set after parenting, so a parent's placement does not offset the given
    /// x and y; z stays 0.
    /// </summary>
    static GameObject At(string name, float x, float y = 0, GameObject parent = null, string tag = null)
    {
        GameObject go = Obj(name, parent, tag);
        go.transform.position = new Vector3(x, y);
        return go;
    }
    // an animal: its serialized list of ignored grounds is empty, not null
    static GameObject Body<T>(string name, float x, string tag = null) where T : Component
    {
        GameObject go = At(name, x, 0, null, tag);
        Add<Animator>(go); Add<BoxCollider2D>(go);
        // Reflection finds the field by name on whichever animal type T is, so no shared base
        // class is needed; GetField(string) only sees public fields, and a T without one of that
        // name would make this line throw.
        typeof(T).GetField("m_IgnoreGrounds").SetValue(Add<T>(go), new Collider2D[0]);
        return go;
    }
    /// <summary>
    /// A trigger collider at (x, 0), used for the squirrel's side triggers and the prince's action
    /// range.
    /// </summary>
    static GameObject Trigger(string name, float x, GameObject parent = null, string tag = null)
    {
        GameObject go = At(name, x, 0, parent, tag);
        Add<BoxCollider2D>(go).isTrigger = true;
        return go;
    }

    // enters the forest through the game's loading, in a paid edition where it is open
    void Hunting()
    {
        RegisterApp(ExportType.GooglePaid);
        Clips("forest-afternoon_loop", "horsewalk_loop", "arrow", "squirrel_slider", "wildebeest_running", "Boar", "bird_flying", "squirrel_move");
        // The builder runs only when the loader reaches the Hunting level, so the scene objects
        // and fields exist only after LoadLevel.
        UnityHost.LevelBuilder = level => { if (level == "Hunting") BuildForest(); };
        App.Mgr.MgrLoading.LoadLevel("Hunting");
        // Waits up to 5 seconds for the level name to switch; if it never does, the test fails
        // here rather than later on null fields.
        Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "Hunting", 5));
        Run(0.2f);                                            // past the prince's 0.5 s touch guard
    }

    void BuildForest()
    {
        Add<Camera>(At("Main Camera", 0, 0, null, "MainCamera"));
        Add<Camera>(At("UI Camera", 0, 100, null, "UICamera"));
        prince = At("Prince", 0, 0, null, "Prince");
        Add<SpriteRenderer>(prince); anim = Add<Animator>(prince); Add<BoxCollider2D>(prince);
        // The bow is the prince's first child, at (1, 0.5) and turned 20 degrees; the shooting
        // test expects the arrow to start at that point and leave along that 20 degree heading.
        GameObject bow = At("Bow", 1, 0.5f, prince);
        bow.transform.rotation = Quaternion.Euler(0, 0, 20);
        // The range is a trigger child tagged Action Range; its collider is what the shoot button
        // is handed in OnTriggerStay2D.
        range = Trigger("Action Range", 0, prince, "Action Range");
        // The arrow waits below the scene at y -3 on layer 8 with a Rigidbody2D; the walking test
        // checks that layer 8 ignores collisions with itself once loaded.
        arrow = At("Arrow", 0, -3); arrow.layer = 8; Add<Rigidbody2D>(arrow);
        HUN_Prince hp = Add<HUN_Prince>(prince);
        hp.m_ArrowTra = bow.transform; hp.m_Arrow = arrow;

        // Near1 starts 54 behind the prince and Near2 53 ahead; the walking test expects Near1
        // moved to 52, that is 106 ahead, on load. Mid1 and Far1 start at 0 so their shift equals
        // their drift, and Far2 at 60 serves the wrap checks.
        near1 = At("Near1", -54); mid1 = At("Mid1", 0); far1 = At("Far1", 0); far2 = At("Far2", 60);
        GameObject ms = Obj("MS_HUN");
        Add<CheckUnlock>(ms)._LevelType = CheckUnlock.LevelType.Hunting;
        MS_HUN hun = Add<MS_HUN>(ms);
        hun.m_Prince = prince;
        hun.m_BG = new MS_HUN.BG { m_BgNear1 = near1.transform, m_BgNear2 = At("Near2", 53).transform, m_BgMid1 = mid1.transform, m_BgMid2 = At("Mid2", 53).transform, m_BgFar1 = far1.transform, m_BgFar2 = far2.transform };

        // The squirrel sits at -10, between TriggerLeft at -14 and TriggerRight at 2, and dashes
        // between LeftPos at -10 and RightPos at -2; the squirrel test expects it to reach -2 and
        // then come back to -10.
        Squirrel s = (sq = Body<Squirrel>("Squirrel", -10, "Squirrel")).GetComponent<Squirrel>();
        s.m_TriggerLeft = trigL = Trigger("TriggerLeft", -14); s.m_TriggerRight = trigR = Trigger("TriggerRight", 2);
        s.m_LeftPos = At("LeftPos", -10).transform; s.m_RightPos = At("RightPos", -2).transform;
        // The dog starts at -1, one unit left of the prince, which the dog test's range checks
        // depend on.
        dog = Body<Dog>("Dog", -1);
        // The deer's walk range is -1 to 1 around its start at 20; the animal test expects its x
        // to stay between 18.85 and 21.15 while it runs.
        deer = Body<Deer>("Deer", 20); deer.GetComponent<Deer>().m_WalkRange = new Vector2(-1, 1);
        // The shoot button is a child of the deer at (20, 2), and its TweenScale starts disabled.
        button = At("ShootButton", 20, 2, deer);
        Add<TweenScale>(button).enabled = false;
        Add<ActionButton>(button).m_ActionType = ActionType.Shoot;
        rabbit = Body<Rabbit>("Rabbit", 30);
        // The pig starts at 5 under Page1 at 0, with Page2 at 12; after running right the animal
        // test expects it reparented under Page2.
        GameObject page1 = At("Page1", 0); page2 = At("Page2", 12);
        Pig p = (pig = Body<Pig>("Pig", 5)).GetComponent<Pig>();
        pig.transform.parent = p.m_Page1 = page1.transform; p.m_Page2 = page2.transform;

        // The bird's perch is (3, 3), the position the bird test expects it to return to exactly.
        bird = At("Bird", 3, 3); Add<Animator>(bird); Add<Bird>(bird);
        // SongShu starts at (-3, -2) with sorting order 9, the values its test expects restored
        // after it resets.
        songShu = At("SongShu", -3, -2); Add<SpriteRenderer>(songShu).sortingOrder = 9; Add<Animator>(songShu); Add<SongShu>(songShu);
    }

    // a contact as 2D physics reports it: only between enabled colliders
    static void Touch(GameObject go, GameObject other)
    {
        // Only go receives the message, so each call delivers one side of a contact; a disabled
        // collider on either side suppresses it.
        Collider2D a = go.GetComponent<Collider2D>(), b = other.GetComponent<Collider2D>();
        if (a.enabled && b.enabled) UnityHost.Send(go, "OnTriggerEnter2D", b);
    }
    /// <summary>
    /// A finger held at the given screen x with a fixed y; the walking checks use 1000 to head
    /// right and 10 to head left.
    /// </summary>
    static void Finger(float screenX) { FingerGestures.FingerDown(new Vector2(screenX, 384)); }
    /// <summary>
    /// Finger down at x 500 and up again with no frame between, so it counts as a tap, not a hold.
    /// </summary>
    static void Tap() { Finger(500); FingerGestures.FingersUp(); }
    static float X(GameObject go) { return go.transform.position.x; }
    /// <summary>
    /// A played sound leaves a note "sound &lt;clip&gt;"; any such note since the run began counts.
    /// </summary>
    static bool Heard(string clip) { return UnityHost.Notes.Contains("sound " + clip); }
    static bool On(GameObject go) { return go.GetComponent<Collider2D>().enabled; }
    /// <summary>
    /// Angle of the vector in degrees, counter-clockwise from +x, in -180 to 180; for example (1,
    /// 1) gives 45.
    /// </summary>
    static float Heading(Vector2 v) { return (float)System.Math.Atan2(v.y, v.x) * Mathf.Rad2Deg; }

    [Fact]
    public void ShootButtonShootsTheArrowAlongTheFacingAndTheArrowTurnsWithItsFlight()
    {
        Hunting();
        // The prince's range staying on the button is what lets the following tap press it.
        UnityHost.Send(button, "OnTriggerStay2D", range.GetComponent<Collider2D>());
        Tap(button);
        Assert.True(anim.currentState == "Shoot" && prince.GetComponent<HUN_Prince>().m_State == Prince.State.Action);

        UnityHost.Send(prince, "Shoot");                       // the Shoot clip's event
        Rigidbody2D rb = arrow.GetComponent<Rigidbody2D>();
        Assert.True(arrow.transform.position == new Vector3(1, 0.5f) && Heard("arrow"));
        Assert.InRange(rb.velocity.magnitude, 6.2f, 16.7f);   // a 5 impulse on a 0.3-0.8 mass
        // The launch follows the bow's 20 degree turn to two decimal places.
        Assert.Equal(20f, Heading(rb.velocity), 2);
        Run(0.2f);
        // After 0.2 s of flight the arrow's z rotation matches its velocity heading to one
        // decimal, so it turns with its path every frame.
        Assert.Equal(Heading(rb.velocity), arrow.transform.eulerAngles.z, 1);
        Run(1.5f);
        // eulerAngles.z wraps into 0 to 360, so a heading of -30 degrees reads 330; a value above
        // 270 means the arrow points below the horizon.
        Assert.True(rb.velocity.y < 0 && arrow.transform.eulerAngles.z > 270);   // tilted down falling
        Assert.Equal(0.6f, arrow.transform.localScale.x, 3);

        UnityHost.Send(prince, "ActionEnd");                   // the clip's end
        // A finger held at screen x 10 turns the prince left before the next shot, which must
        // start at the bow's current x and fly up and to the left.
        Finger(10); Run(0.1f); FingerGestures.FingersUp(); Run(0.1f);
        UnityHost.Send(prince, "Shoot");
        Assert.Equal(X(prince.transform.GetChild(0).gameObject), X(arrow), 3);
        Assert.True(rb.velocity.x < 0 && rb.velocity.y > 0);
    }

    [Fact]
    public void WalkingDragsMidAndFarLayersWrapsThemAndLoopsTheHooves()
    {
        Hunting();
        // Layer 8 ignoring itself and the forest ambience loop are both expected as soon as the
        // level is up.
        Assert.True(Physics2D.GetIgnoreLayerCollision(8, 8) && App.Mgr.MgrAudio.IsPlaying("forest-afternoon_loop"));
        Assert.Equal(52, X(near1), 3);                          // 54 behind the prince: jumped 106 ahead
        float p0 = X(prince), m0 = X(mid1), f0 = X(far1);
        // The hoof loop plays only while the finger keeps the prince walking; 0.1 s after the
        // finger lifts it must have stopped.
        Finger(1000); Run(1);
        Assert.True(App.Mgr.MgrAudio.IsPlaying("horsewalk_loop"));
        FingerGestures.FingersUp(); Run(0.1f);
        Assert.False(App.Mgr.MgrAudio.IsPlaying("horsewalk_loop"));
        float d = X(prince) - p0;
        // Mid moves 0.2 and far 0.5 of the prince's travel, to one decimal; a walk of 4 units
        // would move Mid1 by 0.8 and Far1 by 2.
        Assert.Equal(0.2f * d, X(mid1) - m0, 1);
        Assert.Equal(0.5f * d, X(far1) - f0, 1);
        Assert.True(X(near1) == 52 && X(far2) > 60);            // near stays; far dragged, not wrapped
        // Turning left for only 0.1 s takes Far2 from beyond 60 to below 0, a jump too large for
        // drift, so it must have wrapped.
        Finger(10); Run(0.1f);
        Assert.True(X(far2) < 0);                               // heading left: wrapped behind
    }

    [Fact]
    public void SquirrelDashesOnlyThroughItsArmedTriggerAndStartlesThePrinceAndTheDog()
    {
        Hunting();
        Touch(trigR, prince);                                  // right side unarmed at start
        Run(0.5f);
        // The squirrel has not moved from -10 and its collider is still off, so the unarmed right
        // trigger did nothing.
        Assert.True(X(sq) == -10 && !On(sq));
        Touch(trigL, prince);
        Run(0.3f);
        // Through the armed left trigger it dashes right with its sound, its collider turns on,
        // and the used trigger turns off so it cannot fire twice.
        Assert.True(X(sq) > -10 && Heard("squirrel_slider") && On(sq) && !On(trigL));
        Touch(prince, sq); Touch(dog, sq);                     // the dashing squirrel touches them
        Assert.Equal(Prince.State.Action, prince.GetComponent<HUN_Prince>().m_State);
        // Either Unseat or Scare is accepted as the prince's reaction to the hit.
        Assert.Contains(anim.currentState, new[] { "Unseat", "Scare" });
        Assert.Equal(Dog.AnimState.Bark, dog.GetComponent<Dog>().m_AnimState);
        Run(1);
        Assert.Equal(-2, X(sq), 3);
        Assert.True(!On(sq) && On(trigR) && sq.transform.localScale.x < 0);  // faces back
        // The return dash goes through the now armed right trigger, which is disarmed again while
        // the left one is re-armed.
        Touch(trigR, prince);
        Run(1.1f);
        Assert.Equal(-10, X(sq), 3);
        Assert.True(On(trigL) && !On(trigR));
        Assert.NotEqual(Dog.AnimState.Bark, dog.GetComponent<Dog>().m_AnimState);   // bark over
    }

    [Fact]
    public void TapRemountsOnlyAfterUnseatHasPlayedThrough()
    {
        Hunting();
        Touch(trigL, prince); Run(0.1f);
        // Touch only reaches the prince while the dashing squirrel's collider is on; hits repeat
        // until Unseat plays, and a tap during Scare must leave Scare playing.
        while (anim.currentState != "Unseat")
        {
            Touch(prince, sq);
            if (anim.currentState == "Scare") { Tap(); Assert.Equal("Scare", anim.currentState); }
        }
        // A tap 0.5 s into Unseat is ignored, but one after 1.1 s in all starts Goup.
        Run(0.5f); Tap();
        Assert.Equal("Unseat", anim.currentState);
        Run(0.6f); Tap();
        Assert.Equal("Goup", anim.currentState);
    }

    [Fact]
    public void DogFollowsOnlyAPrinceBeyondItsRange()
    {
        Hunting();
        prince.transform.position = new Vector3(2.5f, 0);      // within the smallest range (4)
        Run(0.6f);
        Assert.Equal(-1, X(dog), 3);
        prince.transform.position = new Vector3(7, 0);         // 8 away: past the largest range (7)
        Run(0.5f);
        Assert.Equal(Dog.AnimState.Walk, dog.GetComponent<Dog>().m_AnimState);
        // After 0.5 s of walking the dog has come right toward the prince and faces right, with
        // positive scale x.
        Assert.True(X(dog) > -0.2f && dog.transform.localScale.x > 0);
        prince.transform.position = new Vector3(-12, 0);
        Run(0.5f);
        // With the prince far to its left, the dog turns to face left.
        Assert.True(dog.transform.localScale.x < 0);
    }

    [Fact]
    public void AnimalsRunOnTheirActionWithinTheirRangeThenStop()
    {
        Hunting();
        // ActionBegin is sent to all three animals in the same frame.
        foreach (GameObject a in new[] { rabbit, pig, deer }) a.SendMessage("ActionBegin");
        // min and max track the deer's x from its start at 20, across the whole wait.
        float min = 20, max = 20;
        int ran = 0;
        Assert.True(UnityHost.RunUntil(() =>
        {
            min = System.Math.Min(min, X(deer)); max = System.Math.Max(max, X(deer));
            bool d = deer.GetComponent<Deer>().m_AnimState == Deer.AnimState.Run, p = pig.GetComponent<Pig>().m_AnimState == Pig.AnimState.Run;
            // ran is a bit set: 1 for the deer, 2 for the pig and 4 for the rabbit, set once each
            // has been seen running; the wait ends at 7 with deer and pig stopped, within 4.6 s.
            ran |= (d ? 1 : 0) | (p ? 2 : 0) | (rabbit.GetComponent<Rabbit>().m_AnimState == Rabbit.AnimState.Run ? 4 : 0);
            return ran == 7 && !d && !p;
        }, 4.6f));
        Assert.True(min < 19.5f && max > 20.5f && min > 18.85f && max < 21.15f);  // turned back at 20 +-1
        Assert.True(Heard("Boar") && Heard("wildebeest_running"));
        Assert.True(X(pig) > 8);                                 // away from the prince on its left
        Assert.Equal(page2.transform, pig.transform.parent);     // handed to the nearer page
    }

    [Fact]
    public void BirdFliesOffWhenTappedAndComesBackToItsPerch()
    {
        Hunting();
        // A press makes the bird fly off with its sound; 1 s later it must be left of and above
        // its perch.
        UnityHost.Send(bird, "OnPress", true);
        Assert.True(bird.GetComponent<Animator>().currentState == "Fly" && Heard("bird_flying"));
        Run(1);
        Assert.True(X(bird) < 3 && bird.transform.position.y > 3);
        // Coming back to Stop may take up to 40 s, and it must end exactly on its perch with scale
        // x 1.
        Assert.True(UnityHost.RunUntil(() => bird.GetComponent<Animator>().currentState == "Stop", 40));
        Assert.True(bird.transform.position == new Vector3(3, 3) && bird.transform.localScale.x == 1);
    }

    [Fact]
    public void SongShuAppearsInViewAndResetsLater()
    {
        Hunting();
        SpriteRenderer sr = songShu.GetComponent<SpriteRenderer>();
        Animator a = songShu.GetComponent<Animator>();
        // Becoming visible arms SongShu; Appear must start within 7.1 s.
        UnityHost.Send(songShu, "OnBecameVisible");
        Assert.True(UnityHost.RunUntil(() => a.currentState == "Appear", 7.1f));
        Run(3);
        // 3 s into Appear it has climbed to y 8, drawn at sorting order 30, with its sound played.
        Assert.True(Heard("squirrel_move") && sr.sortingOrder == 30);
        Assert.Equal(8, songShu.transform.position.y, 3);
        // 39 s on it is still in Appear; 21 s more and it is back in Stop at y -2 with order 9.
        Run(39);
        Assert.Equal("Appear", a.currentState);
        Run(21);
        Assert.True(a.currentState == "Stop" && sr.sortingOrder == 9);
        Assert.Equal(-2, songShu.transform.position.y, 3);
    }

    /// <summary>
    /// A bare ending scene: LOG_Prince with hidden prince and horse objects, run 0.1 s so it has
    /// started.
    /// </summary>
    static LOG_Prince Ending()
    {
        RegisterApp(ExportType.GooglePaid);
        LOG_Prince lp = null;
        UnityHost.Scene(() =>
        {
            lp = Add<LOG_Prince>(Obj("Log")); Add<SpriteRenderer>(lp.gameObject);
            lp.m_Prince = Obj("Prince"); lp.m_Horse = Obj("Horse");
            lp.m_Prince.SetActive(false); lp.m_Horse.SetActive(false);
        });
        Run(0.1f);
        return lp;
    }

    [Fact]
    public void EndingShowsPrinceAndHorseThenReturnsToTitle()
    {
        LOG_Prince lp = Ending();
        UnityHost.Send(lp.gameObject, "HorseRun");
        // HorseRun shows the prince and horse and hides the ending's own sprite.
        Assert.True(lp.m_Prince.activeSelf && lp.m_Horse.activeSelf && !lp.GetComponent<SpriteRenderer>().enabled);
        // The title must not load before 4.9 s and must load within the following second.
        Run(4.9f);
        Assert.DoesNotContain("level Title", UnityHost.Notes);
        Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "Title", 1));
    }

    [Fact]
    public void TapOnTheEndingLoadsTitleAtOnce()
    {
        // A click skips that wait: the title loads within 0.5 s.
        UnityHost.Send(Ending().gameObject, "OnClick");
        Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "Title", 0.5f));
    }

    [Fact]
    public void ParticlesTakeTheSpritesSorting()
    {
        GameObject go = Obj("Sparks");
        SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
        // After one frame the particle renderer must carry the sprite's layer 3 and order 42.
        sprite.sortingLayerID = 3;
        sprite.sortingOrder = 42;
        go.AddComponent<ParticleSystem>();
        ParticleSystemRenderer particles = go.AddComponent<ParticleSystemRenderer>();
        go.AddComponent<ParticleDepth>();
        UnityHost.Frame();
        Assert.Equal(new[] { 3, 42 }, new[] { particles.sortingLayerID, particles.sortingOrder });
    }

    [Fact]
    public void CloudsDriftRightAndWrapToTheLeftEdge()
    {
        CloudMove cloud = Obj("Cloud").AddComponent<CloudMove>();
        cloud.m_MoveWidth = 10;
        // Equal min and max speeds fix the speed at 2 units per second, so 0.5 s moves it from x 3
        // to 4.
        cloud.m_MinSpeed = cloud.m_MaxSpeed = 2;
        cloud.transform.localPosition = new Vector3(3, 1, 5);
        Run(0.5f);
        Assert.Equal(4, cloud.transform.localPosition.x, 1);
        // The next 0.6 s would carry it to 5.2; instead it must lie between -5 and -4.7, wrapped
        // to the left edge, with y kept at 1 and z reset from 5 to 0.
        Run(0.6f);
        Vector3 p = cloud.transform.localPosition;
        Assert.True(p.x > -5 && p.x < -4.7f && p.y == 1 && p.z == 0);
    }
}
