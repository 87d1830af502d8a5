/*
 * Window parallax: each frame the background moves by the camera's horizontal offset from the
 * window times 1.2/30, e.g. a 10-unit offset shifts it 0.4 from its start.
 */
using UnityEngine;

public class STA_Window : MonoBehaviour
{
	public Transform m_BGTra;

	private float _Width=30;

	private Transform _CameraTra;

	private float _MoveWidth=1.2f;

	private float _BGOffset;

	private float _CameraOffset;

	private float _Rate;

	private float _StartX;

	private Transform _Transform;

	void Start()
	{
		_Rate=_MoveWidth/_Width;
		_CameraTra=Camera.main.transform;
		_Transform=this.transform;
		_StartX=m_BGTra.localPosition.x;
	}

	void Update()
	{
		_CameraOffset=_CameraTra.position.x-_Transform.position.x;
		_BGOffset=_CameraOffset*_Rate;
		float realX=_BGOffset+_StartX;
		m_BGTra.localPosition=new Vector3(realX,m_BGTra.localPosition.y);
	}


}
