/*
 * A dog that fetches a ball. LookForBall stores its start and sets a flag so Update runs it left
 * each frame; once the ball is within reach it stops, hides the ball, and after 1 s walks back by
 * iTween. At the start point a DogBall2 prefab is created and the dog and prince are hidden for
 * 2.4 s, then everything is restored and the camera returns to the prince.
 */
using UnityEngine;

public class STA_Dog : MonoBehaviour
{
	public float m_WalkSpeed = 3;

	private Transform _Transform;

	private Animator _Animator;

	private System.Action _WalkToHandle;

	private SpriteRenderer _Sprite;

	private DogRoot _DogRoot;

	private Vector3 _StartPos;

	private STA_Prince _Prince;

	private CameraFollow _Camera;

	private bool _LookForBall;

	private Transform _Ball;

	private void Start()
	{
		_Transform=transform;
		_StartPos=_Transform.position;
		_Sprite=GetComponent<SpriteRenderer>();
		_Animator=GetComponent<Animator>();
		_DogRoot=_Transform.parent.GetComponent<DogRoot>();
		_Prince=(App.Mgr.MgrScene as MS_STA).m_Prince.GetComponent<STA_Prince>();
		_Camera=Camera.main.GetComponent<CameraFollow>();
		_Ball=_DogRoot.m_Ball.transform;
	}

	private void WalkTo(Vector3 pos,System.Action handle=null)
	{
		// Only one callback is held, so a new walk replaces the previous one, which then never
		// runs.
		_WalkToHandle=handle;
		// Keeps the current height so the dog walks level.
		Vector3 realPos=new Vector3(pos.x,_Transform.position.y);
		System.Collections.Hashtable paraHash=new System.Collections.Hashtable();
		paraHash.Add("position",realPos);
		paraHash.Add("speed",m_WalkSpeed);
		paraHash.Add("easetype",iTween.EaseType.linear);
		paraHash.Add("oncomplete","OnComplete");
		iTween.MoveTo(this.gameObject,paraHash);
	}

	private void Update()
	{
		if(_LookForBall)
		{
			// Caught when the dog is less than 1.2 units right of the ball or past it, e.g. ball
			// at 0 and dog at 1.0.
			if(_Ball.position.x+1.2f>_Transform.position.x)
			{
				_LookForBall=false;
				// Stops any iTween walk before the run back starts a new one.
				iTween.Stop(this.gameObject);
				_Animator.Play("DragBall");
				_DogRoot.m_Ball.SetActive(false);
				App.Mgr.MgrTool.YieldMethod(delegate
				{
					_Animator.Play("RunBack");
					WalkTo(_StartPos,delegate
					{
						App.Mgr.MgrPrefab.Create(_Transform.parent.gameObject,"DogBall2",delegate(GameObject go)
						{
							_Sprite.enabled=false;
							_Prince.Forbid();
							_Animator.Play("Idle");
							App.Mgr.MgrTool.YieldMethod(delegate
							{
								_Sprite.enabled=true;
								_Prince.ActionEnd();
								_DogRoot.m_ActionButton.Reset();
								_DogRoot.BallReset();
								_Camera.m_Target=_Prince.transform;
								_Camera.m_XOffset=0;
								_Camera.m_YOffset=0;
								App.Mgr.MgrPrefab.UnloadImmediate(go,0);
							},2.4f);
						});
					});
				},1.0f);
			}
			_Transform.Translate(Vector3.left*m_WalkSpeed*Time.deltaTime);
		}
	}

	private void OnComplete()
	{
		if(_WalkToHandle!=null)
		{
			_WalkToHandle();
		}
	}

	public void LookForBall()
	{
		_StartPos=this.transform.position;
		_LookForBall=true;
		_Animator.Play("Run");
	}

	

}
