/*
 * A click swaps the original for a spawned prefab that stays until this object's renderer is no
 * longer seen by any camera.
 */
using UnityEngine;
[AddComponentMenu("Norvalia/ClickAnimStay")]
public class ClickAnimStay : MonoBehaviour {
    private GameObject _Go = null;
    public GameObject m_Origin;
    public string m_AnimName; 
    void OnClick()
    {
        if (m_Origin.activeSelf) { 
                 switch (name) { 
                   case "DunPai2":
                       App.Mgr.MgrAudio.MultPlay("shield_touch_1", 1, 1);
                       break;
               }
            App.Mgr.MgrPrefab.Create(gameObject, m_AnimName, (go) =>
            {
                _Go = go;
                m_Origin.SetActive(false);

            });
        }
    }

    void OnBecameInvisible()
    {
        // An inactive original marks that a swap is in place; showing it and unloading _Go undoes
        // the swap.
        if (!m_Origin.activeSelf) { 
            m_Origin.SetActive(true);
            App.Mgr.MgrPrefab.Unload(_Go, 0);
        }
    }
}
