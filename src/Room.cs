/*
 * Maps three trigger areas to bedroom rooms. When an object tagged "Prince" enters m_Room0,
 * m_Room1 or m_Room2, Listener sets the matching BED_Prince.m_Room; other tags are ignored.
 */
using UnityEngine;

public class Room : MonoBehaviour
{
  public GameObject m_Room0;
  public GameObject m_Room1;
  public GameObject m_Room2;
  
  private BED_Prince _Prince;
  
	void Start()
	{
	  Collider2DEvent.Get(m_Room0).TriggerEnter2DEvent += Listener;
	  Collider2DEvent.Get(m_Room1).TriggerEnter2DEvent += Listener;
	  Collider2DEvent.Get(m_Room2).TriggerEnter2DEvent += Listener;
    _Prince = FindObjectOfType<BED_Prince>();
	}
  
  void Listener(GameObject go, Collider2D other)
  {
    if (other.tag == "Prince")
    {
      if (go == m_Room0)
        _Prince.m_Room = BED_Prince.Room.Room0;
      else if (go == m_Room1)
        _Prince.m_Room = BED_Prince.Room.Room1;
      else if (go == m_Room2)
        _Prince.m_Room = BED_Prince.Room.Room2;
    }
  }
}
