using UnityEngine;

/// <summary>
/// The archery forest's prince; MS_ARC drags the forest layers by his direction and speed.
/// </summary>
public class ARC_Prince : Prince
{
}
