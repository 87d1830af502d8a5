/*
 * Scene manager that loops two background pages around the Prince. Each frame, a page that has
 * fallen more than _BGDistance behind in the Prince's facing direction jumps ahead by twice that
 * distance, so the pages alternate under it. E.g. a page at x 0 with the Prince at 60 moving right
 * goes to 119.2. At most one page moves per frame, and LoadLevel hands off to MgrLoading.
 */
using UnityEngine;

public class MS_ARM : MgrScene
{
  public GameObject m_Prince;
  public Transform m_Page1;
  public Transform m_Page2;
  
  private Prince _Prince;
  private Transform _PrinceTra;
  private float _BGDistance;
  
  void Start()
  {
    _BGDistance = 59.6f;
    _Prince = m_Prince.GetComponent<Prince>();
    _PrinceTra = m_Prince.transform;
  }
  
  void Update()
  {
    ChangeBG();
  }
  
  void ChangeBG()
  {
    // Any direction other than Vector3.right, including zero, takes the leftward branch.
    if (_Prince.m_Direction == Vector3.right)
    {
      if (m_Page1.position.x - _PrinceTra.position.x < -_BGDistance)
        m_Page1.position = new Vector3(m_Page1.position.x + 2 * _BGDistance, m_Page1.position.y);
      else if (m_Page2.position.x - _PrinceTra.position.x < -_BGDistance)
        m_Page2.position = new Vector3(m_Page2.position.x + 2 * _BGDistance, m_Page2.position.y);
    }
    else
    {
      if (m_Page1.position.x - _PrinceTra.position.x > _BGDistance)
        m_Page1.position = new Vector3(m_Page1.position.x - 2 * _BGDistance, m_Page1.position.y);
      else if (m_Page2.position.x - _PrinceTra.position.x > _BGDistance)
        m_Page2.position = new Vector3(m_Page2.position.x - 2 * _BGDistance, m_Page2.position.y);
    }
  }
  public override void LoadLevel(string levelName, float waitTime = 0.1f)
  {
    App.Mgr.MgrLoading.LoadLevel(levelName, waitTime);
  }
}
