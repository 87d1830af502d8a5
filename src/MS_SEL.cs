/*
 * Runs the castle-selection scene intro. It starts the stage music and restores the prince's saved
 * position. With camera following off, it waits 2, then over 1.5 zooms the orthographic size from
 * 30 to 17 while moving the camera to where CameraFollow would place it. Only after that does it
 * let the prince move and turn following back on.
 */
using UnityEngine;
using System.Collections;

public class MS_SEL : MgrScene
{
	public GameObject m_Prince;
	public GameObject m_SceneRoot;

	private CameraFollow _CameraFollow;

	private SEL_Prince _Prince;

	public bool m_PrinceCanMove;

	// Use this for initialization
	void Start ()
	{
		App.Mgr.MgrAudio.Play("stage_loop",true,1,1);
		// A zero vector is treated as no saved position, so a prince really saved at the origin
		// stays at its scene position.
		if (App.Mgr.MgrData.m_PrincePos != Vector3.zero)
		{
			m_Prince.transform.position = App.Mgr.MgrData.m_PrincePos;
		}
		_CameraFollow = Camera.main.GetComponent<CameraFollow>();
		_CameraFollow.enabled = false;
		App.Mgr.MgrTool.YieldMethod(()=>{
			// iTween calls CameraMove by the name given under "onupdate", so renaming that method
			// breaks the zoom.
			iTween.ValueTo (gameObject, new Hashtable () {
				{"from",30},
				{"to",17},
				{"time",1.5f},
				{"easetype",iTween.EaseType.linear},
				{"onupdate","CameraMove"},
				{"ignoretimescale",false}
			});

			Hashtable table = new Hashtable();
			// The target mirrors CameraFollow's offset and clamping so handing control back does
			// not jump. Example: prince x -5 with a minimum x of -2 gives -2.
			float x = m_Prince.transform.position.x;
			float y = m_Prince.transform.position.y + _CameraFollow.m_YOffset;
			if (x < _CameraFollow.m_MinXAndY.x)
				x = _CameraFollow.m_MinXAndY.x;
			else if (x > _CameraFollow.m_MaxXAndY.x)
				x = _CameraFollow.m_MaxXAndY.x;
			if (y < _CameraFollow.m_MinXAndY.y)
				y = _CameraFollow.m_MinXAndY.y;
			else if (y > _CameraFollow.m_MaxXAndY.y)
				y = _CameraFollow.m_MaxXAndY.y;
			table.Add("position",new Vector3(x,y));
			table.Add("time",1.5f);
			table.Add("ignoretimescale",false);
			table.Add("easetype",iTween.EaseType.linear);
			iTween.MoveTo(Camera.main.gameObject,table);
			// This 1.5 matches the tween time, so control returns when both tweens finish.
			App.Mgr.MgrTool.YieldMethod(()=>{
				m_PrinceCanMove = true;
				_CameraFollow.enabled = true;
			},1.5f);
		},2);
	}
	
	private void CameraMove(float value)
	{
		Camera.main.orthographicSize = value;
	}

	public override void LoadLevel (string levelName, float waitTime = 0.1F)
	{
		App.Mgr.MgrLoading.LoadLevel(levelName,waitTime);
	}
}
