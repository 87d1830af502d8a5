/*
 * Unlocks all six chapters after a HuaWei purchase is confirmed in one of three ways: a payment
 * result, a re-check of a saved request id, or a server restore lookup by user name. PaySuccess
 * and the restore reply set _LevelUnlock[0..5], mark CheckUnlock._Unlock and close any open
 * UnlockView; CheckPayResultInfo sets only the flags. HWCheckRestore shares two captured locals
 * between its POST callback and a 3 second timer, so whichever runs first decides the outcome.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 解锁管理类
/// </summary>
public class MgrUnlock : MonoBehaviour
{
    CheckUnlock m_CheckUnlock;

    void Start()
    {
        // Reads CheckUnlock from MgrScene's GameObject, so App.Mgr.MgrScene must already be
        // registered when this runs.
        m_CheckUnlock = App.Mgr.MgrScene.GetComponent<CheckUnlock>();

        HWRestore();
    }

    /// <summary>
    /// 华为恢复
    /// </summary>
    public void HWRestore()
    {
        // Only the HuaWeiFree build re-checks, and only while level index 5 is still locked and a
        // request id is saved in PlayerPrefs.
        if (App.Mgr._ExportType == ExportType.HuaWeiFree && !App.Mgr.MgrData._LevelUnlock[5])
        {
            if(PlayerPrefs.HasKey("RequestId"))
            {
                HWCheckPay(PlayerPrefs.GetString("RequestId"));
            }
        }
    }

    #region 华为真实支付方式

    /// <summary>
    /// 支付
    /// </summary>
    /// <param name="isSuccess"></param>
    public void PaySuccess(string isSuccess)
    {
        // Any value other than exactly "true" leaves everything unchanged.
        if (isSuccess == "true")
        {
            //解锁
            for (int i = 0; i < 6; i++)
            {
                App.Mgr.MgrData._LevelUnlock[i] = true;
            }

            if (m_CheckUnlock)
            {
                m_CheckUnlock._Unlock = true;
            }
            else
            {
                m_CheckUnlock = FindObjectOfType<CheckUnlock>();
                m_CheckUnlock._Unlock = true;
            }

            UnlockView unlockView = FindObjectOfType<UnlockView>();

            if (unlockView)
            {
                Destroy(unlockView.gameObject);
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// 服务器二次验证支付方式
    /// </summary>
    /// <param name="requestId"></param>
    public void HWCheckPay(string requestId)
    {
        // Calls the instance method HWCheckPay on the current Android activity through Unity's
        // Java bridge, which works only on an Android device.
        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = playerClass.GetStatic<AndroidJavaObject>("currentActivity");

        // 调用Java的HWCheckPay方法，并传递数据给Java。
        jo.Call("HWCheckPay", new object[] { requestId });
    }

    /// <summary>
    /// 检验回调
    /// </summary>
    /// <param name="isSuccess"></param>
    public void CheckPayResultInfo(string isSuccess)
    {
        if (isSuccess == "true")
        {
            for (int i = 0; i < 6; i++)
            {
                App.Mgr.MgrData._LevelUnlock[i] = true;
            }
        }
    }

    #endregion

    #region 华为恢复支付方式

    /// <summary>
    /// 用名称检测
    /// </summary>
    public void HWCheckRestore()
    {
        App.Mgr.MgrData._HWMessage.UserName = PlayerPrefs.GetString("HWUserName");

        WWWForm wForm = new WWWForm();

        wForm.AddField("buyUser", App.Mgr.MgrData._HWMessage.UserName);
        wForm.AddField("productName", App.Mgr.MgrData._HWMessage.ProductName);

        // serverBackInfo and outTime are captured by both lambdas below, so the POST callback and
        // the timer see each other's writes.
        string serverBackInfo = string.Empty;//服务器返回值
        bool outTime = false;//是否超时

        string url = "http://hwrestore.sample-games.example/recoveryBuy";

        StartCoroutine(SendPost(url, wForm,
             (string msg) =>
             {
                 // A reply after the timer has fired is discarded even when it is "true"; for
                 // example, a reply at 4 s is ignored, while one at 2 s unlocks.
                 if (outTime) return;//如果超时了，就不再收集到任何有效值

                 serverBackInfo = msg;
                 #region 处理数据
                 if (serverBackInfo == "true")
                 {

                     //解锁所有章节
                     for (int i = 0; i < 6; i++)
                     {
                         App.Mgr.MgrData._LevelUnlock[i] = true;
                     }

                     if (m_CheckUnlock)
                     {
                         m_CheckUnlock._Unlock = true;
                     }
                     else
                     {

                         m_CheckUnlock = FindObjectOfType<CheckUnlock>();
                         m_CheckUnlock._Unlock = true;
                     }

                     UnlockView unlockView = FindObjectOfType<UnlockView>();

                     if (unlockView)
                     {
                         Destroy(unlockView.gameObject);
                     }
                 }
                 else
                 {
                 }
                 #endregion
             }));

        //3S没有获取到返回值，就认为超时，超时后等到的返回
        App.Mgr.MgrTool.YieldMethod(() =>
        {
            // Runs once after 3 s. If no "true" reply has arrived by then, it blocks any later
            // reply and hides the waiting object on UnlockView.
            if (serverBackInfo != "true")
            {
                outTime = true;
                UnlockView unlockView = FindObjectOfType<UnlockView>();

                //解锁waite 取消
                if (unlockView)
                {
                    unlockView._Waite.SetActive(false);
                }
            }
        }, 3f);


    }

    IEnumerator SendGet(string _url)
    {
        WWW getData = new WWW(_url);

        yield return getData;

        if (getData.error != null)
        {
            Debug.Log(getData.error);
        }
        else
        {
            Debug.Log(getData.text);
        }
    }

    IEnumerator SendPost(string _url, WWWForm _wForm, System.Action<string> backinfo)
    {
        WWW postData = new WWW(_url, _wForm);

        yield return postData;

        // On an error the callback is never called, so HWCheckRestore's timer is what ends the
        // wait.
        if (postData.error != null)
        {
            Debug.Log(postData.error);
        }
        else
        {
            if (backinfo != null)
            {
                backinfo(postData.text);
            }
        }
    }

    #endregion

}
