/*
 * ActionBegin creates a Horse object that plays a random Up or Jump clip. Animation callbacks then
 * pan the camera and parent the prince to m_HorseTarget, and while the state is Control the latest
 * touch steers the target left or right each frame. An "Out Range" trigger drops control, plays
 * Down and pans back to the prince. Once both m_SceneHorse and m_Visible are out of view, the
 * target returns to its start and the state goes back to Wait.
 */
using UnityEngine;
using System.Collections;

public class HorseRoot : MonoBehaviour {
    public enum State
    {
        Control,
        LostControl,
        Wait
    }
    public enum AnimType
    {
        Up,
        Jump
    }
    
    public float m_WalkSpeed = 2f;
    [HideInInspector]
    public Vector3 m_Speed;
    
    private Vector3 _Direction = Vector3.right;
    /// <summary>
    /// Setting the direction also mirrors m_HorseTarget by multiplying the starting x scale by the
    /// direction's x, so a start scale of (2,2,1) with left gives (-2,2,1). The setter uses
    /// _Transform, so it only works after Start has assigned it.
    /// </summary>
    public Vector3 m_Direction
    {
        set
        {
            _Direction = value;
            _Transform.localScale = new Vector3(_StartScale.x * _Direction.x, _StartScale.y, _StartScale.z);
        }
        get{ return _Direction;}
    }


    /// <summary>
    /// Only Control lets Walk move anything, and only LostControl lets the two invisibility
    /// handlers reset the target.
    /// </summary>
    public State m_State = State.Wait;
    public AnimType m_AnimType;
    public GameObject m_SceneHorse;
    public SpriteRenderer m_Visible;
    public ActionButton m_ActionButton;
    public GameObject m_HorseTarget;



    private Vector3 _StartScale;
    private Vector3 _StartPos;
    private Prince _Prince;
    private GameObject _Horse;
    private Animator _Animator;
    private CameraFollow _CameraFollow;
    private Transform _Transform;
    private SpriteRenderer _SceneHorseVisible;
    
	private void Start () {
        _SceneHorseVisible = m_SceneHorse.GetComponent<SpriteRenderer>();
        _Transform = m_HorseTarget.transform;
        _StartPos = _Transform.localPosition;
        _StartScale = _Transform.localScale;
        _CameraFollow = Camera.main.GetComponent<CameraFollow>();
        _Prince = (App.Mgr.MgrScene as MS_ARC).m_Prince.GetComponent<Prince>();

        Collider2DEvent.Get(m_HorseTarget).TriggerEnter2DEvent += delegate(GameObject go, Collider2D other)
        {
            if (other.tag == "Out Range")
            {
                // _Animator is assigned only in ActionBegin's create callback, so this handler
                // depends on the Horse object having been created first.
                _Animator.Play("Down");
                m_State = State.LostControl;
                if (App.Mgr.MgrAudio.IsPlaying("horsewalk_loop"))
                {
                    App.Mgr.MgrAudio.Stop("horsewalk_loop");
                }
                _Prince.m_State = Prince.State.Action;
                ResetCharacter();
            }
        };
        
        VisibleEvent.Get(m_SceneHorse).BecameInvisibleEvent += delegate()
        {
            // The two handlers mirror each other and each checks the other renderer, so whichever
            // of m_SceneHorse and m_Visible becomes invisible last triggers the reset.
            if (m_State == State.LostControl && !m_Visible.isVisible)
            {
                m_HorseTarget.transform.localPosition = _StartPos;
                // Scale goes to one rather than _StartScale; the next m_Direction assignment
                // recomputes it from _StartScale.
                m_HorseTarget.transform.localScale = Vector3.one;
                m_State = State.Wait;
                m_ActionButton.Reset();
            }
        };

        VisibleEvent.Get(m_Visible.gameObject).BecameInvisibleEvent += delegate()
        {
            if (m_State == State.LostControl && !_SceneHorseVisible.isVisible)
            {
                m_HorseTarget.transform.localPosition = _StartPos;
                m_HorseTarget.transform.localScale = Vector3.one;
                m_State = State.Wait;
                m_ActionButton.Reset();
            }
        };
	}
	
	private void Update () {

        Walk();
	}

