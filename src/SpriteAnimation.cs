/*
 * Animates an NGUI sprite by cycling through the atlas sprites whose names start with a prefix, in
 * sorted order, each shown for its own time from m_FixedDeltas. Play restarts timing and, after
 * m_Delay, makes the sprite visible; Update advances forward or backward and, past the end of the
 * list, hides, rewinds or stops as m_LastFrameType and m_Loop say. Start, Play and a prefix change
 * rebuild the list.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Norvalia/SpriteAnimation")]
[RequireComponent(typeof(UISprite))]
public class SpriteAnimation : MonoBehaviour
{
    /// <summary>
    /// Null ends as m_Loop says and keeps the last frame; Empty hides the sprite; FirstFrame shows
    /// frame 0. Start turns looping off for Empty and FirstFrame.
    /// </summary>
    public enum LastFrameType
    {
        Null,
        Empty,
        FirstFrame
    }

    protected bool _Active = false;
    protected int _Index = 0;
    protected UISprite _Sprite;
    private bool _IsForward=true;

    public bool m_IsPlaying
    {
        get { return _Active; }
    }

    public bool m_IsHide
    {
        get
        {
            if (_Sprite.alpha == 0)
            {
                return true;
            }
            return false;
        }
    }

    public float m_Delay = 0;
    public bool m_StartHide = false;
    public bool m_PixelPerfect = false;
    public LastFrameType m_LastFrameType = LastFrameType.Null;
    public int m_StartFrame = 0;
    /// <summary>
    /// One duration in seconds per sprite, read at the current index, so its length must cover the
    /// frame count.
    /// </summary>
    public float[] m_FixedDeltas;

    public string m_Prefix = string.Empty;

    public string m_NamePrefix
    {
        get { return m_Prefix; }
        set
        {
            if (m_Prefix != value)
            {
                m_Prefix = value;
                RebuildSpriteList();
            }
        }
    }


    public bool m_Loop = true;

    public bool m_AutoPlay = true;

    public float m_DefaultDelta = 0.1f;

    protected List<string> _SpriteNames = new List<string>();


    protected virtual void Start()
    {
        RebuildSpriteList();
        if (m_LastFrameType == LastFrameType.Empty || m_LastFrameType == LastFrameType.FirstFrame)
        {
            m_Loop = false;
        }
        if (m_StartHide)
        {
            Disappear();
        } 
        if (m_AutoPlay)
            Play();
    }

    protected virtual void Update()
    {

        if (_Active && _SpriteNames.Count > 1)
        {
            _TempDelta += Time.deltaTime;
            // Elapsed time resets to 0 rather than subtracting the delta, so each frame lasts its
            // delta plus up to one update; e.g. 0.1 s at 60 fps shows for about 0.117 s.
            if (m_FixedDeltas.Length > 1 && _TempDelta > m_FixedDeltas[_Index])
            {
                _TempDelta = 0f;
                if (_IsForward)
                {
                    if (++_Index >= _SpriteNames.Count)
                    {
                        if (m_LastFrameType == LastFrameType.Empty)
                        {
                            Disappear();
                        }
                        else if (m_LastFrameType == LastFrameType.FirstFrame)
                        {
                            Stop();
                        }
                        // When playback ends, the sprite change below is skipped, so the frame
                        // drawn last, or frame 0 after Stop, stays on screen while the index
                        // rewinds.
                        _Index = m_StartFrame;
                        _Active = m_Loop;
                    }
                }
                else
                {
                    if (--_Index < 0)
                    {
                        if (m_LastFrameType == LastFrameType.Empty)
                        {
                            Disappear();
                        }
                        else if (m_LastFrameType == LastFrameType.FirstFrame)
                        {
                            Stop();
                        }
                        _Index = _SpriteNames.Count - 1;
                        _Active = m_Loop;
                    }     
                }

                if (_Active)
                {
                    _Sprite.spriteName = _SpriteNames[_Index];
                    if (m_PixelPerfect)
                    {
                        _Sprite.MakePixelPerfect();
                    }
                }
            }
        }
    }

    public void RebuildSpriteList()
    {
        if (_Sprite == null)  _Sprite = GetComponent<UISprite>();
        
        _SpriteNames.Clear();

        if (_Sprite != null && _Sprite.atlas != null)
        {
            List<UISpriteData> sprites = _Sprite.atlas.spriteList;

            for (int i = 0, imax = sprites.Count; i < imax; ++i)
            {
                UISpriteData sprite = sprites[i];

                if (string.IsNullOrEmpty(m_Prefix) || sprite.name.StartsWith(m_Prefix))
                {
                    _SpriteNames.Add(sprite.name);
                }
            }
            // Default string order, so numbers need padding: "run10" sorts before "run2".
            _SpriteNames.Sort();
        }
        // Durations are filled only when the array is empty, so an existing array is kept after
        // the list changes.
        if (m_FixedDeltas.Length == 0)
        {
            FixDeltas();
        }
    }

    public void FixDeltas()
    {
        m_FixedDeltas = new float[_SpriteNames.Count];
        for (int i = 0; i < _SpriteNames.Count; ++i)
        {
            m_FixedDeltas[i] = m_DefaultDelta;
        }
    }

    public void Play(bool isForward=true)
    {
        _IsForward = isForward;
        RebuildSpriteList();
        Invoke("Appear", m_Delay);
       
        _Active = true;
        _TempDelta = 0f;
        // Starting at minus the delay holds the first frame for delay plus delta, e.g. 0.5 + 0.1 =
        // 0.6 s.
        _TempDelta -= m_Delay;
        if (!_IsForward)
        {
            // Backward play resumes from the current frame unless it is at 0, where it jumps to
            // the last; forward play always restarts at m_StartFrame.
            if (_Index == 0)
            {
                _Index = _SpriteNames.Count-1;
            }
        }
        else
        {
            _Index = m_StartFrame;
        }        
        _Sprite.spriteName = _SpriteNames[_Index];
    }

    public void Pause()
    {
        _Active = false;
    } 

	public void EndPause()
	{
		_Active=true;
	}

    public void Disappear()
    {
        _Sprite.alpha = 0;
    }

    public void Appear()
    {
        _Sprite.alpha = 255;
    }

    /// <summary>
    /// Unlike Stop(), this also shows the sprite and applies pixel-perfect sizing.
    /// </summary>
    public void Stop(int frame)
    {
        _Active = false;
        _Index = frame;
        _Sprite.spriteName = _SpriteNames[_Index];

        Appear();

        if (m_PixelPerfect)
        {
            _Sprite.MakePixelPerfect();
        }
    }

    public void Stop()
    {
        _Active = false;
        _Index = 0;
        _Sprite.spriteName = _SpriteNames[_Index];
    }

    /// <summary>
    /// Seconds since the last frame change; negative while the start delay runs.
    /// </summary>
    float _TempDelta = 0;

}
