/*
 * Rocking horse: a press resets it to its start position and pushes it at a point 8 to its left.
 * FixedUpdate starts "shake_loop" when the spin exceeds 5 and the loop is not already playing.
 * E.g. an angular velocity of 200 gives pitch 0.8 and volume 0.8.
 */
using UnityEngine;

public class WoodenHorse : MonoBehaviour
{
  private Vector3 _StartPos;
  private Rigidbody2D m_Rigidbody;
  private AudioSource m_Audio;
  
	void Start()
	{
    m_Rigidbody = rigidbody2D;
    rigidbody2D.centerOfMass = new Vector2(0, -0.3f);
    _StartPos = transform.localPosition;
	}
  
  void OnPress(bool isDown)
  {
    if (isDown)
    {
      transform.localPosition = _StartPos;
      rigidbody2D.AddForceAtPosition(new Vector2(5, 5), new Vector2(transform.position.x - 8, 0));
    }
  }
  
  void FixedUpdate()
  {
    if (Mathf.Abs(m_Rigidbody.angularVelocity) > 5 && !App.Mgr.MgrAudio.IsPlaying("shake_loop"))
    {
      m_Audio = App.Mgr.MgrAudio.Play("shake_loop", false, 1, 1);
      m_Audio.pitch = 0.6f + Mathf.Abs(m_Rigidbody.angularVelocity) / 1000;
      m_Audio.volume = 0.3f + Mathf.Abs(m_Rigidbody.angularVelocity) / 400;
    }
  }
}
