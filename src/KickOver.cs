/*
 * The prince entering this trigger may kick the object over. A spilled prefab replaces it,
 * mirrored when he faces right, and leaving view restores the original.
 */
using UnityEngine;

public class KickOver : MonoBehaviour {

	public GameObject m_KickOver;

	private STA_Prince _Prince;

	private GameObject _KickOver;

	// Use this for initialization
	void Start () {
		_Prince=(App.Mgr.MgrScene as MS_STA).m_Prince.GetComponent<STA_Prince>();
	
	}

	void OnTriggerEnter2D(Collider2D other){
		// A kick needs the Prince tag, no spill already present, and a 50 percent roll.
		if(other.tag == "Prince" && _KickOver == null && Random.value<0.5f ){
			_Prince.KickOver();
			App.Mgr.MgrPrefab.Create(this.gameObject,"KickOver",(go)=>{
				App.Mgr.MgrAudio.Play("water_down");
				m_KickOver.SetActive(false);
				_KickOver=go;
				if(_Prince.m_Direction == Vector3.right){
					go.transform.localScale=new Vector3(-1f,1f,1f);
				}
			});
		}
	}

	void OnBecameInvisible(){
		if(_KickOver != null){
			m_KickOver.SetActive(true);
			App.Mgr.MgrPrefab.Unload(_KickOver);
		}
	}
}
