/*
 * Presents the unlock purchase screen and wires its buttons to the store flow chosen by
 * App.Mgr._ExportType. Start shows the Chinese or English panel by system language and attaches
 * the click handlers through InitListener. The export type also decides whether the restore
 * buttons or the later buttons are shown. Most purchase paths first open the number-lock gate
 * through CreateNumLockView and act only inside its callback. m_PayLock, m_CanClick and
 * m_PaySignNum are per-view state that limit repeated taps and sign-in attempts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnlockView : MonoBehaviour
{
    #region properties

    public GameObject _Close;
    public GameObject _Get;
    public GameObject[] _Restores;
    public GameObject[] _Laters;
    public GameObject _Restore;
	public GameObject _Waite;

    public GameObject _Chinese;
    public GameObject _English;
    public UILabel _ChinesePrice;
    public UILabel _EnglishPrice;

	public string _ProjectID;

    public bool _UseKidLock;

    public static string _CountryCode = string.Empty;

    /// <summary>
    /// Cleared for 0.5 s after each accepted Huawei buy click.
    /// </summary>
    private bool m_CanClick = true;
    /// <summary>
    /// Shared by IE_Unlock and IE_Restore, so while either one is in its 3 s wait, a new start of
    /// either ends at once without logging.
    /// </summary>
    private bool m_PayLock = false;
    private System.Action m_Handle = null;
    /// <summary>
    /// Counts Huawei sign-in requests; only the first buy click made while not signed in asks for
    /// sign-in.
    /// </summary>
    private int m_PaySignNum = 0;

    #endregion

    #region private method

    void Start()
    {
        InitLanguage();
        InitPrime31();
        InitListener();

        // Huawei free builds overwrite both language price labels with a fixed price.
        if (App.Mgr._ExportType == ExportType.HuaWeiFree)
        {
            _ChinesePrice.text = "¥ 12.00";
            _EnglishPrice.text = "¥ 12.00";
        }

        // Export types not named here leave the restore and later buttons as they were set in the
        // scene.
        switch (App.Mgr._ExportType)
        {
            case ExportType.HuaWeiFree:
            case ExportType.ApplePay:
                foreach (var re in _Restores)
                {
                    re.SetActive(true);
                }
                foreach (var la in _Laters)
                {
                    la.SetActive(false);
                }
                break;

            case ExportType.GoogleFree:
            case ExportType.AmazonFree:
                foreach (var re in _Restores)
                {
                    re.SetActive(false);
                }
                foreach (var la in _Laters)
                {
                    la.SetActive(true);
                }
                break;
        }
    }

    public void Init(System.Action successfulHandle)
    {
        m_Handle = successfulHandle;
    }

    private void InitLanguage()
    {
        if (Application.systemLanguage == SystemLanguage.Chinese)
        {
            _Chinese.SetActive(true);
            _English.SetActive(false);
        }
        else
        {
            _English.SetActive(true);
            _Chinese.SetActive(false);
        }
    }

    public static void InitPrime31()
    {
    }

    private string GetCountryCode()
    {
        string result = string.Empty;

        return result;
    }

    private void InitListener()
    {
		// The handler clears the close button's onClick after the first click, so the scene load
		// is requested only once even if the button is tapped again.
		UIEventListener.Get (_Close).onClick += (go) =>
        {
			App.Mgr.MgrScene.LoadLevel("Select", 0f);
			UIEventListener.Get(_Close).onClick = null;
        };

        // Only the four export types below get buy and restore handlers; any other export type
        // keeps just the close handler.
        switch (App.Mgr._ExportType)
        {
            case ExportType.ApplePay:
                UIEventListener.Get(_Get).onClick += (go) =>
                {
                    // With _UseKidLock, the wait indicator and the unlock coroutine start only
                    // after the number gate is passed; otherwise they start at once.
                    if (_UseKidLock)
                    {
                        App.Mgr.MgrPrefab.CreateNumLockView(() =>
                        {
                            _Waite.SetActive(true);
                            StartCoroutine(IE_Unlock());
                        });
                    }
                    else
                    {
                        _Waite.SetActive(true);
                        StartCoroutine(IE_Unlock());
                    }
                };

                UIEventListener.Get(_Restore).onClick += (go) =>
                {
                    if (_UseKidLock)
                    {
                        App.Mgr.MgrPrefab.CreateNumLockView(() =>
                        {
                            _Waite.SetActive(true);
                            StartCoroutine(IE_Restore());
                        });
                    }
                    else
                    {
                        _Waite.SetActive(true);
                        StartCoroutine(IE_Restore());
                    }
                };
                break;

            case ExportType.AmazonFree:
                // Amazon and Google free builds open the store page at the configured URL once the
                // gate is passed.
                UIEventListener.Get(_Get).onClick += (go) =>
                {
                    App.Mgr.MgrAudio.Play("button_press");
                    App.Mgr.MgrPrefab.CreateNumLockView(() =>
                    {
                        Application.OpenURL(App.Mgr._StoreUrlAmazon);
                    });
                };
                // On Amazon and Google free builds, the restore button instead returns to the
                // Select scene and destroys this view.
                UIEventListener.Get(_Restore).onClick += (go) =>
                {
                    App.Mgr.MgrAudio.Play("button_press");
                    App.Mgr.MgrScene.LoadLevel("Select", 0f);
                    Destroy(gameObject);
                };
                break;

            case ExportType.GoogleFree:
                UIEventListener.Get(_Get).onClick += (go) =>
                {
                    App.Mgr.MgrAudio.MultPlay("button_press");
                    App.Mgr.MgrPrefab.CreateNumLockView(() =>
                    {
                        Application.OpenURL(App.Mgr._StoreUrlGoogle);
                    });
                };
                UIEventListener.Get(_Restore).onClick += (go) =>
                {
                    App.Mgr.MgrAudio.MultPlay("button_press");
                    App.Mgr.MgrScene.LoadLevel("Select", 0f);
                    Destroy(gameObject);
                };
                break;

            case ExportType.HuaWeiFree:
                UIEventListener.Get(_Get).onClick += (go) =>
                {
                    // m_CanClick drops taps for 0.5 s after an accepted one, so a double tap
                    // cannot open two gates or send two sign-in calls.
                    if (!m_CanClick)
                    {
                        return;
                    }
                    m_CanClick = false;
                    App.Mgr.MgrTool.YieldMethod(()=> { m_CanClick = true; }, 0.5f);
                    App.Mgr.MgrAudio.MultPlay("button_press");

                    // SignIn is compared as the string "true". When it is not signed in, the first
                    // click calls the Java activity's HWSignIn and returns. Later clicks go on to
                    // the gate even if sign-in has not succeeded.
                    if (App.Mgr.MgrData._HWMessage.SignIn != "true" && m_PaySignNum == 0)
                    {
                        m_PaySignNum++;
                        // Reaches the current Android activity through
                        // UnityPlayer.currentActivity, then calls a method on it by name.
                        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                        currentActivity.Call("HWSignIn");
                        return;
                    }

                    // After sign-in or the single sign-in attempt, the purchase goes through the
                    // number gate and then calls HWPay on the activity.
                    App.Mgr.MgrPrefab.CreateNumLockView(()=>
                    {
                        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                        currentActivity.Call("HWPay");
                    });
                };
                UIEventListener.Get(_Restore).onClick += (go) =>
                {
                    // Restore clicks are ignored while the wait indicator is showing, so a restore
                    // check is not started twice.
                    if (_Waite.activeSelf)
                    {
                        return;
                    }

                    App.Mgr.MgrAudio.MultPlay("button_press");
                    if (_UseKidLock)
                    {
                        App.Mgr.MgrPrefab.CreateNumLockView(() =>
                        {
                            _Waite.SetActive(true);
                            App.Mgr.MgrUnlock.HWCheckRestore();
                        });
                    }
                    else
                    {
                        _Waite.SetActive(true);
                        App.Mgr.MgrUnlock.HWCheckRestore();
                    }
                };
                break;
        }
    }

    private IEnumerator IE_Unlock()
    {
        // Logs the start, holds m_PayLock for 3 s, then releases it.
        if (m_PayLock == false)
        {
            Debug.Log("Begin Unlock!");
            m_PayLock = true;
            yield return new WaitForSeconds(3f);
            m_PayLock = false;
        }
    }

    private IEnumerator IE_Restore()
    {
        if (m_PayLock == false)
        {
            Debug.Log("Begin Restore!");
            m_PayLock = true;
            yield return new WaitForSeconds(3f);
            m_PayLock = false;
        }
    }

    public void GetAppPrice()
    {
		
    }

	/// <summary>
	/// Formats a price string for a two-letter country code, putting a currency symbol before the
	/// amount or a unit after it. For example, ("0.99", "DE") gives "0.99 €" and ("0.99", "GB")
	/// gives "£0.99". A code not listed, including an empty or null one, falls to the default and
	/// yields an empty string.
	/// </summary>
	string Price(string mPrice, string mCountrycode)
	{
		string mprice = string.Empty;

		switch (mCountrycode)
		{
		case "AL":
			mprice = "$" + mPrice;
			break;
		case "AU":
			mprice = "$" + mPrice;
			break;
		case "AT":
			mprice = mPrice + " €";
			break;
		case "BE":
			mprice = mPrice + " €"; 
			break;
		case "BG":
			mprice = mPrice + " €"; 
			break;
		case "CA":
			mprice = "$" + mPrice;
			break;
		case "CN":
			mprice = "¥" + mPrice;
			break;
		case "HR":
			mprice = "$" + mPrice;
			break;
		case "CY":
			mprice = mPrice + " €"; 
			break;
		case "CZ":
			mprice = mPrice + " €"; 
			break;
		case "DK":
			mprice = mPrice + " kr";
			break;
		case "EE":
			mprice =  mPrice + " €"; 
			break;
		case "FI":
			mprice =  mPrice + " €"; 
			break;
		case "FR":
			mprice = mPrice + " €"; 
			break;
		case "DE":
			mprice = mPrice + " €"; 
			break;
		case "GR":
			mprice = mPrice + " €"; 
			break;
		case "HK":
			mprice =  "HK$" + mPrice;
			break;
		case "HU":
			mprice =  mPrice + " €"; 
			break;
		case "IS":
			mprice = "$" + mPrice;
			break;
		case "IN":
			mprice =  "Rs " + mPrice;
			break;
		case "ID":
			// This case wraps the amount with both a prefix and a suffix, and the suffix is joined
			// without a space.
			mprice = "Rp " + mPrice + "ribu";
			break;
		case "IE":
			mprice = mPrice + " €"; 
			break;
		case "IL":
			mprice = "NIS " + mPrice;
			break;
		case "IT":
			mprice =  mPrice + " €"; 
			break;
		case "JP":
			mprice = "¥" + mPrice;
			break;
		case "KR":
			mprice = "$" + mPrice;
			break;
		case "LV":
			mprice =  mPrice + " €"; 
			break;
		case "LT":
			mprice =  mPrice + " €"; 
			break;
		case "LU":
			mprice = mPrice + " €"; 
			break;
		case "MT":
			mprice = mPrice + " €"; 
			break;
		case "MX":
			mprice = "$" + mPrice;
			break;
		case "NL":
			mprice =  mPrice + " €"; 
			break;
		case "NZ":
			mprice = "$" + mPrice;
			break;
		case "NO":
			mprice = mPrice + " kr";
			break;
		case "PL":
			mprice = mPrice + " €"; 
			break;
		case "PT":
			mprice = mPrice + " €"; 
			break;
		case "RO":
			mprice =  mPrice + " €"; 
			break;
		case "RU":
			mprice = mPrice + " р.";
			break;
		case "SA":
			mprice = "SR " + mPrice;
			break;
		case "SG":
			mprice = "S$ " + mPrice;
			break;
		case "SK":
			mprice = mPrice + " €"; 
			break;
		case "SI":
			mprice = mPrice + " €"; 
			break;
		case "ZA":
			mprice = "R" + mPrice;
			break;
		case "ES":
			mprice = mPrice + " €"; 
			break;
		case "SE":
			mprice = mPrice + " kr";
			break;
		case "CH":
			mprice = "CHF " + mPrice;
			break;
		case "TW":
			mprice = "NT$" + mPrice;
			break;
		case "TH":
			mprice = "฿" + mPrice;
			break;
		case "TR":
			mprice = mPrice + " TL";
			break;
		case "AE":
			mprice = "AED " + mPrice;
			break;
		case "GB":
			mprice = "£" + mPrice;
			break;
		case "US":
			mprice = "$" + mPrice;
			break;
		default:
			mprice = string.Empty;
			break;
		}

		return mprice;
	}

    #endregion
}
