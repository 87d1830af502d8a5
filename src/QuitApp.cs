/*
 * Reacts to the Android back key each frame according to _BackType: it quits, loads the Title
 * scene, or does nothing for Defult.
 */
using UnityEngine;

/// <summary>
/// 安卓返回监听
/// </summary>
public class QuitApp : MonoBehaviour
{
    /// <summary>
    /// 默认点击返回会：返回关卡界面
    ///
    /// Quit：点击返回后直接退出
    /// Defult：点击返回不会退出，也不会返回关卡选择界面（这个一般是计算触发的）
    /// </summary>
    public enum BackType
    {
        Defult, Quit, Title
    }
    [SerializeField]
    BackType _BackType = BackType.Title;

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            if (_BackType == BackType.Quit)
            {
                Application.Quit();
            }
            else if (_BackType == BackType.Title)
            {
               // GetKey fires on every frame the key is held; destroying this object and
               // MgrScene's load lock stop repeated loads.
               App.Mgr.MgrScene.LoadLevel("Title",0f);
                
                Destroy(this.gameObject);
            }
        }
    }
}
