/*
 * Manages the kitchen scene. Two background pages leapfrog each other as the prince moves, and
 * level loads are routed through the loading manager.
 */
using UnityEngine;

public class MS_KIT : MgrScene
{
	public GameObject m_Prince;

	public Transform m_Page1;
	public Transform m_Page2;
	private Prince _Prince;
	private Transform _PrinceTra;
	private float _BGDistance;

	// Use this for initialization
	void Start ()
	{
		_BGDistance = 73.63f;
		_Prince = m_Prince.GetComponent<Prince>();
		_PrinceTra = m_Prince.transform;

		// Objects on the "Shake" layer pass through each other.
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Shake"),LayerMask.NameToLayer("Shake"));
	}
	
	// Update is called once per frame
	void Update ()
	{
		ChangeBG();
	}

	/// <summary>
	/// Moves a page that has fallen more than one distance behind the prince two distances ahead.
	/// Example: when moving right with page 1 at x 0 and the prince at 80, 0 - 80 &lt; -73.63, so
	/// page 1 jumps to 147.26. Only one page moves per frame because of the else-if.
	/// </summary>
	private void ChangeBG()
	{
		if (_Prince.m_Direction == Vector3.right)
		{
			if (m_Page1.position.x - _PrinceTra.position.x < -_BGDistance)
			{
				m_Page1.position = new Vector3(m_Page1.position.x+2*_BGDistance,m_Page1.position.y);
			}
			else if (m_Page2.position.x - _PrinceTra.position.x < -_BGDistance)
			{
				m_Page2.position = new Vector3(m_Page2.position.x+2*_BGDistance,m_Page2.position.y);
			}
		}
		else 
		{
			if (m_Page1.position.x - _PrinceTra.position.x > _BGDistance)
			{
				m_Page1.position = new Vector3(m_Page1.position.x-2*_BGDistance,m_Page1.position.y);
			}
			else if (m_Page2.position.x - _PrinceTra.position.x > _BGDistance)
			{
				m_Page2.position = new Vector3(m_Page2.position.x-2*_BGDistance,m_Page2.position.y);
			}
		}
	}

	/// <summary>
	/// Routes the load through MgrLoading instead of loading directly.
	/// </summary>
	public override void LoadLevel (string levelName, float waitTime = 0.1F)
	{
		App.Mgr.MgrLoading.LoadLevel(levelName,waitTime);
	}
}
