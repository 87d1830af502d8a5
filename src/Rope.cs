/*
 * Declares rope states and references to its up and down buttons.
 */
using UnityEngine;

public class Rope : MonoBehaviour
{
	public enum State
	{
		Up = 0,
		Down = 1,
		Change = 2,
	};

	public GameObject m_ButtonUp;
	public GameObject m_ButtonDown;

	private State _State;
	public State m_State;
}
