/*
 * Washing mini-game. ActionBegin replaces the idle object with a "Wash" prefab, hides the Prince
 * and enables this collider for taps. Update waits while the idle object is showing. Once
 * _WashTime has passed and the clip is beyond 1.5 of its length, it plays "End" and restores the
 * idle object. After 0.8 it gives the Prince Cloth1 and unloads the prefab.
 */
using UnityEngine;

public class Wash : MonoBehaviour
{
  public GameObject m_WashOrg;
  public Animator m_WashAnim;
  
  public ActionButton m_ActionButton;
  
  private float _WashStartTime;
  private float _WashTime = 15;
  
  private BED_Prince _Prince;
  
  void Start()
  {
    collider2D.enabled = false;
    _Prince = FindObjectOfType<BED_Prince>();
  }
  
  void Update()
  {
    if (m_WashOrg.activeSelf)
      return;
    
    if (Time.time - _WashStartTime > _WashTime)
    {
      // normalizedTime above 1.5 means the clip has run one and a half lengths.
      if (m_WashAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.5)
      {
        
        m_WashAnim.Play("End");
        m_WashOrg.SetActive(true);
        collider2D.enabled = false;
        App.Mgr.MgrTool.YieldMethod(() =>
        {
          _Prince.m_Cloth = BED_Prince.Cloth.Cloth1;
          App.Mgr.MgrPrefab.UnloadImmediate(m_WashAnim.gameObject);
        }, 0.8f);
      }
    }
  }
  
  void ActionBegin()
  {
    App.Mgr.MgrPrefab.Create(gameObject, "Wash", go =>
    {
      m_WashAnim = go.GetComponent<Animator>();
      m_WashAnim.enabled = false;
      _WashStartTime = Time.time;
      _WashTime = 15;
      m_WashAnim.enabled = true;
      m_WashOrg.SetActive(false);
      _Prince.Forbid();
      collider2D.enabled = true;
    });
  }
  
  void OnPress(bool isDown)
  {
    if (isDown)
    {
      AnimatorStateInfo stateInfo = m_WashAnim.GetCurrentAnimatorStateInfo(0);
      if (stateInfo.IsName("Enter") && stateInfo.normalizedTime > 1)
      {
        m_WashAnim.Play("Disturb");
        // Each tap after a finished Enter or Disturb clip replays Disturb and extends the wash,
        // e.g. two such taps make it 15 + 5 = 20.
        _WashTime += 2.5f;
      }
      else if (stateInfo.IsName("Disturb") && stateInfo.normalizedTime > 1)
      {
        m_WashAnim.Play("Disturb", 0, 0);
        _WashTime += 2.5f;
      }
    }
  }
  
  public void Rest()
  {
    m_ActionButton.Reset();
  }
}
