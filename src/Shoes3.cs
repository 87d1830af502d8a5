/*
 * Shoe action: ActionBegin creates the m_AnimName prefab and hides m_Shoes1 and the Prince. After
 * m_AnimTime it shows m_Shoes2, ends the Prince action and unloads the prefab. When m_Shoes2
 * leaves view, the button resets and m_Shoes1 returns, faded from alpha 0 to 1 over 0.3.
 */
using UnityEngine;

public class Shoes3 : MonoBehaviour
{
  public GameObject m_Shoes1;
  public GameObject m_Shoes2;
  
  public string m_AnimName;
  public float m_AnimTime;
  public ActionButton m_ActionButton;
  
  private Prince _Prince;
  
  void Start()
  {
    m_Shoes1.SetActive(true);
    m_Shoes2.SetActive(false);
    _Prince = (App.Mgr.MgrScene as MS_ARM).m_Prince.GetComponent<Prince>();

    VisibleEvent.Get(m_Shoes2).BecameInvisibleEvent += () =>
    {
      m_ActionButton.Reset();
      m_Shoes1.SetActive(true);
      TweenAlpha.Begin(m_Shoes1, 0, 0);
      TweenAlpha.Begin(m_Shoes1, 0.3f, 1);
      m_Shoes2.SetActive(false);
    };
  }
  
  void ActionBegin()
  {
    App.Mgr.MgrPrefab.Create(gameObject, m_AnimName, go =>
    {
      m_Shoes1.SetActive(false);
      _Prince.Forbid();
      App.Mgr.MgrTool.YieldMethod(() =>
      {
        m_Shoes2.SetActive(true);
        _Prince.ActionEnd();
        App.Mgr.MgrPrefab.Unload(go);
      }, m_AnimTime);
    });
  }
}
