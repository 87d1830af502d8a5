/*
 * Shows a pulsing action prompt while the prince, in Control state, is inside a trigger range, and
 * on tap walks him to the prompt's parent and announces the action. The static InitNum counts
 * visible prompts; Appear is refused while it is nonzero, and Disappear and Pressed lower it.
 * Non-Exit prompts use their own trigger against the Action Range collider, while Exit prompts
 * listen on the parent's collider for the Prince tag. On arrival the parent gets an ActionBegin
 * message and the static ActionEvent is raised.
 */
using UnityEngine;

public class ActionButton : MonoBehaviour
{
	public delegate void ActionHandle(ActionType action,GameObject target);

	public static event ActionHandle ActionEvent;

	public ActionType m_ActionType;

	public enum State
	{
		Appear,
		Disappear,
		Pressed
	}
	private State _State=State.Disappear;

	public static int InitNum=0;

	public State m_State
	{
		get
		{
			return _State;
		}
		set
		{
			// Repeated states are ignored, so the counter moves once per real change.
			if(value==_State)
			{
				return;
			}
			switch(value)
			{
			case State.Disappear:
				InitNum--;
				TweenAlpha.Begin(this.gameObject,0.3f,0);
				break;
			case State.Appear:
				// A refused Appear returns before _State is written, so the prompt stays in
				// Disappear and tries again on the next trigger stay.
				if(InitNum!=0)
				{
					return;
				}
				InitNum++;
				_TweenScale.@from=0.6f*Vector3.one;
				_TweenScale.to=Vector3.one;
				// PingPong keeps the scale pulsing between 0.6 and 1, taking 1 s each way.
				_TweenScale.style=UITweener.Style.PingPong;
				_TweenScale.duration=1.0f;
				_TweenScale.enabled=true;
				TweenAlpha.Begin(this.gameObject,0.3f,1);
				break;
			case State.Pressed:
				InitNum--;
				// The fade starts 0.2 s after the press, while the shake plays.
				App.Mgr.MgrTool.YieldMethod(delegate
				{
					TweenAlpha.Begin(this.gameObject,0.3f,0);
				},0.2f);
				break;
			}
			_State=value;
		}
	}

	private Prince _Prince;

	private TweenScale _TweenScale;

	private void Start()
	{
		TweenAlpha.Begin(this.gameObject,0.3f,0);
		_TweenScale=this.GetComponent<TweenScale>();
		_Prince=FindObjectOfType<Prince>();
		if(m_ActionType==ActionType.Exit)
		{
			InitExitTrigger();
		}
	}

	private void InitExitTrigger()
	{
		Collider2DEvent.Get(this.transform.parent.gameObject).TriggerStay2DEvent+=delegate(GameObject go,Collider2D other)
		{
			// While the prince is acting the prompt hides; once he is back in Control and still in
			// range it shows again.
			if(other.tag=="Prince"&&_Prince.m_State==Prince.State.Action&&m_State==State.Appear)
			{
				m_State=State.Disappear;
			}
			if(other.tag=="Prince"&&_Prince.m_State==Prince.State.Control&&m_State==State.Disappear)
			{
				m_State=State.Appear;
			}
		};
		Collider2DEvent.Get(this.transform.parent.gameObject).TriggerExit2DEvent+=delegate(GameObject go,Collider2D other)
		{
			if(other.tag=="Prince"&&m_State==State.Appear)
			{
				m_State=State.Disappear;
			}
		};
	}

