/*
 * Stage-specific prince actions: Forbid hides him and turns off his collider, ActionBegin sets his
 * facing per action after the base handling, and WashHorse chains brushing with two leftward walks
 * of 3.42 and 2.57 units and pauses, then calls beginWash and starts BrushWalk.
 */
using UnityEngine;

public class STA_Prince : Prince
{

	public void Forbid()
	{
		_Sprite.enabled=false;
		collider2D.enabled=false;
	}

	protected override void ActionBegin(ActionType action,GameObject target)
	{
		base.ActionBegin(action,target);
		switch(action)
		{
			case ActionType.Dog:
				m_Direction=Vector3.left;
				break;

			case ActionType.HorseEat:
				m_Direction=Vector3.right;
				break;

			case ActionType.HorseWash:
				m_Direction=Vector3.left;
				break;

			default:
				break;
		}
	}

	public void WashHorse(System.Action beginWash)
	{
		_Animator.Play("Brush");
		App.Mgr.MgrTool.YieldMethod(delegate
		{
			WalkTo(new Vector3(_Transform.position.x-3.42f,0),delegate
			{
				_Animator.Play("BrushWater");
				App.Mgr.MgrTool.YieldMethod(delegate
				{
					WalkTo(new Vector3(_Transform.position.x-2.57f,0),delegate
					{
						if(beginWash!=null)
						{
							beginWash();
						}
						_Animator.Play("BrushWalk");
					});
				},1.6f);
			});
		},1.2f);
	}

	public void KickOver()
	{
		m_State=State.Action;
		_Animator.Play("KickOver");
	}

}
