using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine world and plays the host's part: it registers the App
/// prefab, builds a scene's objects and sends what a finger or the physics would send.
/// </summary>
public abstract class World : IDisposable
{
    protected World()
    {
        UnityHost.Reset();
        UnityHost.EchoLogs = false;
    }

    public virtual void Dispose()
    {
        Assert.Empty(UnityHost.Exceptions);
    }

    /// <summary>The App prefab as the game ships it: an App of this edition with a child MgrData.</summary>
    protected static void RegisterApp(ExportType edition = ExportType.GoogleFree, Action<App> setup = null)
    {
        UnityHost.Prefab("App", () =>
        {
            GameObject go = new GameObject("App");
            App app = go.AddComponent<App>();
            app._ExportType = edition;
            if (setup != null) setup(app);
            new GameObject("MgrData").AddComponent<MgrData>().transform.parent = go.transform;
            return go;
        });
    }

    protected static void Clips(params string[] names)
    {
        foreach (string name in names) UnityHost.Register(name, new AudioClip(name, 1));
    }

    protected static GameObject Obj(string name, GameObject parent = null, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        if (tag != null) go.tag = tag;
        return go;
    }

    /// <summary>The parental quiz's prefab, under Resources "Lock/NumLockView".</summary>
    protected static void RegisterNumLock()
    {
        UnityHost.Prefab("Lock/NumLockView", () =>
        {
            GameObject go = Obj("NumLockView");
            go.AddComponent<Animator>();
            NumLockView v = go.AddComponent<NumLockView>();
            v._Close = Obj("Close", go);
            v._AddNum1 = Obj("Num1", go).AddComponent<UILabel>();
            v._AddNum2 = Obj("Num2", go).AddComponent<UILabel>();
            v._QuePos = Obj("QuePos", go).transform;
            v._HiEn = Obj("HiEn", go); v._HiCn = Obj("HiCn", go);
            v._Anses = new[] { Obj("Ans0", go), Obj("Ans1", go), Obj("Ans2", go) };
            v._AnsNums = System.Array.ConvertAll(v._Anses, a => a.AddComponent<UILabel>());
            return go;
        });
    }

    /// <summary>A parent reads the sum and presses a right or a wrong answer, then lets go.</summary>
    protected static void Answer(NumLockView quiz, bool right)
    {
        int sum = int.Parse(quiz._AddNum1.text) + int.Parse(quiz._AddNum2.text);
        GameObject ans = System.Array.Find(quiz._Anses, a => (a.GetComponent<UILabel>().text == sum.ToString()) == right);
        UnityHost.Send(ans, "OnPress", true);
        UnityHost.Send(ans, "OnPress", false);
    }

    /// <summary>A finger presses the object and lets go.</summary>
    protected static void Tap(GameObject go)
    {
        UnityHost.Send(go, "OnPress", true);
        UnityHost.Send(go, "OnPress", false);
        UnityHost.Send(go, "OnClick");
    }

    protected static void Run(float seconds) { UnityHost.Run(seconds); }
}
