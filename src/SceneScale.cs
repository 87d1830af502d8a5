/*
 * Zooms the scene root with pinch gestures and keeps the prince's floor limits and walk speed in
 * proportion. Start records his base values, and each pinch multiplies them by the clamped size.
 * The handler is attached only while enabled.
 */
using UnityEngine;

public class SceneScale : MonoBehaviour
{

    public float m_MaxSize = 1f;
    public float m_MinSize = 0.5f;

    public float m_Size = 1f;

    private SEL_Prince _Prince;

    private Vector2 _FirstLimit;

    private Vector2 _SecondLimit;

    private float _StartSpeed;

    void Start()
    {
        _Prince = (App.Mgr.MgrScene as MS_SEL).m_Prince.GetComponent<SEL_Prince>();
        _StartSpeed = _Prince.m_WalkSpeed;
        _FirstLimit = _Prince.m_FirstFloorLimit;
        _SecondLimit = _Prince.m_SecondFloorLimit;

    }

    void OnEnable()
    {
        FingerGestures.OnPinchMove += OnPinchMove;
    }

    void OnDisable()
    {
        FingerGestures.OnPinchMove -= OnPinchMove;
    }

    private void OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
        if (_Prince.m_FloorState == SEL_Prince.FloorState.Changing)
        {
            return;
        }
        // A pinch delta of 200 adds 0.2. From 0.9 that gives 1.1, which the default maximum clamps
        // back to 1.
        m_Size += delta * 0.001f;

        if (m_Size > m_MaxSize)
        {
            m_Size = m_MaxSize;
        }
        if (m_Size < m_MinSize)
        {
            m_Size = m_MinSize;
        }

        transform.localScale = Vector3.one * m_Size;
        // The limits are recomputed from the stored base values, so repeated pinches don't
        // compound.
        _Prince.m_FirstFloorLimit = _FirstLimit * m_Size;
        _Prince.m_SecondFloorLimit = _SecondLimit * m_Size;
        _Prince.m_WalkSpeed = _StartSpeed * m_Size;
    }
}
