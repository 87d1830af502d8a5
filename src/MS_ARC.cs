/*
 * Scene manager that keeps three background layers of two tiles each around the prince. Every
 * frame, ChangeBG jumps a tile that has fallen more than _BGDistance behind the prince's facing to
 * the far side. MoveBG then carries the mid and far tiles along at a fraction of the prince's
 * speed. It also starts a looping ambient sound and passes level loads to the loading manager.
 */
using UnityEngine;

public class MS_ARC : MgrScene 
{
    [System.Serializable]
    public class BG
    {
        public Transform m_BgNear1;
        public Transform m_BgNear2;
        public Transform m_BgMid1;
        public Transform m_BgMid2;
        public Transform m_BgFar1;
        public Transform m_BgFar2;        
    }

    public BG m_BG;
    public GameObject m_Prince;

    private Transform _PrinceTra;
    private ARC_Prince _Prince;
    private float _BGDistance;
	private void Start () 
    {
        _PrinceTra = m_Prince.transform;
        _Prince = m_Prince.GetComponent<ARC_Prince>();
        // With the prince at x=100 facing right, a tile at x=50 is 50 behind, which is below -49,
        // so it moves to 148.
        _BGDistance = 49;

        App.Mgr.MgrAudio.Play("birds-forest_loop", true, 1, 1);
	}
	
	private void Update () 
    {
        ChangeBG();
        MoveBG();
	}

    private void ChangeBG()
    {
        // Only the side behind the current facing is checked, and the else-if lets at most one
        // tile per layer move each frame.
        if (_Prince.m_Direction == Vector3.right)
        {
            if (m_BG.m_BgNear1.position.x - _PrinceTra.position.x < -_BGDistance)
            {
                m_BG.m_BgNear1.position = new Vector3(m_BG.m_BgNear1.position.x + 2 * _BGDistance, m_BG.m_BgNear1.position.y);
            }
            else if (m_BG.m_BgNear2.position.x - _PrinceTra.position.x < -_BGDistance)
            {
                m_BG.m_BgNear2.position = new Vector3(m_BG.m_BgNear2.position.x + 2 * _BGDistance, m_BG.m_BgNear2.position.y);
            }

            if (m_BG.m_BgMid1.position.x - _PrinceTra.position.x < -_BGDistance)
            {
                m_BG.m_BgMid1.position = new Vector3(m_BG.m_BgMid1.position.x + 2 * _BGDistance, m_BG.m_BgMid1.position.y);
            }
            else if (m_BG.m_BgMid2.position.x - _PrinceTra.position.x < -_BGDistance)
            {
                m_BG.m_BgMid2.position = new Vector3(m_BG.m_BgMid2.position.x + 2 * _BGDistance, m_BG.m_BgMid2.position.y);
            }

            if (m_BG.m_BgFar1.position.x - _PrinceTra.position.x < -_BGDistance)
            {
                m_BG.m_BgFar1.position = new Vector3(m_BG.m_BgFar1.position.x +  2 * _BGDistance, m_BG.m_BgFar1.position.y);
            }
            else if (m_BG.m_BgFar2.position.x - _PrinceTra.position.x < -_BGDistance)
            {
                m_BG.m_BgFar2.position = new Vector3(m_BG.m_BgFar2.position.x + 2 * _BGDistance, m_BG.m_BgFar2.position.y);
            }
        }
        else
        {
            // Any facing other than exactly Vector3.right, including zero, takes this leftward
            // branch.
            if (m_BG.m_BgNear1.position.x - _PrinceTra.position.x > _BGDistance)
            {
                m_BG.m_BgNear1.position = new Vector3(m_BG.m_BgNear1.position.x - 2 * _BGDistance, m_BG.m_BgNear1.position.y);
            }
            else if (m_BG.m_BgNear2.position.x - _PrinceTra.position.x > _BGDistance)
            {
                m_BG.m_BgNear2.position = new Vector3(m_BG.m_BgNear2.position.x - 2 * _BGDistance, m_BG.m_BgNear2.position.y);
            }

            if (m_BG.m_BgMid1.position.x - _PrinceTra.position.x > _BGDistance)
            {
                m_BG.m_BgMid1.position = new Vector3(m_BG.m_BgMid1.position.x - 2 * _BGDistance, m_BG.m_BgMid1.position.y);
            }
            else if (m_BG.m_BgMid2.position.x - _PrinceTra.position.x > _BGDistance)
            {
                m_BG.m_BgMid2.position = new Vector3(m_BG.m_BgMid2.position.x - 2 * _BGDistance, m_BG.m_BgMid2.position.y);
            }

            if (m_BG.m_BgFar1.position.x - _PrinceTra.position.x > _BGDistance)
            {
                m_BG.m_BgFar1.position = new Vector3(m_BG.m_BgFar1.position.x - 2 * _BGDistance, m_BG.m_BgFar1.position.y);
            }
            else if (m_BG.m_BgFar2.position.x - _PrinceTra.position.x > _BGDistance)
            {
                m_BG.m_BgFar2.position = new Vector3(m_BG.m_BgFar2.position.x - 2 * _BGDistance, m_BG.m_BgFar2.position.y);
            }
        }
    }


    private void MoveBG()
    {
        // Mid tiles move at 0.2 and far tiles at 0.5 of the prince's velocity. At speed 2, they
        // shift 0.4 and 1.0 units per second in the prince's direction.
        m_BG.m_BgMid1.Translate(_Prince.m_Speed * Time.deltaTime * 0.2f);
        m_BG.m_BgMid2.Translate(_Prince.m_Speed * Time.deltaTime * 0.2f);
        m_BG.m_BgFar1.Translate(_Prince.m_Speed * Time.deltaTime * 0.5f);
        m_BG.m_BgFar2.Translate(_Prince.m_Speed * Time.deltaTime * 0.5f);
    }

    /// <summary>
    /// The load goes to the loading manager with the same wait time.
    /// </summary>
    public override void LoadLevel(string levelName, float waitTime = 0.1f)
    {
        App.Mgr.MgrLoading.LoadLevel(levelName, waitTime);
    }
}
