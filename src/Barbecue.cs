/*
 * Hides the prince through Forbid and swaps the pig for a created "Pig" prefab; a callback given
 * to YieldMethod with 2f then shows the pig, unloads the prefab, ends the prince's action and
 * resets the button.
 */
using UnityEngine;

public class Barbecue : MonoBehaviour {

	public GameObject m_Pig;
	public ActionButton m_ActionButton;
	private Prince _Prince;

	// Use this for initialization
	private void Start () 
	{
		_Prince = (App.Mgr.MgrScene as MS_KIT).m_Prince.GetComponent<Prince>();
	}

	private void ActionBegin()
	{
		App.Mgr.MgrPrefab.Create(gameObject, "Pig", (go)=> 
		                         {
			m_Pig.SetActive(false);
			_Prince.Forbid();
			App.Mgr.MgrTool.YieldMethod(()=> 
			                            {
				m_Pig.SetActive(true);
				App.Mgr.MgrPrefab.UnloadImmediate(go, 0);
				_Prince.ActionEnd();
				m_ActionButton.Reset();
			}, 2f);
		});
	}
}
