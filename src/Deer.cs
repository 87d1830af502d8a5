/*
 * Wandering deer that repeatedly picks a random animation state through RandomMethod and, in
 * Update, moves along x while walking or running. Movement stays within m_WalkRange of the start
 * position: crossing either edge turns m_Direction back inward, and the direction setter mirrors
 * the sprite. ActionBegin makes it run with sound for a short random time and then stop.
 */
using UnityEngine;

public class Deer : MonoBehaviour
{
  public enum AnimState
  {
    Stop, Ear, Walk, Run
  }
  public Collider2D[] m_IgnoreGrounds;
  
  private Vector3 _StartPos;
  private Vector3 _StartScale;
  public Vector2 m_WalkRange = new Vector2(-13, 13);
  private float m_WalkSpeed = 1;
  private float m_RunSpeed = 5;
  
  private Animator _Animator;
  private AnimState _AnimState;
  private Transform _Transform;
  private Vector3 _Direction = Vector3.right;
  
  public AnimState m_AnimState
  {
    set
    {
      _AnimState = value;
      // Entering Walk reverses direction with a 20% chance (Random.value above 0.8).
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
      // Mirrors the sprite by scaling x with the direction, e.g. Vector3.left gives -1 times the
      // start scale.
      transform.localScale = new Vector3(_StartScale.x * _Direction.x, _StartScale.y, _StartScale.z);
    }
    get { return _Direction; }
  }
  
	void Start()
	{
    _Transform = transform;
    _StartPos = _Transform.localPosition;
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
	  Walk();
	}
  
  void RandomAnim()
  {
    App.Mgr.MgrTool.RandomMethod(gameObject, () =>
    {
      if (m_AnimState != AnimState.Run)
        m_AnimState = (AnimState)Random.Range(0, 3);
    }, 1, 3);
  }
  
  void Walk()
  {
    if (m_AnimState == AnimState.Walk)
    {
      // With the default range and a start x of 10, the deer turns left past 23 and right below
      // -3.
      if (_Transform.localPosition.x > _StartPos.x + m_WalkRange.y)
        m_Direction = Vector3.left;
      else if (_Transform.localPosition.x < _StartPos.x + m_WalkRange.x)
        m_Direction = Vector3.right;
      _Transform.Translate(m_Direction * m_WalkSpeed * Time.deltaTime);
    }
    else if (m_AnimState == AnimState.Run)
    {
      if (_Transform.localPosition.x > _StartPos.x + m_WalkRange.y)
        m_Direction = Vector3.left;
      else if (_Transform.localPosition.x < _StartPos.x + m_WalkRange.x)
        m_Direction = Vector3.right;
      _Transform.Translate(m_Direction * m_RunSpeed * Time.deltaTime);
    }
  }
  
  void ActionBegin()
  {
    App.Mgr.MgrTool.YieldMethod(() =>
    {
      m_AnimState = AnimState.Run;
      App.Mgr.MgrAudio.Play("wildebeest_running", false, 1, 1);
      App.Mgr.MgrTool.YieldMethod(() =>
      {
        m_AnimState = AnimState.Stop;
        App.Mgr.MgrAudio.Stop("wildebeest_running");
      }, Random.Range(1.5f, 2.5f));
    }, Random.Range(0.5f, 2f));
  }
}
