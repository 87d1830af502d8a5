/*
 * Switches the ending scene to the prince-and-horse objects and returns to the Title level after a
 * delay, or at once on click.
 */
using UnityEngine;

public class LOG_Prince : MonoBehaviour
{
	public GameObject m_Prince;
	public GameObject m_Horse;

	public void HorseRun ()
	{
		m_Prince.SetActive (true);
		m_Horse.SetActive (true);
		GetComponent<SpriteRenderer> ().enabled = false;
		App.Mgr.MgrTool.YieldMethod(()=>{
			App.Mgr.MgrScene.LoadLevel("Title",0.1f);
		},5f);
	}

	void OnClick ()
	{
		App.Mgr.MgrScene.LoadLevel ("Title", 0.1f);
	}
}
