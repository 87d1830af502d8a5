/*
 * Covers the screen with a white overlay whose alpha ramps toward 0 for FadeIn or 1 for FadeOut.
 * Fade makes one persistent instance on first use; each call resets start alpha and direction, so
 * a new fade replaces one in progress.
 */
using UnityEngine;

public class FadeScene : MonoBehaviour {
	
	private Texture2D _Tex;
	private Color    _Color;
    private float _Dir;

	
    private static FadeScene _Fade;
    public static FadeScene Fade
    {
        get
        {
            if (_Fade) return _Fade;
            _Fade = new GameObject("Fade Scene").AddComponent<FadeScene>();

            return _Fade;
        }
        
    }
	
	void Init (float startA, float dir)
    {
        DontDestroyOnLoad(gameObject);
		_Color=Color.white;
        _Color.a = startA;
        _Dir = dir;

		// The 1×1 texture is built once and reused by later fades.
		if (_Tex == null) _Tex = new Texture2D(1, 1);
        _Tex.SetPixel(0, 0, Color.white);
        _Tex.Apply();
    }

    void OnGUI()
    {
        // Alpha moves 3 per second, once a frame on the repaint, so a full fade takes about a third
        // of a second.
        if (Event.current.type == EventType.Repaint) _Color.a += _Dir * 3 * Time.deltaTime;
        // Clamping holds alpha at 0 or 1 when a fade ends, so the overlay keeps drawing, either
        // clear or solid white.
        _Color.a = Mathf.Clamp01(_Color.a);
        GUI.color = _Color;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), _Tex);
		
    }

    public static void FadeIn()
    {
        Fade.Init(1, -1);
    }

    public static void FadeOut()
    {
        Fade.Init(0, 1);
    }
}
