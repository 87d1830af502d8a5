/*
 * Keeps two background pages leapfrogging around the prince every frame and sends level loads to
 * the loading manager.
 */
using UnityEngine;

public class MS_STA : MgrScene {
	
	public GameObject m_Prince;
	
	public Transform m_Page1;
	public Transform m_Page2;
	
	private float _BGDistance;
	
	private Prince _Prince;
	private Transform _PrinceTra;
	
	void Start () {
		_BGDistance = 46.45f;
		_Prince=m_Prince.GetComponent<Prince>();
		_PrinceTra=m_Prince.transform;
	}
	
	// Update is called once per frame
	void Update () {
		ChangeBG();
	}
	
	void ChangeBG()
	{
		if(_Prince.m_Direction == Vector3.right) 
		{
			// Moving right, a page more than 46.45 units behind him jumps 92.9 ahead. For example,
			// a page at 0 with the prince at 50 gives -50, so the page moves to 92.9. The else-if
			// moves at most one page per frame, and moving left mirrors this.
			if(m_Page1.position.x - _PrinceTra.position.x < -_BGDistance){
				m_Page1.position=new Vector3(m_Page1.position.x + 2 * _BGDistance,m_Page1.position.y);
			}
			else if(m_Page2.position.x - _PrinceTra.position.x < -_BGDistance){
				m_Page2.position=new Vector3(m_Page2.position.x + 2 * _BGDistance,m_Page2.position.y);
			}
		}
		else
		{
			if(m_Page1.position.x - _PrinceTra.position.x > _BGDistance){
				m_Page1.position=new Vector3(m_Page1.position.x - 2 * _BGDistance,m_Page1.position.y);
			}
			else if(m_Page2.position.x - _PrinceTra.position.x > _BGDistance){
				m_Page2.position=new Vector3(m_Page2.position.x - 2 * _BGDistance,m_Page2.position.y);
			}
		}
	}
	
	public override void LoadLevel(string levelName, float waitTime = 0.1f)
	{
		App.Mgr.MgrLoading.LoadLevel(levelName,waitTime);
	}
	
}
