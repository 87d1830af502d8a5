/*
 * Builds one Mesh from a Skeleton at a settable scale and exposes the last result.
 */
using UnityEngine;

namespace Spine.Unity.MeshGeneration {
	public interface ISimpleMeshGenerator {
		float Scale { set; }
		Mesh GenerateMesh (Skeleton skeleton);
		Mesh LastGeneratedMesh { get; }
	}
}
