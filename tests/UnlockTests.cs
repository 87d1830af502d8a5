/*
 * Tests the room lock for each shipped edition in the Stable, room 3. Free editions open an unlock
 * view there and hold the prince, while open rooms and paid editions do not. Get leads to a
 * parental quiz whose right answer opens the edition's store page, and Restore or Close leads back
 * to Select. Huawei adds sign-in, payment through AndroidActivity and a restore check against a
 * local server reached through http_proxy. Room builds the world and fills the fields prince,
 * restoreLabel and laterLabel, which later helpers read; Dispose undoes the server and the proxy
 * setting.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class UnlockTests : World
{
    /// <summary>
    /// Read when the test is built, so Dispose can put back whatever HuaweiRestore overwrote.
    /// </summary>
    readonly string proxy = Environment.GetEnvironmentVariable("http_proxy");
    STA_Prince prince;
    GameObject restoreLabel, laterLabel;

    /// <summary>
    /// The server is stopped and the proxy restored before the base class asserts that no
    /// exceptions occurred, so both happen even when that assertion fails.
    /// </summary>
    public override void Dispose()
    {
        StandInServer.Stop();
        Environment.SetEnvironmentVariable("http_proxy", proxy);
        base.Dispose();
    }

    // The Stable (room 3) as its scene holds it, with the lock prefabs under Resources.
    UnlockView Room(ExportType edition, CheckUnlock.LevelType level = CheckUnlock.LevelType.Stable)
    {
        // Fixed store URLs let the tests compare Application.OpenedUrls with "google-store" or
        // "amazon-store".
        RegisterApp(edition, app => { app._StoreUrlGoogle = "google-store"; app._StoreUrlAmazon = "amazon-store"; });
        Clips("button_press");
        UnityHost.Prefab("Lock/UnlockView", () =>
        {
            GameObject go = Obj("UnlockView");
            UnlockView v = go.AddComponent<UnlockView>();
            v._Close = Obj("Close", go); v._Get = Obj("Get", go); v._Restore = Obj("Restore", go);
            v._Restores = new[] { Obj("RestoreLabel", v._Restore) };
            // The restore and later labels both sit under the Restore button; which one is active
            // tells the edition's Restore behaviour apart.
            v._Laters = new[] { Obj("LaterLabel", v._Restore) };
            (v._Waite = Obj("Waite", go)).SetActive(false);
            v._Chinese = Obj("Chinese", go); v._English = Obj("English", go);
            v._ChinesePrice = Obj("Price", v._Chinese).AddComponent<UILabel>();
            v._EnglishPrice = Obj("Price", v._English).AddComponent<UILabel>();
            return go;
        });
        RegisterNumLock();
        UnityHost.Scene(() =>
        {
            Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();
            // The UI camera is a child of UI Root, and the UIRoot is added to that parent; the
            // first test expects the unlock view to be placed under it.
            Obj("UICamera", Obj("UI Root"), "UICamera").AddComponent<Camera>().transform.parent.gameObject.AddComponent<UIRoot>();
            GameObject p = Obj("Prince", null, "Prince");
            p.AddComponent<Animator>();
            prince = p.AddComponent<STA_Prince>();
            GameObject scene = Obj("MS_STA");
            MS_STA sta = scene.AddComponent<MS_STA>();
            sta.m_Prince = p; sta.m_Page1 = Obj("Page1").transform; sta.m_Page2 = Obj("Page2").transform;
            scene.AddComponent<CheckUnlock>()._LevelType = level;
        });
        // 2.1 s gives the scene time to decide on its lock; the result is null when no unlock view
        // appeared, which is what open rooms and paid editions expect.
        Run(2.1f);
        UnlockView view = Object.FindObjectOfType<UnlockView>();
        if (view != null) { restoreLabel = view._Restores[0]; laterLabel = view._Laters[0]; }
        return view;
    }

    /// <summary>
    /// Holds one finger down for a second and returns how far the prince moved in x: 0 means he was
    /// held, more than 1 means he walked.
    /// </summary>
    float Walked()
    {
        float x = prince.transform.position.x;
        FingerGestures.FingerDown(new Vector2(1000, 384));
        Run(1);
        FingerGestures.FingersUp();
        return prince.transform.position.x - x;
    }

    /// <summary>
    /// One frame lets the quiz prefab that a Get tap created appear before the lookup; null means
    /// no quiz opened.
    /// </summary>
    static NumLockView Quiz() { UnityHost.Frame(); return Object.FindObjectOfType<NumLockView>(); }

    /// <summary>
    /// Checks that the first part of a test threw nothing, then resets the host so a second room
    /// can be built in the same test.
    /// </summary>
    static void Again() { Assert.Empty(UnityHost.Exceptions); UnityHost.Reset(); }

    /// <summary>
    /// True when MgrData marks the room with this id as not unlocked.
    /// </summary>
    static bool Locked(int id) { return !App.Mgr.MgrData._LevelUnlock[id]; }

    [Fact]
    public void LockedRoomInFreeEditionOpensUnlockViewAndHoldsThePrince()
    {
        UnlockView view = Room(ExportType.GoogleFree);
        Assert.NotNull(view.transform.parent.GetComponent<UIRoot>());
        Assert.True(view._English.activeSelf);
        Assert.False(view._Chinese.activeSelf);
        Assert.Equal(0, Walked(), 3);
    }

    [Fact]
    public void OpenRoomsAndPaidEditionsShowNoUnlockView()
    {
        Assert.Null(Room(ExportType.GoogleFree, level: CheckUnlock.LevelType.Kitchen));
        Assert.True(Walked() > 1);
        Again();
        Assert.Null(Room(ExportType.GooglePaid));
        Assert.True(Walked() > 1);
    }

    [Fact]
    public void QuizPassedOpensTheGoogleStorePage()
    {
        Tap(Room(ExportType.GoogleFree)._Get);
        NumLockView quiz = Quiz();
        Assert.Contains("sound button_press", UnityHost.Notes);
        int a = int.Parse(quiz._AddNum1.text), b = int.Parse(quiz._AddNum2.text);
        Assert.InRange(a, 10, 20);
        Assert.InRange(b, 1, 10);
        // The operands are in 10–20 and 1–10, and the three answer buttons must show three
        // different numbers.
        Assert.Equal(3, quiz._AnsNums.Select(l => l.text).Distinct().Count());
        Answer(quiz, true);
        // The store page must not open by 0.46 s, must open by 0.56 s, and the quiz is gone by
        // 0.66 s.
        Run(0.46f);
        Assert.Empty(Application.OpenedUrls);
        Run(0.1f);
        Assert.Equal(new[] { "google-store" }, Application.OpenedUrls);
        Run(0.1f);
        // Unity's == returns true for a destroyed object, so this checks destruction, which
        // Assert.Null would not.
        Assert.True(quiz == null);
    }

    [Fact]
    public void QuizWrongAnswerShakesAndClosesAndCloseCloses()
    {
        UnlockView view = Room(ExportType.GoogleFree);
        Tap(view._Get);
        NumLockView quiz = Quiz();
        Answer(quiz, false);
        Assert.Equal("Shake", quiz.GetComponent<Animator>().currentState);
        Run(0.7f);
        Assert.True(quiz == null);
        Tap(view._Get);
        quiz = Quiz();
        // Only the press-down is sent to Close; it alone must close the quiz within 0.1 s and open
        // no store page.
        UnityHost.Send(quiz._Close, "OnPress", true);
        Run(0.1f);
        Assert.True(quiz == null);
        Run(1);
        Assert.Empty(Application.OpenedUrls);
    }

    [Fact]
    public void GoogleRestoreShowsLaterAndReturnsToSelect()
    {
        UnlockView view = Room(ExportType.GoogleFree);
        Assert.True(laterLabel.activeSelf);
        Assert.False(restoreLabel.activeSelf);
        Tap(view._Restore);
        UnityHost.Frame();
        Assert.True(view == null);
        Run(2);
        Assert.Equal(new[] { "level Loading", "level Select" }, UnityHost.Notes.Where(n => n.StartsWith("level")));
    }

    [Fact]
    public void AmazonGetOpensAmazonStoreAndRestoreReturnsToSelect()
    {
        UnlockView view = Room(ExportType.AmazonFree);
        Tap(view._Get);
        Answer(Quiz(), true);
        Run(0.6f);
        Assert.Equal(new[] { "amazon-store" }, Application.OpenedUrls);
        Tap(view._Restore);
        UnityHost.Frame();
        Assert.True(view == null);
        Run(2);
        Assert.Equal("Select", UnityHost.LoadedLevel);
    }

    [Fact]
    public void AppleShowsRestoreWaitsOnGetAndCloseLoadsSelect()
    {
        // The language is set before the room is built, so the view picks the Chinese panel.
        Application.systemLanguage = SystemLanguage.Chinese;
        UnlockView view = Room(ExportType.ApplePay);
        Assert.True(view._Chinese.activeSelf);
        Assert.True(restoreLabel.activeSelf);
        Assert.False(laterLabel.activeSelf);
        Tap(view._Get);
        // On Apple, Get shows the wait indicator and opens no quiz.
        Assert.True(view._Waite.activeSelf);
        Assert.Null(Quiz());
        Tap(view._Close);
        Run(2);
        Assert.Equal("Select", UnityHost.LoadedLevel);
    }

    // Huawei: the first Get signs in, the next passes the quiz and pays.
    UnlockView HuaweiPay()
    {
        UnlockView view = Room(ExportType.HuaWeiFree);
        Assert.Equal("¥ 12.00", view._EnglishPrice.text);
        Assert.True(restoreLabel.activeSelf);
        Tap(view._Get);
        Assert.Equal("true", App.Mgr.MgrData._HWMessage.SignIn);
        Assert.Equal("player", PlayerPrefs.GetString("HWUserName"));
        // The first Get signs in and stores the user name; a second Get within 0.5 s opens no
        // quiz, and only the Get after 0.5 s does.
        Tap(view._Get); // within 0.5 s: ignored
        Assert.Null(Quiz());
        Run(0.5f);
        Tap(view._Get);
        Answer(Quiz(), true);
        Run(0.6f);
        // HWCheckUpdate calls are filtered out, so only sign-in and then pay are compared, in that
        // order.
        Assert.Equal(new[] { "HWSignIn", "HWPay" }, AndroidActivity.Calls.Where(c => c != "HWCheckUpdate"));
        return view;
    }

    [Fact]
    public void HuaweiUnpaidPayChangesNothing()
    {
        UnlockView view = HuaweiPay();
        Assert.NotNull(view);
        Assert.True(Locked(3));
        Assert.Equal(0, Walked(), 3);
    }

    [Fact]
    public void HuaweiPaidPayUnlocksAllRoomsAndFreesThePrince()
    {
        // Set before HuaweiPay, so that payment succeeds.
        AndroidActivity.Paid = true;
        UnlockView view = HuaweiPay();
        Assert.True(view == null);
        // All rooms 0 to 5 open, and a request id is stored for later checks.
        Assert.DoesNotContain(Enumerable.Range(0, 6), Locked);
        Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("RequestId")));
        Assert.True(Walked() > 1);
    }

    UnlockView HuaweiRestore(string buyer)
    {
        // The server's returned value becomes http_proxy, so the restore check reaches this
        // server, which marks who bought.
        Environment.SetEnvironmentVariable("http_proxy", StandInServer.Start(Path.GetTempPath()));
        StandInServer.MarkBuyer(buyer);
        // The user name is stored before the room is built.
        PlayerPrefs.SetString("HWUserName", "player");
        UnlockView view = Room(ExportType.HuaWeiFree);
        Tap(view._Restore);
        Assert.True(view._Waite.activeSelf);
        // 2.8 s in, just under the three seconds after which a false answer must hide the wait
        // indicator.
        Run(2.8f);
        return view;
    }

    [Fact]
    public void HuaweiRestoreAnsweredFalseHidesTheWaitAfterThreeSeconds()
    {
        UnlockView view = HuaweiRestore("someone-else");
        Assert.True(view._Waite.activeSelf);
        Run(0.3f);
        Assert.False(view._Waite.activeSelf);
        Assert.True(Locked(3));
    }

    [Fact]
    public void HuaweiRestoreOfABuyerUnlocksAndRemovesTheView()
    {
        Assert.True(HuaweiRestore("player") == null);
        Assert.False(Locked(5));
    }

    [Fact]
    public void HuaweiStartChecksAStoredRequestId()
    {
        RegisterApp(ExportType.HuaWeiFree);
        Assert.True(Locked(5));
        UnityHost.Frame();
        // Without a stored request id the first frame makes no pay check; with one and a paid
        // account, it calls HWCheckPay and unlocks room 5.
        Assert.DoesNotContain("HWCheckPay", AndroidActivity.Calls);
        Again();
        RegisterApp(ExportType.HuaWeiFree);
        PlayerPrefs.SetString("RequestId", "request-1");
        AndroidActivity.Paid = true;
        Assert.True(Locked(5));
        UnityHost.Frame();
        Assert.Contains("HWCheckPay", AndroidActivity.Calls);
        Assert.False(Locked(5));
    }

    [Fact]
    public void GoogleAndAmazonRelockAtStartOthersKeepUnlocks()
    {
        // A stored "LevelUnlock3" of "true" opens room 3 before the first frame; after it, Google
        // and Amazon relock it, Huawei keeps it, and rooms 0 and 1 stay open in every edition.
        foreach (ExportType edition in new[] { ExportType.GoogleFree, ExportType.AmazonPaid, ExportType.HuaWeiFree })
        {
            Again();
            RegisterApp(edition);
            PlayerPrefs.SetString("LevelUnlock3", "true");
            Assert.False(Locked(3));
            UnityHost.Frame();
            Assert.Equal(edition != ExportType.HuaWeiFree, Locked(3));
            Assert.False(Locked(0) || Locked(1));
        }
    }
}
