using UnityEngine;

/// <summary>
/// The title's extruded mesh; the title fades its material.
/// </summary>
public class PolygonMeshExtrude : MonoBehaviour {
	public Material material;
}
