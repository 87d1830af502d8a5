/*
 * Checks the managers that App creates after registration: the delayed and repeating calls of
 * MgrTool, the AudioSource handling of MgrAudio, and asset loading through MgrBundle and
 * MgrPrefab. Results are read from counters, returned sources, host notes and logs after time is
 * advanced.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The managers App makes: MgrTool's timed calls, MgrAudio, MgrBundle.</summary>
public class ManagerTests : World
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets a freshly registered app.
    /// </summary>
    public ManagerTests() { RegisterApp(); }

    [Fact]
    public void YieldMethodRunsOnceAfterItsDelay()
    {
        int runs = 0;
        App.Mgr.MgrTool.YieldMethod(() => runs++, 1f);
        Run(0.9f);
        Assert.Equal(0, runs);
        Run(0.2f);
        Assert.Equal(1, runs);
        Run(2f);
        Assert.Equal(1, runs);
    }

    /// <summary>
    /// With a 1 to 2 s interval, nothing runs before 0.95 s and 10 s gives 5 to 10 runs. Destroying
    /// the owner stops the calls and empties m_RMPool.
    /// </summary>
    [Fact]
    public void RandomMethodRepeatsWithinItsIntervalUntilTheOwnerGoes()
    {
        GameObject owner = new GameObject("Owner");
        int runs = 0;
        App.Mgr.MgrTool.RandomMethod(owner, () => runs++, 1, 2);
        Run(0.95f);
        Assert.Equal(0, runs);
        Run(10f);
        Assert.InRange(runs, 5, 10);
        Object.Destroy(owner);
        int before = runs;
        Run(10f);
        Assert.Equal(before, runs);
        Assert.Empty(App.Mgr.MgrTool.m_RMPool);
    }

    /// <summary>
    /// With 0.5 to 0.6 s intervals, 1.3 s gives exactly 2 runs, and clearing m_RMPool by hand stops
    /// any more.
    /// </summary>
    [Fact]
    public void RandomMethodStopsWhenThePoolIsCleared()
    {
        int runs = 0;
        App.Mgr.MgrTool.RandomMethod(new GameObject("Owner"), () => runs++, 0.5f, 0.6f);
        Run(1.3f);
        Assert.Equal(2, runs);
        App.Mgr.MgrTool.m_RMPool.Clear();
        Run(3f);
        Assert.Equal(2, runs);
    }

    [Fact]
    public void RandomExceptNeverGivesTheExcludedValue()
    {
        // 200 draws from 2 to 5 excluding 3 give only 2 and 4, so 5 is never drawn either.
        var seen = Enumerable.Range(0, 200).Select(_ => App.Mgr.MgrTool.RandomExcept(2, 5, 3)).Distinct().OrderBy(v => v);
        Assert.Equal(new[] { 2, 4 }, seen);
    }

    /// <summary>
    /// Replaying a playing clip returns the same source with the new volume and restarts it. A
    /// looped b keeps playing past 3 s while a MultPlay source ends, and Stop and Clear end the
    /// rest. The three "sound b" notes come from the loop and the two MultPlay calls.
    /// </summary>
    [Fact]
    public void AudioPlaysRestartsStopsAndPlaysConcurrently()
    {
        Clips("a", "b");
        MgrAudio audio = App.Mgr.MgrAudio;
        AudioSource first = audio.Play("a");
        Run(0.6f);
        Assert.Same(first, audio.Play("a", false, 0.5f, 1.5f));
        Assert.Equal(0.5f, first.volume);
        Run(0.6f);
        Assert.True(audio.IsPlaying("a"));   // restarted, so still playing past the clip's first second
        Run(0.5f);
        Assert.False(audio.IsPlaying("a"));

        AudioSource loop = audio.Play("b", true);
        AudioSource m1 = audio.MultPlay("b"), m2 = audio.MultPlay("b", 0.3f, 0.8f);
        Assert.NotSame(m1, m2);
        Assert.NotSame(loop, m1);
        Assert.Equal(0.8f, m2.pitch);
        Run(3f);
        Assert.True(audio.IsPlaying("b"));
        Assert.False(m1.isPlaying);
        audio.Stop("b");
        Assert.False(audio.IsPlaying("b"));

        audio.Play("a", true);
        audio.Clear();
        Assert.False(audio.IsPlaying("a"));
        Assert.Equal(3, UnityHost.Notes.Count(n => n == "sound b"));
    }

    /// <summary>
    /// A found bundle hands its prefab to the callback. A missing one logs an error naming
    /// NoSuchBundle.unity3d and never calls back.
    /// </summary>
    [Fact]
    public void BundleHandsOnItsAssetOrLogsAMissingOne()
    {
        GameObject prefab = UnityHost.Prefab("Apple", () => new GameObject("Apple"));
        Object got = null;
        bool called = false;
        MgrBundle bundles = App.Mgr.MgrBundle;
        bundles.StartCoroutine(bundles.IE_LoadAsset("Apple", "Apple", o => got = o));
        bundles.StartCoroutine(bundles.IE_LoadAsset("NoSuchBundle", "NoSuchBundle", o => called = true));
        Run(0.1f);
        Assert.Same(prefab, got);
        Assert.False(called);
        Assert.Contains(UnityHost.Logs, l => l.StartsWith("Error: ") && l.Contains("NoSuchBundle.unity3d"));
    }

    [Fact]
    public void PrefabCreatedUnderAParentKeepsItsPositionLocally()
    {
        UnityHost.Prefab("Apple", () => { var go = new GameObject("Apple"); go.transform.position = new Vector3(1, 2); return go; });
        GameObject parent = new GameObject("Tree");
        parent.transform.position = new Vector3(10, 0);
        GameObject made = null;
        App.Mgr.MgrPrefab.Create(parent, "Apple", go => made = go);
        Run(0.1f);
        // The prefab's (1,2) is kept as a local position under the parent at (10,0), which gives
        // (11,2) in the world.
        Assert.Equal(new Vector3(11, 2), made.transform.position);
    }
}
