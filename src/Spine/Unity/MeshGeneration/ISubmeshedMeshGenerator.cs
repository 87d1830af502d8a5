/*
 * GenerateInstruction turns a Skeleton into the instruction that GenerateMesh accepts to produce a
 * mesh and materials; Separators holds slots.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity.MeshGeneration {
	public interface ISubmeshedMeshGenerator	{
		SubmeshedMeshInstruction GenerateInstruction (Skeleton skeleton);
		MeshAndMaterials GenerateMesh (SubmeshedMeshInstruction wholeMeshInstruction);
		List<Slot> Separators { get; }
	}
}
