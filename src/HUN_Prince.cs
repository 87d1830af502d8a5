/*
 * Extends Prince for the hunting scene with an arrow and reactions to a squirrel. A Shoot action
 * plays the "Shoot" animation, and Shoot launches the single arrow object with a physics impulse.
 * Update keeps the arrow pointed along its velocity and starts or stops the horse-walk loop from
 * the animator's Walk flag. A squirrel-tagged trigger puts the prince into Action and plays Unseat
 * or Scare, and a finger press after Unseat has finished plays "Goup".
 */
using UnityEngine;

public class HUN_Prince : Prince 
{
	public Transform m_ArrowTra;
	public GameObject m_Arrow;
	private GameObject _ShootTarget;
	private float _CurAngle;
	private Rigidbody2D _ArrowRig;

	protected override void Start()
	{
		base.Start();
		_ArrowRig = m_Arrow.rigidbody2D;
	}

	private void OnEnable()
	{
		FingerGestures.OnFingerDown += OnFingerDown;
	}

	private void OnDisable()
	{
		FingerGestures.OnFingerDown -= OnFingerDown;
	}

	private void OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		if(_Animator.GetCurrentAnimatorStateInfo(0).IsName("Unseat"))
		{
			// A normalizedTime above 1 means the Unseat clip has played through at least once.
			if(_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime>1)
			{
				_Animator.Play("Goup");
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		if(_ArrowRig.velocity.y>=0)
		{
			// Vector2.Angle is unsigned (0 to 180), so the sign comes from vertical velocity:
			// moving at (1,-1) gives -45 degrees.
			_CurAngle = Vector2.Angle(Vector2.right, _ArrowRig.velocity);
		}
		else
		{
			_CurAngle = - Vector2.Angle(Vector2.right, _ArrowRig.velocity);
		}
		m_Arrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, _CurAngle));

		if(_Animator.GetBool("Walk"))
		{
			if(!App.Mgr.MgrAudio.IsPlaying("horsewalk_loop"))
			{
				App.Mgr.MgrAudio.Play("horsewalk_loop", true);
			}
		}else if(App.Mgr.MgrAudio.IsPlaying("horsewalk_loop"))
		{
			App.Mgr.MgrAudio.Stop("horsewalk_loop");
		}

	}

	protected override void ActionBegin(ActionType action, GameObject target)
	{
		base.ActionBegin(action, target);
		switch(action)
		{
		   case ActionType.Shoot:
			_ShootTarget = target;
			_Animator.Play("Shoot");
			break;
		}
	}

	public void Shoot()
	{
		m_Arrow.transform.position = m_ArrowTra.position;
		m_Arrow.transform.localScale = Vector3.one;
		if(m_Direction == Vector3.right)
		{
			m_Arrow.transform.rotation = m_ArrowTra.rotation;
		}
		else
		{
			m_Arrow.transform.rotation = new Quaternion(0, 0, 0.9851093f, 0.1719291f);
		}
		// Zeroing velocity first keeps a previous flight from adding to the new impulse.
		_ArrowRig.velocity = Vector2.zero;
		// With Impulse mode the launch speed is 5 divided by mass, so a random mass of 0.3 to 0.8
		// gives about 16.7 down to 6.25.
		_ArrowRig.mass = Random.Range(0.3f, 0.8f);
		_ArrowRig.AddRelativeForce(Vector3.right * 5,ForceMode2D.Impulse);
		TweenScale.Begin(m_Arrow, 1, 0.6f*Vector3.one);
		App.Mgr.MgrAudio.Play("arrow");
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag == "Squirrel")
		{
			m_State = State.Action;
			if(Random.value > 0.5f)
			{ 
				_Animator.Play("Unseat");
			}
			else
			{
				_Animator.Play("Scare");
			}
		}
	}
}
