/*
 * Plays one of three dog cutscenes when ActionBegin is called. It picks one at random, spawns the
 * matching prefab under this object, hides the scene dog and ball, and blocks the prince. In the
 * pee and play scenes, timed callbacks bring the dog back and release the prince and the action
 * button. In the ball scene, the ball is launched, the camera is handed to the dog and the dog is
 * told to look for the ball. BallReset puts the ball back where Start recorded it.
 */
using UnityEngine;

public class DogRoot : MonoBehaviour
{

    public GameObject m_Dog;
    public GameObject m_Ball;
    public ActionButton m_ActionButton;


    private STA_Prince _Prince;

    private STA_Dog _Dog;
    private Vector3 _BallStartPos;

    private CameraFollow _Camera;

    // Use this for initialization
    void Start()
    {
        _Prince = (App.Mgr.MgrScene as MS_STA).m_Prince.GetComponent<STA_Prince>();
        _Dog = m_Dog.GetComponent<STA_Dog>();
        _BallStartPos = m_Ball.transform.localPosition;
        _Camera = Camera.main.GetComponent<CameraFollow>();
    }

    void ActionBegin()
    {
        // The integer Range excludes 5, so r is 1 to 4: 1 picks pee, 2 picks play, and 3 or 4 pick
        // the ball, which gives the ball scene half of the picks.
        int r = Random.Range(1, 5);
        if (r == 1)
        {
            DogPee();
        }
        else if(r == 2)
        {
            DogPlay();
        }
        else
        {
            DogBall();
        }
    }

    void DogBall()
    {
        App.Mgr.MgrPrefab.Create(gameObject, "DogBall1", (go) =>
        {
            m_Dog.SetActive(false);
            m_Ball.SetActive(false);
            _Prince.Forbid();
            App.Mgr.MgrTool.YieldMethod(() =>
            {
                m_Ball.SetActive(true);
                // The ball reappears at a fixed local spot and is pushed up and to the left by a
                // random force of 200 to 349 on each axis.
                m_Ball.transform.localPosition = new Vector3(-1.3f, -4f);
                int xWay = Random.Range(200, 350);
                int yWay = Random.Range(200, 350);
                m_Ball.rigidbody2D.AddForce(new Vector2(-xWay, yWay));
            }, 0.8f);
            App.Mgr.MgrTool.YieldMethod(() =>
            {
                m_Dog.SetActive(true);
                _Camera.m_Target = m_Dog.transform;
                // The offsets are read at this moment. The y offset cancels the dog's height, and
                // the x offset is prince x minus dog x, so 10 - 4 gives 6.
                _Camera.m_YOffset = -m_Dog.transform.position.y;
                _Camera.m_XOffset = _Prince.transform.position.x - m_Dog.transform.position.x;
                _Dog.LookForBall();
                // The cutscene prefab is removed only after the dog and camera are set up.
                App.Mgr.MgrPrefab.UnloadImmediate(go);
                _Prince.GetComponent<SpriteRenderer>().enabled = true;
            }, 2.5f);

        });
    }

    void DogPee()
    {
        App.Mgr.MgrPrefab.Create(gameObject, "DogPee", (go) =>
        {
            m_Dog.SetActive(false);
            _Prince.Forbid();
            App.Mgr.MgrTool.YieldMethod(() =>
            {
                _Prince.ActionEnd();
                m_Dog.SetActive(true);
                m_ActionButton.Reset();
                App.Mgr.MgrPrefab.UnloadImmediate(go);
            }, 4.8f);
        });
    }

    void DogPlay()
    {
        App.Mgr.MgrPrefab.Create(gameObject, "DogPlay", (go) =>
        {
            m_Dog.SetActive(false);
            m_Ball.SetActive(false);
            _Prince.Forbid();
            App.Mgr.MgrTool.YieldMethod(() =>
            {
                _Prince.ActionEnd();
                m_Dog.SetActive(true);
                m_Ball.SetActive(true);
                m_ActionButton.Reset();
                App.Mgr.MgrPrefab.UnloadImmediate(go);
            }, 2.5f);

        });
    }

    public void BallReset()
    {
        // The start position is the local position that Start recorded.
        m_Ball.transform.localPosition = _BallStartPos;
        m_Ball.SetActive(true);
    }

}
