/*
 * Shows a button that promotes another app, or removes itself when the device has no connection.
 * Start first picks a server root for the current export type. It then downloads the shared ad
 * config into AdView.Message and chooses one app id, either from a fixed per-store pair or from a
 * randomly trimmed and shuffled list kept in AdView.RandomList. Finally it loads that app's button
 * image and enables the tween. Clicks are wired only at the end of Start, and OnClick opens the
 * AdView prefab and blocks further taps for 0.3 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

public class AdButton : MonoBehaviour
{
    public GameObject _Button;

    public TweenPosition _Tween;
    IEnumerator Start()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Stays 0 if no branch below assigns it; the texture loop then matches only an item
            // whose AppID is 0.
            int appID = 0;

            // Must run before any URL is built, since every download below is rooted at
            // AdView.AdUrlRoot.
            SwitchAddress();

            yield return new WaitForSeconds(0.1f);

            // The random query value makes each request URL different, so a cached copy of the
            // config is not reused.
            string path = AdView.AdUrlRoot + "AdConfig.json?t=" + Random.value;

            using (WWW www = new WWW(path))
            {
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    AdView.Message = LitJson.JsonMapper.ToObject<AdMessage>(www.text);
                }
            }

            // Type 0 uses the store's fixed list: its first id, or the second when the first is
            // this app. For example, with AppleList [12, 7] an app whose id is 12 promotes 7, and
            // any other app promotes 12.
            if (AdView.Message.Type == 0)//如果类型为原类型
            {
                switch (App.Mgr._ExportType)
                {
                    case ExportType.ApplePay:
                        if (App.Mgr._AppID == AdView.Message.AppleList[0])
                            appID = AdView.Message.AppleList[1];
                        else
                            appID = AdView.Message.AppleList[0];
                        break;
                    case ExportType.AmazonFree:
                    case ExportType.AmazonPaid:
                        if (App.Mgr._AppID == AdView.Message.AmazonList[0])
                            appID = AdView.Message.AmazonList[1];
                        else
                            appID = AdView.Message.AmazonList[0];
                        break;

                    case ExportType.GoogleFree:
                    case ExportType.GooglePaid:
                        if (App.Mgr._AppID == AdView.Message.GoogleList[0])
                            appID = AdView.Message.GoogleList[1];
                        else
                            appID = AdView.Message.GoogleList[0];
                        break;
                    case ExportType.HuaWeiFree:
                    case ExportType.HuaWeiPaid:
                        if (App.Mgr._AppID == AdView.Message.HuaWeiList[0])
                            appID = AdView.Message.HuaWeiList[1];
                        else
                            appID = AdView.Message.HuaWeiList[0];
                        break;
                }
            }
            else//如果类型为随机类型
            {
                //按规则抽取可显示的个数
                List<int> appIDs = new List<int>();

                // Collects the ids of items flagged RandomAd that have a non-empty link for the
                // current store. The store's cap is copied into AdView._MaxNum inside this loop,
                // so it is only updated when at least one item is flagged.
                for (int i = 0; i < AdView.Message.ADItemMessages.Count; i++)
                {
                    if (AdView.Message.ADItemMessages[i].RandomAd == false) continue;

                    switch (App.Mgr._ExportType)
                    {
                        case ExportType.ApplePay:
                            AdView._MaxNum = AdView.Message.AppMaxNum;
                            if (string.IsNullOrEmpty(AdView.Message.ADItemMessages[i].AppleAdd)) continue;
                            break;
                        case ExportType.AmazonFree:
                        case ExportType.AmazonPaid:
                            AdView._MaxNum = AdView.Message.AmazonMaxNum;
                            if(string.IsNullOrEmpty(AdView.Message.ADItemMessages[i].AmazonAdd))continue;
                                break;
                        case ExportType.GoogleFree:
                        case ExportType.GooglePaid:
                            AdView._MaxNum = AdView.Message.GoogleMaxNum;
                            if(string.IsNullOrEmpty(AdView.Message.ADItemMessages[i].GoogleAdd))continue;
                                break;
                        case ExportType.HuaWeiFree:
                        case ExportType.HuaWeiPaid:
                            AdView._MaxNum = AdView.Message.HuaWeiMaxNum;
                            if(string.IsNullOrEmpty(AdView.Message.ADItemMessages[i].HuaWeiAdd))continue;
                             break;
                    }
                    appIDs.Add(AdView.Message.ADItemMessages[i].AppID);
                }
                for (int i = 0; i < appIDs.Count; i++)
                {
                    if (App.Mgr._AppID == appIDs[i])
                    {
                        appIDs.Remove(appIDs[i]);
                    }
                }

                // A cap of 0 or an empty candidate list leaves appID at 0 and AdView.RandomList
                // untouched.
                if (AdView._MaxNum != 0 && appIDs.Count > 0)
                {
                    // Removes random entries until at most _MaxNum remain; for example, candidates
                    // [3,4,5,6,8] with a cap of 3 end as some three of those ids.
                    while (appIDs.Count > AdView._MaxNum)
                    {
                        appIDs.RemoveAt(Random.Range(0, appIDs.Count));
                    }

                    // Moves a randomly chosen entry to the front _MaxNum times, so the final
                    // order, and therefore the first id, is random.
                    for (int i = 0; i <AdView._MaxNum; i++)
                    {
                        int id = Random.Range(0, appIDs.Count);
                        int temp = appIDs[id];
                        appIDs.RemoveAt(id);
                        appIDs.Insert(0, temp);
                    }

                    AdView.RandomList = appIDs;

                    if (App.Mgr._AppID == AdView.RandomList[0])
                        appID = AdView.RandomList[1];
                    else
                        appID = AdView.RandomList[0];
                }
            }

          

            // Finds the config entry for the chosen id and loads its button image; a Chinese
            // system language selects the Cn names and every other language the En names.
            for (int i = 0; i < AdView.Message.ADItemMessages.Count; i++)
	        {
                if (appID == AdView.Message.ADItemMessages[i].AppID)
                {
                    string pathButton;
                    string pathTex;

                    if (Application.systemLanguage == SystemLanguage.Chinese)
                    {
                        pathButton = AdView.AdUrlRoot + "Texture/" + AdView.Message.ADItemMessages[i].TitleButtonTexNameCn + ".png";
                        pathTex = AdView.AdUrlRoot + "Texture/" + AdView.Message.ADItemMessages[i].BigAdTexNameCn + ".jpg";
                    }
                    else
                    {
                        pathButton = AdView.AdUrlRoot + "Texture/" + AdView.Message.ADItemMessages[i].TitleButtonTexNameEn + ".png";
                        pathTex = AdView.AdUrlRoot + "Texture/" + AdView.Message.ADItemMessages[i].BigAdTexNameEn + ".jpg";
                    }

                    Debug.Log(pathButton);
                    using (WWW wwwIco = new WWW(pathButton))
                    {
                        wwwIco.threadPriority = ThreadPriority.High;//高级线程，不会被主动中断，可以提高加载速度

                        yield return wwwIco;

                        if (string.IsNullOrEmpty(wwwIco.error))
                        {
                            UITexture uitex = _Button.GetComponent<UITexture>();
                            uitex.mainTexture = wwwIco.texture;
                            // The image is shown at half its downloaded pixel size, so a 256 by
                            // 128 image becomes a 128 by 64 widget.
                            uitex.height = wwwIco.texture.height / 2;
                            uitex.width = wwwIco.texture.width / 2;

                            // The tween is enabled only when the button image arrived, so a failed
                            // download leaves the button still.
                            _Tween.enabled = true;
                        }
                    }
                }
	        }
          
        }
        else
        {
            // Destroy takes effect at the end of the frame, so the listener line below still runs
            // on this object before it is removed.
            Destroy(this.gameObject);
        }

        // Registered only after every download has finished or failed, so taps made during loading
        // do nothing.
        UIEventListener.Get(_Button).onClick += OnClick;
    }

    void OnClick(GameObject go)
    {
        // Setting onClick to null drops every handler on the button, which stops repeated taps
        // from opening several ad views.
        UIEventListener.Get(_Button).onClick = null;

        App.Mgr.MgrAudio.MultPlay("button_press");

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Object temp = Resources.Load("Ad/AdView");

            Instantiate<Object>(temp as GameObject);
        }

        StartCoroutine(IE_UnlockClick());
    }

    IEnumerator IE_UnlockClick()
    {
        yield return new WaitForSeconds(0.3f);
        UIEventListener.Get(_Button).onClick += OnClick;
    }

    /// <summary>
    /// Chooses the ad server root by export type; the ApplePay build also checks UnlockView's
    /// country code, and "CN" gets its own root. Export types not listed leave AdUrlRoot as it was.
    /// </summary>
    void SwitchAddress()
    {

        switch (App.Mgr._ExportType)
        {
            case ExportType.ApplePay:
                if (UnlockView._CountryCode == "CN")
                    AdView.AdUrlRoot = "http://cn.sample-games.example/ad/";
                else
                    AdView.AdUrlRoot = "http://us2.sample-games.example/ad/";
                break;
            case ExportType.GoogleFree:
            case ExportType.GooglePaid:
            case ExportType.AmazonFree:
            case ExportType.AmazonPaid:
                AdView.AdUrlRoot = "http://us.sample-games.example/ad/";
                break;
            case ExportType.HuaWeiFree:
            case ExportType.HuaWeiPaid:
                AdView.AdUrlRoot = "http://cn2.sample-games.example/ad/";
                break;
        }
    }
}
