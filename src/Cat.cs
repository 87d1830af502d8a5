/*
 * Cat whose m_State setter, on Appear, returns it to the position and scale recorded in Start and
 * plays "Appear"; other states are only stored. Start must run before the setter is used, since it
 * caches the Transform and Animator.
 */
using UnityEngine;

public class Cat : MonoBehaviour
{
  public enum State
  {
    Disappear, Appear, Walk
  }
  
  private State _State;
  private Vector3 _StartScale;
  private Vector3 _StartPos;
  private Animator _Animator;
  private Transform _Transform;
  
  public State m_State
  {
    set 
    {
      if (value == State.Appear)
      {
        _Transform.localPosition = _StartPos;
        _Transform.localScale = _StartScale;
        _Animator.Play("Appear");
      }
      _State = value;
    }
    get { return _State; }
  }
  
	void Start()
	{
    _StartPos = transform.localPosition;
    _StartScale = transform.localScale;
    _Transform = transform;
    _Animator = GetComponent<Animator>();
	}
}
