using UnityEngine;

public class HorseEye : SpriteAnimation
{
	// Use this for initialization
	void Start ()
	{
		Play(true);
		// Blinks at start, then again every 5 to 8 seconds.
		App.Mgr.MgrTool.RandomMethod(gameObject,()=>
		{
			Play(true);
		},5,8);
	}
}
