/*
 * Controls one contextual button in the selection scene. The button stays invisible and
 * unclickable until something enters m_Trigger, then fades in with a pulsing scale tween. It fades
 * out again on exit or when the prince starts changing floor. In some export builds, locked levels
 * show a "Lock" sprite. Pressing it shakes the button, plays a click and calls the prince method
 * for its type, which for four types also loads a level.
 */
using UnityEngine;

public class SEL_Button : MonoBehaviour
{
	public enum ButtonType
	{
		Stairs = 0,
		Stable = 1,
		Armour = 2,
		Bedroom = 3,
		Kitchen = 4,
		Archery = 5,
		Hunting = 6,
		RopeDown = 7,
		RopeUp = 8,
		StairsDown = 9,
	};
	public ButtonType m_ButtonType; 

	public GameObject m_Button;
	public GameObject m_Trigger;

	private TweenScale _TS;
	private SEL_Prince _Prince;
	private bool _IsPress;

	// Use this for initialization
	void Start ()
	{
		m_Button.collider2D.enabled = false;
		_TS = m_Button.GetComponent<TweenScale>();
		_TS.enabled = false;
		m_Button.GetComponent<UISprite>().alpha = 0;
		// Requires the active scene manager to be an MS_SEL.
		_Prince = (App.Mgr.MgrScene as MS_SEL).m_Prince.GetComponent<SEL_Prince>();
		// Lock sprites are applied only for the listed export types; other builds show every
		// button as is.
		switch (App.Mgr._ExportType)
		{
		case ExportType.GoogleFree:
		case ExportType.AmazonFree:
		case ExportType.HuaWeiFree:
		case ExportType.ApplePay:
			InitLock();
			break;
		}

		Collider2DEvent.Get(m_Trigger).TriggerEnter2DEvent = TriggerEnter2D;
		Collider2DEvent.Get(m_Trigger).TriggerExit2DEvent = TriggerExit2D;

		UIEventListener.Get(m_Button).onPress = (go,isDown)=>
		{
			if (isDown)
			{
				// Presses are dropped while the prince is moving between floors.
				if (_Prince.m_FloorState == SEL_Prince.FloorState.Changing)
				{
					return;
				}
				// Keeps Update from hiding the button during the 0.5 press animation; the delayed
				// callback clears it after fading out.
				_IsPress = true;
				App.Mgr.MgrTool.YieldMethod(()=>{
					TweenAlpha.Begin(gameObject,0.15f,0);
					_TS.enabled = false;
					_IsPress = false;
				},0.5f);

				App.Mgr.MgrTool.TweenShake(gameObject,0);
				ButtonHandle();
			}
		};
	}

	/// <summary>
	/// Maps buttons to unlock flags: Bedroom 0, Kitchen 1, Archery 2, Stable 3, Armour 4, Hunting
	/// 5. Only the sprite name changes here.
	/// </summary>
	private void InitLock()
	{
		switch (m_ButtonType)
		{
		case ButtonType.Bedroom:
			if (!App.Mgr.MgrData._LevelUnlock[0])
				m_Button.GetComponent<UISprite>().spriteName = "Lock";
			break;
		case ButtonType.Kitchen:
			if (!App.Mgr.MgrData._LevelUnlock[1])
				m_Button.GetComponent<UISprite>().spriteName = "Lock";
			break;
		case ButtonType.Archery:
			if (!App.Mgr.MgrData._LevelUnlock[2])
				m_Button.GetComponent<UISprite>().spriteName = "Lock";
			break;
		case ButtonType.Stable:
			if (!App.Mgr.MgrData._LevelUnlock[3])
				m_Button.GetComponent<UISprite>().spriteName = "Lock";
			break;
		case ButtonType.Armour:
			if (!App.Mgr.MgrData._LevelUnlock[4])
				m_Button.GetComponent<UISprite>().spriteName = "Lock";
			break;
		case ButtonType.Hunting:
			if (!App.Mgr.MgrData._LevelUnlock[5])
				m_Button.GetComponent<UISprite>().spriteName = "Lock";
			break;
		}
	}
	

	private void TriggerEnter2D(GameObject go, Collider2D other)
	{
		TweenAlpha.Begin(gameObject,0.15f,1);
		m_Button.collider2D.enabled = true;
		// Restarts the pulse from its first frame each time the trigger is entered.
		_TS.ResetToBeginning();
		_TS.enabled = true;
	}

	private void TriggerExit2D(GameObject go, Collider2D other)
	{
		m_Button.collider2D.enabled = false;
		TweenAlpha.Begin(gameObject,0.15f,0);
		_TS.enabled = false;
	}

	void Update()
	{
		// _TS.enabled marks a shown button, so this hides it once per floor change instead of
		// every frame.
		if (_Prince.m_FloorState == SEL_Prince.FloorState.Changing && _TS.enabled && !_IsPress)
		{
			m_Button.collider2D.enabled = false;
			TweenAlpha.Begin(gameObject,0.15f,0);
			_TS.enabled = false;
		}
	}

	private void ButtonHandle()
	{
		// Archery, Hunting and the rope and stairs types only call the prince; Armour, Bedroom,
		// Kitchen and Stable also load their level after 1.5.
		App.Mgr.MgrAudio.Play("Stage_click",false,1,1);
		switch (m_ButtonType)
		{
		case ButtonType.Archery:
			_Prince.EnterArchery();
			break;
		case ButtonType.Armour:
			_Prince.EnterArmour();
			App.Mgr.MgrScene.LoadLevel("Armour",1.5f);
			break;
		case ButtonType.Bedroom:
			_Prince.EnterBedroom();
			App.Mgr.MgrScene.LoadLevel("Bedroom",1.5f);
			break;
		case ButtonType.Hunting:
			_Prince.EnterHunting();
			break;
		case ButtonType.Kitchen:
			_Prince.EnterKitchen();
			App.Mgr.MgrScene.LoadLevel("Kitchen",1.5f);
			break;
		case ButtonType.Stable:
			_Prince.EnterStable();
			App.Mgr.MgrScene.LoadLevel("Stable",1.5f);
			break;
		case ButtonType.RopeDown:
			_Prince.EnterPlotRopeToDown();
			break;
		case ButtonType.RopeUp:
			_Prince.EnterPlotRopeToUp();
			break;
		case ButtonType.Stairs:
			_Prince.EnterPlotStairs();
			break;
		case ButtonType.StairsDown:
			_Prince.EnterPlotStairsDown();
			break;
		}
	}
}
