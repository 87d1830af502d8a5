/*
 * Builds the Stable scene in code through Load, which registers the paid app, plain prefabs and
 * Build as the level builder, then loads the level and runs 0.1 s. Build wires the prince, a
 * camera following him, two pages and each prop into fields that the tests drive by sending
 * trigger and visibility messages, tapping and stepping time. Draw seeds the random numbers so the
 * dog's choice of action is known, and AssertBackInControl checks the state each button action
 * must leave behind.
 */
using UnityEngine;
using Xunit;

public class StableTests : World
{
    /// <summary>
    /// Set by Build during Load; null in a test that has not called Load.
    /// </summary>
    GameObject prince, range, dogRoot, dog, ball, eatRoot, horse, dirty, brush, bg, page1, page2, kick, bucket, mouse, wooden, retinue;
    STA_Prince sta;
    ActionButton dogBtn, eatBtn, washBtn;
    CameraFollow follow;

    /// <summary>
    /// Sets the local position, so a child is placed relative to its parent: the dog at (0, -3)
    /// under DogRoot at 4 sits at world (4, -3).
    /// </summary>
    GameObject At(string name, float x, float y = 0, GameObject parent = null)
    {
        GameObject go = Obj(name, parent);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// An action button with a TweenScale, as a child of its prop; the range contact that shows it
    /// comes from Stay.
    /// </summary>
    static ActionButton Button(GameObject parent, ActionType type)
    {
        GameObject b = Obj("Button", parent);
        b.AddComponent<TweenScale>();
        ActionButton ab = b.AddComponent<ActionButton>();
        ab.m_ActionType = type;
        return ab;
    }

    void Build()
    {
        Obj("UICamera", null, "UICamera").AddComponent<Camera>();
        prince = Obj("Prince", null, "Prince");
        prince.AddComponent<SpriteRenderer>(); prince.AddComponent<Animator>(); prince.AddComponent<BoxCollider2D>();
        sta = prince.AddComponent<STA_Prince>();
        range = Obj("Range", prince, "Action Range");
        range.AddComponent<BoxCollider2D>();
        GameObject cam = Obj("Camera", null, "MainCamera");
        cam.AddComponent<Camera>();
        follow = cam.AddComponent<CameraFollow>(); follow.m_Target = prince.transform;
        // Pages at 0 and 46.45; after the prince moves to 50 the window test expects Page1 at
        // 92.9, two page widths ahead, and Page2 unchanged.
        page1 = At("Page1", 0); page2 = At("Page2", 46.45f);
        GameObject ms = Obj("MS_STA");
        MS_STA scene = ms.AddComponent<MS_STA>();
        scene.m_Prince = prince; scene.m_Page1 = page1.transform; scene.m_Page2 = page2.transform;
        ms.AddComponent<CheckUnlock>()._LevelType = CheckUnlock.LevelType.Stable;

        dogRoot = At("DogRoot", 4);
        dog = At("Dog", 0, -3, dogRoot);
        dog.AddComponent<SpriteRenderer>(); dog.AddComponent<Animator>(); dog.AddComponent<STA_Dog>();
        ball = At("Ball", -2, -3.5f, dogRoot);
        // Kinematic at rest, so the ball only flies once the fetch test releases it.
        ball.AddComponent<Rigidbody2D>().isKinematic = true; // resting on the floor
        DogRoot dr = dogRoot.AddComponent<DogRoot>();
        dr.m_Dog = dog; dr.m_Ball = ball; dr.m_ActionButton = dogBtn = Button(dogRoot, ActionType.Dog);

        horse = At("Horse", -6);
        dirty = Obj("Dirty", horse); brush = Obj("Brush", horse);
        eatRoot = At("Eat", -4);
        HorseEat he = eatRoot.AddComponent<HorseEat>();
        he.m_Horse = horse; he.m_ActionButton = eatBtn = Button(eatRoot, ActionType.HorseEat);
        GameObject wash = At("Wash", 8);
        HorseWash hw = wash.AddComponent<HorseWash>();
        // The horse is shared by eating and washing; HorseReset holds the wash button and the dirt
        // child.
        hw.m_Horse = horse; hw.m_Dirty = dirty; hw.m_Brush = brush; washBtn = Button(wash, ActionType.HorseWash);
        HorseReset hr = horse.AddComponent<HorseReset>();
        hr.m_Dirty = dirty; hr.m_ActionButton = washBtn;

        // The window's background starts 1 unit into the window at 20; the parallax check measures
        // its shift from there.
        GameObject window = At("Window", 20); bg = At("BG", 1, 0, window);
        window.AddComponent<STA_Window>().m_BGTra = bg.transform;
        kick = At("Kick", 30); bucket = Obj("Bucket", kick);
        kick.AddComponent<KickOver>().m_KickOver = bucket;
        mouse = Obj("Mouse"); mouse.AddComponent<Animator>(); mouse.AddComponent<STA_Mouse>();
        // Without gravity the wooden horse stays put until tapped.
        wooden = Obj("WoodenHorse"); wooden.AddComponent<Rigidbody2D>().gravityScale = 0; wooden.AddComponent<WoodenHorse>();
        retinue = Obj("Retinue"); retinue.AddComponent<Animator>(); retinue.AddComponent<Retinue>();
    }

    void Load()
    {
        RegisterApp(ExportType.GooglePaid);
        Clips("touch_blinking", "water_down", "shake_loop");
        // Plain prefab objects; spawned copies get "(Clone)" names that Clone looks up under their
        // parent.
        foreach (string n in new[] { "DogBall1", "DogBall2", "DogPee", "DogPlay", "HorseEat", "HorseWash", "KickOver" })
            UnityHost.Prefab(n, () => new GameObject(n));
        // The builder ignores the level name.
        UnityHost.LevelBuilder = n => Build();
        Application.LoadLevel("Stable");
        Run(0.1f);
    }

    /// <summary>Seeds the random numbers so DogRoot's next draw of 1 to 4 is this one.</summary>
    static void Draw(int want)
    {
        int s = 0;
        // Tries seeds 0, 1, 2 and on until one's first Range(1, 5), which yields 1 to 4, equals
        // want; a want outside 1 to 4 never matches and the loop keeps going.
        while (true) { Random.InitState(s); if (Random.Range(1, 5) == want) break; s++; }
        // The search used up a draw from the chosen seed, so reseeding puts that draw next.
        Random.InitState(s);
    }

    void Stay(ActionButton btn) { UnityHost.Send(btn.gameObject, "OnTriggerStay2D", range.GetComponent<Collider2D>()); }
    /// <summary>
    /// Shows the button and taps it, without waiting for the action to begin.
    /// </summary>
    void Press(ActionButton btn) { Stay(btn); Tap(btn.gameObject); }
    static bool Shown(GameObject go) { return go.GetComponent<SpriteRenderer>().enabled; }
    /// <summary>
    /// Looks up a child of parent by its clone name; null once the clone is destroyed.
    /// </summary>
    static Transform Clone(GameObject parent, string name) { return parent.transform.FindChild(name + "(Clone)"); }
    static bool Until(System.Func<bool> c, float s) { return UnityHost.RunUntil(c, s); }
    static string Anim(GameObject go) { return go.GetComponent<Animator>().currentState; }
    float X(GameObject go) { return go.transform.position.x; }
    /// <summary>
    /// Only go receives the message: other's collider entering go's trigger.
    /// </summary>
    void Enter(GameObject go, GameObject other) { UnityHost.Send(go, "OnTriggerEnter2D", other.GetComponent<Collider2D>()); }

    /// <summary>
    /// The state each action must restore: control, the prince shown with his collider on, and the
    /// button able to appear again.
    /// </summary>
    void AssertBackInControl(ActionButton btn)
    {
        Assert.Equal(Prince.State.Control, sta.m_State);
        Assert.True(Shown(prince) && prince.collider2D.enabled);
        Stay(btn);
        Assert.Equal(ActionButton.State.Appear, btn.m_State);
    }

    [Fact]
    public void DogFetchesTheBallAndThePrinceGetsControlBack()
    {
        Load();
        // Draw 3 is the fetch; 1 and 2 give pee and play in the theory below.
        Draw(3);
        Vector3 ballStart = ball.transform.localPosition;
        Press(dogBtn);
        // While the throw clone plays, dog, ball and prince are hidden and the prince faces left.
        Assert.True(Until(() => Clone(dogRoot, "DogBall1") != null, 5));
        Assert.Equal(Vector3.left, sta.m_Direction);
        Assert.False(dog.activeSelf || ball.activeSelf || Shown(prince));
        Rigidbody2D rb = ball.rigidbody2D;
        rb.isKinematic = false; // thrown off the floor
        Run(0.85f);
        // 0.85 s after release the ball is shown and flying up and to the left.
        Assert.True(ball.activeSelf && rb.velocity.x < 0 && rb.velocity.y > 0);
        Assert.True(Until(() => rb.velocity.y < 0 && ball.transform.localPosition.y <= -4, 3));
        rb.velocity = Vector2.zero; rb.isKinematic = true; // lands on the floor
        // Once the ball lands, the camera switches to the dog.
        Assert.True(Until(() => follow.m_Target == dog.transform, 3));
        float chaseStart = X(dog);
        Assert.True(Until(() => !ball.activeSelf, 10));
        // The dog catches the ball, hiding it, and stops 1 to 1.2 to its right.
        Assert.InRange(X(dog), X(ball) + 1, X(ball) + 1.2f);
        Assert.True(Until(() => Clone(dogRoot, "DogBall2") != null, 10));
        // It carries the ball back to where its chase began.
        Assert.Equal(chaseStart, X(dog), 3);
        Assert.True(Until(() => sta.m_State == Prince.State.Control, 3));
        // Control returns with the ball back at its start and the camera back on the prince.
        Assert.Equal(ballStart, ball.transform.localPosition);
        Assert.True(ball.activeSelf && follow.m_Target == prince.transform);
        AssertBackInControl(dogBtn);
    }

    [Theory]
    [InlineData(1, "DogPee", 4.8f)]
    [InlineData(2, "DogPlay", 2.5f)]
    public void DogPeesOrPlaysForItsTimeThenHandsBack(int draw, string prefab, float seconds)
    {
        Load();
        Draw(draw);
        Press(dogBtn);
        Assert.True(Until(() => Clone(dogRoot, prefab) != null, 5));
        Assert.Equal(prefab == "DogPee", ball.activeSelf);
        Run(seconds - 0.1f);
        Assert.False(dog.activeSelf);
        Run(0.15f);
        Assert.True(dog.activeSelf && ball.activeSelf && Clone(dogRoot, prefab) == null);
        AssertBackInControl(dogBtn);
    }

    [Fact]
    public void HorseEatsOutOfSightAndComesBackAfter3_2Seconds()
    {
        Load();
        Press(eatBtn);
        Assert.True(Until(() => Clone(eatRoot, "HorseEat") != null, 5));
        Assert.Equal(Vector3.right, sta.m_Direction);
        Assert.False(horse.activeSelf || Shown(prince));
        // The horse is still hidden 3.1 s after the clone appears and back by 3.25 s.
        Run(3.1f);
        Assert.False(horse.activeSelf);
        Run(0.15f);
        Assert.True(horse.activeSelf && Clone(eatRoot, "HorseEat") == null);
        AssertBackInControl(eatBtn);
    }

    [Fact]
    public void WashingRunsItsStepsAndTheHorseResetsOnlyWhileThePrinceIsInControl()
    {
        Load();
        Press(washBtn);
        // Taking the brush hides it, and the prince faces left.
        Assert.True(Until(() => !brush.activeSelf, 8));
        Assert.Equal(Vector3.left, sta.m_Direction);
        Assert.Equal("Brush", Anim(prince));
        float x = X(prince);
        Assert.True(Until(() => Anim(prince) == "BrushWater", 5));
        // He walks 3.42 left to BrushWater and reaches 5.99 left of his start when the dirt is
        // gone, hidden with the horse.
        Assert.Equal(x - 3.42f, X(prince), 2);
        Assert.True(Until(() => !dirty.activeSelf, 5));
        Assert.Equal(x - 5.99f, X(prince), 2);
        Assert.False(horse.activeSelf || Shown(prince));
        Assert.True(Until(() => Anim(prince) == "PutBrush", 8));
        // PutBrush brings him back to his start with the horse shown and still facing left.
        Assert.Equal(x, X(prince), 2);
        Assert.True(horse.activeSelf && sta.m_Direction == Vector3.left);
        Run(1.05f);
        // While PutBrush plays, the horse leaving view leaves the dirt off and the button stays
        // Pressed.
        UnityHost.Send(horse, "OnBecameInvisible");
        Assert.True(brush.activeSelf && !dirty.activeSelf);
        Assert.Equal(ActionButton.State.Pressed, washBtn.m_State);
        UnityHost.Send(prince, "ActionEnd"); // the PutBrush clip's end
        // After ActionEnd, the next time the horse leaves view the dirt comes back.
        UnityHost.Send(horse, "OnBecameInvisible");
        Assert.True(dirty.activeSelf);
        AssertBackInControl(washBtn);
    }

    [Fact]
    public void WindowParallaxIs0_04OfTheCameraOffsetAndPagesLoopAhead()
    {
        Load();
        prince.transform.position = new Vector3(50, 0);
        Run(10);   // the camera closes on the prince
        // Start 1 plus 0.04 times (camera x 50 minus window x 20) gives 2.2.
        Assert.Equal(1 + (50 - 20) * 0.04f, bg.transform.localPosition.x, 3);
        Assert.Equal(92.9f, X(page1), 2);
        Assert.Equal(46.45f, X(page2), 2);
    }

    [Fact]
    public void KickOverSpillsOnceUntilItLeavesView()
    {
        Load();
        // The range entering alone never kicks.
        for (int i = 0; i < 20; i++) Enter(kick, range);
        Assert.Equal(Prince.State.Control, sta.m_State);
        // Up to 40 body entries 0.1 s apart, until one starts the kick.
        for (int i = 0; i < 40 && sta.m_State == Prince.State.Control; i++) { Enter(kick, prince); Run(0.1f); }
        Assert.Equal("KickOver", Anim(prince));
        Assert.True(Until(() => Clone(kick, "KickOver") != null, 5));
        Assert.False(bucket.activeSelf || !UnityHost.Notes.Contains("sound water_down"));
        // The spill clone is mirrored, with scale x -1.
        Assert.Equal(-1, Clone(kick, "KickOver").localScale.x);
        for (int i = 0; i < 20; i++) { Enter(kick, prince); Run(0.1f); }
        // Further entries spawn no second spill: the bucket and one clone make two children.
        Assert.Equal(2, kick.transform.childCount);
        // Leaving view brings the bucket back and removes the clone.
        UnityHost.Send(kick, "OnBecameInvisible");
        Run(0.05f);
        Assert.True(bucket.activeSelf && Clone(kick, "KickOver") == null);
    }

    [Fact]
    public void PropsAnswerThePrinceAndTheFinger()
    {
        Load();
        UnityHost.Send(mouse, "OnBecameVisible");
        // The mouse plays nothing for 0.9 s after becoming visible and is Idle by 1.1 s.
        Run(0.9f);
        Assert.Empty(mouse.GetComponent<Animator>().played);
        Run(0.2f);
        Assert.Equal("Idle", Anim(mouse));
        UnityHost.Send(mouse, "OnBecameInvisible");
        UnityHost.Send(mouse, "OnBecameVisible");
        Run(0.5f);
        // Seen again and then with the prince facing left, it ends in Stop.
        sta.m_Direction = Vector3.left;
        Run(0.6f);
        Assert.Equal("Stop", Anim(mouse));

        // A tap rocks the wooden horse and starts its looping sound.
        Tap(wooden);
        Run(0.1f);
        Assert.True(wooden.transform.eulerAngles.z != 0 && UnityHost.Notes.Contains("sound shake_loop"));

        // The range, then 5.1 s later the prince's body, enter; the retinue plays nothing for 1.95
        // s and has appeared by 5.05 s.
        Enter(retinue, range);
        Run(5.1f);
        Enter(retinue, prince);
        Run(1.95f);
        Assert.Empty(retinue.GetComponent<Animator>().played);
        Run(3.1f);
        Assert.Equal("Appear", Anim(retinue));
    }
}
