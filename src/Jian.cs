/*
 * ActionBegin creates an animation object that hides m_Jian1 and m_WuQiJia and forbids the prince
 * for m_AnimTime. It then shows m_Jian2 with m_WuQiJia and ends the action. m_Jian2 stays until it
 * and m_WuQiJia are both out of view, when the button resets and m_Jian1 fades back in.
 */
using UnityEngine;

public class Jian : MonoBehaviour {
    public GameObject m_WuQiJia;
    public GameObject m_Jian1;
    public GameObject m_Jian2;    
    public string m_AnimName;
    public float m_AnimTime;
    public ActionButton m_ActionButton;

    private Prince _Prince;
    private SpriteRenderer _WuRender;
    private SpriteRenderer _Jian2Render;

    private void Start()
    {
        _WuRender = m_WuQiJia.GetComponent<SpriteRenderer>();
        _Jian2Render = m_Jian2.GetComponent<SpriteRenderer>();
        m_Jian1.SetActive(true);
        m_Jian2.SetActive(false);
        _Prince = (App.Mgr.MgrScene as MS_ARM).m_Prince.GetComponent<Prince>();
        // Both handlers run the same reset and each checks the other object's renderer, so
        // whichever of m_Jian2 and m_WuQiJia goes invisible last triggers it. The m_WuQiJia
        // handler also requires m_Jian2 to be active, so it does nothing before the swap.
        VisibleEvent.Get(m_Jian2).BecameInvisibleEvent += delegate()
        {
            if (!_WuRender.isVisible)
            {
                m_ActionButton.Reset();
                m_Jian1.SetActive(true);
                TweenAlpha.Begin(m_Jian1, 0, 0);
                TweenAlpha.Begin(m_Jian1, 0.3f, 1);
                m_Jian2.SetActive(false);
            }
        };

        VisibleEvent.Get(m_WuQiJia).BecameInvisibleEvent += delegate()
        {
            if (m_Jian2.activeSelf && !_Jian2Render.isVisible)
            {
                m_ActionButton.Reset();
                m_Jian1.SetActive(true);
                TweenAlpha.Begin(m_Jian1, 0, 0);
                TweenAlpha.Begin(m_Jian1, 0.3f, 1);
                m_Jian2.SetActive(false);
            }
        };
    }

    private void ActionBegin()
    {
        App.Mgr.MgrPrefab.Create(gameObject, m_AnimName, delegate(GameObject go)
        {
            m_Jian1.SetActive(false);
            m_WuQiJia.SetActive(false);
            _Prince.Forbid();
            App.Mgr.MgrTool.YieldMethod(delegate 
            {
                m_Jian2.SetActive(true);
                m_WuQiJia.SetActive(true);
                _Prince.ActionEnd();
                App.Mgr.MgrPrefab.Unload(go);
            }, m_AnimTime);
           });
    }
}
