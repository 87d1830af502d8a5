/*
 * Base player character with three states. In Control it walks each frame toward the newest touch,
 * in WalkTo iTween carries it to a point and then calls OnComplete, and in Action it stands until
 * ActionEnd returns it to Control. ActionButton.ActionEvent moves it into Action, and Forbid and
 * ActionEnd hide and restore its sprite and collider. Walking is blocked while the scene's
 * CheckUnlock is locked, and for 0.5 s after a press on a Prop or UI collider. A timer from Start
 * plays Idle now and then in Control while not walking.
 */
using UnityEngine;
using System.Collections;
using System;

//Prince
public class Prince : MonoBehaviour {
	public enum State
	{
		Control = 0, // by player control
		WalkTo, // by player control when queue
		Action 
	}
	public State m_State;
	[HideInInspector]
	public Vector3 m_Speed;
	
	protected Transform _Transform;
	protected Vector3 _Direction = Vector3.right;
	protected Vector3 _StartScale;
	public float m_WalkSpeed = 2;
	protected Animator _Animator;
	protected Action _WalkToHandle;
	protected SpriteRenderer _Sprite;
	protected Camera _UICamera;
	public Vector3 m_Direction{
		get{ return _Direction;} 
		set {
			_Direction = value; 
			_Transform.localScale = new Vector3(_StartScale.x * _Direction.x, _StartScale.y, _StartScale.z);
		}
	}
	/// <summary>
	/// Time of the last finger-down on a Prop or UI collider; Walk ignores touches for 0.5 s after
	/// it, so tapping a prop doesn't also start a walk.
	/// </summary>
	private float m_FingerDownTime=0;
	private CheckUnlock m_CheckUnlock;
	protected virtual void Start()
	{
		_Transform = transform;
		_Sprite = GetComponent<SpriteRenderer>();
		_StartScale = _Transform.localScale;
		_Animator = GetComponent<Animator>();
		_UICamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		// The timer lambda checks state and the Walk flag each time it fires, so Idle never cuts
		// into a walk or an action.
		App.Mgr.MgrTool.RandomMethod(gameObject, () =>
		{
			if(m_State == State.Control)
			{
				if(!_Animator.GetBool("Walk"))
				{
				_Animator.Play("Idle");
				}
			}
		}, 5, 10);
		// Subscribed here and removed in OnDestroy.
		ActionButton.ActionEvent += ActionBegin;
		m_CheckUnlock = App.Mgr.MgrScene.GetComponent<CheckUnlock>();
	}
	
	protected virtual void Update()
	{
		Walk();
	}
	
	protected virtual void Walk()
	{
		// While locked, speed is zeroed every frame, and MS_HUN reads m_Speed, so the background
		// stops too.
		if(!m_CheckUnlock._Unlock)
		{
			_Animator.SetBool("Walk", false);
			m_Speed = Vector3.zero;
			return;
		}
		int fingerCount = FingerGestures.Touches.Count;

		switch(m_State)
		{
		case State.Control:
			if(fingerCount == 0)
			{
				m_Speed = Vector3.zero;
				_Animator.SetBool("Walk", false);
			}
			else
			{
				// The newest touch is tested with the UI camera first, and a touch on a UI
				// collider stops the prince instead of moving him.
				Vector3 uipos = _UICamera.ScreenToWorldPoint(FingerGestures.Touches[fingerCount-1].Position);
				RaycastHit2D _hit = Physics2D.Raycast(uipos, Vector2.zero);
				if(_hit.collider != null && _hit.collider.tag == "UI")
				{
					this.m_Speed = Vector3.zero;
					this._Animator.SetBool("Walk", false);

					return;
				}
				if(Time.time - m_FingerDownTime < 0.5f)
				{
					return;
				}
				// The same screen point is then tested in main-camera space; touching the prince
				// himself stops him rather than flipping his direction.
				Vector3 mousePos = Camera.main.ScreenToWorldPoint(FingerGestures.Touches[fingerCount-1].Position);
				RaycastHit2D hit = Physics2D.Raycast(mousePos, Vector2.zero);
				if(hit.collider != null && hit.collider.tag == "Prince")
				{
					this.m_Speed = Vector3.zero;
					this._Animator.SetBool("Walk", false);
					return;
				}
				this._Animator.SetBool("Walk", true);
				if(mousePos.x > _Transform.position.x)
				{
					m_Direction = Vector3.right;
				}
				else
				{
					m_Direction = Vector3.left;
				}
				// Speed is facing times m_WalkSpeed, e.g. (-2,0,0) when heading left at 2;
				// Translate scales it by deltaTime in local axes.
				this.m_Speed = m_Direction*m_WalkSpeed;
				_Transform.Translate(m_Speed * Time.deltaTime);
			}
			break;
		case State.Action:
			m_Speed = Vector3.zero;
			_Animator.SetBool("Walk", false);
			break;
		case State.WalkTo:
			// In WalkTo the iTween tween moves the transform, so Walk leaves it alone.
			break;
		}
	}

	public virtual void WalkTo(Vector3 pos, Action handle = null)
	{
		_WalkToHandle = handle;

		// Already at the target x: no tween starts and the handle runs at once, yet the state
		// still becomes WalkTo.
		if(pos.x == _Transform.position.x)
		{
			m_State = State.WalkTo;
			OnComplete();
		}
		else
		{
			m_State = State.WalkTo;
			if(pos.x > _Transform.position.x)
			{
				m_Direction = Vector3.right;
			}
			else
			{
				m_Direction = Vector3.left;
			}
			
			Hashtable args = new Hashtable();
			args.Add("position", pos);
			args.Add("speed",m_WalkSpeed);
			args.Add("easetype", iTween.EaseType.linear);
			args.Add("ignoretimescale", false);
			// iTween calls OnComplete by name on this GameObject; the state stays WalkTo until the
			// handle or ActionEnd changes it.
			args.Add("oncomplete", "OnComplete");
			if(pos != _Transform.position)
			{
				_Animator.SetBool("Walk", true);
			}
			iTween.MoveTo(gameObject, args);
		}
	}
	
	protected virtual void OnComplete()
	{
		if(_WalkToHandle!=null)
		{
			_WalkToHandle();
		}
	}
	
	protected virtual void ActionBegin(ActionType action, GameObject target)
	{
		m_State = State.Action;
	}

	public virtual void Forbid()
	{
		_Sprite.enabled = false;
		collider2D.enabled = false;
	}
	
	public void ActionEnd()
	{
		_Sprite.enabled = true;
		m_State = State.Control;
		collider2D.enabled = true;
	}

	public void Exit()
	{
		_Animator.Play("Exit");
		App.Mgr.MgrTool.YieldMethod(()=>
		                            {
			App.Mgr.MgrLoading.LoadLevel("Select",0);
		}, 0.3f);
	}

	private void OnEnable()
	{
		FingerGestures.OnFingerDown += OnFingerDown;
	}
	
	private void OnDisable()
	{
		FingerGestures.OnFingerDown -= OnFingerDown;
	}

	private void OnDestroy()
	{
		ActionButton.ActionEvent -= ActionBegin;
	}
	
	/// <summary>
	/// Only records the time; Walk compares against it to suppress movement.
	/// </summary>
	private void OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(fingerPos);
		RaycastHit2D hit = Physics2D.Raycast(mousePos, Vector2.zero);
		if(hit.collider != null)
		{
			if(hit.collider.tag == "Prop" || hit.collider.tag == "UI")
			{
				m_FingerDownTime = Time.time;
			}
		}
	}

}
