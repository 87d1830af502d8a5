/*
 * Drives a pig that idles at random and, after an action, runs away from the prince for a while. A
 * timer started in Start switches between Stop and Idle unless the pig is running. While running,
 * Walk moves it and reparents it to whichever of two page transforms is nearer. Setting
 * m_Direction mirrors the sprite's x scale.
 */
using UnityEngine;

public class Pig : MonoBehaviour {

	public enum AnimState{
		Stop = 0,
		Idle,
		Run
	}
	
	public Collider2D[] m_IgnoreGrounds;

	private Vector3 _StartPos;
	private Vector3 _StartScale;
	private Animator _Animator;
	private AnimState _AnimState;
	private Transform _Transform;
	private Transform _PrinceTra;
	private float _RunSpeed = 3;
	private Vector3 _Direction = Vector3.right;
	public Transform m_Page1;
	public Transform m_Page2;

	public AnimState m_AnimState{
		get{ return _AnimState;} 
		set { _AnimState = value; _Animator.SetInteger("AnimState", (int)value);}
	}

	public Vector3 m_Direction{
		get{ return _Direction;} 
		set {
			_Direction = value; 
			transform.localScale = new Vector3(_StartScale.x * _Direction.x, _StartScale.y, _StartScale.z);}
	}

	private void Start ()
	{
		_PrinceTra = (App.Mgr.MgrScene as MS_HUN).m_Prince.transform;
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
				// Integer Random.Range excludes the maximum, so this picks 0 or 1 (Stop or Idle),
				// never Run.
				m_AnimState = (AnimState)Random.Range(0, 2);
			}
		}, 1, 3);
	}
	
	private void Walk()
	{
		if(m_AnimState == AnimState.Run)
		{
			_Transform.Translate(m_Direction * _RunSpeed * Time.deltaTime);
			// Setting parent keeps the world position, so the pig just starts following the nearer
			// page; a tie goes to m_Page1.
			if(Vector3.Distance(_Transform.position, m_Page1.position) > Vector3.Distance(_Transform.position, m_Page2.position))
			{
				_Transform.parent = m_Page2;
			}
			else
			{
				_Transform.parent = m_Page1;
			}
		}
	}

	private void ActionBegin()
	{
		// A first random wait of 0.5 to 2 and a run of 1.5 to 2.5 are both values handed to
		// YieldMethod.
		App.Mgr.MgrTool.YieldMethod(()=>
		                            {
			// Runs away from the prince: rightward when already on his right, otherwise leftward.
			if(_Transform.position.x > _PrinceTra.position.x)
			{
				m_Direction = Vector3.right;
			}
			else
			{
				m_Direction = Vector3.left;
			}
			m_AnimState = AnimState.Run;
			App.Mgr.MgrAudio.Play("Boar");
			App.Mgr.MgrTool.YieldMethod(()=> 
			                            {
				m_AnimState = AnimState.Stop;
			},Random.Range(1.5f, 2.5f));
		},Random.Range(0.5f, 2f));
	}
}
