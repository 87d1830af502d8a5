/*
 * Forwards Unity's became-visible and became-invisible callbacks, sent when a renderer on this
 * object enters or leaves a camera's view, to assignable delegates.
 */
using UnityEngine;

using System;

[AddComponentMenu("Norvalia/VisibleEvent")]
public class VisibleEvent : MonoBehaviour
{
    public Action BecameVisibleEvent;
    public Action BecameInvisibleEvent;

    /// <summary>
    /// Reusing an existing component means every caller shares one pair of delegates on that
    /// object.
    /// </summary>
    public static VisibleEvent Get(GameObject go)
    {
        VisibleEvent ve = go.GetComponent<VisibleEvent>();
        if (ve == null)
            ve = go.AddComponent<VisibleEvent>();

        return ve;
    }

    void OnBecameVisible()
    {
        if( BecameVisibleEvent != null )
            BecameVisibleEvent();
    }

    void OnBecameInvisible()
    {
        if (BecameInvisibleEvent != null)
        {
            // An exception from one invisible handler is logged and the others still run. Visible
            // handlers are not guarded.
            foreach (Action handler in BecameInvisibleEvent.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
