/*
 * Runs the hunting scene: it caches the prince, starts the forest loop, and each frame recycles
 * and scrolls three background layers. Each layer has two tiles, and a tile that falls more than
 * _BGDistance behind the prince on his facing side jumps 2 x _BGDistance ahead, so the pair keeps
 * leapfrogging. Mid and far tiles also move along with a fraction of the prince's m_Speed, while
 * near tiles stay put. Level loads are passed to MgrLoading.
 */
using UnityEngine;

public class MS_HUN : MgrScene {

	[System.Serializable]
	public class BG{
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
	private HUN_Prince _Prince;
	private float _BGDistance;

	private void Start()
	{
		// Objects on physics layer 8 never collide with one another.
		Physics2D.IgnoreLayerCollision(8, 8);
		_PrinceTra = m_Prince.transform;
		_Prince = m_Prince.GetComponent<HUN_Prince>();
		_BGDistance = 53;

		App.Mgr.MgrAudio.Play("forest-afternoon_loop", true);
	}

	private void Update()
	{
		ChangeBG();
		MoveBG();
	}

	private void ChangeBG()
	{
		if(_Prince.m_Direction == Vector3.right)
		{
			// The else-if lets at most one tile per layer jump in a frame; with _BGDistance 53 and
			// the prince at x=100 facing right, a tile at x=46 (offset -54) moves to 152.
			if(m_BG.m_BgNear1.position.x - _PrinceTra.position.x < -_BGDistance)
			{
				m_BG.m_BgNear1.position = new Vector3(m_BG.m_BgNear1.position.x + 2 * _BGDistance, m_BG.m_BgNear1.position.y);
			}
			else if(m_BG.m_BgNear2.position.x - _PrinceTra.position.x < -_BGDistance)
			{
				m_BG.m_BgNear2.position = new Vector3(m_BG.m_BgNear2.position.x + 2 * _BGDistance, m_BG.m_BgNear2.position.y);
			}

			if(m_BG.m_BgMid1.position.x - _PrinceTra.position.x < -_BGDistance)
			{
				m_BG.m_BgMid1.position = new Vector3(m_BG.m_BgMid1.position.x + 2 * _BGDistance, m_BG.m_BgMid1.position.y);
			}
			else if(m_BG.m_BgMid2.position.x - _PrinceTra.position.x < -_BGDistance)
			{
				m_BG.m_BgMid2.position = new Vector3(m_BG.m_BgMid2.position.x + 2 * _BGDistance, m_BG.m_BgMid2.position.y);
			}

			if(m_BG.m_BgFar1.position.x - _PrinceTra.position.x < -_BGDistance)
			{
				m_BG.m_BgFar1.position = new Vector3(m_BG.m_BgFar1.position.x + 2 * _BGDistance, m_BG.m_BgFar1.position.y);
			}
			else if(m_BG.m_BgFar2.position.x - _PrinceTra.position.x < -_BGDistance)
			{
				m_BG.m_BgFar2.position = new Vector3(m_BG.m_BgFar2.position.x + 2 * _BGDistance, m_BG.m_BgFar2.position.y);
			}
		}
		else
		{
			// Facing left mirrors the test: a tile more than 53 to the prince's right moves 106 to
			// the left, e.g. from 154 to 48 with the prince at 100.
			if(m_BG.m_BgNear1.position.x - _PrinceTra.position.x > _BGDistance)
			{
				m_BG.m_BgNear1.position = new Vector3(m_BG.m_BgNear1.position.x - 2 * _BGDistance, m_BG.m_BgNear1.position.y);
			}
			else if(m_BG.m_BgNear2.position.x - _PrinceTra.position.x > _BGDistance)
			{
				m_BG.m_BgNear2.position = new Vector3(m_BG.m_BgNear2.position.x - 2 * _BGDistance, m_BG.m_BgNear2.position.y);
			}
			
			if(m_BG.m_BgMid1.position.x - _PrinceTra.position.x > _BGDistance)
			{
				m_BG.m_BgMid1.position = new Vector3(m_BG.m_BgMid1.position.x - 2 * _BGDistance, m_BG.m_BgMid1.position.y);
			}
			else if(m_BG.m_BgMid2.position.x - _PrinceTra.position.x > _BGDistance)
			{
				m_BG.m_BgMid2.position = new Vector3(m_BG.m_BgMid2.position.x - 2 * _BGDistance, m_BG.m_BgMid2.position.y);
			}
			
			if(m_BG.m_BgFar1.position.x - _PrinceTra.position.x > _BGDistance)
			{
				m_BG.m_BgFar1.position = new Vector3(m_BG.m_BgFar1.position.x - 2 * _BGDistance, m_BG.m_BgFar1.position.y);
			}
			else if(m_BG.m_BgFar2.position.x - _PrinceTra.position.x > _BGDistance)
			{
				m_BG.m_BgFar2.position = new Vector3(m_BG.m_BgFar2.position.x - 2 * _BGDistance, m_BG.m_BgFar2.position.y);
			}
		}
	}

	private void MoveBG()
	{
		// Translate works in the tile's own axes; mid tiles follow 0.2 and far tiles 0.5 of the
		// prince's movement per frame, so they shift less against him than near tiles.
		m_BG.m_BgMid1.Translate(_Prince.m_Speed * Time.deltaTime * 0.2f);
		m_BG.m_BgMid2.Translate(_Prince.m_Speed * Time.deltaTime * 0.2f);

		m_BG.m_BgFar1.Translate(_Prince.m_Speed * Time.deltaTime * 0.5f);
		m_BG.m_BgFar2.Translate(_Prince.m_Speed * Time.deltaTime * 0.5f);
	}

	public override void LoadLevel(string levelName, float waitTime = 0.1f)
	{
		App.Mgr.MgrLoading.LoadLevel(levelName, waitTime);
	}
}
