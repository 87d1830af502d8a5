/*
 * Window whose m_State setter plays the clip named after the new state only when the state
 * changes. The animator stays disabled from Start until that first change. _State starts as Open,
 * so assigning Open first plays nothing, and ActionBegin toggles the state after 0.7.
 */
using UnityEngine;

public class Window : MonoBehaviour
{
  public enum State
  {
    Open, Close
  }
  
  public Animator m_WindowAnimator;
  public ActionButton m_ActionButton;
  
  private State _State;
  
	void Start()
	{
    m_WindowAnimator.enabled = false;
	}
  
  public State m_State
  {
    set
    {
      if (value != _State)
      {
        _State = value;
        m_WindowAnimator.enabled = true;
        m_WindowAnimator.Play(value.ToString());
      }
    }
    get { return _State; }
  }
  
  void ActionBegin()
  {
    App.Mgr.MgrTool.YieldMethod(() =>
    {
      if (m_State == State.Open)
      {
        m_ActionButton.Reset();
        m_State = State.Close;
      }
      else
      {
        m_ActionButton.Reset();
        m_State = State.Open;
      }
    }, 0.7f);
  }
}
