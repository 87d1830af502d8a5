/*
 * When this object leaves view while the prince is in Control, the action button is reset and the
 * dirt shown again.
 */
using UnityEngine;

public class HorseReset : MonoBehaviour {

	public ActionButton m_ActionButton;
	public GameObject m_Dirty;

	private Prince _prince;

	// Use this for initialization
	void Start () {
		_prince=(App.Mgr.MgrScene as MS_STA).m_Prince.GetComponent<STA_Prince>();
	}

	void OnBecameInvisible(){
		
		if(_prince.m_State == Prince.State.Control){
			m_ActionButton.Reset();
			m_Dirty.SetActive(true);
		}
		
	}
}
