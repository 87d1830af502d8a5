/*
 * Drives a squirrel that dashes between two points when the prince reaches a trigger on either
 * side. Only one side trigger is armed at a time. Entering it starts an iTween move to the
 * opposite point, plays Appear and enables the squirrel's own collider. StopRun then stops the
 * squirrel, disables that collider and arms the trigger on the new side. A timer switches between
 * Stop and Blink while the squirrel isn't appearing.
 */
using UnityEngine;
using System.Collections;

public class Squirrel : MonoBehaviour {
	
	public enum AnimState{
		Stop = 0,
		Blink,
		Appear
	}

	private Vector3 _StartScale;
	private AnimState _AnimState;
	private Animator _Animator;
	private float _RunSpeed = 8;
	private Vector3 _Direction = Vector3.right;

	public GameObject m_TriggerLeft;
	public GameObject m_TriggerRight;
	public Transform m_LeftPos;
	public Transform m_RightPos;
	public Collider2D[] m_IgnoreGrounds;

	public AnimState m_AnimState{
		get{ return _AnimState;} 
		set {
			_AnimState = value;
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
		_StartScale = transform.localScale;
		_Animator = GetComponent<Animator>();
		foreach(Collider2D _collider in m_IgnoreGrounds)
		{
			Physics2D.IgnoreCollision(collider2D, _collider);
		}
		RandomAnim();
		// It starts with its own collider off and only the left trigger armed.
		collider2D.enabled = false;
		m_TriggerRight.collider2D.enabled = false;
		Collider2DEvent.Get(m_TriggerLeft).TriggerEnter2DEvent += TriggerEnter2DListener;
		Collider2DEvent.Get(m_TriggerRight).TriggerEnter2DEvent += TriggerEnter2DListener;
	}
	
	private void RandomAnim()
	{
		App.Mgr.MgrTool.RandomMethod(gameObject, 
		                             ()=>
		                             {
			if(m_AnimState != AnimState.Appear)
			{
				// Integer Random.Range(0, 2) gives Stop or Blink, never Appear.
				m_AnimState = (AnimState)Random.Range(0, 2);
			}
		}, 0.5f, 2f);
	}

	private void TriggerEnter2DListener(GameObject go, Collider2D other)
	{
		if(other.tag == "Prince" && go ==m_TriggerLeft)
		{
			MoveTo(m_RightPos.localPosition, "StopRun");
			m_AnimState = AnimState.Appear;
			// The squirrel's collider is on only during the dash, and the trigger just used is
			// disarmed so it can't restart the move.
			collider2D.enabled = true;
			m_TriggerLeft.collider2D.enabled = false;
		}
		else if(other.tag == "Prince" && go ==m_TriggerRight)
		{
			MoveTo(m_LeftPos.localPosition, "StopRun");
			m_AnimState = AnimState.Appear;
			collider2D.enabled = true;
			m_TriggerRight.collider2D.enabled = false;
		}
	}

	private void MoveTo(Vector3 pos, string oncomplete = null)
	{
		App.Mgr.MgrAudio.Play("squirrel_slider");
		Hashtable args = new Hashtable();
		args.Add("position", pos);
		args.Add("speed",_RunSpeed);
		args.Add("easetype", iTween.EaseType.linear);
		// With islocal, iTween moves localPosition, matching the localPosition targets taken from
		// m_LeftPos and m_RightPos.
		args.Add("islocal", true);
		if(oncomplete != null)
		{
			args.Add("oncomplete", oncomplete);
		}
		iTween.MoveTo(gameObject, args);
	}

	private void StopRun()
	{
		m_AnimState = AnimState.Stop;
		collider2D.enabled = false;
		// m_Direction records which trigger to arm next: after the first dash from the left
		// trigger it reads Right, turns Left and arms the right trigger; the next stop reverses
		// this.
		if(m_Direction == Vector3.left)
		{
			m_Direction = Vector3.right;
			m_TriggerLeft.collider2D.enabled = true;
		}
		else if(m_Direction == Vector3.right)
		{
			m_Direction = Vector3.left;
			m_TriggerRight.collider2D.enabled = true;
		}
	}
}
