/*
 * Relays this object's 2D collision and trigger callbacks to assignable delegates, passing the
 * object itself so one handler can serve many objects. Other code gets the component through Get
 * and sets the delegate fields. Each callback does nothing while its field is null.
 */
using UnityEngine;

[AddComponentMenu("Norvalia/Collider2DListener")]
public class Collider2DEvent : MonoBehaviour
{

    public delegate void Collider2DDelegate(GameObject go, Collision2D other);

    public delegate void Trigger2DDelegate(GameObject go, Collider2D other);

    /// <summary>
    /// These are public fields, not events, so assigning with = replaces any handler set earlier.
    /// </summary>
    public Collider2DDelegate ColliderEnter2DEvent;
    public Collider2DDelegate ColliderStay2DEvent;
    public Collider2DDelegate ColliderExit2DEvent;
    public Trigger2DDelegate TriggerEnter2DEvent;
    public Trigger2DDelegate TriggerStay2DEvent;
    public Trigger2DDelegate TriggerExit2DEvent;

    void OnCollisionEnter2D(Collision2D other)
    {
        if (ColliderEnter2DEvent != null)
            ColliderEnter2DEvent(gameObject, other);
    }
    void OnCollisionStay2D(Collision2D other)
    {
        if (ColliderStay2DEvent != null)
            ColliderStay2DEvent(gameObject, other);
    }
    void OnCollisionExit2D(Collision2D other)
    {
        if (ColliderExit2DEvent != null)
            ColliderExit2DEvent(gameObject, other);
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (TriggerEnter2DEvent != null)
            TriggerEnter2DEvent(gameObject, other);
    }
    void OnTriggerStay2D(Collider2D other)
    {
        if (TriggerStay2DEvent != null)
            TriggerStay2DEvent(gameObject, other);
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (TriggerExit2DEvent != null)
            TriggerExit2DEvent(gameObject, other);
    }

    /// <summary>
    /// Returns the existing component or adds one, so repeated calls on the same object share one
    /// instance and its handlers.
    /// </summary>
    public static Collider2DEvent Get(GameObject go)
    {
        Collider2DEvent col = go.GetComponent<Collider2DEvent>();
        if (col == null)
            col = go.AddComponent<Collider2DEvent>();
        return col;
    }
}
