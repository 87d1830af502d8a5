/*
 * Kitchen variant of the prince. On each action it faces right and picks an animation; for Soup it
 * rolls a random recipe and outcome and hands both to the Animator. Falling items tagged "Shake"
 * and a trigger tagged "Mouse" interrupt it with a one-second hurt reaction. The last three
 * methods forward soup and spoon toggles to whichever Soup last registered itself in m_Soup.
 */
using UnityEngine;

public class KIT_Prince : Prince
{
	public enum SoupType
	{
		Soup1 = 0,
		Soup2 = 1,
		Soup3 = 2,
	};
	public SoupType m_SoupType;

	public enum SoupResult
	{
		Delicious = 0,
		Insipid = 1,
	};
	public SoupResult m_SoupResult;

	[HideInInspector]
	public Soup m_Soup;

	protected override void ActionBegin(ActionType action, GameObject target)
	{
		base.ActionBegin (action, target);
		// Set after the base call so it overrides whatever direction the base left;
		// MS_KIT.ChangeBG reads this to decide which way to recycle background pages.
		m_Direction = Vector3.right;
		switch (action)
		{
		case ActionType.Fat:
			_Animator.Play("Fat");
			break;
		case ActionType.Soup:
			m_SoupType = (SoupType)Random.Range(0,3);
			m_SoupResult = (SoupResult)Random.Range(0,2);
			// Both parameters are written before Play so the states reached from "Up" branch on
			// this turn's values rather than the previous turn's.
			_Animator.SetInteger("SoupType",(int)m_SoupType);
			_Animator.SetInteger("SoupResult",(int)m_SoupResult);
			_Animator.Play("Up");
			break;
		}
	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		// Only a prince in Control reacts, so a hit during another action is ignored.
		if (other.collider.tag == "Shake" && m_State == State.Control)
		{
			m_State = State.Action;
			_Animator.Play("Ache");
			App.Mgr.MgrAudio.Play("human_ouch",false,1,1);
			App.Mgr.MgrTool.YieldMethod(()=>
			{
				// Reverts only if nothing else changed the state during the one-second wait.
				if (m_State == State.Action)
				{
					m_State = State.Control;
				}
			},1);
		}
	}
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Mouse" && m_State == State.Control)
		{
			m_State = State.Action;
			_Animator.Play("Ache");
			App.Mgr.MgrAudio.Play("human_gasp",false,1,1);
			App.Mgr.MgrTool.YieldMethod(()=>
			{
				if (m_State == State.Action)
				{
					m_State = State.Control;
				}
			},1);
		}
	}

	public void DrinkSoup()
	{
		// Swaps between 18 and 60; any other starting order is set to 18.
		if (_Sprite.sortingOrder == 18)
		{
			_Sprite.sortingOrder = 60;
		}
		else
		{
			_Sprite.sortingOrder = 18;
		}
	}

	public void SetSoup()
	{
		// m_Soup is null until Soup.ActionBegin has run.
		m_Soup.SetSoup();
	}

	public void SetSpoon()
	{
		m_Soup.SetSpoon();
	}
}
