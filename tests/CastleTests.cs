/*
 * Builds a small castle scene in code, drives it with simulated touches, pinches, trigger messages
 * and elapsed time, and then checks the prince, camera, buttons, sounds and level loads. Each test
 * calls Castle first. Castle registers the app for an edition, loads the clips, and builds the
 * cameras, scene root, prince, plots, rope, MS_SEL and the requested room buttons, and the fields
 * let the tests reach those objects. Touch, Near, Enter and Press feed input, Run and RunUntil
 * advance time, and results are read from the prince's position, floor state and Animator, the
 * saved prince position, and the notes the host records.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using B = SEL_Button.ButtonType;
using F = SEL_Prince.FloorState;

/// <summary>The castle (Select): camera intro, walking by touch, pinch zoom, floor changes, room buttons.</summary>
public class CastleTests : World
{
    /// <summary>
    /// Assigned during Castle's scene build and read by the tests and helpers.
    /// </summary>
    MS_SEL sel;
    SEL_Prince prince;
    SceneScale scale;
    Rope rope;
    Camera cam;
    /// <summary>
    /// Holds one SEL_Button per kind passed to Castle, so looking up a kind a test did not ask for
    /// throws.
    /// </summary>
    readonly Dictionary<B, SEL_Button> buttons = new Dictionary<B, SEL_Button>();

    /// <summary>
    /// Registers the app for the given edition and then builds the scene; kinds decides which room
    /// buttons exist. The default edition with no kinds gives a castle with no buttons.
    /// </summary>
    void Castle(ExportType edition = ExportType.GooglePaid, params B[] kinds)
    {
        RegisterApp(edition);
        Clips("stage_loop", "Stage_click", "Pulley_loop");
        UnityHost.Scene(() =>
        {
            GameObject c = Obj("Main Camera", null, "MainCamera");
            // The camera starts at the prince's height of -20 with orthographic size 30, and the
            // intro test expects it zoomed to 17 once the prince may move.
            c.transform.position = new Vector3(0, -20, -10);
            cam = c.AddComponent<Camera>();
            cam.orthographicSize = 30;
            // The UI camera and the panel collider tagged "UI" sit far off at x 1000, away from
            // the world, and the walking test expects a touch on the UI not to move the prince.
            Obj("UI Camera", null, "UICamera").AddComponent<Camera>().transform.position = new Vector3(1000, 0, -10);
            BoxCollider2D panel = Obj("UI Panel", null, "UI").AddComponent<BoxCollider2D>();
            panel.transform.position = new Vector3(1000, 4); panel.size = new Vector2(20, 1);
            GameObject root = Obj("SceneRoot");
            scale = root.AddComponent<SceneScale>();
            // Caps the pinch zoom at 1.5; the pinch test expects a huge pinch to stop there and
            // the scene never to shrink below 0.5.
            scale.m_MaxSize = 1.5f;
            GameObject p = Obj("Prince", root, "Prince");
            p.transform.position = new Vector3(0, -20);
            p.AddComponent<Animator>(); p.AddComponent<SpriteRenderer>(); p.AddComponent<BoxCollider2D>();
            prince = p.AddComponent<SEL_Prince>();
            // Each floor's walk limits are an x range, -30..30 below and -20..20 above. Pinch
            // scaling multiplies them, so at scale 1.2 the first floor's 30 becomes 36.
            prince.m_FirstFloorLimit = new Vector2(-30, 30); prince.m_SecondFloorLimit = new Vector2(-20, 20);
            prince.m_SecondStartPos = new Vector2(-15, 0);
            prince.m_Mask = Obj("Mask", root);
            // Each plot is the spot the prince walks to for a button: stairs (-25,-20), the way
            // down (-10,0), rope (25,-20), kitchen (12,-20) and hunting (-15,-20). Bedroom and
            // armour share one plot.
            prince.m_PlotStairs = Plot(-25, -20); prince.m_PlotStairsDown = Plot(-10, 0);
            prince.m_PlotRope = Plot(25, -20); prince.m_PlotKitchen = Plot(12, -20);
            prince.m_PlotHunting = Plot(-15, -20);
            prince.m_PlotBedroom = prince.m_PlotArmour = Plot(5, 0);
            CameraFollow follow = c.AddComponent<CameraFollow>();
            follow.m_Target = p.transform;
            // Keeps the camera centre within x -40..40, so in the intro test it stops at x 40
            // while the prince stands at 60.
            follow.m_MinXAndY = new Vector2(-40, -25); follow.m_MaxXAndY = new Vector2(40, 25);
            rope = Obj("Rope").AddComponent<Rope>();
            sel = Obj("MS_SEL").AddComponent<MS_SEL>();
            sel.m_Prince = p; sel.m_SceneRoot = root;
            // Each button is a UI sprite named after its kind, plus a trigger collider under the
            // scene root that the prince must enter before the button shows.
            foreach (B kind in kinds)
            {
                GameObject b = Obj(kind.ToString(), null, "UI");
                b.AddComponent<UISprite>().spriteName = kind.ToString();
                b.AddComponent<BoxCollider2D>(); b.AddComponent<TweenScale>();
                SEL_Button sb = b.AddComponent<SEL_Button>();
                sb.m_ButtonType = kind; sb.m_Button = b;
                sb.m_Trigger = Obj(kind + " Trigger", root);
                sb.m_Trigger.AddComponent<BoxCollider2D>().isTrigger = true;
                buttons[kind] = sb;
            }
        });
    }

    /// <summary>
    /// The animator sits at the given point. Its transform is where the prince walks, and a press
    /// saves it as his position.
    /// </summary>
    static SEL_Prince.Plot Plot(float x, float y)
    {
        Animator a = Obj("Plot").AddComponent<Animator>();
        a.transform.position = new Vector3(x, y);
        return new SEL_Prince.Plot { m_Animator = a, m_Transform = a.transform };
    }

    float X => prince.transform.position.x;
    bool Walking => prince.GetComponent<Animator>().GetBool("Walk");
    UISprite Sprite(B kind) => buttons[kind].GetComponent<UISprite>();

    /// <summary>
    /// Lifts every finger first, so each call starts a fresh single touch rather than adding a
    /// finger. The touch stays down until the next FingersUp.
    /// </summary>
    static void Touch(Vector3 screen) { FingerGestures.FingersUp(); FingerGestures.FingerDown(screen); }
    /// <summary>
    /// Touches the screen point of a world spot dx to the prince's right. The walking test shows
    /// that 1 unit away starts no walk and 4 units away does.
    /// </summary>
    void Near(float dx) { Touch(cam.WorldToScreenPoint(prince.transform.position + new Vector3(dx, 0))); }

    /// <summary>The prince steps into the button's trigger, as the physics would report.</summary>
    void Enter(B kind) { UnityHost.Send(buttons[kind].m_Trigger, "OnTriggerEnter2D", prince.collider2D); Run(0.2f); }

    /// <summary>
    /// A press needs the prince inside the trigger first, because the button is hidden and its
    /// collider is off until then.
    /// </summary>
    void Press(B kind) { Enter(kind); Tap(buttons[kind].gameObject); }

    /// <summary>
    /// Holding a touch at the right edge walks the prince past x 10. Leaving the trigger fades the
    /// button to alpha 0 and disables its collider, and re-entering shows it again. The press saves
    /// the kitchen plot (12,-20), and the level loads only after the Enter animation, first Loading
    /// and then Kitchen.
    /// </summary>
    [Fact]
    public void PrinceWalksToTheKitchenButtonAndItsPressLoadsTheKitchen()
    {
        Castle(ExportType.GooglePaid, B.Kitchen);
        // 3.6 s is past the intro; the intro test shows the prince may move from 3.6 s.
        Run(3.6f);
        Touch(new Vector3(1000, 384));
        Assert.True(UnityHost.RunUntil(() => X > 10, 10));
        FingerGestures.FingersUp();
        Enter(B.Kitchen);
        Assert.Equal(1f, Sprite(B.Kitchen).alpha);
        Assert.True(buttons[B.Kitchen].collider2D.enabled);
        UnityHost.Send(buttons[B.Kitchen].m_Trigger, "OnTriggerExit2D", prince.collider2D);
        Run(0.2f);
        Assert.Equal(0f, Sprite(B.Kitchen).alpha);
        Assert.False(buttons[B.Kitchen].collider2D.enabled);
        Enter(B.Kitchen);
        Tap(buttons[B.Kitchen].gameObject);
        Assert.Contains("sound Stage_click", UnityHost.Notes);
        Assert.Equal(new Vector3(12, -20), App.Mgr.MgrData.m_PrincePos);
        Run(1.4f);
        // 1.4 s after the press he is at 13.4, a little past the plot's 12, and in the Enter
        // state, yet no level has begun loading.
        Assert.Equal(13.4f, X, 1);
        Assert.Equal("Enter", prince.GetComponent<Animator>().currentState);
        Assert.DoesNotContain("level Loading", UnityHost.Notes);
        Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "Kitchen", 3));
        Assert.Equal(new[] { "level Loading", "level Kitchen" }, UnityHost.Notes.FindAll(n => n.StartsWith("level")));
    }

    /// <summary>
    /// The saved position (60,5) is set before the first frame. It puts him on the second floor
    /// even though it lies outside that floor's -20..20 limits. The camera is still at size 30 at
    /// 1.9 s, at 3.4 s he can't move, and at 3.6 s he can. By then the camera is at size 17 and
    /// clamped to x 40. The touch made during the intro is still held, so he walks left once
    /// allowed.
    /// </summary>
    [Fact]
    public void IntroZoomsToTheSavedPrinceOnHisFloorAndOnlyThenLetsHimMove()
    {
        Castle();
        App.Mgr.MgrData.m_PrincePos = new Vector3(60, 5);
        Run(1.9f);
        Assert.Equal(new Vector3(60, 5), prince.transform.position);
        Assert.Equal(F.SecondFloor, prince.m_FloorState);
        Assert.Contains("sound stage_loop", UnityHost.Notes);
        Assert.Equal(30f, cam.orthographicSize);
        // This touch is made while the prince can't move yet, and it is never lifted.
        Touch(new Vector3(0, 384));
        Run(1.5f);
        Assert.False(sel.m_PrinceCanMove);
        Assert.Equal(60f, X);
        Run(0.2f);
        Assert.True(sel.m_PrinceCanMove);
        Assert.Equal(17f, cam.orthographicSize, 2);
        Assert.Equal(new Vector3(40, 5), (Vector3)(Vector2)cam.transform.position);
        Run(0.5f);
        Assert.True(X < 60 && Walking);
    }

    /// <summary>
    /// After the intro he stands at 0. A touch 1 unit off him and a touch on the UI both leave him
    /// still. A touch 4 units right walks him 1.5 units in 0.5 s, which is 3 units per second. Held
    /// touches then carry him to the first floor's limits, 30 on the right and -30 on the left,
    /// where he stops facing left with x scale -1.
    /// </summary>
    [Fact]
    public void WalkingNeedsATouchOffThePrinceAndOffTheUiAndStopsAtTheFloorLimits()
    {
        Castle();
        Run(4.1f);
        Assert.Equal(0f, X);
        Assert.False(Walking);
        Near(1f);
        Run(0.5f);
        Touch(new Vector3(900, 691));
        Run(0.5f);
        Assert.Equal(0f, X);
        Assert.False(Walking);
        Near(4f);
        Run(0.5f);
        Assert.Equal(1.5f, X, 1);
        Touch(new Vector3(1000, 384));
        Run(15);
        Assert.InRange(X, 30f, 30.1f);
        Assert.False(Walking);
        Touch(new Vector3(10, 384));
        Run(25);
        Assert.InRange(X, -30.1f, -30f);
        Assert.Equal(-1f, prince.transform.localScale.x);
    }

    /// <summary>
    /// A 200 pinch takes the scene scale from 1 to 1.2 and multiplies the prince's limits and walk
    /// speed by it: 30 to 36, -20 to -24, and 3 to 3.6. Huge pinches clamp the scale at 1.5 and
    /// 0.5, so the first floor's -30 becomes -15. Once the stairs are pressed, a pinch leaves the
    /// size at 0.5.
    /// </summary>
    [Fact]
    public void PinchScalesTheSceneLimitsAndSpeedWithinBoundsButNotWhileChangingFloors()
    {
        Castle(ExportType.GooglePaid, B.Stairs);
        // Only 0.1 s in, so pinching works during the intro, before the prince may walk.
        Run(0.1f);
        FingerGestures.Pinch(Vector2.zero, Vector2.one, 200);
        Assert.Equal(1.2f, scale.transform.localScale.x, 3);
        Assert.Equal(36f, prince.m_FirstFloorLimit.y, 3);
        Assert.Equal(-24f, prince.m_SecondFloorLimit.x, 3);
        Assert.Equal(3.6f, prince.m_WalkSpeed, 3);
        FingerGestures.Pinch(Vector2.zero, Vector2.one, 10000);
        Assert.Equal(1.5f, scale.m_Size);
        FingerGestures.Pinch(Vector2.zero, Vector2.one, -10000);
        Assert.Equal(0.5f, scale.transform.localScale.x);
        Assert.Equal(-15f, prince.m_FirstFloorLimit.x, 3);
        Press(B.Stairs);
        FingerGestures.Pinch(Vector2.zero, Vector2.one, 500);
        Assert.Equal(0.5f, scale.m_Size);
    }

    /// <summary>
    /// Pressing the stairs sends him off, and a kitchen press in the meantime saves nothing and
    /// leaves its button hidden. Once the mask shows, he appears 7 s later at the second floor
    /// start (-15,0) in the Changing state and reaches SecondFloor 2 s after that. Going down, he
    /// is back at the stairs plot (-25,-20) 5.1 s after the down plot activates, and on the first
    /// floor 4 s later with the mask hidden.
    /// </summary>
    [Fact]
    public void StairsTakeThePrinceUpAfterSevenSecondsAndDownAgainIgnoringPressesMeanwhile()
    {
        Castle(ExportType.GooglePaid, B.Stairs, B.StairsDown, B.Kitchen);
        Run(3.6f);
        Press(B.Stairs);
        Press(B.Kitchen);
        // Vector3.zero is the untouched default, which shows the kitchen press did not save its
        // plot.
        Assert.Equal(Vector3.zero, App.Mgr.MgrData.m_PrincePos);
        Assert.Equal(0f, Sprite(B.Kitchen).alpha, 2);
        Assert.True(UnityHost.RunUntil(() => prince.m_Mask.activeSelf, 10));
        Run(6.9f);
        Assert.NotEqual(-15f, X);
        Run(0.2f);
        Assert.Equal(new Vector3(-15, 0), prince.transform.position);
        Assert.Equal(F.Changing, prince.m_FloorState);
        Run(2);
        Assert.Equal(F.SecondFloor, prince.m_FloorState);
        Press(B.StairsDown);
        Assert.True(UnityHost.RunUntil(() => prince.m_PlotStairsDown.m_Animator.gameObject.activeSelf, 10));
        Run(5.1f);
        Assert.Equal(new Vector3(-25, -20), prince.transform.position);
        Run(4);
        Assert.Equal(F.FirstFloor, prince.m_FloorState);
        Assert.False(prince.m_Mask.activeSelf);
    }

    /// <summary>
    /// On RopeUp the rope plot's lift animator goes to Down, then to Up when the rope turns Change,
    /// and the prince ends on the second floor under the scene root at x 21. RopeDown goes to
    /// PreDown, then to Down at Change, and ends on the first floor with the pulley loop stopped.
    /// </summary>
    [Fact]
    public void RopeLiftComesDownForThePrinceCarriesHimUpAndTakesHimDownAgain()
    {
        Castle(ExportType.GooglePaid, B.RopeUp, B.RopeDown);
        Run(3.6f);
        Animator lift = prince.m_PlotRope.m_Animator;
        Press(B.RopeUp);
        Assert.Equal("Down", lift.currentState);
        Assert.True(UnityHost.RunUntil(() => rope.m_State == Rope.State.Change, 10));
        Assert.Equal("Up", lift.currentState);
        Assert.True(UnityHost.RunUntil(() => rope.m_State == Rope.State.Up, 10));
        Assert.Equal(F.SecondFloor, prince.m_FloorState);
        Assert.Equal(sel.m_SceneRoot.transform, prince.transform.parent);
        Assert.Equal(21f, X, 2);
        Press(B.RopeDown);
        Assert.Equal("PreDown", lift.currentState);
        Assert.True(UnityHost.RunUntil(() => rope.m_State == Rope.State.Change, 10));
        Assert.Equal("Down", lift.currentState);
        Assert.True(UnityHost.RunUntil(() => rope.m_State == Rope.State.Down, 10));
        Assert.Equal(F.FirstFloor, prince.m_FloorState);
        Assert.False(App.Mgr.MgrAudio.IsPlaying("Pulley_loop"));
    }

    /// <summary>
    /// The press saves the hunting plot (-15,-20), but 2.2 s later he is still walking below x -6
    /// and no load has begun. Hunting loads within the next 2 s.
    /// </summary>
    [Fact]
    public void HuntingLoadsWhenThePrinceHasWalkedPastItsPlot()
    {
        Castle(ExportType.GooglePaid, B.Hunting);
        Run(3.6f);
        Press(B.Hunting);
        Assert.Equal(new Vector3(-15, -20), App.Mgr.MgrData.m_PrincePos);
        Run(2.2f);
        Assert.DoesNotContain("level Loading", UnityHost.Notes);
        Assert.True(X < -6 && Walking);
        Assert.True(UnityHost.RunUntil(() => Application.loadedLevelName == "Hunting", 2));
    }

    /// <summary>
    /// With the LevelUnlock3 key set, ApplePay shows Lock on Archery, Armour and Hunting, while
    /// GooglePaid shows every room's own sprite. Bedroom, Kitchen and Stable keep theirs in both
    /// editions.
    /// </summary>
    [Theory]
    [InlineData(ExportType.ApplePay, "Bedroom Kitchen Lock Stable Lock Lock")]
    [InlineData(ExportType.GooglePaid, "Bedroom Kitchen Archery Stable Armour Hunting")]
    public void LockedRoomsShowLockInLockingEditionsButNeverBedroomOrKitchen(ExportType edition, string sprites)
    {
        B[] rooms = { B.Bedroom, B.Kitchen, B.Archery, B.Stable, B.Armour, B.Hunting };
        PlayerPrefs.SetString("LevelUnlock3", "true");
        Castle(edition, rooms);
        Run(0.1f);
        // Joins the sprite names in rooms order with spaces, to compare with the data string.
        Assert.Equal(sprites, string.Join(" ", System.Array.ConvertAll(rooms, r => Sprite(r).spriteName)));
    }
}
