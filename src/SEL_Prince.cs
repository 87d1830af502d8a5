/*
 * Moves the prince in the castle selection scene. Each frame, while the scene allows movement, the
 * last touch steers him left or right within the current floor's x limits. The public Enter
 * methods set the floor state to Changing, which stops touch walking and pinch scaling. Each then
 * starts an iTween walk whose oncomplete names a private method here to run on arrival. Those
 * methods play stairs, rope and room animations, with timed callbacks from the tool manager that
 * move him, pan the camera and restore a floor. The room and level Enter methods save their
 * destination in the data manager, and Start reads that position back to pick the floor.
 */
using UnityEngine;
using System.Collections;

public class SEL_Prince : MonoBehaviour {

	/// <summary>
	/// Every public Enter method sets this to Changing. In this class, only Start and the stairs
	/// and rope sequences set a floor again.
	/// </summary>
	public FloorState m_FloorState;

    /// <summary>
    /// x is the leftmost and y the rightmost x position he may walk past on that floor. SceneScale
    /// overwrites both, scaled by the pinch size.
    /// </summary>
    public Vector2 m_FirstFloorLimit;
    public Vector2 m_SecondFloorLimit;

    /// <summary>
    /// A Vector3 converted to Vector2, so only X and Y are kept; applied as localPosition after the
    /// stairs scene.
    /// </summary>
    public Vector2 m_SecondStartPos = new Vector3(-2400, 3000);
	public Vector2 m_FirstStartPos = new Vector2(-11.76f,-23.45f);

	/// <summary>
	/// This is in world units per second, for both touch walking and WalkTo. SceneScale scales it
	/// by the pinch size.
	/// </summary>
	public float m_WalkSpeed = 3f;

    public GameObject m_Mask;
    
    /// <summary>
    /// Pairs a cutscene animator with a transform that serves as the walk target or ride parent.
    /// Init hides the animator's object until a sequence shows it.
    /// </summary>
    [System.Serializable]
    public class Plot
    {
        public Animator m_Animator;
        public Transform m_Transform;

        public void Init()
        {
            m_Animator.gameObject.SetActive(false);
        }
    }

    public Plot m_PlotStairs;
    public Plot m_PlotRope;
    public Plot m_PlotStable;
    public Plot m_PlotKitchen;
    public Plot m_PlotArmour;
    public Plot m_PlotBedroom;
    public Plot m_PlotArchery;
    public Plot m_PlotHunting;
    public Plot m_PlotStairsDown;

    /// <summary>
    /// Setting the direction also mirrors the sprite. The x scale becomes the start x scale times
    /// direction.x, so a start scale of 1 facing left gives -1. Only Vector3.right and Vector3.left
    /// are assigned in this class.
    /// </summary>
    public Vector3 m_Direction
    {
        get { return _Direction; }
        set
        {
            _Direction = value;
            transform.localScale = new Vector3(_StartScale.x * _Direction.x, _StartScale.y, _StartScale.z);
        }
    }

    private Vector3 _Direction = Vector3.right;
    private Transform _Transform;
    private SpriteRenderer _Sprite;
    private CameraFollow _CameraFollow;
    private Animator _Animator;
    private Vector3 _StartScale;
    private Transform _SceneRoot;
    private Rope _Rope;
    private Camera _UICamera;

    // Use this for initialization
    void Start()
    {
        _Transform = transform;
        // Walk uses the UI camera to test whether a touch landed on a UI collider.
        _UICamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
        _Rope = FindObjectOfType<Rope>();
        // The rope starts as Up on each load, and both rope Enter methods branch on this state.
        _Rope.m_State = Rope.State.Up;
        _StartScale = _Transform.localScale;
        _Sprite = GetComponent<SpriteRenderer>();
        _CameraFollow = Camera.main.GetComponent<CameraFollow>();
        _Animator = GetComponent<Animator>();
        _SceneRoot = (App.Mgr.MgrScene as MS_SEL).m_SceneRoot.transform;

        // Only these four plot animators are hidden here; the other plots stay as the scene sets
        // them.
        m_PlotStairs.Init();
        m_PlotArmour.Init();
        m_PlotBedroom.Init();
        m_PlotStairsDown.Init();
        m_Mask.SetActive(false);
        // The Enter methods for rooms and levels store a non-zero position, and its y picks the
        // floor. A y of -5 gives SecondFloor and -20 gives FirstFloor. A zero position leaves the
        // inspector value in place.
        if (App.Mgr.MgrData.m_PrincePos != Vector3.zero)
        {
            if (App.Mgr.MgrData.m_PrincePos.y > -10f)
            {
                m_FloorState = FloorState.SecondFloor;
            }
            else
            {
                m_FloorState = FloorState.FirstFloor;
            }

        }
        // The blink is scheduled through the tool manager with 3 and 8 as arguments, and the check
        // skips it while the Walk flag is set.
        App.Mgr.MgrTool.RandomMethod(gameObject, () =>
        {
            if (!_Animator.GetBool("Walk"))
            {
                _Animator.Play("Blink");
            }
        }, 3f, 8f);
    }
    void Update()
    {
        if ((App.Mgr.MgrScene as MS_SEL).m_PrinceCanMove)
        {
            Walk();
        }
    }

