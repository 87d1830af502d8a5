/*
 * Drifts the object right at a random speed and wraps it to the left side once it passes half of
 * m_MoveWidth.
 */
using UnityEngine;
[AddComponentMenu("Norvalia/CloudMove")]
public class CloudMove : MonoBehaviour{
	public int m_MoveWidth = 4096;
	public float m_MinSpeed = 0.01f;
	public float m_MaxSpeed = 0.05f;
	float _Speed;
	Transform _Transform;
	void Start()
	{
		_Speed = UnityEngine.Random.Range(m_MinSpeed,m_MaxSpeed);
		_Transform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		_Transform.Translate(Vector3.right*Time.deltaTime*_Speed);
		if (_Transform.localPosition.x > m_MoveWidth*0.5f) {
			// With a width of 4096, passing x 2048 sends it to -2048 with z set to 0, and a new
			// speed is drawn.
			_Transform.localPosition = new Vector3(m_MoveWidth*-0.5f,_Transform.localPosition.y);
			_Speed = UnityEngine.Random.Range(m_MinSpeed,m_MaxSpeed);
		}
	}

}
