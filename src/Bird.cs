/*
 * A bird that waits, flies off when tapped and returns after a random pause. Start delays its
 * animator by up to 3 s so birds are out of step. A tap moves it up and left by iTween, whose
 * completion calls OnComplete, which after 5 to 19 s flies it back mirrored; Reset then returns it
 * to Wait.
 */
using UnityEngine;

public class Bird : MonoBehaviour
{
	public enum State
	{
		Wait,
		Fly
	}
	private State _State=State.Wait;

	private Vector3 _StartPos;

	private Animator _Animator;

	void Start()
	{
		_Animator=this.GetComponent<Animator>();
		_Animator.enabled=false;
		_StartPos=transform.localPosition;
		App.Mgr.MgrTool.YieldMethod(delegate
		{
			_Animator.enabled=true;
		},UnityEngine.Random.Range(0,3.0f));
	}

	void OnPress(bool isDown)
	{
		if(isDown&&_State==State.Wait)
		{
			_State=State.Fly;
			App.Mgr.MgrAudio.MultPlay("bird_flying",1.0f,1.0f);
			_Animator.enabled=true;
			GetComponent<Animator>().Play("Fly");
			System.Collections.Hashtable paraHash=new System.Collections.Hashtable();
			// Integer ranges: 10 to 29 units left and 5 to 9 up, in world space.
			paraHash.Add("position",new Vector3(transform.position.x-Random.Range(10,30),transform.position.y+Random.Range(5,10)));
			paraHash.Add("speed",5);
			paraHash.Add("easetype",iTween.EaseType.linear);
			paraHash.Add("oncomplete","OnComplete");
			iTween.MoveTo(gameObject,paraHash);
		}
	}

	void OnComplete()
	{
		App.Mgr.MgrTool.YieldMethod(delegate
		{
			transform.localScale=new Vector3(-1,1,1);
			System.Collections.Hashtable paraHash=new System.Collections.Hashtable();
			// Returns in local space to 2 units below the start point; Reset then moves it up 2.
			paraHash.Add("position",new Vector3(_StartPos.x,_StartPos.y-2));
			paraHash.Add("speed",5);
			paraHash.Add("easetype",iTween.EaseType.linear);
			paraHash.Add("oncomplete","Reset");
			paraHash.Add("islocal",true);
			iTween.MoveTo(gameObject,paraHash);
		},Random.Range(5,20));
	}

	void Reset()
	{
		transform.localScale=new Vector3(1,1,1);
		transform.Translate(Vector3.up*2);
		GetComponent<Animator>().Play("Stop");
		_State=State.Wait;
	}
	
	public void AE_MouthAudio()
	{
		// The pecking sound plays only while the bird is on screen.
		if(renderer.isVisible)
		{
			App.Mgr.MgrAudio.MultPlay("pecker_pecking",1.0f,1.0f);
		}

	}
}