    /// <summary>
    /// Stops at once while Changing or with no touches. Otherwise it ignores touches on UI
    /// colliders or within 1.5 units of the prince, faces toward the touch, refuses to pass the
    /// floor limit in that direction, and then steps. Every exit after the touch check clears the
    /// Walk flag.
    /// </summary>
    void Walk()
    {
        if (m_FloorState == FloorState.Changing)
        {
            return;
        }
        int count = FingerGestures.Touches.Count;

        if (count == 0)
        {
            _Animator.SetBool("Walk", false);
            return;
        }

        _Animator.SetBool("Walk", true);

        // The newest touch steers him when several fingers are down.
        Vector3 vc = _UICamera.ScreenToWorldPoint(FingerGestures.Touches[count - 1].Position);

        // A raycast with zero direction returns the collider at that point, if any.
        RaycastHit2D rayHit = Physics2D.Raycast(vc, Vector2.zero);

        if (rayHit.collider != null && rayHit.collider.tag == "UI")
        {
            _Animator.SetBool("Walk", false);
            return;
        }

        Vector3 pos = Camera.main.ScreenToWorldPoint(FingerGestures.Touches[count - 1].Position);

        // A touch at x 10.2 with the prince at 9.0 differs by 1.2, so he stands still.
        if (Mathf.Abs(pos.x - _Transform.position.x) < 1.5f)
        {
            _Animator.SetBool("Walk", false);
            return;
        }

        if (pos.x > transform.position.x)
        {
            m_Direction = Vector3.right;
        }
        else
        {
            m_Direction = Vector3.left;
        }

        switch (m_FloorState)
        {
            case FloorState.FirstFloor:

                // The limit is checked before stepping, so he can pass it by one frame's step and
                // is then held there. Walking back the other way stays allowed.
                if (m_Direction == Vector3.left)
                {
                    if (_Transform.position.x < m_FirstFloorLimit.x)
                    {
                        _Animator.SetBool("Walk", false);
                        return;
                    }
                }
                if (m_Direction == Vector3.right)
                {

                    if (_Transform.position.x > m_FirstFloorLimit.y)
                    {
                        _Animator.SetBool("Walk", false);
                        return;
                    }
                }
                break;
            case FloorState.SecondFloor:

                if (m_Direction == Vector3.left)
                {
                    if (_Transform.position.x < m_SecondFloorLimit.x)
                    {
                        _Animator.SetBool("Walk", false);
                        return;
                    }
                }

                if (m_Direction == Vector3.right)
                {
                    if (_Transform.position.x > m_SecondFloorLimit.y)
                    {
                        _Animator.SetBool("Walk", false);
                        return;
                    }
                }
                break;
        }

        // _Direction has unit length, so the step is speed times frame time: 3 * 0.02 gives 0.06
        // units.
        transform.Translate(_Direction * Time.deltaTime * m_WalkSpeed);
    }

    /// <summary>
    /// Faces the target, then has iTween move the object at m_WalkSpeed with linear easing. The
    /// oncomplete name is sent as a message to this object on arrival, which is how the private
    /// continuations here are reached. The Walk flag is set here and left for later code to clear.
    /// </summary>
    void WalkTo(Vector3 pos, string oncomplete = null)
    {
        if (pos.x > transform.position.x)
        {
            m_Direction = Vector3.right;
        }
        else
        {
            m_Direction = Vector3.left;
        }
        Hashtable ha = new Hashtable();
        ha.Add("position", pos);
        ha.Add("speed", m_WalkSpeed);
        ha.Add("easetype", iTween.EaseType.linear);
        if (oncomplete != null)
        {
            ha.Add("oncomplete", oncomplete);
        }
        _Animator.SetBool("Walk", true);
        iTween.MoveTo(gameObject, ha);
    }

