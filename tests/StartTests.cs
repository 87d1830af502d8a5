/*
 * Drives the title screen and level loading on the host: it builds the title scene by hand,
 * advances simulated time with Run, and reads the host's notes of played sounds and loaded levels
 * to check their order and timing. The constructor registers the App prefab, the sound clips and a
 * level builder, so every test starts from the same world before BuildTitle adds the title scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start and level loading, as the example runs them.</summary>
public class StartTests : World
{
    MS_Title title;

    public StartTests()
    {
        RegisterApp();
        Clips("index_loop", "index_play", "loading");
        // Only the Loading level gets an object when it loads, an MS_Loading, so the loading
        // screen's own code runs; every other level loads empty.
        UnityHost.LevelBuilder = level => { if (level == "Loading") new GameObject("MS_Loading").AddComponent<MS_Loading>(); };
    }

    void BuildTitle()
    {
        UnityHost.Scene(() =>
        {
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("UI Root").AddComponent<UIRoot>();
            // Kept in a field because the first test expects this title component to become the
            // App's scene manager.
            title = new GameObject("MS_Title").AddComponent<MS_Title>();
            title.m_Title = Animated("Title");
            title.m_Prince = Animated("Prince");
            title.m_Play = Animated("Play");
        });
    }

    static GameObject Animated(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Animator>();
        return go;
    }

    /// <summary>
    /// Keeps the host's "level ..." notes in load order, so a test can compare the exact sequence
    /// of loaded levels.
    /// </summary>
    static string[] Levels() { return UnityHost.Notes.Where(n => n.StartsWith("level ")).ToArray(); }

    [Fact]
    public void TitleIntroThenPlayLoadsTheCastleThroughTheLoadingScreen()
    {
        BuildTitle();
        Assert.NotNull(App.Mgr.MgrData);
        Assert.NotNull(App.Mgr.MgrLoading);
        Assert.Same(title, App.Mgr.MgrScene);
        Animator titleAnim = title.m_Title.GetComponent<Animator>(), princeAnim = title.m_Prince.GetComponent<Animator>();

        // The clock starts at 0: nothing has played by 0.45 s, the title's Appear state is set by
        // 0.55 s, and the Play button is shown by 1.05 s.
        Run(0.45f);
        Assert.Empty(titleAnim.played);
        Assert.False(title.m_Play.activeSelf);
        Run(0.1f);
        Assert.Equal("Appear", titleAnim.currentState);
        Run(0.5f);
        Assert.True(title.m_Play.activeSelf);
        Assert.Equal("Appear", title.m_Play.GetComponent<Animator>().currentState);

        // This tap lands at 1.05 s, so it must leave no sound.
        Tap(title.m_Play);   // not live before 1.7 s
        Run(0.1f);
        Assert.DoesNotContain("sound index_play", UnityHost.Notes);

        // At 1.85 s the button is live: two taps must give exactly one sound, and the button's
        // Animator is switched off.
        Run(0.7f);
        Tap(title.m_Play);
        Tap(title.m_Play);
        Assert.Single(UnityHost.Notes, "sound index_play");
        Assert.False(title.m_Play.GetComponent<Animator>().enabled);
        Run(0.5f);
        Assert.Equal("Idle", princeAnim.currentState);

        // The prince idles by 2.35 s; no level has loaded by 3.55 s, and by 4.55 s Loading and
        // then Select have loaded.
        Run(1.2f);
        Assert.Empty(Levels());
        Run(1f);
        Assert.Equal(new[] { "level Loading", "level Select" }, Levels());
        Assert.Contains("sound loading", UnityHost.Notes);
        Assert.Equal("Select", Application.loadedLevelName);
        Assert.True(App.Mgr);   // the App and its managers survive the loads
    }

    [Fact]
    public void LoadingFadesOutAroundEachLevelAndBackIn()
    {
        BuildTitle();
        App.Mgr.MgrLoading.LoadLevel("Kitchen", 0);
        Run(0.05f);
        // Looked up after one short step, once the load has created the overlay.
        FadeScene fade = Object.FindObjectOfType<FadeScene>();
        Run(0.2f);
        Assert.True(GUI.color.a > 0.5f);      // fading out before Loading
        Assert.Empty(Levels());
        // Runs until Kitchen is the loaded level, with 2 as the limit, rather than fixing how long
        // the load takes.
        UnityHost.RunUntil(() => Application.loadedLevelName == "Kitchen", 2);
        Assert.Equal(new[] { "level Loading", "level Kitchen" }, Levels());
        Run(0.5f);
        // Unity's bool conversion is false for a destroyed object, so this checks that the overlay
        // survived both loads.
        Assert.True(fade);                     // the overlay outlives the loads
        Assert.Equal(0, GUI.color.a);          // and has faded back in
    }

    [Fact]
    public void SceneManagerLoadsOneLevelAtATime()
    {
        BuildTitle();
        // Bedroom is asked for with a 0.5 s delay and Kitchen right after with none; by 0.7 s only
        // Bedroom has loaded, so the second request, made while the first was pending, must never
        // load.
        App.Mgr.MgrScene.LoadLevel("Bedroom", 0.5f);
        App.Mgr.MgrScene.LoadLevel("Kitchen", 0f);
        Run(0.5f);
        Assert.Empty(Levels());
        Run(0.2f);
        Assert.Equal(new[] { "level Bedroom" }, Levels());
    }

    [Fact]
    public void AMissingBundleLogsItsErrorAndLoadsNothing()
    {
        BuildTitle();
        // Both managers are tried with levels that have no bundle; only the Loading screen itself
        // loads, and each missing target's .unity3d name must appear in an error log.
        App.Mgr.MgrScene.LoadLevel("Dungeon", 0);
        App.Mgr.MgrLoading.LoadLevel("Cellar", 0);
        Run(2f);
        Assert.Equal(new[] { "level Loading" }, Levels());
        Assert.Contains(UnityHost.Logs, l => l.StartsWith("Error: ") && l.Contains("Dungeon.unity3d"));
        Assert.Contains(UnityHost.Logs, l => l.StartsWith("Error: ") && l.Contains("Cellar.unity3d"));
    }
}
