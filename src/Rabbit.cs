/*
 * Drives a rabbit that wanders about its start position. A timer picks Stop, Blink or Walk unless
 * it is running, and each switch to Walk reverses its direction with a one-in-five chance. Walk
 * moves it at speed 1 while walking and 3 while running, turning back beyond 8 units either side
 * of the start. ActionBegin makes it run after a random wait and stop after another.
 */
using UnityEngine;
public class Rabbit : MonoBehaviour {
	
	public enum AnimState{
		Stop = 0,
		Blink,
		Walk,
		Run
	}
	
	public Collider2D[] m_IgnoreGrounds;

	private Vector3 _StartPos;
	private Vector3 _StartScale;
	private Animator _Animator;
	private AnimState _AnimState;
	private Transform _Transform;
	private float _WalkSpeed = 1;
	private float _RunSpeed = 3;

	/// <summary>
	/// x is the lower and y the upper offset from _StartPos.x.
	/// </summary>
	private Vector2 m_WalkRange = new Vector2(-8, 8);
	private Vector3 _Direction = Vector3.right;

	public AnimState m_AnimState{
		get{ return _AnimState;} 
		set {
			_AnimState = value;
			if(_AnimState == AnimState.Walk && Random.value > 0.8f)
			{
				m_Direction *= -1;
			}
			_Animator.SetInteger("AnimState", (int)value);
		}
	}

	public Vector3 m_Direction{
		get{ return _Direction;} 
		set {
			_Direction = value; 
			transform.localScale = new Vector3(_StartScale.x * _Direction.x, _StartScale.y, _StartScale.z);
		}
	}
	private void Start ()
	{
		_Transform = transform;
		_StartPos = _Transform.localPosition;
		_StartScale = transform.localScale;
		_Animator = GetComponent<Animator>();
		foreach(Collider2D _collider in m_IgnoreGrounds)
		{
			Physics2D.IgnoreCollision(collider2D, _collider);
		}

		RandomAnim();
	}

	
	private void Update ()
	{
		Walk();
	}

	private void RandomAnim()
	{
		App.Mgr.MgrTool.RandomMethod(gameObject, 
		                             ()=>
		                            {
			if(m_AnimState != AnimState.Run)
			{
				// Integer Random.Range gives 0 to 2: Stop, Blink or Walk, never Run.
				m_AnimState = (AnimState)Random.Range(0, 3);
			}
		}, 1, 3);
	}

	private void Walk()
	{
		if(m_AnimState == AnimState.Walk)
		{
			// With a local start at x=2 the rabbit turns left past 10 and right below -6;
			// direction only flips once it is already outside, so it can overshoot by a frame's
			// step.
			if(_Transform.localPosition.x >_StartPos.x + m_WalkRange.y)
			{
				m_Direction = Vector3.left;
			}
			else if(_Transform.localPosition.x <_StartPos.x + m_WalkRange.x)
			{
				m_Direction = Vector3.right;
			}
			_Transform.Translate(m_Direction * _WalkSpeed * Time.deltaTime);
		}
		else if(m_AnimState == AnimState.Run)
		{
			if(_Transform.localPosition.x >_StartPos.x + m_WalkRange.y)
			{
				m_Direction = Vector3.left;
			}
			else if(_Transform.localPosition.x <_StartPos.x + m_WalkRange.x)
			{
				m_Direction = Vector3.right;
			}
			_Transform.Translate(m_Direction * _RunSpeed * Time.deltaTime);
		}
	}

	private void ActionBegin()
	{
		// The first wait is 0.5 to 2, then the run lasts 1.5 to 2.5, both values handed to
		// YieldMethod.
		App.Mgr.MgrTool.YieldMethod(()=>
		                            {
			m_AnimState = AnimState.Run;
			App.Mgr.MgrTool.YieldMethod(()=> 
			                            {
				m_AnimState = AnimState.Stop;
			},Random.Range(1.5f, 2.5f));
		},Random.Range(0.5f, 2f));
	}
}
