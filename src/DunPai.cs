/*
 * ActionBegin creates the m_AnimName object, then hides m_Dun and forbids the prince for
 * m_AnimTime. After that delay it restores m_Dun, ends the prince's action, resets the button and
 * unloads the created object.
 */
using UnityEngine;

public class DunPai : MonoBehaviour {
    public GameObject m_Dun;
    public string m_AnimName;
    public float m_AnimTime;
    public ActionButton m_ActionButton;

    private Prince _Prince;
    private void Start()
    {
        // Start needs the current scene manager to be an MS_ARM, since the "as" cast gives null
        // for any other type.
        _Prince = (App.Mgr.MgrScene as MS_ARM).m_Prince.GetComponent<Prince>();
    }
    private void ActionBegin()
    {
        App.Mgr.MgrPrefab.Create(gameObject, m_AnimName, delegate(GameObject go)
        {
            m_Dun.SetActive(false);
            _Prince.Forbid();
            App.Mgr.MgrTool.YieldMethod(delegate 
            {
                m_Dun.SetActive(true);
                _Prince.ActionEnd();
                m_ActionButton.Reset();
                App.Mgr.MgrPrefab.Unload(go);
            }, m_AnimTime);
        });
    }
}