	void OnTriggerStay2D(Collider2D other)
	{
		if(m_ActionType==ActionType.Exit)
		{
			return;
		}
		if(other.tag=="Action Range"&&_Prince.m_State==Prince.State.Action&&m_State==State.Appear)
		{
			m_State=State.Disappear;
		}
		if(other.tag=="Action Range"&&_Prince.m_State==Prince.State.Control&&m_State==State.Disappear)
		{
			m_State=State.Appear;
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if(m_ActionType==ActionType.Exit)
		{
			return;
		}
		if(other.tag=="Action Range"&&m_State==State.Appear)
		{
			m_State=State.Disappear;
		}
	}

	void OnPress(bool isDown)
	{
		if(isDown&&m_State==State.Appear)
		{
			m_State=State.Pressed;
			App.Mgr.MgrTool.TweenShake(this.gameObject,0);
			if(m_ActionType==ActionType.Exit)
			{
				App.Mgr.MgrAudio.Play("stage_click",false,1.0f,1.0f);
			}
			else
			{
				App.Mgr.MgrAudio.Play("touch_blinking",false,1.0f,1.0f);
			}
			switch(m_ActionType)
			{
			case ActionType.Shoot:
				// Shoot starts at once without walking the prince over.
				transform.parent.SendMessage("ActionBegin",SendMessageOptions.DontRequireReceiver);
				if(ActionEvent!=null)
				{
					ActionEvent(m_ActionType,transform.parent.gameObject);
				}
				App.Mgr.MgrTool.YieldMethod(delegate
				{
					// Writes the field, not the property, so after 4 s the prompt counts as hidden
					// with no fade and no change to InitNum, and a later trigger stay can show it
					// again.
					_State=State.Disappear;
				},4.0f);
				break;

			case ActionType.Sleep:
			case ActionType.Window:
			case ActionType.Wash:
				// These actions need the base clothing: the prince changes to Cloth0 first if
				// needed, then walks over, while every BED_Cloth is closed straight away.
				BED_Prince bp=FindObjectOfType<BED_Prince>();
				if(bp.m_Cloth!=BED_Prince.Cloth.Cloth0)
				{
					bp.ChangeCloth(BED_Prince.Cloth.Cloth0,delegate
					{
						_Prince.WalkTo(transform.parent.position,delegate
						{
							transform.parent.SendMessage("ActionBegin",SendMessageOptions.DontRequireReceiver);
							if(ActionEvent!=null)
							{
								ActionEvent(m_ActionType,transform.parent.gameObject);
							}
						});
					});
				}
				else
				{
					_Prince.WalkTo(transform.parent.position,delegate
					{
						transform.parent.SendMessage("ActionBegin",SendMessageOptions.DontRequireReceiver);
						if(ActionEvent!=null)
						{
							ActionEvent(m_ActionType,transform.parent.gameObject);
						}
					});
				}
				BED_Cloth[] bcs=FindObjectsOfType<BED_Cloth>();
				foreach(BED_Cloth b in bcs)
				{
					b.Close();
				}
				break;

			case ActionType.Cloth:
				BED_Prince bp1=FindObjectOfType<BED_Prince>();
				// In Cloth0 or Cloth1 the prince walks to the parent; in any other clothing he
				// walks to the BED_Cloth's m_OutPos instead.
				if(bp1.m_Cloth==BED_Prince.Cloth.Cloth0||bp1.m_Cloth==BED_Prince.Cloth.Cloth1)
				{
					_Prince.WalkTo(transform.parent.position,delegate
					{
						transform.parent.SendMessage("ActionBegin",SendMessageOptions.DontRequireReceiver);
						if(ActionEvent!=null)
						{
							ActionEvent(m_ActionType,transform.parent.gameObject);
						}
					});
				}
				else
				{
					BED_Cloth bc=transform.parent.GetComponent<BED_Cloth>();
					_Prince.WalkTo(bc.m_OutPos.transform.position,delegate
					{
						transform.parent.SendMessage("ActionBegin",SendMessageOptions.DontRequireReceiver);
						if(ActionEvent!=null)
						{
							ActionEvent(m_ActionType,transform.parent.gameObject);
						}
					});
				}
				break;

			case ActionType.Exit:
				BED_Prince bp2=FindObjectOfType<BED_Prince>();
				// Scenes without a BED_Prince skip the clothing change.
				if(bp2!=null)
				{
					if(bp2.m_Cloth!=BED_Prince.Cloth.Cloth0)
					{
						bp2.ChangeCloth(BED_Prince.Cloth.Cloth0,delegate
						{
							_Prince.WalkTo(transform.parent.position,delegate
							{
								_Prince.Exit();
							});
						});
					}
					else
					{
						_Prince.WalkTo(transform.parent.position,delegate
						{
							_Prince.Exit();
						});
					}
				}
				else
				{
					_Prince.WalkTo(transform.parent.position,delegate
					{
						_Prince.Exit();
					});
				}
				break;

			default:
				_Prince.WalkTo(transform.parent.position,delegate
				               {
					transform.parent.SendMessage("ActionBegin",SendMessageOptions.DontRequireReceiver);
					if(ActionEvent!=null)
					{
						ActionEvent(m_ActionType,transform.parent.gameObject);
					}
				});
				break;
			}
		}
	}

	public void Reset()
	{
		// Writes the field directly, so InitNum and the alpha are left as they are.
		_State=State.Disappear;
	}

	void OnLevelWasLoaded()
	{
		// Static state outlives a scene, so the count and all subscribers are cleared on each
		// level load.
		InitNum=0;
		ActionEvent=null;
	}
	
}
