/*
 * Animation-event hooks that pass a sound name to the shared audio manager, with fixed 1, 1
 * trailing arguments on each call. The Animator requirement keeps the component on an animated
 * object.
 */
using System;
using UnityEngine;
[AddComponentMenu("Norvalia/AE_Audio")]
[RequireComponent(typeof(Animator))]
public class AE_Audio : MonoBehaviour
{

    /// <summary>
    /// 播放音效 只能播放一次
    /// </summary>
    public void AE_PlayAudio(string audioName)
    {
        App.Mgr.MgrAudio.Play(audioName, false, 1, 1);
    }

    /// <summary>
    /// 并发播放音效
    /// </summary>
    public void AE_MultPlayAudio(string audioName)
    {
        App.Mgr.MgrAudio.MultPlay(audioName, 1, 1);
    }
    /// <summary>
    /// 停止音效
    /// </summary>
    public void AE_StopAudio(string audioName)
    {
        App.Mgr.MgrAudio.Stop(audioName);
    }

    /// <summary>
    /// 播放循环音效
    /// </summary>
    public void AE_PlayLoopAudio(string audioName)
    {
        App.Mgr.MgrAudio.Play(audioName, true, 1, 1);
    }


    /// <summary>
    /// 随机播放音效  名字用空格隔开
    /// </summary>
    public void AE_PlayRandomAudio(string audioNames)
    {
        // The string is split on single spaces, so "a b" gives two names, while a doubled space
        // leaves an empty entry that can be picked.
        string[] audioNamesArr = audioNames.Split(' ');

        // The integer Range excludes its upper bound, so with three names the index is 0, 1 or 2.
        int index = UnityEngine.Random.Range(0, audioNamesArr.Length);

        App.Mgr.MgrAudio.MultPlay(audioNamesArr[index], 1, 1);
    }

}
