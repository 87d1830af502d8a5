// Stand-in for the Unity engine's services (UnityEngine): time, the application and its level
// loads, screen, input, logging, PlayerPrefs kept in a file, Resources and asset bundles served from
// what the host registered, and the immediate-mode GUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)UnityHost.now; } }
        public static float deltaTime { get { return UnityHost.deltaTime; } }
    }

    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }
    public enum SystemLanguage { Chinese, English }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public static class Application
    {
        /// <summary>
        /// Always reports LinuxPlayer in this stub, whatever the machine; Unity reports the
        /// platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>The device's language; the host sets it.</summary>
        public static SystemLanguage systemLanguage { get; set; }
        /// <summary>Whether the device has a network; the host sets it.</summary>
        public static NetworkReachability internetReachability { get; set; }
        public static int targetFrameRate { get; set; }
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitCalled { get; private set; }
        internal static void Reset()
        {
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            OpenedUrls.Clear();
            QuitCalled = false;
        }
        public static string loadedLevelName { get { return UnityHost.LoadedLevel; } }
        public static string streamingAssetsPath
        {
            get
            {
                if (UnityHost.StreamingAssetsPath != null) return UnityHost.StreamingAssetsPath;
                for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "src", "StreamingAssets");
                    if (Directory.Exists(p)) return UnityHost.StreamingAssetsPath = p;
                }
                return UnityHost.StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            }
        }
        /// <summary>
        /// The URL is only recorded in OpenedUrls and noted, not opened; Unity hands it to the
        /// system to open.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); UnityHost.Note("url " + url); }
        /// <summary>
        /// Only raises QuitCalled and notes the call here; Unity's Quit closes the running player.
        /// </summary>
        public static void Quit() { QuitCalled = true; UnityHost.Note("quit"); }
        public static void LoadLevel(string name) { UnityHost.LoadLevel(name, null); }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            UnityHost.LoadLevel(name, op);
            return op;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Plain fields fixed at 1024 by 768 that any code can assign; in Unity width and height
        /// are read-only and give the real screen size.
        /// </summary>
        public static int width = 1024;
        public static int height = 768;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        /// <summary>Keys held down; the host presses and releases them.</summary>
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { UnityHost.Log(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { UnityHost.Log("Error: " + message); }
        public static void LogException(Exception exception) { UnityHost.Log("Exception: " + exception); }
    }

    public static class LayerMask
    {
        /// <summary>The project's layers: Unity's built-in ones, then the game's own from 8.</summary>
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Shake" };
        public static int NameToLayer(string name) { return Array.IndexOf(layers, name); }
    }

    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> values = new Dictionary<string, string>();
        /// <summary>Host only: reads the prefs kept in this file, which later sets write back to.</summary>
        public static void Open(string path)
        {
            file = path;
            values = new Dictionary<string, string>();
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                }
        }
        static void Save()
        {
            if (file != null) File.WriteAllLines(file, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
        /// <summary>
        /// Every set rewrites the whole file at once in this stub; Unity keeps changes in memory
        /// until PlayerPrefs.Save is called or the application quits.
        /// </summary>
        public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }
        public static string GetString(string key, string defaultValue = "") { string v; return values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static int GetInt(string key, int defaultValue = 0) { int i; return values.ContainsKey(key) && int.TryParse(values[key], out i) ? i : defaultValue; }
    }

    public static class Resources
    {
        public static Object Load(string path) { Object o; return UnityHost.assets.TryGetValue(path, out o) ? o : null; }
        public static Object Load(string path, Type type) { Object o = Load(path); return o != null && type.IsInstanceOfType(o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        /// <summary>
        /// Does nothing here; Unity unloads assets that nothing references.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class Caching
    {
        /// <summary>
        /// Reports success without clearing anything; Unity deletes the cached asset bundles.
        /// </summary>
        public static bool CleanCache() { return true; }
    }

    public class AssetBundle : Object
    {
        internal bool unloaded;
        /// <summary>
        /// Looks the name up among the host's registered Resources assets rather than in the
        /// bundle's own contents as Unity does, and gives null once Unload has been called.
        /// </summary>
        public Object LoadAsset(string name) { return unloaded ? null : Resources.Load(name); }
        public void Unload(bool unloadAllLoadedObjects) { unloaded = true; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Pixels set here are discarded and Apply uploads nothing, whereas Unity stores them in
        /// the texture and sends them to the GPU on Apply.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public class Mesh : Object { }

    /// <summary>The GUI event OnGUI is called for; each frame has a layout and then a repaint.</summary>
    public class Event
    {
        public static Event current;
        public EventType type;
    }

    public enum EventType { Layout, Repaint }

    public static class GUI
    {
        public static Color color = Color.white;
        /// <summary>
        /// Draws nothing in this stub.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }
    }
}
