using UnityEngine;

/// <summary>
/// Made by App beside the other managers; nothing calls it yet.
/// </summary>
public class MgrResource : MonoBehaviour
{
}
