/*
 * Clicking plays a hit sound, disables the collider and plays Idle, with a grass sound after 0.5
 * seconds; leaving view resets the animation and re-enables clicks.
 */
using UnityEngine;

public class Besom : MonoBehaviour {

	private Animator _Animator;

	// Use this for initialization
	void Start () {
		_Animator = GetComponent<Animator>();
	
	}

	void OnClick()
	{
		App.Mgr.MgrAudio.Play("wood_hit");
		collider2D.enabled = false;
		_Animator.Play("Idle");
		App.Mgr.MgrTool.YieldMethod(()=>{
			App.Mgr.MgrAudio.Play("grass_down");
		
		}
        , 0.5f);
	}

	void OnBecameInvisible()
	{
		_Animator.Play("Stop");
		collider2D.enabled = true;
	}
}
