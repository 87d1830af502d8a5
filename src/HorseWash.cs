/*
 * Washes the horse in a chain of callbacks. The prince's wash walk runs first, then the cutscene
 * prefab replaces the dirty horse for 3 seconds. After that the prince walks 5.99 units right,
 * turns left and puts the brush back.
 */
using UnityEngine;

public class HorseWash : MonoBehaviour {


	public GameObject m_Brush;
	public GameObject m_Horse;
	public GameObject m_Dirty;
	
	private STA_Prince _Prince;
	
	// Use this for initialization
	void Start () {
		_Prince=(App.Mgr.MgrScene as MS_STA).m_Prince.GetComponent<STA_Prince>();
	}
	
	
	void ActionBegin()
	{
		App.Mgr.MgrPrefab.Create(this.gameObject,"HorseWash",(go)=>{
			go.SetActive(false);
			m_Brush.SetActive(false);
			_Prince.WashHorse(()=>{
				go.SetActive(true);
				_Prince.Forbid();
				m_Dirty.SetActive(false);
				m_Horse.SetActive(false);
				App.Mgr.MgrTool.YieldMethod(()=>{
					m_Horse.SetActive(true);
					_Prince.GetComponent<SpriteRenderer>().enabled=true;
					_Prince.WalkTo(new Vector3(_Prince.transform.position.x+5.99f,0f),()=>{
						_Prince.m_Direction=Vector3.left;
						_Prince.GetComponent<Animator>().Play("PutBrush");
						App.Mgr.MgrTool.YieldMethod(()=>{
							m_Brush.SetActive(true);
						}
						
						,1f);
					});
					// The prefab is unloaded as soon as the walk starts, without waiting for the
					// brush to reappear.
					App.Mgr.MgrPrefab.UnloadImmediate(go);
				}
				
				,3f);
				
			});
			
		});
		
	}
	
}
