/*
 * Init stores the scene objects and button, forbids the prince and sets a random State on this
 * object's Animator. The animation events that follow hide m_Gong and m_Jian, play audio clips and
 * animate m_JIan1 and clones of m_Jian2. Anim_End restores the objects, ends the action, resets
 * the button, fades m_Jian back in and unloads this object.
 */
using UnityEngine;

public class SheJian : MonoBehaviour {
    public GameObject m_Jian;
    public GameObject m_Gong;
    public GameObject m_JIan1;
    public GameObject m_Jian2;

    public ActionButton m_ActionButton;
    private Prince _Prince;

    #region 动画回调
    public void Anim_Gong()
    {
        m_Gong.SetActive(false);
    }
    public void Anim_Jian()
    {
        m_Jian.SetActive(false);
    }
    public void AE_LaGong()
    {
        App.Mgr.MgrAudio.Play("bow_1", false, 1, 1);
    }
    /// <summary>
    /// One of the two clips is chosen with even odds.
    /// </summary>
    public void AE_LaBuDong()
    {
        if (Random.value > 0.5f)
        {
            App.Mgr.MgrAudio.Play("human_moaning_1", false, 1, 1);
        }
        else
        {
            App.Mgr.MgrAudio.Play("human_moaning_2", false, 1, 1);
        } 
    }
    public void AE_TanQi()
    {
        App.Mgr.MgrAudio.Play("human_disappointed", false, 1, 1);
    }
    public void Anim_SheJian1()
    {
        App.Mgr.MgrAudio.Play("arrow_whizz", false, 1, 1);        
        m_JIan1.SetActive(true);
        m_JIan1.GetComponent<Animator>().Play("Shoot", 0, 0);
    }
    public void Anim_SheJin2()
    {
        App.Mgr.MgrAudio.Play("arrow_whizz", false, 1, 1);

        // Each call clones m_Jian2 and reparents the clone to this object's parent, reusing its
        // world position as the local position. It tweens the clone over 0.3 to a random point,
        // plays a clip when the tween ends and destroys the clone once it leaves view.
        var jian = Instantiate(m_Jian2) as GameObject;
        var pos = jian.transform.position;
        jian.transform.parent = transform.parent.transform;
        jian.transform.localPosition = pos;
        TweenPosition.Begin(jian, 0.3f, new Vector3(Random.Range(6.2f, 6.9f), Random.Range(-0.37f, -2)));

        App.Mgr.MgrTool.YieldMethod(delegate { 
            
            App.Mgr.MgrAudio.Play("arrow_hited", false, 1, 1);
        }, 0.3f);

        VisibleEvent.Get(jian).BecameInvisibleEvent += delegate()
        {
            Destroy(jian);
        };
    }
    public void Anim_End()
    {
        _Prince.ActionEnd();
        m_Gong.SetActive(true);
        m_ActionButton.Reset();
        m_JIan1.SetActive(false);
        m_Jian.SetActive(true);
        TweenAlpha.Begin(m_Jian, 0, 0);
        TweenAlpha.Begin(m_Jian, 0.3f, 1);
        
        App.Mgr.MgrPrefab.Unload(gameObject);
    }
    #endregion

    public void Init(GameObject jian, GameObject gong, GameObject jian1, GameObject jian2, ActionButton actionbutton)
    {
        m_Jian = jian;
        m_JIan1 = jian1;
        m_Jian2 = jian2;
        m_Gong = gong;
        m_ActionButton = actionbutton;
        _Prince = (App.Mgr.MgrScene as MS_ARC).m_Prince.GetComponent<Prince>();
        _Prince.Forbid();
        // Int Random.Range(1, 6) gives a State from 1 through 5.
        GetComponent<Animator>().SetInteger("State", Random.Range(1, 6));
    }
}
