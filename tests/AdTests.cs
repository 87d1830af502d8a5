/*
 * Tests the cross-promotion ad button and its list from start to finish. Serve points http_proxy
 * at a server started by StandInServer.Start, rooted at the shipped ad folder or at an edited temp
 * copy of it. Build registers the app (id 101), the number-lock quiz and the AdItem, AdSpace and
 * Ad/AdView prefabs, and builds a scene holding an AdButton. Each test then runs simulated time
 * and inspects the button, the view and its items. Tests call Serve before Build, except the
 * no-network test. Dispose puts the proxy back and stops the server, so one test's server never
 * reaches the next.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Cross-promotion ads against the stand-in ad server, reached through http_proxy.</summary>
public class AdTests : World
{
    /// <summary>
    /// Read when the test class is constructed, before any Serve. If http_proxy was unset this is
    /// null, and setting null again in Dispose removes the variable.
    /// </summary>
    readonly string savedProxy = Environment.GetEnvironmentVariable("http_proxy");
    AdButton button;

    public AdTests() { Clips("button_press"); }

    /// <summary>
    /// Restores the proxy first, then stops the server, then lets the base class tear down the
    /// world.
    /// </summary>
    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("http_proxy", savedProxy);
        StandInServer.Stop();
        base.Dispose();
    }

    /// <summary>
    /// Walks up from the test binary's folder to the first ancestor that holds stubs/Services/ad.
    /// It returns the Services folder, which is the parent of ad, so callers append "ad"
    /// themselves. It throws once it passes the filesystem root without a match.
    /// </summary>
    static string AdFolder()
    {
        for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, "stubs", "Services", "ad"))) return Path.Combine(d.FullName, "stubs", "Services");
        throw new DirectoryNotFoundException("stubs/Services/ad");
    }

    /// <summary>Serves the shipped ad folder, or a copy whose config is changed by edit.</summary>
    static string Serve(Func<string, string> edit = null)
    {
        // With no edit, the shipped folder itself is served, and tests must not change files under
        // it.
        string root = AdFolder();
        if (edit != null)
        {
            // Each edited copy goes in its own GUID-named temp folder, so runs never share files.
            // Only ad/Texture and ad/AdConfig.json are copied.
            string copy = Path.Combine(Path.GetTempPath(), "ad-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(copy, "ad", "Texture"));
            foreach (string f in Directory.GetFiles(Path.Combine(root, "ad", "Texture"))) File.Copy(f, Path.Combine(copy, "ad", "Texture", Path.GetFileName(f)));
            // edit receives the shipped config text and must return the full new text. An identity
            // edit gives an unchanged but writable copy.
            File.WriteAllText(Path.Combine(copy, "ad", "AdConfig.json"), edit(File.ReadAllText(Path.Combine(root, "ad", "AdConfig.json"))));
            root = copy;
        }
        // Returns the served root so a test can change files that the running server will read
        // next.
        Environment.SetEnvironmentVariable("http_proxy", StandInServer.Start(root));
        return root;
    }

    void Build(ExportType edition)
    {
        // App id 101 is this app, which the random-type test expects never to be picked.
        RegisterApp(edition, app => app._AppID = 101);
        RegisterNumLock();
        // The returned prefab objects are wired into AdView below, so the item and space prefabs
        // must exist before the Ad/AdView factory runs.
        GameObject item = UnityHost.Prefab("AdItem", () =>
        {
            GameObject go = Obj("AdItem");
            go.AddComponent<UITexture>();
            go.AddComponent<BoxCollider2D>();
            AdItem ai = go.AddComponent<AdItem>();
            ai._Empty = Obj("Empty", go).AddComponent<UISprite>();
            ai._Loading = Obj("Loading", go);
            return go;
        });
        GameObject space = UnityHost.Prefab("AdSpace", () => Obj("AdSpace"));
        UnityHost.Prefab("Ad/AdView", () =>
        {
            GameObject go = Obj("AdView");
            AdView view = go.AddComponent<AdView>();
            view._AdItem = item;
            view._AdSpace = space;
            view._Close = Obj("Close", go);
            view._MoveView = Obj("MoveView", go);
            view._MoveView.AddComponent<UIScrollView>();
            view._BG = Obj("BG", go).AddComponent<UITexture>();
            return go;
        });
        // The tween starts disabled, so its being enabled later shows that a button picture
        // arrived.
        UnityHost.Scene(() =>
        {
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("UI Root").AddComponent<UIRoot>();
            button = Obj("AdButton").AddComponent<AdButton>();
            button._Button = Obj("Button", button.gameObject);
            button._Button.AddComponent<UITexture>();
            button._Tween = button.gameObject.AddComponent<TweenPosition>();
            button._Tween.enabled = false;
        });
    }

    /// <summary>A parent reads the sum and presses the right answer.</summary>
    static void PassQuiz()
    {
        // The first pause lets the NumLockView appear. The second lets the right answer take
        // effect before the caller checks the outcome.
        Run(0.1f);
        Answer(UnityEngine.Object.FindObjectOfType<NumLockView>(), true);
        Run(0.7f);
    }

    static AdItem[] Items() { return UnityEngine.Object.FindObjectsOfType<AdItem>(); }

    [Fact]
    public void ButtonFromTheServerOpensTheListAndAnItemOpensItsStorePage()
    {
        Serve();
        Build(ExportType.GoogleFree);
        // Half a second is enough for the config and the button picture to load from the server.
        Run(0.5f);
        UITexture tex = button._Button.GetComponent<UITexture>();
        Assert.Equal(new[] { 110, 50 }, new[] { tex.width, tex.height });   // half of app 102's button picture
        Assert.True(button._Tween.enabled);

        UnityHost.Send(button._Button, "OnClick");
        UnityHost.Send(button._Button, "OnClick");   // ignored for 0.3 s
        Run(0.5f);
        // A single view shows that the second click was dropped.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<AdView>());
        AdView view = UnityEngine.Object.FindObjectOfType<AdView>();
        Assert.Equal(new[] { 250 / 255f, 1f }, new[] { view._BG.color.r, view._BG.color.a });   // the config's colour at full alpha
        AdItem[] items = Items().OrderByDescending(i => i.transform.localPosition.y).ToArray();
        Assert.Equal(new[] { -145f, -390f }, items.Select(i => i.transform.localPosition.y));   // 102 (250 high) then 103 (200 high)
        // The collider is 600 wide and as high as app 102's 250-high picture.
        Assert.Equal(new Vector2(600, 250), items[0].GetComponent<BoxCollider2D>().size);
        Assert.False(items[0]._Loading);

        // Pressing an item only opens the store after the quiz is passed, and then exactly one URL
        // is opened.
        UnityHost.Send(items[0].gameObject, "OnClick");
        PassQuiz();
        Assert.Equal(new[] { "https://apps.example/google/102" }, Application.OpenedUrls);

        UnityHost.Send(view._Close, "OnPress", true);
        Run(0.1f);
        // Unity's bool conversion is false for a destroyed object, so this checks that Close
        // removed the view.
        Assert.False(view);
    }

    [Fact]
    public void RandomTypePicksWithinTheMaximumAndNeverThisApp()
    {
        // The Replace calls depend on the exact text "\"Type\": 0" and "\"GoogleMaxNum\": 2" in
        // the shipped config. If that formatting changes, nothing is replaced and the test runs
        // against the wrong config.
        Serve(json => json.Replace("\"Type\": 0", "\"Type\": 1").Replace("\"GoogleMaxNum\": 2", "\"GoogleMaxNum\": 1"));
        var shown = new System.Collections.Generic.HashSet<int>();
        for (int seed = 0; seed < 12; seed++)
        {
            // Each seed gets a fresh world, so RandomList and the button come only from that
            // seed's run.
            UnityHost.Reset();
            UnityHost.EchoLogs = false;
            UnityEngine.Random.InitState(seed);
            Build(ExportType.GoogleFree);
            Run(0.5f);
            Assert.Single(AdView.RandomList);
            shown.Add(AdView.RandomList[0]);
            // The button width shows which app's picture loaded: 110 for app 102 and 100 for app
            // 103.
            Assert.Equal(AdView.RandomList[0] == 102 ? 110 : 100, button._Button.GetComponent<UITexture>().width);
        }
        // Across seeds 0 to 11, both other apps must appear, and app 101 must never appear.
        Assert.Equal(new[] { 102, 103 }, shown.OrderBy(i => i));
    }

    [Fact]
    public void RandomTypeWithNoOtherAppShowsNoPictureButStillListens()
    {
        // Blanking both store links leaves no app to pick. The test expects no picture, so the
        // tween stays off, but a click listener is still attached.
        Serve(json => json.Replace("\"Type\": 0", "\"Type\": 1").Replace("https://apps.example/google/102", "").Replace("https://apps.example/google/103", ""));
        Build(ExportType.GoogleFree);
        Run(0.5f);
        Assert.False(button._Tween.enabled);
        Assert.NotNull(UIEventListener.Get(button._Button).onClick);
    }

    [Fact]
    public void ASingleAppIsCentredWithScrollingOff()
    {
        Serve();
        // With the shipped config, this edition gives a single list item.
        Build(ExportType.AmazonFree);
        Run(0.5f);
        UnityHost.Send(button._Button, "OnClick");
        Run(0.5f);
        AdView view = UnityEngine.Object.FindObjectOfType<AdView>();
        Assert.Equal(UIAnchor.Side.Center, view._MoveView.GetComponent<UIAnchor>().side);
        Assert.False(view._MoveView.GetComponent<UIScrollView>().enabled);
        Assert.Equal(Vector3.zero, Assert.Single(Items()).transform.localPosition);
    }

    [Fact]
    public void AFailedPictureIsTriedAgain()
    {
        // The identity edit yields a private copy, so deleting app 103's picture leaves the
        // shipped folder intact.
        string picture = Path.Combine(Serve(json => json), "ad", "Texture", "BigEn103.jpg");
        byte[] bytes = File.ReadAllBytes(picture);
        File.Delete(picture);
        Build(ExportType.GoogleFree);
        Run(0.5f);
        UnityHost.Send(button._Button, "OnClick");
        Run(0.5f);
        AdItem late = Items().Single(i => i._Loading);
        // Until the picture loads, the placeholder already takes app 103's 200-unit height.
        Assert.Equal(200, late._Empty.height);
        // The bytes are written under a temporary name first, then moved into place, so a retry
        // never reads a half-written file.
        File.WriteAllBytes(picture + ".part", bytes);
        File.Move(picture + ".part", picture);   // at once, as the retries keep asking for it
        Run(0.2f);
        Assert.False(late._Loading);
        Assert.Equal(200, late.GetComponent<UITexture>().height);
    }

    [Fact]
    public void WithoutANetworkTheButtonRemovesItself()
    {
        // Serve is not called here. Reachability is set after Build and before any time runs, so
        // the button sees no network on its first update.
        Build(ExportType.GoogleFree);
        Application.internetReachability = NetworkReachability.NotReachable;
        Run(0.5f);
        Assert.False(button);
        Assert.Null(UnityEngine.Object.FindObjectOfType<AdView>());
    }
}
