/*
 * Drives a tappable mouse that digs a trail underground and then surfaces. A tap in DownIdle
 * starts WalkDown, and timed callbacks step it through UpIdle, WalkUp and Down; each delayed step
 * keeps the entry count from _StateCount and fires only if no state was set since. While it digs,
 * Update steers it and road pieces are spawned behind it, capped at 30. Reset restores the start
 * pose and clears the trail; it runs when the start hole, or the waiting mouse, leaves view with
 * the prince past it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ARC_Mouse : MonoBehaviour
{
	public GameObject m_Road;

	public GameObject m_MoveRoad;

	public GameObject m_StartHole;

	public GameObject m_Hole;

	public GameObject m_Hole2;

	public enum State
	{
		WalkDown,
		DownIdle,
		UpIdle,
		WalkUp,
		Down,
		WaitEnd
	}
	private State _State=State.DownIdle;
	// Counts state entries, so a delayed change is dropped once the state has been set again.
	private int _StateCount;
	public State m_State
	{
		get
		{
			return _State;
		}
		set
		{
			// The count is taken before the switch, and _State is written only after it, so while
			// a case runs m_State still returns the previous state.
			int count=++_StateCount;
			switch(value)
			{
			case State.WalkDown:
				// Integer Random.Range excludes its max, so the tilt speed is a whole value from
				// -5 to 4.
				_RotSpeed=Random.Range(-5,5);
				Object go=Instantiate(m_Road,transform.position,transform.rotation);
				(go as GameObject).transform.parent=transform.parent;
				_Roads.Add(go);
				// Keeps at most 30 pieces: the 31st makes the oldest fade over 0.5 s and be
				// destroyed after it, and the start hole fades too if it is still shown.
				if(_Roads.Count>30)
				{
					Destroy(_Roads[0],0.5f);
					TweenAlpha.Begin(_Roads[0] as GameObject,0.5f,0);
					_Roads.RemoveAt(0);
					if(m_StartHole.activeSelf)
					{
						TweenAlpha.Begin(m_StartHole,0.5f,0);
						App.Mgr.MgrTool.YieldMethod(delegate
						{
							m_StartHole.SetActive(false);
						},0.5f);
					}
				}
				m_MoveRoad.SetActive(true);
				_Animator.Play("Walk");
				break;

			case State.DownIdle:
				_Animator.Play("Idle");
				App.Mgr.MgrAudio.Stop("mouse_loop");
				break;

			case State.UpIdle:
				if(App.Mgr.MgrAudio.IsPlaying("mouse_loop"))
				{
					App.Mgr.MgrAudio.Stop("mouse_loop");
				}
				_Animator.Play("Idle2");
				// Detaching the trail and the hole leaves them where the mouse surfaced while it
				// walks on; Reset parents them back under the mouse.
				m_MoveRoad.transform.parent=null;
				_Transform.rotation=Quaternion.identity;
				m_Hole.transform.parent=null;
				m_Hole.SetActive(true);
				App.Mgr.MgrTool.YieldMethod(delegate
				{
					if(count==_StateCount)
					{
						m_State=State.WalkUp;
					}
				},Random.Range(1,3.0f));
				break;

			case State.WalkUp:
				_Animator.Play("Walk");
				// A one-off lift of 1.55 units onto the surface; after this, Update only moves it
				// right.
				_Transform.Translate(Vector3.up*1.55f);
				App.Mgr.MgrTool.YieldMethod(delegate
				{
					if(count==_StateCount)
					{
						m_State=State.Down;
					}
				},Random.Range(1.5f,3.5f));
				break;

			case State.Down:
				if(!App.Mgr.MgrAudio.IsPlaying("mouse_loop"))
				{
					App.Mgr.MgrAudio.Play("mouse_loop",false,1.0f,1.0f);
				}
				// The loop sound is started without looping here and cut after 1 s.
				App.Mgr.MgrTool.YieldMethod(delegate
				{
					App.Mgr.MgrAudio.Stop("mouse_loop");
				},1.0f);
				_Animator.Play("Down");
				break;

			default:
				break;
			}

			_State=value;
		}
	}

	public Transform m_Page1;

	public Transform m_Page2;

	private Animator _Animator;

	private Transform _Transform;

	private float _RotSpeed;

	private List<Object> _Roads=new List<Object>();

	private float _WalkSpeed=3;

	private Vector3 _StartPos;

	private Transform _StartParent;

	private Transform _Prince;

	private SpriteRenderer _Sprite;

	void Start()
	{
		_Sprite=GetComponent<SpriteRenderer>();
		_Prince=(App.Mgr.MgrScene as MS_ARC).m_Prince.transform;
		m_Hole2.SetActive(false);
		m_Hole.SetActive(false);
		m_MoveRoad.SetActive(false);
		_Animator=GetComponent<Animator>();
		_Transform=transform;
		_StartPos=_Transform.localPosition;
		_StartParent=_Transform.parent;
		// Adds a road piece behind the mouse each time this repeating callback fires while it
		// digs, with the same 30-piece cap as the WalkDown entry.
		App.Mgr.MgrTool.RandomMethod(gameObject,delegate
		{
			if(m_State==State.WalkDown)
			{
				Object go=Instantiate(m_Road,transform.position,transform.rotation);
				(go as GameObject).transform.parent=transform.parent;
				_Roads.Add(go);
				if(_Roads.Count>30)
				{
					Destroy(_Roads[0],0.5f);
					TweenAlpha.Begin(_Roads[0] as GameObject,0.5f,0);
					_Roads.RemoveAt(0);
					if(m_StartHole.activeSelf)
					{
						TweenAlpha.Begin(m_StartHole,0.5f,0);
						App.Mgr.MgrTool.YieldMethod(delegate
						{
							m_StartHole.SetActive(false);
						},0.5f);
					}
				}
			}
		},0.5f,0.5f);
		App.Mgr.MgrTool.RandomMethod(gameObject,delegate
		{
			if(m_State==State.WalkDown)
			{
				_RotSpeed=Random.Range(-5,5);
			}
		},0.3f,0.5f);
		// When the start hole goes out of view after the mouse has left DownIdle, and the prince
		// is left of the hole, the mouse is reset.
		VisibleEvent.Get(m_StartHole).BecameInvisibleEvent+=delegate
		{
			if(m_State!=State.DownIdle)
			{
				if(_Prince.position.x<m_StartHole.transform.position.x)
				{
					Reset();
				}
			}
		};
	}

	void OnClick()
	{
		if(m_State==State.DownIdle)
		{
			m_State=State.WalkDown;
			// Read after the setter has bumped the counter, so it matches the WalkDown entry.
			int count=_StateCount;
			App.Mgr.MgrAudio.Play("mouse_touch",false,1.0f,1.0f);
			App.Mgr.MgrTool.YieldMethod(delegate
			{
				// Digging lasts 5 s and then the mouse surfaces, unless it was reset meanwhile.
				if(count==_StateCount)
				{
					m_State=State.UpIdle;
				}
			},5.0f);
		}
	}

	void OnBecameInvisible()
	{
		// Only a mouse in WaitEnd resets here, and only once the prince has passed it to the
		// right.
		if(m_State==State.WaitEnd)
		{
			if(_Prince.position.x>_Transform.position.x)
			{
				Reset();
			}
		}
	}

	void Update()
	{
		if(m_State==State.WalkDown)
		{
			if(!App.Mgr.MgrAudio.IsPlaying("mouse_loop"))
			{
				App.Mgr.MgrAudio.Play("mouse_loop",true,1.0f,1.0f);
			}
			// Keeps the digging depth between y -7.2 and -5.5: above the band the tilt speed is
			// forced to -3, below it to +3.
			if(_Transform.position.y>-5.5f)
			{
				_RotSpeed=-3;
			}
			else if(_Transform.position.y<-7.2f)
			{
				_RotSpeed=3;
			}
			_Transform.Translate(Vector3.right*Time.deltaTime*_WalkSpeed);
			// eulerAngles.z runs from 0 to 360, so it is folded to -180..180; e.g. 350 becomes
			// -10, which is below -5 and turns it back at +3 degrees per second.
			float z=_Transform.rotation.eulerAngles.z;
			if(z>180)
			{
				z-=360;
			}
			if(z>5)
			{
				_Transform.Rotate(Vector3.forward*Time.deltaTime*-3);
			}
			else if(z<-5)
			{
				_Transform.Rotate(Vector3.forward*Time.deltaTime*3);
			}
			else
			{
				_Transform.Rotate(Vector3.forward*Time.deltaTime*_RotSpeed);
			}
			// Reparents to the nearer page each frame so the mouse moves with that page; a tie
			// goes to m_Page1.
			if(Vector3.Distance(_Transform.position,m_Page1.position)>Vector3.Distance(_Transform.position,m_Page2.position))
			{
				_Transform.parent=m_Page2;
			}
			else
			{
				_Transform.parent=m_Page1;
			}
		}
		else if(m_State==State.WalkUp)
		{
			_Transform.Translate(Vector3.right*Time.deltaTime*_WalkSpeed);
		}
	}

	/// <summary>
	/// Shows the second hole at the mouse and leaves it there, shifts the mouse by (1.9, -1.22),
	/// and waits in WaitEnd for OnBecameInvisible to reset it.
	/// </summary>
	void End()
	{
		m_Hole2.SetActive(true);
		m_Hole2.transform.parent=null;
		_Animator.Play("Idle");
		_Transform.Translate(1.9f,-1.22f,0);
		m_State=State.WaitEnd;
	}

	/// <summary>
	/// Puts the mouse back upright at its start, the holes and trail back under it, and destroys
	/// every trail piece.
	/// </summary>
	public void Reset()
	{
		// Entering DownIdle first also stops the mouse_loop sound.
		m_State=State.DownIdle;
		_Transform.parent=_StartParent;
		_Transform.localPosition=_StartPos;
		_Transform.rotation=Quaternion.identity;
		m_Hole.transform.parent=_Transform;
		m_Hole.transform.localPosition=Vector3.zero;
		m_Hole.SetActive(false);
		m_Hole2.transform.parent=_Transform;
		m_Hole2.transform.localPosition=Vector3.zero;
		m_Hole2.SetActive(false);
		m_MoveRoad.transform.parent=_Transform;
		m_MoveRoad.transform.localPosition=Vector3.zero;
		m_MoveRoad.transform.rotation=Quaternion.identity;
		m_MoveRoad.SetActive(false);
		foreach(Object obj in _Roads)
		{
			Destroy(obj);
		}
		_Roads.Clear();
	}
}
