/*
 * Holds three soup variants and a spoon for the kitchen soup action. ActionBegin registers this
 * Soup with the prince and resets the action button after 1. The prince's SetSoup and SetSpoon
 * then toggle the pieces here.
 */
using UnityEngine;

public class Soup : MonoBehaviour
{
	public GameObject m_Soup1;
	public GameObject m_Soup2;
	public GameObject m_Soup3;
	public GameObject m_Spoon;

	public ActionButton m_ActionButton;
	private KIT_Prince _Prince;

	// Use this for initialization
	void Start ()
	{
		_Prince = FindObjectOfType<KIT_Prince>();
	}

	private void ActionBegin()
	{
		// Without this, KIT_Prince.SetSoup and SetSpoon would have no target.
		_Prince.m_Soup = this;
		App.Mgr.MgrTool.YieldMethod(()=>{
			m_ActionButton.Reset();
		},1);
	}

	public void SetSoup()
	{
		// Only the variant matching the prince's random m_SoupType toggles, so two calls show and
		// then hide it.
		switch (_Prince.m_SoupType)
		{
		case KIT_Prince.SoupType.Soup1:
			m_Soup1.SetActive(!m_Soup1.activeSelf);
			break;
		case KIT_Prince.SoupType.Soup2:
			m_Soup2.SetActive(!m_Soup2.activeSelf);
			break;
		case KIT_Prince.SoupType.Soup3:
			m_Soup3.SetActive(!m_Soup3.activeSelf);
			break;
		}
	}

	public void SetSpoon()
	{
		m_Spoon.SetActive(!m_Spoon.activeSelf);
	}
}
