/*
 * Runs a head action. It clears the prince Animator's Down flag and waits m_Delay1, then creates
 * the m_AnimName object and hides m_Head while the prince is forbidden for m_AnimTime. At the end
 * it restores m_Head, re-enables the prince's SpriteRenderer, sets Down again and resets the
 * button.
 */
using UnityEngine;

public class Head : MonoBehaviour {
    public GameObject m_Head;
    public string m_AnimName;
    public float m_AnimTime;
    public float m_Delay1;
    public ActionButton m_ActionButton;

    private Prince _Prince;
    private Animator _PrinceAnim;
    private void Start()
    {
        _Prince = (App.Mgr.MgrScene as MS_ARM).m_Prince.GetComponent<Prince>();
        _PrinceAnim = _Prince.GetComponent<Animator>();        
    }
    private void ActionBegin()
    {
        // Down is cleared before the delay and set true only at the very end, so the Animator sees
        // it false for the whole m_Delay1 plus m_AnimTime span.
        _PrinceAnim.SetBool("Down", false);
        App.Mgr.MgrTool.YieldMethod(delegate {
            App.Mgr.MgrPrefab.Create(gameObject, m_AnimName, delegate(GameObject go)
            {
                m_Head.SetActive(false);
                _Prince.Forbid();
                App.Mgr.MgrTool.YieldMethod(delegate
                {
                    m_Head.SetActive(true);
                    _Prince.GetComponent<SpriteRenderer>().enabled = true;
                    _PrinceAnim.SetBool("Down", true);
                    m_ActionButton.Reset();
                    App.Mgr.MgrPrefab.Unload(go);
                }, m_AnimTime);
            });
                
        }, m_Delay1);
    }
}