    /// <summary>
    /// This is the arrival step for the rope approach walks: it stops the walk animation and faces
    /// right.
    /// </summary>
    void JustStopWalk()
    {
        _Animator.SetBool("Walk", false);
        m_Direction = Vector3.right;
    }

    /// <summary>
    /// Hides the prince and shows the stairs cutscene, with the collider and camera follow turned
    /// off. After 7 seconds he is placed at m_SecondStartPos and the camera pans for 2 seconds.
    /// After those 2 seconds control returns on SecondFloor. The mask is left active.
    /// </summary>
    void PlayStairsAnim()
    {
        collider2D.enabled = false;
        _Animator.SetBool("Walk", false);
        _CameraFollow.enabled = false;
        _Sprite.enabled = false;
        m_Mask.SetActive(true);
        m_PlotStairs.m_Animator.gameObject.SetActive(true);
        m_PlotStairs.m_Animator.Play("Idle");

        App.Mgr.MgrTool.YieldMethod(() =>
        {
            m_PlotStairs.m_Animator.gameObject.SetActive(false);
            // Assigning the Vector2 to localPosition sets z to 0.
            _Transform.localPosition = m_SecondStartPos;
            _Sprite.enabled = true;
            Vector3 v;
            // This clamps the pan target: with the follow minimum x at 0 and the prince at -3, the
            // camera goes to x 0.
            if (_Transform.position.x > _CameraFollow.m_MinXAndY.x)
            {
                v = new Vector3(_Transform.position.x, _Transform.position.y + _CameraFollow.m_YOffset);
            }
            else
            {
                v = new Vector3(_CameraFollow.m_MinXAndY.x, _Transform.position.y + _CameraFollow.m_YOffset);
            }
            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", v, "time", 2, "easetype", iTween.EaseType.linear));
            m_Direction = Vector3.right;

            App.Mgr.MgrTool.YieldMethod(() =>
            {
                _CameraFollow.enabled = true;
                m_FloorState = FloorState.SecondFloor;
                collider2D.enabled = true;
            }, 2f);
        }, 7f);

    }

    /// <summary>
    /// Mirrors the stairs-up sequence. After 5 seconds the hidden prince is moved to the stairs
    /// plot facing left and the camera pans for 4 seconds. Then the mask and cutscene are hidden,
    /// he reappears, and control returns on FirstFloor.
    /// </summary>
    void PlayStairsDownAnim()
    {
        collider2D.enabled = false;
        _Animator.SetBool("Walk", false);
        _CameraFollow.enabled = false;
        _Sprite.enabled = false;
        m_Mask.SetActive(true);
        m_PlotStairsDown.m_Animator.gameObject.SetActive(true);
        m_PlotStairsDown.m_Animator.Play("Idle");
        App.Mgr.MgrTool.YieldMethod(() =>
        {
            // The stairs plot is where EnterPlotStairs walked him from, so he comes back to that
            // spot.
            _Transform.position = m_PlotStairs.m_Transform.position;
            m_Direction = Vector3.left;
            Vector3 v;
            if (_Transform.position.x > _CameraFollow.m_MinXAndY.x)
            {
                v = new Vector3(_Transform.position.x, _Transform.position.y + _CameraFollow.m_YOffset);
            }
            else
            {
                v = new Vector3(_CameraFollow.m_MinXAndY.x, _Transform.position.y + _CameraFollow.m_YOffset);
            }
            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", v, "time", 4f, "easetype", iTween.EaseType.linear));

            App.Mgr.MgrTool.YieldMethod(() =>
            {
                m_Mask.SetActive(false);
                m_PlotStairsDown.m_Animator.gameObject.SetActive(false);
                _Sprite.enabled = true;
                _CameraFollow.enabled = true;
                m_FloorState = FloorState.FirstFloor;
                collider2D.enabled = true;
            }, 4f);
        }, 5f);
    }
    /// <summary>
    /// Parents the prince to the rope plot so he moves with its Down animation, while the rope
    /// state reads Change. After 3 seconds he is reparented to the scene root on FirstFloor, with
    /// the rope Down and the pulley sound stopped.
    /// </summary>
    void PlayRopeToDown()
    {
        _Rope.m_State = Rope.State.Change;
        m_Mask.SetActive(false);
        collider2D.enabled = false;
        _Animator.SetBool("Walk", false);
        _Transform.parent = m_PlotRope.m_Transform;
        m_PlotRope.m_Animator.Play("Down");
        App.Mgr.MgrAudio.Play("Pulley_loop", true);
        App.Mgr.MgrTool.YieldMethod(() =>
        {
            _Transform.parent = _SceneRoot;
            m_FloorState = FloorState.FirstFloor;
            _Rope.m_State = Rope.State.Down;
            collider2D.enabled = true;
            App.Mgr.MgrAudio.Stop("Pulley_loop");
        }
, 3f);

    }

