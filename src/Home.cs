/*
 * Drives a two-state lock button. A first click unlocks it and starts a 2-second timer that locks
 * it again, and a click while it is unlocked loads _NextLevel. The _Lock setter swaps the two
 * sprites using scale and alpha tweens plus a shake. m_PressLock ignores presses and clicks for
 * 0.5 s after each accepted click.
 */
using UnityEngine;
using System.Collections;

public class Home : MonoBehaviour
{
    #region property

    public GameObject _LockSprite;
    public GameObject _UnlockSprite;
    public string _NextLevel;

    private bool m_PressLock = false;

    private bool m_Lock = true;
    public bool _Lock
    {
        get { return m_Lock; }
        set
        {
            m_Lock = value;
            if (m_Lock)
            {
                TweenScale.Begin(_LockSprite, 0.3f, new Vector3(1f, 1f, 1f));
                TweenAlpha.Begin(_LockSprite, 0.3f, 1f);
                TweenScale.Begin(_UnlockSprite, 0.3f, Vector3.zero);
                TweenAlpha.Begin(_UnlockSprite, 0.3f, 0f);
                App.Mgr.MgrTool.TweenShake(_LockSprite, 0.3f);
            }
            else
            {
                _UnlockSprite.SetActive(true);
                TweenScale.Begin(_UnlockSprite, 0.3f, new Vector3(1f, 1f, 1f));
                TweenAlpha.Begin(_UnlockSprite, 0.3f, 1f);
                TweenScale.Begin(_LockSprite, 0.3f, Vector3.zero);
                TweenAlpha.Begin(_LockSprite, 0.3f, 0f);
                App.Mgr.MgrTool.TweenShake(_UnlockSprite, 0.3f);
            }
        }
    }

    #endregion

    #region privated method

    void Start()
    {
        // Hides the unlock sprite at startup, so only the lock sprite shows until the first unlock
        // tween runs.
        _UnlockSprite.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Enlarges the visible sprite to 1.2 while it is held and returns it to 1 on release, choosing
    /// the sprite by the current _Lock state.
    /// </summary>
    void OnPress(bool isDown)
    {
        if (m_PressLock)
        {
            return;
        }

        if (isDown)
        {
            if (_Lock)
            {
                TweenScale.Begin(_LockSprite, 0.2f, new Vector3(1.2f, 1.2f, 1.2f));
            }
            else
            {
                TweenScale.Begin(_UnlockSprite, 0.2f, new Vector3(1.2f, 1.2f, 1.2f));
            }
        }
        else
        {
            if (_Lock)
            {
                TweenScale.Begin(_LockSprite, 0.2f, new Vector3(1f, 1f, 1f));
            }
            else
            {
                TweenScale.Begin(_UnlockSprite, 0.2f, new Vector3(1f, 1f, 1f));
            }
        }
    }

    void OnClick()
    {
        if (m_PressLock)
        {
            return;
        }

        // This is set before the state changes, so a second click within 0.5 s is dropped instead
        // of unlocking and loading the level in one burst.
        m_PressLock = true;
        App.Mgr.MgrTool.YieldMethod(() =>
        {
            m_PressLock = false;
        }, 0.5f);

        if (_Lock)
        {
            _Lock = false;
            App.Mgr.MgrAudio.Play("button_press");
            // Each unlock starts its own 2-second relock; a click during that window loads the
            // next level instead.
            StartCoroutine(IE_ReLock());
        }
        else
        {
            App.Mgr.MgrAudio.Play("button_confirm");
            App.Mgr.MgrScene.LoadLevel(_NextLevel, 0.3f);
            TweenScale.Begin(_UnlockSprite, 0.2f, new Vector3(1f, 1f, 1f));
        }
    }

    private IEnumerator IE_ReLock()
    {
        yield return new WaitForSeconds(2f);
        _Lock = true;
    }

    #endregion
}
