/*
 * Counts starts in PlayerPrefs and, once the count passes 2, shows an animated rating prompt in
 * the device language. Its OK button opens the store page for the current export type. Tapping OK
 * resets the counter to -3 and removes the prompt. PlayAni keeps the character looping, broken up
 * by random one-shot animations.
 */
using UnityEngine;
using Spine.Unity;

public class Rate : MonoBehaviour
{
    public GameObject OK;

    public GameObject _Chinese;
    public GameObject _English;

    //评分提示间隔
    public int _RateInterval
    {
        set
        {
            PlayerPrefs.SetInt("RateInterval", value);
        }

        get
        {
            // Returns 0 when the key is absent, so a fresh install counts up from 1.
            return PlayerPrefs.GetInt("RateInterval", 0);
        }
    }

    SkeletonAnimation m_SkeletonAni;

    void Start()
    {
        // Incremented on every start whether or not the prompt appears, so an untapped prompt
        // keeps showing on each later start.
        _RateInterval++;
        // Both language objects are hidden first, so nothing shows while the count is still too
        // low.
        _Chinese.SetActive(false);
        _English.SetActive(false);
        // Shown only above 2. After a tap the counter is -3, and later starts take it to -2, -1,
        // 0, 1, 2 and 3, so the sixth start shows the prompt again.
        if (_RateInterval > 2)
        {
            OK.SetActive(true);

            if (Application.systemLanguage == SystemLanguage.Chinese)
            {
                _Chinese.SetActive(true);
                _English.SetActive(false);
                m_SkeletonAni = _Chinese.GetComponent<SkeletonAnimation>();
                PlayAni();
            }
            else
            {
                _Chinese.SetActive(false);
                _English.SetActive(true);
                m_SkeletonAni = _English.GetComponent<SkeletonAnimation>();
                PlayAni();
            }

            // Each export type opens its own rate URL inside CreateNumLockView's callback, which
            // also resets the counter and destroys the prompt. Export types without a case get
            // only the sound and the shake.
            UIEventListener.Get(OK).onClick += (GameObject go) =>
            {
                App.Mgr.MgrAudio.MultPlay("button_press");

                App.Mgr.MgrTool.TweenShake(OK, 0f);
                //进入商店
                switch (App.Mgr._ExportType)
                {
                    case ExportType.ApplePay:

                        App.Mgr.MgrPrefab.CreateNumLockView(() =>
                        {
                            Application.OpenURL(App.Mgr._RateUrlApplePay);
                            _RateInterval = -3;
                            Destroy(gameObject);
                        });
                        break;

                    case ExportType.GoogleFree:

                        App.Mgr.MgrPrefab.CreateNumLockView(() =>
                        {
                            Application.OpenURL(App.Mgr._RateUrlGoogleFree);
                            _RateInterval = -3;
                            Destroy(gameObject);
                        });
                        break;

                    case ExportType.GooglePaid:

                        App.Mgr.MgrPrefab.CreateNumLockView(() =>
                        {
                            Application.OpenURL(App.Mgr._RateUrlGooglePaid);
                            _RateInterval = -3;
                            Destroy(gameObject);   
                        }); 
                        break;

                    case ExportType.AmazonFree:

                        App.Mgr.MgrPrefab.CreateNumLockView(() =>
                        {
                            Application.OpenURL(App.Mgr._RateUrlAmazonFree);
                            _RateInterval = -3;
                            Destroy(gameObject);   
                        });   
                        break;

                    case ExportType.AmazonPaid:

                        App.Mgr.MgrPrefab.CreateNumLockView(() =>
                        {
                            Application.OpenURL(App.Mgr._RateUrlAmazonPaid);
                            _RateInterval = -3;
                            Destroy(gameObject);   
                        });  
                        break;

                    case ExportType.HuaWeiFree:

                        App.Mgr.MgrPrefab.CreateNumLockView(() =>
                        {
                            Application.OpenURL(App.Mgr._RateUrlHuaWeiFree);
                            _RateInterval = -3;
                            Destroy(gameObject);   
                        });  
                        break;

                    case ExportType.HuaWeiPaid:

                        App.Mgr.MgrPrefab.CreateNumLockView(() =>
                        {
                            Application.OpenURL(App.Mgr._RateUrlHuaWeiPaid);
                            _RateInterval = -3;
                            Destroy(gameObject);   
                        });  
                        break;
                }
            };
        }
    }

    void PlayAni()
    {
        // Plays the first animation once, then queues "xipaizi" looping after it on track 0.
        m_SkeletonAni.state.SetAnimation(0, "chuxian", false);
        m_SkeletonAni.state.AddAnimation(0, "xipaizi", true, 0f);

        App.Mgr.MgrTool.RandomMethod(gameObject, () =>
        {
           // Random.Range with int bounds excludes 3, so num is 0, 1 or 2 and one of the three
           // branches always runs.
           int num =  Random.Range(0, 3);

           if (num == 0)
           {
               m_SkeletonAni.state.SetAnimation(0, "xipaizizayan", false);
           }
           else if (num == 1)
           {
               m_SkeletonAni.state.SetAnimation(0, "yaotouhuangnao", false);
           }
           else if (num == 2)
           {
               m_SkeletonAni.state.SetAnimation(0, "yaotouhuangnaozayan", false);
           }

           // Re-queues the loop after the one-shot, because SetAnimation replaced it on track 0.
           m_SkeletonAni.state.AddAnimation(0, "xipaizi", true, 0f);
        }, 2f, 5f);
    }

}
