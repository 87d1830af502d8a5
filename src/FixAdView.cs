/*
 * Sizes the attached panel to fill the screen below a title strip, measured in units of a
 * 1024-wide layout.
 */
using UnityEngine;

public class FixAdView : MonoBehaviour
{
	void Start ()
	{
	    float homeWidth = 1024f;
	    float screenHeight = (homeWidth*Screen.height/Screen.width);

	    UIPanel panel = GetComponent<UIPanel>();
	    panel.SetRect(0f, -0.5f * screenHeight - 0.5f * m_TitleHeight, 2000f, screenHeight - m_TitleHeight);
	}

    public float m_TitleHeight = 60f;
}
