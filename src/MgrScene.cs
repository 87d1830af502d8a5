/*
 * Loads scenes packed as asset bundles from StreamingAssets and clears the old scene's state.
 * LoadLevel takes a lock and starts IE_LoadLevel, which downloads the bundle, holds it in the
 * static SceneBundle and switches scene. OnLevelWasLoaded then unloads that bundle, and OnDisable
 * clears the audio, bundle and tool managers and destroys the remaining UI components.
 */
using UnityEngine;
using System.Collections;

public class MgrScene : MonoBehaviour
{
    static AssetBundle SceneBundle;

    bool LevelLock;

    string _URL;

    protected virtual void Awake()
    {
        App.Mgr.MgrScene = this;

        LevelLock = false;

        _URL = "file://" + Application.streamingAssetsPath + "/Scenes/";

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                _URL = Application.streamingAssetsPath + "/Scenes/";
                break;
        }
    }

    void OnLevelWasLoaded(int level)
    {
        Caching.CleanCache();//新关卡开始，删除缓存，防止占内存

        //卸载上一关，关卡资源
        if (SceneBundle != null)
        {
            // Unload(false) frees the bundle but keeps the scene objects already loaded from it.
            SceneBundle.Unload(false);

            Resources.UnloadUnusedAssets();//清理预置物（无用资源库中的）

            System.GC.Collect();
        }
    }

    public virtual void LoadLevel(string levelName, float waitTime = 0.1f)
    {
        // LevelLock is set below and cleared only in Awake, so later calls on this instance are
        // ignored.
        if (LevelLock)
        {
            return;
        }

        LevelLock = true;

        StartCoroutine(IE_LoadLevel(levelName, waitTime));
    }

    public virtual IEnumerator IE_LoadLevel(string levelName, float waitTime = 0.1f)
    {
        yield return new WaitForSeconds(waitTime);//进关等待

        string url = _URL + levelName + ".unity3d";

        using (WWW scene = new WWW(url))
        {
            yield return scene;

            if (string.IsNullOrEmpty(scene.error))
            {
                // The bundle has to stay loaded until Application.LoadLevel runs, which is why it
                // is held in a static field.
                SceneBundle = scene.assetBundle;

                yield return new WaitForSeconds(0.1f);

                Application.LoadLevel(levelName);
            }
            else
            {
                Debug.LogError(scene.error);
            }
        }
    }

    void OnDisable()
    {
        Deallocate();
    }

    void Deallocate()
    {
        App.Mgr.MgrAudio.Clear();
        App.Mgr.MgrBundle.Clear(false);
        App.Mgr.MgrTool.m_RMPool.Clear();

        App.Mgr.MgrTool.StopCoroutines();

        UISprite[] uiSprite = FindObjectsOfType<UISprite>();
        UIEventListener[] uiLis = FindObjectsOfType<UIEventListener>();

        SpriteAnimation[] spriteAni = FindObjectsOfType<SpriteAnimation>();

        for (int i = 0; i < spriteAni.Length; i++ )
        {
            DestroyImmediate(spriteAni[i]);
            spriteAni[i] = null;
        }

        for (int i = 0; i < uiSprite.Length; i++)//常在unity编辑器研究bug的原因在这，消除没有UI控件的不知名报错，所以清空所有怀了的UI控件
        {
            DestroyImmediate(uiSprite[i]);
            uiSprite[i] = null;
        }

        for (int i = 0; i < uiLis.Length; i++)
        {
            DestroyImmediate(uiLis[i]);
            uiLis[i] = null;
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