    private void ActionBegin()
    {
        // With int bounds Random.Range excludes 2, so this picks Up (0) or Jump (1) with even
        // odds, and the enum name is then played as the clip name.
        m_AnimType = (AnimType)Random.Range(0, 2);
        App.Mgr.MgrPrefab.Create(m_HorseTarget, "Horse", delegate(GameObject go)
        {
            _Animator = go.GetComponent<Animator>();
            _Animator.Play(m_AnimType.ToString());
            _Prince.Forbid();
            _Horse = go;
            m_SceneHorse.SetActive(false);
        });
    }

    private void Walk()
    {
        if (m_State == State.Control)
        {
            // The prince copies speed and facing before this frame's touch handling updates them,
            // so it lags the horse by one frame.
            _Prince.m_Speed = m_Speed;
            _Prince.m_Direction = m_Direction;
            var count = FingerGestures.Touches.Count;
            if (count == 0)
            {
                if (App.Mgr.MgrAudio.IsPlaying("horsewalk_loop"))
                {
                    App.Mgr.MgrAudio.Stop("horsewalk_loop");
                }

                m_Speed = Vector3.zero;                
                _Animator.SetBool("Walk", false);
            }
            else
            {
                if (!App.Mgr.MgrAudio.IsPlaying("horsewalk_loop"))
                {
                    App.Mgr.MgrAudio.Play("horsewalk_loop", true, 1, 1);
                }

                // Only the most recent touch steers; its world x is compared with the target's x
                // to choose a facing.
                var touch = FingerGestures.Touches[count - 1];
                var pos = Camera.main.ScreenToWorldPoint(touch.Position);
                RaycastHit2D target = Physics2D.Raycast(pos, Vector2.zero);
                _Animator.SetBool("Walk", true);
                if (pos.x > _Transform.position.x)
                {
                    m_Direction = Vector3.right;
                }
                else
                {
                    m_Direction = Vector3.left;
                }

                // Speed is direction times m_WalkSpeed, so left at the default 2 gives (-2,0,0),
                // applied scaled by deltaTime.
                m_Speed = m_Direction * m_WalkSpeed;
                _Transform.Translate(m_Speed * Time.deltaTime);
            }   
        }
    }

    #region 动画回调
    public void Anim_HorseAppear()
    {
        m_SceneHorse.SetActive(true);
    }
    /// <summary>
    /// The button is reset here only for Jump; for Up, the only other reset in this class is in the
    /// invisibility handlers after LostControl.
    /// </summary>
    public void Anim_HorseEnd()
    {
        _Prince.ActionEnd();
        if (m_AnimType == AnimType.Jump)
        {
            m_ActionButton.Reset();
        }
        App.Mgr.MgrPrefab.Unload(_Horse);
    }
    /// <summary>
    /// Pans the camera over 0.8 to the target's x at y 0, z -10 with CameraFollow off. After the
    /// same 0.8 it makes the target the follow target, switches to Control and parents the prince
    /// so it rides along.
    /// </summary>
    public void Anim_ChangeCharacter()
    {
        _CameraFollow.enabled = false;
        Hashtable ht = new Hashtable();
        ht.Add("position", new Vector3(m_HorseTarget.transform.position.x, 0, -10));
        ht.Add("time", 0.8f);
        ht.Add("easetype", iTween.EaseType.easeInOutQuart);
        iTween.MoveTo(Camera.main.gameObject, ht);
        App.Mgr.MgrTool.YieldMethod(delegate 
        {
            _CameraFollow.m_Target = m_HorseTarget.transform;
            _CameraFollow.enabled = true;
            m_State = State.Control;
            _Prince.transform.parent = m_HorseTarget.transform;
            _Prince.m_State = Prince.State.WalkTo;
        }, 0.8f);
        
    }

    #endregion 

    /// <summary>
    /// This is the reverse of Anim_ChangeCharacter over 0.5: pan to the prince, follow it again,
    /// unparent it and give it the horse's last facing.
    /// </summary>
    public void ResetCharacter()
    {
        _CameraFollow.enabled = false;
        Hashtable ht = new Hashtable();
        ht.Add("position", new Vector3(_Prince.transform.position.x, 0, -10));
        ht.Add("time", 0.5f);
        ht.Add("easetype", iTween.EaseType.easeInOutQuart);
        iTween.MoveTo(Camera.main.gameObject, ht);
        App.Mgr.MgrTool.YieldMethod(delegate
        {
            _CameraFollow.m_Target = _Prince.transform;
            _CameraFollow.enabled = true;
            _Prince.transform.parent = null;
            _Prince.m_Direction = m_Direction;
        }, 0.5f);
        
    }
}
