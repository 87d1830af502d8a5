using UnityEngine;

public class RopeScale : MonoBehaviour
{
	private Transform _Transform;
	private UISprite _Sprite;
	private float _StartHeight;
	private float _ParentStartY;
	// Use this for initialization
	void Start ()
	{
		_Transform = transform;
		_Sprite = GetComponent<UISprite>();
		_StartHeight = _Sprite.height;
		_ParentStartY = _Transform.parent.localPosition.y;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The rope grows by as much as its parent moves down: parent 40 units lower makes the
		// sprite 40 taller.
		_Sprite.height = System.Convert.ToInt32( _StartHeight + _ParentStartY - _Transform.parent.localPosition.y);
	}
}
