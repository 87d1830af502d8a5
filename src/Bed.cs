/*
 * After the bed action, one roll picks the wake-up cause. Below 0.5 the bird animation plays;
 * otherwise the window opens after 1 or 2 and the cat appears. The Prince wakes 0.5 + rate later,
 * e.g. rate 0.7 wakes it 1.2 after the cause.
 */
using UnityEngine;

public class Bed : MonoBehaviour
{
  public Animator m_Bird;
  public Cat m_Cat;
  public ActionButton m_ActionButton;
  public Window m_Window;
  
  private BED_Prince _Prince;
  
	void Start()
	{
    _Prince = FindObjectOfType<BED_Prince>();
	}
  
  void ActionBegin()
  {
    float rate = Random.value;
    if (rate >= 0.5f)
    {
      App.Mgr.MgrTool.YieldMethod(() =>
      {
        m_Window.m_State = Window.State.Open;
      }, Random.Range(1, 3));
    }
    
    App.Mgr.MgrTool.YieldMethod(() =>
    {
      if (rate < 0.5f)
        m_Bird.Play("Bird");
      else
        m_Cat.m_State = Cat.State.Appear;
      App.Mgr.MgrTool.YieldMethod(() =>
      {
        _Prince.WakeUp();
      }, 0.5f + rate);
      m_ActionButton.Reset();
    }, Random.Range(5, 10));
  }
}
