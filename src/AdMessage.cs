/*
 * Holds the ad config that AdButton parses from JSON with LitJson: the display mode, per-store
 * caps and app-id lists, and one AdItemMessage per game.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class AdMessage
{
    //广告类型：0，原样显示，1，在一定个数内随机抽取显示
    public int Type; 
    //图片背景颜色
    public Color32 BGColor;

    /// <summary>
    /// These caps feed AdButton's random mode.
    /// </summary>
    public int AppMaxNum;
    public int GoogleMaxNum;
    public int AmazonMaxNum;
    public int HuaWeiMaxNum;
    public int OthersMaxNum;


    //Android品牌号集合
    public List<int> GoogleList;

    //IOS品牌号集合
    public List<int> AppleList;

    //亚马逊品牌号集合
    public List<int> AmazonList;

    //其他品牌号集合
    public List<int> OthersList;

    //华为品牌号集合
    public List<int> HuaWeiList;

    //所有游戏集合
    public List<AdItemMessage> ADItemMessages;
}
