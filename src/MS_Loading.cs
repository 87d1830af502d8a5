using UnityEngine;

public class MS_Loading : MgrScene
{
	// Use this for initialization
	void Start ()
	{
		// Plays once, not looping.
		App.Mgr.MgrAudio.Play("loading",false,1,1);
	}
}
