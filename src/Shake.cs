/*
 * Handles a hanging kitchen item the player can knock down. The first press in Hang plays a
 * two-second shake. A second press during that window, while the prince is in Control, retags the
 * item "Shake" and hands it to physics so it falls; KIT_Prince reacts to that tag. Landing plays a
 * speed-scaled sound and fades the item out two seconds later. Leaving the camera's view resets it
 * to its hook.
 */
using UnityEngine;

public class Shake : MonoBehaviour
{
	public enum ObjectType
	{
		Pork = 0,
		Vegetable = 1,
		Onion = 2,
		RopeVege = 3,
	};
	public ObjectType _ObjectType;

	public enum State
	{
		Hang = 0,
		Shake = 1,
		Fall = 2,
		Disappear = 3,
	};

	private State _State;
	
	private Animator _Animator;

	private Collider2D _PrinceCollider;

	private Transform _Transform;
	private Vector3 _StartPos;
	private SpriteRenderer _Sprite;
	private Prince _Prince;
	// Use this for initialization
	void Start ()
	{
		_Sprite = GetComponent<SpriteRenderer>();
		_Transform = transform;
		_StartPos = _Transform.position;
		_Prince = (App.Mgr.MgrScene as MS_KIT).m_Prince.GetComponent<Prince>();
		_State = State.Hang;
		_PrinceCollider = FindObjectOfType<KIT_Prince>().collider2D;
		// Gravity is set now but applies only once isKinematic is cleared on the fall press.
		rigidbody2D.gravityScale = 1.5f;
		rigidbody2D.isKinematic = true;
		_Animator = GetComponent<Animator>();
		// The Animator stays off except during a shake so it cannot hold the transform while
		// falling.
		_Animator.enabled = false;
	
	}

	private void OnPress(bool isDown)
	{
		if (isDown)
		{
			if (_State == State.Hang)
			{
				_State = State.Shake;
				_Animator.enabled = true;
				_Animator.Play("Shake",0,0);
				switch (_ObjectType)
				{
				case ObjectType.Pork:
					App.Mgr.MgrAudio.MultPlay("touch_pork",1,1);
					break;
				case ObjectType.Vegetable:
					App.Mgr.MgrAudio.MultPlay("touch_grass",1,1);
					break;
				case ObjectType.Onion:
					App.Mgr.MgrAudio.MultPlay("touch_shallot",1,1);
					break;
				case ObjectType.RopeVege:
					App.Mgr.MgrAudio.MultPlay("touch_grass",1,1);
					break;
				}
				// Returns to Hang only if no fall started; after a fall, the state is Fall and
				// stays.
				App.Mgr.MgrTool.YieldMethod(()=>{
					_Animator.enabled = false;
					if (_State == State.Shake)
						_State = State.Hang;
				},2);
			}
			else if (_State == State.Shake && _Prince.m_State == Prince.State.Control)
			{
				switch (_ObjectType)
				{
				case ObjectType.Pork:
					App.Mgr.MgrAudio.MultPlay("touch_pork",1,1);
					break;
				case ObjectType.Vegetable:
					App.Mgr.MgrAudio.MultPlay("touch_grass",1,1);
					break;
				case ObjectType.Onion:
					App.Mgr.MgrAudio.MultPlay("touch_shallot",1,1);
					break;
				case ObjectType.RopeVege:
					App.Mgr.MgrAudio.MultPlay("touch_grass",1,1);
					// A RopeVege also fades out its first child.
					TweenAlpha.Begin(_Transform.GetChild(0).gameObject,0.3f,0);
					break;
				}
				_State = State.Fall;
				// This tag is what makes KIT_Prince play its hurt reaction on contact.
				tag = "Shake";
				_Animator.enabled = false;
				rigidbody2D.isKinematic = false;
			}
		}
	}

	private void OnBecameInvisible()
	{
		Rest();
	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.collider.tag == "Ground")
		{
			if (rigidbody2D.velocity.magnitude > 0.5f)
			{
				// Volume scales with impact speed and caps at 1. Example: speed 2.5 gives 0.5, 5
				// or more gives 1, and 0.5 or less plays nothing.
				float v = Mathf.Clamp01(rigidbody2D.velocity.magnitude/5);
				App.Mgr.MgrAudio.MultPlay("grass_down",1,1).volume = v;
			}
			App.Mgr.MgrTool.YieldMethod(()=>{
				// Only fades out if the item was not put back on its hook in the meantime.
				if (_State != State.Fall)
					return;
				TweenAlpha.Begin(gameObject,0.5f,0);
				collider2D.enabled = false;
				rigidbody2D.isKinematic = true;
				_State = State.Disappear;
			},2);
			// Once grounded, the item no longer collides with the prince.
			Physics2D.IgnoreCollision(collider2D,_PrinceCollider);
		}
		else if (other.collider.tag == "Prince")
		{
			// Stops further contact with the prince 0.3 after the first hit.
			App.Mgr.MgrTool.YieldMethod(()=>
			{
				Physics2D.IgnoreCollision(collider2D,_PrinceCollider);
				collider2D.enabled = false;
				collider2D.enabled = true;
			},0.3f);
		}
	}

	/// <summary>
	/// Restores every piece of fall state, including collision with the prince, so the item can be
	/// shaken again.
	/// </summary>
	private void Rest()
	{
		_State = State.Hang;
		tag = "Prop";
		_Transform.position = _StartPos;
		_Transform.rotation = Quaternion.identity;
		TweenAlpha.Begin(gameObject,0.3f,1);
		collider2D.enabled = true;
		Physics2D.IgnoreCollision(collider2D,_PrinceCollider,false);
		if (_ObjectType == ObjectType.RopeVege)
		{
			TweenAlpha.Begin(_Transform.GetChild(0).gameObject,0.3f,1);
		}
	}
}
