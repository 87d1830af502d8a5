/*
 * An empty component: its Start and Update do nothing.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}
}
