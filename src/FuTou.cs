/*
 * ActionBegin creates an animation object that swaps m_FuTou1 for m_FuTou2: m_FuTou1 hides after
 * m_Delay and m_FuTou2 appears after m_AnimTime. When m_FuTou2 later leaves view, the button is
 * reset and m_FuTou1 fades back in.
 */
using UnityEngine;

public class FuTou : MonoBehaviour {
    public GameObject m_FuTou1;
    public GameObject m_FuTou2;
    public float m_Delay = 0.6f;
    public string m_AnimName;
    public float m_AnimTime;
    public ActionButton m_ActionButton;

    private Prince _Prince;

    private void Start()
    {
        m_FuTou1.SetActive(true);
        m_FuTou2.SetActive(false);
        _Prince = (App.Mgr.MgrScene as MS_ARM).m_Prince.GetComponent<Prince>();
        VisibleEvent.Get(m_FuTou2).BecameInvisibleEvent += delegate()
        {
            m_ActionButton.Reset();
            m_FuTou1.SetActive(true);
            // Setting alpha to 0 instantly before the 0.3 tween to 1 makes m_FuTou1 fade in from
            // transparent instead of from its previous alpha.
            TweenAlpha.Begin(m_FuTou1, 0, 0);
            TweenAlpha.Begin(m_FuTou1, 0.3f, 1);
            m_FuTou2.SetActive(false);
        };
    }
    private void ActionBegin()
    {
        App.Mgr.MgrPrefab.Create(gameObject, m_AnimName, delegate(GameObject go)
        {
            // Both timers start together; with the default m_Delay of 0.6, m_FuTou1 disappears 0.6
            // in, while the swap waits the full m_AnimTime.
            App.Mgr.MgrTool.YieldMethod(delegate { m_FuTou1.SetActive(false); }, m_Delay);
            _Prince.Forbid();
            App.Mgr.MgrTool.YieldMethod(delegate
            {
                m_FuTou2.SetActive(true);
                _Prince.ActionEnd();                
                App.Mgr.MgrPrefab.Unload(go);
            }, m_AnimTime);
        });
    }
}
