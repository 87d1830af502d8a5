/*
 * Moves this object's local position by each drag delta.
 */
using UnityEngine;

[AddComponentMenu("Norvalia/DragItem")]
public class DragItem : MonoBehaviour
{

	private float MoveRatio; //Fix X,Y at different resolutions
	private Vector3 _TempPos;									
	protected Transform _Transform;
	protected virtual void Awake ()
	{

		_Transform = transform;
		MoveRatio = 768f/UnityEngine.Screen.height;
		_TempPos=Vector3.zero;
	}

	protected virtual void OnDrag (Vector2 delta)
	{
		// Example: on a 1536-pixel-high screen the ratio is 0.5, so a 10-pixel drag moves 5 local
		// units.
		delta*=MoveRatio;
		_TempPos.x=_Transform.localPosition.x+delta.x; 
		_TempPos.y=_Transform.localPosition.y+delta.y;
		_Transform.localPosition=_TempPos;

	}
}
