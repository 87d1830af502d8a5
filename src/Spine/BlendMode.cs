/*
 * Four blend modes for Spine rendering: normal, additive, multiply and screen.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;

namespace Spine {
	public enum BlendMode { normal, additive, multiply, screen }
}
