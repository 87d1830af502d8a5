// The host's part: registers the App prefab and the clips, builds each scene's objects as the scene
// would hold them when the game loads it, steps frames, presses Play as a finger would, and prints
// what happens until the castle (Select) has loaded.
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static void Main()
    {
        // Reset is given a file in the temp folder, so every run of this example uses the same
        // path.
        UnityHost.Reset(Path.Combine(Path.GetTempPath(), "prince-prefs.txt"));
        // Each note prints with the game time right-aligned in six characters with two decimals;
        // for example, a note at 2 s prints as "  2.00s  sound index_play".
        UnityHost.Noted += what => Console.WriteLine("{0,6:F2}s  {1}", Time.time, what);
        // The App factory places a MgrData object under App, so the data manager lives in App's
        // hierarchy.
        UnityHost.Prefab("App", () =>
        {
            GameObject app = new GameObject("App");
            app.AddComponent<App>()._ExportType = ExportType.GoogleFree;
            new GameObject("MgrData").AddComponent<MgrData>().transform.parent = app.transform;
            return app;
        });
        // Each clip lasts 2 s, so a non-looping AudioSource at pitch 1 stops reporting isPlaying 2
        // s after Play.
        foreach (string clip in new[] { "index_loop", "index_play", "loading", "stage_loop" })
            UnityHost.Register(clip, new AudioClip(clip, 2));
        // The builder fills only Loading and Select; any other level name gets no objects from it.
        UnityHost.LevelBuilder = Build;

        MS_Title title = null;
        // The lambda stores the built title so that the loop can reach its Play button.
        UnityHost.Scene(() => title = BuildTitle());
        Console.WriteLine("  0.00s  level Title");

        // _Dir is private, so it is read by reflection; the value is later cast to float, so the
        // field must be a float.
        var fadeDir = typeof(FadeScene).GetField("_Dir", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        int direction = 0;
        bool pressed = false;
        // Runs until the castle's camera intro has played, 4 s after Select has loaded.
        float end = 30;
        while (Time.time < end)
        {
            UnityHost.Frame();
            // While end is still 30, Select has not been seen. On the first frame it is loaded,
            // end becomes that time plus 4; Select at 9.5 s gives end 13.5 s. If Select never
            // loads, the loop stops at 30 s.
            if (end == 30 && Application.loadedLevelName == "Select") end = Time.time + 4;
            // pressed makes Play fire once, on the first frame at or after 2 s.
            if (!pressed && Time.time >= 2f)
            {
                pressed = true;
                Console.WriteLine("{0,6:F2}s  press Play", Time.time);
                // A press and a release on the same frame act as a tap.
                UnityHost.Send(title.m_Play, "OnPress", true);
                UnityHost.Send(title.m_Play, "OnPress", false);
            }
            // The overlay's direction: 1 while it fades the screen out, -1 while it fades it in.
            FadeScene fade = UnityEngine.Object.FindObjectOfType<FadeScene>();
            // Sign turns the field into -1, 0 or 1; when there is no overlay, the value counts as
            // 0.
            int now = fade == null ? 0 : Math.Sign((float)fadeDir.GetValue(fade));
            // Only a change prints, so a fade lasting many frames prints once.
            if (now != direction) Console.WriteLine("{0,6:F2}s  fade {1}", Time.time, now > 0 ? "out" : "in");
            direction = now;
        }
        Console.WriteLine("{0,6:F2}s  the castle is shown, camera size {1:F0}", Time.time, Camera.main.orthographicSize);
    }

    /// <summary>
    /// Only Play gets a sprite and a box collider, so it is the one title child that a point test
    /// can hit.
    /// </summary>
    static MS_Title BuildTitle()
    {
        MainCamera();
        new GameObject("UI Root").AddComponent<UIRoot>();
        GameObject scene = new GameObject("MS_Title");
        MS_Title title = scene.AddComponent<MS_Title>();
        title.m_Title = Child("Title", scene);
        title.m_Prince = Child("Prince", scene);
        title.m_Play = Child("Play", scene);
        title.m_Play.AddComponent<UISprite>();
        title.m_Play.AddComponent<BoxCollider2D>();
        return title;
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        // Every child gets an Animator, which plays its default state when enabled.
        go.AddComponent<Animator>();
        return go;
    }

    static Camera MainCamera()
    {
        // Camera.main looks for this tag. The camera sits at z -10, in front of objects at z 0.
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        return cam.AddComponent<Camera>();
    }

    static void Build(string level)
    {
        switch (level)
        {
            case "Loading":
                new GameObject("MS_Loading").AddComponent<MS_Loading>();
                break;
            case "Select":
                Camera cam = MainCamera();
                // Select's camera starts at size 30; the last line of Main prints the size four
                // seconds after Select loads.
                cam.orthographicSize = 30;
                GameObject root = new GameObject("SceneRoot");
                GameObject prince = new GameObject("Prince");
                prince.transform.parent = root.transform;
                CameraFollow follow = cam.gameObject.AddComponent<CameraFollow>();
                follow.m_Target = prince.transform;
                MS_SEL sel = new GameObject("MS_SEL").AddComponent<MS_SEL>();
                sel.m_Prince = prince;
                sel.m_SceneRoot = root;
                break;
        }
    }
}
