/*
 * When a Prince-tagged collider enters its trigger, plays "Appear" after a random 2 to 5 value
 * handed to YieldMethod.
 */
using UnityEngine;

public class Retinue : MonoBehaviour {

	private Animator _Animator;

	// Use this for initialization
	private void Start () 
	{
		_Animator = GetComponent<Animator>();
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag == "Prince")
		{
			App.Mgr.MgrTool.YieldMethod(()=>
			                                 {
				_Animator.Play("Appear");
			}, Random.Range(2f, 5f));
		}
	}
}
