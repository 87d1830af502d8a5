/*
 * Shows one full-size ad image for an AdItemMessage and turns it into a store link once the image
 * is loaded. Init downloads the language-specific image from AdView.AdUrlRoot. On success it sets
 * the texture, its size and the 2D collider, removes the placeholder and loading objects and
 * attaches a tap handler. A failed download starts the same coroutine again.
 */
using UnityEngine;
using System.Collections;

public class AdItem : MonoBehaviour
{
    public UISprite _Empty;
    public GameObject _Loading;

    AdItemMessage m_Message;

    UITexture m_Tex;

    void Start()
    {
        m_Tex = GetComponent<UITexture>();
    }

    public void Init(AdItemMessage message)
    {
        StartCoroutine(IE_Init(message));
    }

    IEnumerator IE_Init(AdItemMessage message)
    {
        m_Message = message;
        string url;
        if(Application.systemLanguage == SystemLanguage.Chinese)
        {
            url = AdView.AdUrlRoot + "Texture/" + message.BigAdTexNameCn + ".jpg";
            // The placeholder sprite is sized to the configured height of the image that will
            // replace it.
            _Empty.height = message.BigAdTexHeightCn;
        }
        else
        {
            url = AdView.AdUrlRoot + "Texture/" + message.BigAdTexNameEn + ".jpg";
            _Empty.height = message.BigAdTexHeightEn;
        }
        using (WWW www = new WWW(url))
        {
            www.threadPriority = ThreadPriority.High;//高级线程，不会被主动中断，可以提高加载速度

            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                m_Tex.mainTexture = www.texture;

                m_Tex.width = www.texture.width;
                m_Tex.height = www.texture.height;

                // The collider is resized to the texture's pixel size, so the whole image accepts
                // taps.
                GetComponent<BoxCollider2D>().size = new Vector2(m_Tex.width, m_Tex.height);

                Destroy(_Empty.gameObject);
                Destroy(_Loading);

                UIEventListener.Get(this.gameObject).onClick += (GameObject go) =>
                {
                    // Does nothing if no message is set. The store link is opened inside
                    // CreateNumLockView's callback rather than directly.
                    if (m_Message == null) return;

                    App.Mgr.MgrAudio.MultPlay("button_press");

                    switch (App.Mgr._ExportType)
                    {
                        case ExportType.GoogleFree:
                        case ExportType.GooglePaid:

                            App.Mgr.MgrPrefab.CreateNumLockView(() =>
                            {
                                Application.OpenURL(m_Message.GoogleAdd);
                            });          
                            break;
                        case ExportType.AmazonFree:
                        case ExportType.AmazonPaid:

                            App.Mgr.MgrPrefab.CreateNumLockView(() =>
                            {
                                Application.OpenURL(m_Message.AmazonAdd);
                            }); 
                            break;
                        case ExportType.HuaWeiFree:
                        case ExportType.HuaWeiPaid:

                            App.Mgr.MgrPrefab.CreateNumLockView(() =>
                            {
                                Application.OpenURL(m_Message.HuaWeiAdd);
                            }); 
                            break;
                        case ExportType.ApplePay:

                            App.Mgr.MgrPrefab.CreateNumLockView(() =>
                            {
                                Application.OpenURL(m_Message.AppleAdd);
                            }); 
                            break;
                    }
                 
                };
            }
            else
            {
                // Each retry starts another coroutine at once with the same message, and no count
                // of attempts is kept.
                StartCoroutine(IE_Init(message));//超时重新下载
            }
        }
    }
}
