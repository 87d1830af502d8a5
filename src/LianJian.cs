/*
 * ActionBegin creates QuJian and forbids the prince, hides m_Jian after 0.8, and after 1.6 plays
 * one of three random LianJian variants with m_SuiCong hidden. When the variant finishes, the
 * prince's action ends, m_SuiCong returns and variant 1 also shows m_Jian2. Three seconds later
 * Reset restores m_Jian and the button. Meanwhile a random timer replays m_SuiCong's Idle clip
 * whenever _CanIdle allows.
 */
using UnityEngine;

public class LianJian : MonoBehaviour {
    
    public GameObject m_Jian;
    public GameObject m_Jian2;
    public GameObject m_SuiCong;
    public GameObject m_WuQiJia;    
    public ActionButton m_ActionButton;

    private Animator _SuiCongAnim;
    private Prince _Prince;
    private int _Variant;
    private SpriteRenderer _Jian2Render;
    private SpriteRenderer _WuRender;
    /// <summary>
    /// _CanIdle is false from ActionBegin until the variant ends, so the Idle callback cannot reset
    /// m_SuiCong's mirrored scale mid-action.
    /// </summary>
    private bool _CanIdle = true;
    private void Start()
    {
        _Jian2Render = m_Jian2.GetComponent<SpriteRenderer>();
        _WuRender = m_WuQiJia.GetComponent<SpriteRenderer>();
        m_Jian2.SetActive(false);
       _SuiCongAnim = m_SuiCong.GetComponent<Animator>();
       _Prince = (App.Mgr.MgrScene as MS_ARC).m_Prince.GetComponent<Prince>();
       App.Mgr.MgrTool.RandomMethod(gameObject, delegate()
       {
           if (_CanIdle)
           {
               m_SuiCong.transform.localScale = Vector3.one;
               _SuiCongAnim.Play("Idle");
           }
       }, 3, 10);

    }

    /// <summary>
    /// Only variant 1 leaves m_Jian2 visible, so only then is it faded out over 0.3 and
    /// deactivated, with its TweenAlpha disabled first.
    /// </summary>
    private void Reset()
    {
        if (_Variant == 1)
        {
            TweenAlpha.Begin(m_Jian2, 0.3f, 0);
            App.Mgr.MgrTool.YieldMethod(delegate
            {
                m_Jian2.GetComponent<TweenAlpha>().enabled = false;
                m_Jian2.SetActive(false);
            }, 0.3f);
        }
        
        m_Jian.SetActive(true);
        TweenAlpha.Begin(m_Jian, 0.01f, 0);
        TweenAlpha.Begin(m_Jian, 0.3f, 1);
        m_ActionButton.Reset();        
    }

    private void ActionBegin()
    {
        _CanIdle = false;
        // The negative x scale mirrors m_SuiCong for the action; the Idle callback sets it back to
        // one.
        m_SuiCong.transform.localScale = new Vector3(-1, 1, 1);
        App.Mgr.MgrPrefab.Create(gameObject, "QuJian", delegate(GameObject go)
        {
            _Prince.Forbid();
            App.Mgr.MgrTool.YieldMethod(delegate
            {
                m_Jian.SetActive(false);
            }, 0.8f);
            
            App.Mgr.MgrTool.YieldMethod(delegate
            {
                // Int Random.Range(1, 4) yields 1, 2 or 3, matching the names LianJian1 to
                // LianJian3; variant 2 then waits 1.8 and the others wait 1.6.
                _Variant = Random.Range(1, 4);
                App.Mgr.MgrPrefab.Create(gameObject, "LianJian"+_Variant, delegate(GameObject LianJian)
                {                 
                    m_SuiCong.SetActive(false); 
                    App.Mgr.MgrPrefab.UnloadImmediate(go);
                    float animtime;
                    if (_Variant == 1)
                    {
                        animtime = 1.6f;
                    }
                    else if (_Variant == 2)
                    {
                        animtime = 1.8f;
                    }
                    else 
                    {
                        animtime = 1.6f;
                    }

                    App.Mgr.MgrTool.YieldMethod(delegate
                    {
                        m_SuiCong.SetActive(true);
                        _Prince.ActionEnd();
                        _CanIdle = true;
                        App.Mgr.MgrPrefab.UnloadImmediate(LianJian);
                        if (_Variant == 1)
                        {
                            m_Jian2.SetActive(true);
                            // The colour is forced to opaque white because an earlier Reset faded
                            // m_Jian2 to alpha 0.
                            m_Jian2.GetComponent<SpriteRenderer>().color = Color.white;
                        }

                        App.Mgr.MgrTool.YieldMethod(delegate
                        {
                            Reset();
                        }, 3);
                    }, animtime);
                       
                });
            }, 1.6f);
        });
    }
}
