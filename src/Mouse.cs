/*
 * Drives a mouse that runs across the floor. Every 40 to 60 seconds, if it is stopped, Play puts
 * it at the exit point, plays the "Out" animation and, 0.3 later, runs it left with its collider
 * on. Run stops it once it passes the entry point, plays "In" and turns the collider off again.
 */
using UnityEngine;

public class Mouse : MonoBehaviour 
{
	public enum AnimState
	{
		Stop = 0,
		Run = 1,
		Look = 2,
	};

	public Transform m_InPos;
	public Transform m_OutPos;
	public Animator m_In;
	public Animator m_Out;

	private Animator _Animator;

	public AnimState m_AnimState;
	private Transform _Transform;
	private float _RunSpeed = 6;
	// Use this for initialization
	void Start () 
	{
		_Transform = transform;
		_Animator = GetComponent<Animator>();
		RandomAnim();
		// Starts without a collider, so it can only touch anything while running.
		collider2D.enabled = false;
		// Requires an object tagged "Action Range" with a 2D collider in the scene.
		Physics2D.IgnoreCollision(collider2D,GameObject.FindWithTag("Action Range").collider2D);
	}
	
	// Update is called once per frame
	void Update () 
	{
		Run();
	}

	private void RandomAnim()
	{
		App.Mgr.MgrTool.RandomMethod(gameObject,()=>
		{
			if (m_AnimState == AnimState.Stop)
			{
				Play();
			}
		},40,60);
	}
	
	private void Run()
	{
		if (m_AnimState == AnimState.Run)
		{
			// Compares local x, so both positions must share the mouse's parent space.
			if (_Transform.localPosition.x < m_InPos.localPosition.x)
			{
				m_AnimState = AnimState.Stop;
				m_In.Play("In");
				_Animator.Play("Stop");
				collider2D.enabled = false;
			}
			else
			{
				// Moves 6 units per second to the left.
				_Transform.Translate (Vector3.left * _RunSpeed * Time.deltaTime);
			}
		}
	}

	private void Anim_StartRun()
	{
		m_AnimState = AnimState.Run;
	}

	private void Anim_StartLook()
	{
		m_AnimState = AnimState.Look;
	}

	private void Play()
	{
		// Teleports even if the mouse was mid-run; the caller only invokes this when stopped.
		_Transform.position = m_OutPos.position;
		m_Out.Play("Out",0,0);
		App.Mgr.MgrTool.YieldMethod(()=>{
			m_AnimState = AnimState.Run;
			_Animator.CrossFade("Run",0.1f);
			collider2D.enabled = true;
		},0.3f);
	}
}
