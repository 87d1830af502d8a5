/*
 * Dog that keeps near the Prince found through the MS_HUN scene manager. Whenever the Prince is
 * farther away than the current range on either side, Update switches to Walk toward it.
 * RandomMethod repeatedly picks a new state and a range half-width between 4 and 7. A trigger with
 * a "Squirrel" object puts the dog in Bark for 1.5, during which Update and the random picks do
 * nothing.
 */
using UnityEngine;

public class Dog : MonoBehaviour
{
  public enum AnimState
  {
    Stop, Idle, Walk, Bark
  }
  public Collider2D[] m_IgnoreGrounds;
  
  private Transform _Prince;
  private Vector3 _StartScale;
  private Vector2 _WalkRange = new Vector2(-6, 6);
  private float _WalkSpeed = 2;
  
  private Animator _Animator;
  private AnimState _AnimState;
  private Transform _Transform;
  private Vector3 _Direction = Vector3.right;
  
  public AnimState m_AnimState
  {
    set
    {
      _AnimState = value;
      if (_AnimState == AnimState.Walk)
      {
        if(Random.value > 0.8f)
          m_Direction *= -1;
      }
      _Animator.SetInteger("AnimState", (int)value);
    }
    get { return _AnimState; }
  }

  public Vector3 m_Direction
  {
    set
    {
      _Direction = value;
      transform.localScale = new Vector3(_StartScale.x * _Direction.x, _StartScale.y, _StartScale.z);
    }
    get { return _Direction; }
  }
  
	void Start()
	{
    _Transform = transform;
    _Prince = (App.Mgr.MgrScene as MS_HUN).m_Prince.transform;
    _StartScale = transform.localScale;
    _Animator = GetComponent<Animator>();
    
    foreach(var collider in m_IgnoreGrounds)
    {
      Physics2D.IgnoreCollision(collider2D, collider);
    }
    
    RandomAnim();
	}
	
	void Update()
	{
    if (m_AnimState == AnimState.Bark)
      return;
    
    if (_Prince.position.x > _Transform.position.x + _WalkRange.y)
    {
      m_AnimState = AnimState.Walk;
      // Direction is set after the state, so the Walk setter's random flip is overwritten here.
      m_Direction = Vector3.right;
    }
    else if (_Prince.position.x < _Transform.position.x + _WalkRange.x)
    {
      m_AnimState = AnimState.Walk;
      m_Direction = Vector3.left;
    }
	  Walk();
	}
  
  void RandomAnim()
  {
    App.Mgr.MgrTool.RandomMethod(gameObject, () =>
    {
      if (m_AnimState != AnimState.Bark)
      {
        // Yields Stop, Idle or Walk, never Bark.
        m_AnimState = (AnimState)Random.Range(0, 3);
        float size = Random.Range(4f, 7f);
        _WalkRange.x = -size;
        _WalkRange.y = size;
      }
    }, 1, 3);
  }
  
  void Walk()
  {
    if (m_AnimState == AnimState.Walk)
    {
      // E.g. with half-width 5 and the dog at x 0, it heads right once the Prince passes 5 and
      // left below -5. Between those bounds it keeps its current direction.
      if (_Prince.position.x > _Transform.position.x + _WalkRange.y)
        m_Direction = Vector3.right;
      else if (_Prince.position.x < _Transform.position.x + _WalkRange.x)
        m_Direction = Vector3.left;
      _Transform.Translate(m_Direction * _WalkSpeed * Time.deltaTime);
    }
  }
  
  void OnTriggerEnter2D(Collider2D other)
  {
    if (other.tag == "Squirrel")
    {
      m_AnimState = AnimState.Bark;
      _Animator.Play("Bark");
      App.Mgr.MgrTool.YieldMethod(() =>
      {
        // Returning to Stop lets Update and RandomAnim act again.
        m_AnimState = AnimState.Stop;
      }, 1.5f);
    }
  }
}