    /// <summary>
    /// He rides the Up animation for 3 seconds, then walks to 4 units left of the rope at the
    /// rope's height, and PlayUpAfter runs on arrival.
    /// </summary>
    void PlayRopeToUp()
    {
        _Rope.m_State = Rope.State.Change;
        collider2D.enabled = false;
        _Animator.SetBool("Walk", false);
        _Transform.parent = m_PlotRope.m_Transform;
        m_PlotRope.m_Animator.Play("Up");
        App.Mgr.MgrAudio.Play("Pulley_loop", true);

        App.Mgr.MgrTool.YieldMethod(() =>
        {
            _Transform.parent = _SceneRoot;
            WalkTo(new Vector3(m_PlotRope.m_Transform.position.x - 4, m_PlotRope.m_Transform.position.y), "PlayUpAfter");
            App.Mgr.MgrAudio.Stop("Pulley_loop");
        }
, 3f);

    }

    /// <summary>
    /// Floor, rope state and collider are restored at once; only stopping the pulley sound waits
    /// the 0.5 seconds.
    /// </summary>
    void PlayUpAfter()
    {
        m_PlotRope.m_Animator.Play("UpAfter");
        App.Mgr.MgrAudio.Play("Pulley_loop", true);

        App.Mgr.MgrTool.YieldMethod(() =>
        {
            App.Mgr.MgrAudio.Stop("Pulley_loop");

        }
, 0.5f);

        m_FloorState = FloorState.SecondFloor;
        _Rope.m_State = Rope.State.Up;
        collider2D.enabled = true;
    }

    /// <summary>
    /// Plays Enter and slides him 1 unit past the stable plot in the facing direction over 0.6
    /// seconds. Facing left with the plot at x 20, he ends at 19. The floor state stays Changing.
    /// </summary>
    void PlayEnterStable()
    {
        _Animator.Play("Enter");
        Hashtable ha = new Hashtable();
        ha.Add("position", new Vector3(m_PlotStable.m_Transform.position.x + 1f * m_Direction.x, _Transform.position.y));
        ha.Add("time", 0.6f);
        ha.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(gameObject, ha);
    }

    /// <summary>
    /// Works like PlayEnterStable, but he ends 1.4 units past the kitchen plot.
    /// </summary>
    void PlayEnterKitchen()
    {
        _Animator.Play("Enter");
        Hashtable ha = new Hashtable();
        ha.Add("position", new Vector3(m_PlotKitchen.m_Transform.position.x + 1.4f * m_Direction.x, _Transform.position.y));
        ha.Add("time", 0.6f);
        ha.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(gameObject, ha);
    }

    /// <summary>
    /// The armour cutscene is shown in place of the hidden prince sprite.
    /// </summary>
    void PlayEnterArmour()
    {
        _Sprite.enabled = false;
        m_PlotArmour.m_Animator.gameObject.SetActive(true);
        m_PlotArmour.m_Animator.Play("Idle");
    }

    void PlayEnterBedroom()
    {
        _Sprite.enabled = false;
        m_PlotBedroom.m_Animator.gameObject.SetActive(true);
        m_PlotBedroom.m_Animator.Play("Idle");

    }

    void EndWalk()
    {
        _Animator.SetBool("Walk", false);
    }

    /// <summary>
    /// Changing is set before the walk, so touches and pinches are ignored during the approach and
    /// the cutscene.
    /// </summary>
    public void EnterPlotStairs()
    {
        m_FloorState = FloorState.Changing;
        WalkTo(m_PlotStairs.m_Transform.position, "PlayStairsAnim");
    }

    public void EnterPlotStairsDown()
    {
        m_FloorState = FloorState.Changing;
        WalkTo(m_PlotStairsDown.m_Transform.position, "PlayStairsDownAnim");
    }

