/*
 * Runs one random food-cutting turn in the kitchen. ActionBegin picks Apple, Onion or Radish,
 * spawns the matching prefab under this object, fades out that food's resting sprite, hides the
 * knife and calls Forbid on the prince. A delayed callback later restores the sprite and knife,
 * resets the action button, unloads the spawned prefab and calls ActionEnd. Start resolves the
 * prince once from the scene manager.
 */
using UnityEngine;

public class Fruit : MonoBehaviour
{
	public enum FruitType
	{
		Apple = 0,
		Onion = 1,
		Radish = 2,
	};
	public FruitType m_FruitType;

	public GameObject m_Onion;
	public GameObject m_Radish;
	public GameObject m_Apple;
	public GameObject m_Knife;

	public ActionButton m_ActionButton;

	private KIT_Prince _Prince;

	// Use this for initialization
	void Start ()
	{
		// Requires the active scene manager to be an MS_KIT.
		_Prince = (App.Mgr.MgrScene as MS_KIT).m_Prince.GetComponent<KIT_Prince>();
	}

	private void ActionBegin()
	{
		// Integer Random.Range excludes its upper bound, so 0, 1 or 2 picks Apple, Onion or Radish
		// with equal odds.
		m_FruitType = (FruitType)Random.Range(0,3);
		switch (m_FruitType)
		{
		case FruitType.Apple:
			App.Mgr.MgrPrefab.Create(gameObject,"Apple",(go)=>{
				TweenAlpha.Begin(m_Apple,0.1f,0);
				m_Knife.SetActive(false);
				_Prince.Forbid();
				App.Mgr.MgrTool.YieldMethod(()=>{
					TweenAlpha.Begin(m_Apple,0.3f,1);
					m_Knife.SetActive(true);
					m_ActionButton.Reset();
					App.Mgr.MgrPrefab.UnloadImmediate(go,0);
					_Prince.ActionEnd();
				},3.6f);
			});
			break;
		case FruitType.Onion:
			App.Mgr.MgrPrefab.Create(gameObject,"Onion",(go)=>{
				TweenAlpha.Begin(m_Onion,0.1f,0);
				m_Knife.SetActive(false);
				_Prince.Forbid();
				App.Mgr.MgrTool.YieldMethod(()=>{
					TweenAlpha.Begin(m_Onion,0.3f,1);
					m_Knife.SetActive(true);
					m_ActionButton.Reset();
					App.Mgr.MgrPrefab.UnloadImmediate(go,0);
					_Prince.ActionEnd();
				},3.6f);
			});
			break;
		case FruitType.Radish:
			App.Mgr.MgrPrefab.Create(gameObject,"Radish",(go)=>{
				TweenAlpha.Begin(m_Radish,0.1f,0);
				m_Knife.SetActive(false);
				_Prince.Forbid();
				// The radish turn restores itself after 2.8 rather than the 3.6 used for the other
				// two foods.
				App.Mgr.MgrTool.YieldMethod(()=>{
					TweenAlpha.Begin(m_Radish,0.3f,1);
					m_Knife.SetActive(true);
					m_ActionButton.Reset();
					App.Mgr.MgrPrefab.UnloadImmediate(go,0);
					_Prince.ActionEnd();
				},2.8f);
			});
			break;
		}
	}
}
