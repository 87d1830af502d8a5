/*
 * ActionBegin creates the QuGong object and passes this root's m_Jian, m_Gong, m_Jian1, m_Jian2
 * and button to SheJian.Init, which starts that sequence.
 */
using UnityEngine;

public class SheJianRoot : MonoBehaviour {
    
    public GameObject m_Jian;
    public GameObject m_Jian1;
    public GameObject m_Jian2;
    public GameObject m_Gong;
    public ActionButton m_ActionButton;

    private SheJian _SheJian;

    private void ActionBegin()
    {
        App.Mgr.MgrPrefab.Create(gameObject, "QuGong", delegate(GameObject go)
        {
            _SheJian = go.GetComponent<SheJian>();
            _SheJian.Init(m_Jian, m_Gong, m_Jian1, m_Jian2, m_ActionButton);
            
        });
    }
}
