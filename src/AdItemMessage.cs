using UnityEngine;
using System;

/// <summary>
/// One app entry in AdConfig.json. LitJson maps by name, so field names must match the JSON keys.
/// </summary>
[Serializable]
public class AdItemMessage
{
    public int AppID;//游戏编号

    public string Name;//游戏名

    public int SortID;//排序

    public bool RandomAd;//是否随机显示

    public string IcoName;//原小图标名字

    public string AppleAdd;//ios链接

    public string GoogleAdd;//安卓链接

    public string AmazonAdd;//亚马逊链接

    public string HuaWeiAdd;//华为链接

    public string OthersAdd;//其他平台链接

    public string TitleButtonTexNameEn;//英文小图标名字

    public string TitleButtonTexNameCn;//中文小图标名字

    public string BigAdTexNameEn;//背景大图英文名字

    public string BigAdTexNameCn;//背景大图中文名字

    public int BigAdTexHeightEn;//英文大图高度

    public int BigAdTexHeightCn;//中文大图高度
}
