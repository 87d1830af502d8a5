/*
 * Plays the sound named in the inspector field when an animation event fires.
 */
using UnityEngine;

[AddComponentMenu("Norvalia/AnimAudio")]
[RequireComponent(typeof(Animator))]
public class AnimAudio : MonoBehaviour
{
	public string _AudioName;
	
	public void AE_PlayAudio()
	{
		App.Mgr.MgrAudio.Play(_AudioName, false, 1, 1);
	}
}