    /// <summary>
    /// If the rope is already Down, he steps 5 units left while the rope plays Up for 3 seconds,
    /// then PreDown plays. Otherwise PreDown plays at once. Either way, he walks onto the rope half
    /// a second after PreDown and PlayRopeToDown runs on arrival.
    /// </summary>
    public void EnterPlotRopeToDown()
    {
        m_FloorState = FloorState.Changing;

        if (_Rope.m_State == Rope.State.Down)
        {
            WalkTo(new Vector3(m_PlotRope.m_Transform.position.x - 5, _Transform.position.y), "JustStopWalk");
            m_PlotRope.m_Animator.Play("Up");
            App.Mgr.MgrAudio.Play("Pulley_loop", true);
            App.Mgr.MgrTool.YieldMethod(() =>
            {
                m_PlotRope.m_Animator.Play("PreDown");

                App.Mgr.MgrTool.YieldMethod(() =>
                {
                    WalkTo(m_PlotRope.m_Transform.position, "PlayRopeToDown");
                }
                     , 0.5f);

                // The pulley sound stops right after the inner callback is scheduled, not after
                // its half second.
                App.Mgr.MgrAudio.Stop("Pulley_loop");
            }
    , 3f);
        }
        else
        {
            m_PlotRope.m_Animator.Play("PreDown");
            App.Mgr.MgrAudio.Play("Pulley_loop", true);

            App.Mgr.MgrTool.YieldMethod(() =>
            {
                WalkTo(m_PlotRope.m_Transform.position, "PlayRopeToDown");
                App.Mgr.MgrAudio.Stop("Pulley_loop");
            }
, 0.5f);
        }
    }

    /// <summary>
    /// If the rope is Up, it is first lowered over 3 seconds while he steps 5 units left, and then
    /// he walks onto it. Otherwise he walks straight on. PlayRopeToUp runs on arrival.
    /// </summary>
    public void EnterPlotRopeToUp()
    {
        m_FloorState = FloorState.Changing;
        if (_Rope.m_State == Rope.State.Up)
        {
            WalkTo(new Vector3(m_PlotRope.m_Transform.position.x - 5, _Transform.position.y), "JustStopWalk");
            m_PlotRope.m_Animator.Play("Down");
            App.Mgr.MgrAudio.Play("Pulley_loop", true);

            App.Mgr.MgrTool.YieldMethod(() =>
            {
                WalkTo(m_PlotRope.m_Transform.position, "PlayRopeToUp");
                App.Mgr.MgrAudio.Stop("Pulley_loop");
            }
, 3f);
        }
        else
        {
            WalkTo(m_PlotRope.m_Transform.position, "PlayRopeToUp");
        }
    }

    public void EnterStable()
    {
        // Start uses the stored plot position on a later load to pick the floor from its y.
        App.Mgr.MgrData.m_PrincePos = m_PlotStable.m_Transform.position;
        m_FloorState = FloorState.Changing;
        WalkTo(m_PlotStable.m_Transform.position, "PlayEnterStable");
    }

    public void EnterKitchen()
    {
        App.Mgr.MgrData.m_PrincePos = m_PlotKitchen.m_Transform.position;
        m_FloorState = FloorState.Changing;
        WalkTo(m_PlotKitchen.m_Transform.position, "PlayEnterKitchen");
    }
    public void EnterArmour()
    {
        App.Mgr.MgrData.m_PrincePos = m_PlotArmour.m_Transform.position;
        m_FloorState = FloorState.Changing;
        WalkTo(m_PlotArmour.m_Transform.position, "PlayEnterArmour");
    }

    public void EnterBedroom()
    {
        App.Mgr.MgrData.m_PrincePos = m_PlotBedroom.m_Transform.position;
        m_FloorState = FloorState.Changing;
        WalkTo(m_PlotBedroom.m_Transform.position, "PlayEnterBedroom");
    }

    public void EnterArchery()
    {
        App.Mgr.MgrData.m_PrincePos = m_PlotArchery.m_Transform.position;
        m_FloorState = FloorState.Changing;
        // He stops 8 units left of the archery plot at his own height, and EndArchery then loads
        // the level.
        WalkTo(new Vector3(m_PlotArchery.m_Transform.position.x - 8 , _Transform.position.y), "EndArchery");
    }

    void EndArchery()
    {
        EndWalk();
        App.Mgr.MgrScene.LoadLevel("Archery");
    }

    public void EnterHunting()
    {
        App.Mgr.MgrData.m_PrincePos = m_PlotHunting.m_Transform.position;
        m_FloorState = FloorState.Changing;
        // He stops 8 units right of the hunting plot at his own height before the Hunting level
        // loads.
        WalkTo(new Vector3(m_PlotHunting.m_Transform.position.x + 8, _Transform.position.y), "EndHunting");
    }

    void EndHunting()
    {
        EndWalk();
        App.Mgr.MgrScene.LoadLevel("Hunting");
    }

    /// <summary>
    /// Changing marks any scripted move, and both Walk and SceneScale's pinch handler ignore input
    /// while it is set.
    /// </summary>
    public enum FloorState
    {
        FirstFloor,
        SecondFloor,
        Changing
    }
}
