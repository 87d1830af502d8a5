/*
 * Plays the horse eating cutscene: it hides the scene horse and blocks the prince, then after 3.2
 * seconds restores both, unloads the prefab and resets the button.
 */
using UnityEngine;

public class HorseEat : MonoBehaviour {


	public GameObject m_Horse;
	
	public ActionButton m_ActionButton;

	private STA_Prince _Prince;

	// Use this for initialization
	void Start () {
		_Prince=(App.Mgr.MgrScene as MS_STA).m_Prince.GetComponent<STA_Prince>();
	}

	
	void ActionBegin()
	{
		App.Mgr.MgrPrefab.Create(this.gameObject,"HorseEat",(go)=>{
			m_Horse.SetActive(false);
			_Prince.Forbid();
			App.Mgr.MgrTool.YieldMethod(()=>{
				m_Horse.SetActive(true);
				_Prince.ActionEnd();
				App.Mgr.MgrPrefab.UnloadImmediate(go);
				m_ActionButton.Reset();
			}
			
			,3.2f);
		});
		
	}
	
}
