/*
 * A mouse whose idle animation restarts 1 s after it comes into view, if the prince faces right
 * both then and when it appeared; it stops when off screen.
 */
using UnityEngine;

public class STA_Mouse : MonoBehaviour
{
	private Animator _Animator;

	private Prince _Prince;

	void Start()
	{
		_Animator=GetComponent<Animator>();
		_Prince=(App.Mgr.MgrScene as MS_STA).m_Prince.GetComponent<STA_Prince>();
	}

	void OnBecameVisible()
	{
		if(_Prince.m_Direction==Vector3.right)
		{
			App.Mgr.MgrTool.YieldMethod(delegate
			{
				if(_Prince.m_Direction==Vector3.right)
				{
					_Animator.Play("Idle",0,0);
				}
			},1.0f);
		}

	}

	void OnBecameInvisible()
	{
		_Animator.Play("Stop");
	}


}
