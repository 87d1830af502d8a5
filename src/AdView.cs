/*
 * Builds a list of cross-promotion ads from the static Message when the view starts, and tears the
 * view down on close. Start picks a list of app IDs and passes it to InitAdItems. With
 * Message.Type 0 that is the store list for the current export type; otherwise it is the shared
 * RandomList. InitAdItems matches each ID against Message.ADItemMessages, skipping this app's own
 * ID, and adds an item prefab for each match with spacer prefabs between them. Message and
 * RandomList are static, so they must be filled before this component's Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdView : MonoBehaviour
{
    public GameObject _Root;
    public GameObject _AdItem;
    public GameObject _AdSpace;
    public GameObject _Close;
    public GameObject _MoveView;
    public UITexture _BG;

    public static int _MaxNum;
    public static AdMessage Message;
    public static string AdUrlRoot = "http://adserver.example/AD/";
    public static List<int> RandomList;

    void Start()
    {
        Message.BGColor.a = 255;
        _BG.color = Message.BGColor;

        // With Type 0 the list follows the export type, and an export type not named in this
        // switch adds no items at all.
        if (Message.Type == 0)
        {
            switch (App.Mgr._ExportType)
            {
                case ExportType.ApplePay:
                    InitAdItems(Message.AppleList);
                    break;

                case ExportType.GoogleFree:
                case ExportType.GooglePaid:
                    InitAdItems(Message.GoogleList);
                    break;

                case ExportType.AmazonFree:
                case ExportType.AmazonPaid:
                    InitAdItems(Message.AmazonList);
                    break;

                case ExportType.HuaWeiFree:
                case ExportType.HuaWeiPaid:
                    InitAdItems(Message.HuaWeiList);
                    break;
            }
        }
        else
        {
            InitAdItems(RandomList);
        }

        // Closing destroys the whole view object, then asks Unity to release assets that are no
        // longer referenced and forces a garbage collection.
        UIEventListener.Get(_Close).onPress = (go, isDown) =>
        {
            if (isDown)
            {
                App.Mgr.MgrAudio.MultPlay("button_press");
                Destroy(gameObject);
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
        };
    }

    public void InitAdItems(List<int> list)
    {
        // A single-ID list is centred with an anchor and the scroll view is disabled, so the one
        // ad sits still in the middle; if that ID is this app's own, nothing is added.
        if (list.Count == 1)
        {
            foreach (var id in list)
            {
                if (id == App.Mgr._AppID)
                {
                    continue;
                }

                _MoveView.AddComponent<UIAnchor>().side = UIAnchor.Side.Center;
                _MoveView.GetComponent<UIScrollView>().enabled = false;

                foreach (var ad in Message.ADItemMessages)
                {
                    if (id == ad.AppID)
                    {
                        var adItem = NGUITools.AddChild(_MoveView, _AdItem);
                        adItem.GetComponent<AdItem>().Init(ad);
                        adItem.transform.localPosition = new Vector3(0, 0, 0);
                        return;
                    }
                }
            }

            return;
        }

        // playPos is the running top edge, moving down from 0. For example, a first item of height
        // 200 is centred at -120, playPos becomes -220, its spacer sits at -230 and playPos ends
        // at -240.
        int playPos = 0;

        GameObject topSpace = NGUITools.AddChild(_MoveView, _AdSpace);
        topSpace.transform.localPosition = new Vector3(0, -10f);
        playPos -= 20;

        foreach (var id in list)
        {
            if (id == App.Mgr._AppID)
            {
                continue;
            }

            // The inner loop does not stop at the first match, so each message with the same AppID
            // adds its own item.
            foreach (var ad in Message.ADItemMessages)
            {
                if (id == ad.AppID)
                {
                    // Init AdItem
                    var adItem = NGUITools.AddChild(_MoveView, _AdItem);
                    adItem.GetComponent<AdItem>().Init(ad);

                    if (Application.systemLanguage == SystemLanguage.Chinese)
                    {
                        adItem.transform.localPosition = new Vector3(0, playPos - ad.BigAdTexHeightCn / 2);
                        playPos -= ad.BigAdTexHeightCn;
                    }
                    else
                    {
                        adItem.transform.localPosition = new Vector3(0, playPos - ad.BigAdTexHeightEn / 2);
                        playPos -= ad.BigAdTexHeightEn;
                    }

                    var space = NGUITools.AddChild(_MoveView, _AdSpace);
                    space.transform.localPosition = new Vector3(0, playPos - 10);
                    playPos -= 20;
                }
            }
        }
    }
}
