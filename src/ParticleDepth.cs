/*
 * Copies the SpriteRenderer's sorting layer and order to the particle renderer at Start, so the
 * particles draw at the sprite's depth.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
[RequireComponent(typeof(SpriteRenderer))]
public class ParticleDepth : MonoBehaviour {

    void Start()
    {
        SpriteRenderer spRenderer = GetComponent<SpriteRenderer>();
        particleSystem.renderer.sortingLayerID = spRenderer.sortingLayerID;
        particleSystem.renderer.sortingOrder = spRenderer.sortingOrder;
    }
}
