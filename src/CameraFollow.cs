/*
 * Eases this camera toward a target every frame and can clamp the result to a rectangle. Awake
 * decides whether clamping is on and narrows the horizontal limits for the current aspect ratio.
 * Update then calls FollowTarget, which eases x and y separately and keeps z.
 */
using UnityEngine;

[AddComponentMenu("Norvalia/CameraFollow")]
public class CameraFollow : MonoBehaviour
{
    public Vector2 m_MaxXAndY;
    public Vector2 m_MinXAndY;
    public Transform m_Target;
    public Vector2 m_DefaultResolution = new Vector2(1024, 768);
    
    public float m_XSmooth = 1;
    public float m_YSmooth = 1;
    public float m_XOffset;
    public float m_YOffset;

    Transform _Transform;
    bool _Limit;

    void Awake()
    {
        _Transform = transform;
        // Leaving both limits at zero turns clamping off.
        if (m_MaxXAndY != Vector2.zero || m_MinXAndY != Vector2.zero)
        {
            _Limit = true;
            // For example, the default 1024x768 is aspect 1.333; at aspect 1.778 with
            // orthographicSize 5 each horizontal limit moves inward by 0.444 * 5 = 2.22 units.
            m_MaxXAndY.x -= (camera.aspect - m_DefaultResolution.x / m_DefaultResolution.y) * camera.orthographicSize;
            m_MinXAndY.x += (camera.aspect - m_DefaultResolution.x / m_DefaultResolution.y) * camera.orthographicSize;
        }
        else
        {
            _Limit = false;
        }
    }

    void Update()
    {
        FollowTarget();
    }

    void FollowTarget()
    {
        // Each frame the camera closes smooth times the frame time of its gap to target plus offset.
        // m_Target must be assigned.
        float x = Mathf.Lerp(_Transform.position.x, m_Target.position.x + m_XOffset, Time.deltaTime * m_XSmooth);
        float y = Mathf.Lerp(_Transform.position.y, m_Target.position.y + m_YOffset, Time.deltaTime * m_YSmooth);
        // Clamping runs after the lerp, so the camera rests at the edge instead of easing past it.
        if (_Limit)
        {
            if (x > m_MaxXAndY.x)
            {
                x = m_MaxXAndY.x;
            }
            if (x < m_MinXAndY.x)
            {
                x = m_MinXAndY.x;
            }
            if (y > m_MaxXAndY.y)
            {
                y = m_MaxXAndY.y;
            }
            if (y < m_MinXAndY.y)
            {
                y = m_MinXAndY.y;
            }
        }
        _Transform.position = new Vector3(x, y, _Transform.position.z);
    }

}
