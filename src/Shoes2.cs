/*
 * Shoe action: ActionBegin creates the m_AnimName prefab and hides the whole shoes and the Prince.
 * After m_AnimTime it shows the two shoe pieces, ends the Prince action and unloads the prefab.
 * When m_Shoes2 goes out of view, the button is reset and the starting display is restored.
 */
using UnityEngine;

public class Shoes2 : MonoBehaviour
{
  public GameObject m_Shoes;
  public GameObject m_Shoes1;
  public GameObject m_Shoes2;
  
  public string m_AnimName;
  public float m_AnimTime;
  public ActionButton m_ActionButton;
  
  private Prince _Prince;
  
	void Start()
	{
	  m_Shoes.SetActive(true);
	  m_Shoes1.SetActive(false);
	  m_Shoes2.SetActive(false);
	  _Prince = (App.Mgr.MgrScene as MS_ARM).m_Prince.GetComponent<Prince>();
	  VisibleEvent.Get(m_Shoes2).BecameInvisibleEvent += () =>
	  {
	    m_ActionButton.Reset();
	    m_Shoes.SetActive(true);
	    m_Shoes1.SetActive(false);
	    m_Shoes2.SetActive(false);
	  };
	}
  
  void ActionBegin()
  {
    App.Mgr.MgrPrefab.Create(gameObject, m_AnimName, go =>
    {
      m_Shoes.SetActive(false);
      _Prince.Forbid();
      App.Mgr.MgrTool.YieldMethod(() =>
      {
        m_Shoes1.SetActive(true);
        m_Shoes2.SetActive(true);
        _Prince.ActionEnd();
        App.Mgr.MgrPrefab.Unload(go);
      }, m_AnimTime);
    });
  }
}
