/*
 * Builds a flat mesh of repeated tiles that fills the object's scaled quad, and rebuilds it in the
 * editor and at runtime whenever the scale, tile size, padding or tag changes. Update compares the
 * current values with those cached from the last build and calls Generate only on a change.
 * Generate works out how many tiles fit, places four vertices per tile and colors tiles in
 * alternating pairs chosen by the tag. setAlpha later overwrites those vertex colors and uses the
 * mesh and vertex array that Generate leaves behind.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class TileMesh : MonoBehaviour
{
	/// <summary>
	/// Size of one tile in the same units as the transform's local scale; together with
	/// renderPadding it decides how many tiles fit along each axis.
	/// </summary>
	public Vector2 imageRenderSize;
	public Vector2 renderPadding;
	public Color colorGood;
	public Color colorGood2 = new Color(1f, 0.8745098f, 0.7137255f, 1f);
	public Color colorEvil;
	public Color colorEvil2 = new Color(1f, 0.30588236f, 0.05882353f, 1f);
	public string sortinLayerName;
	public int sortinLayerID;

	/// <summary>
	/// The old* fields hold the inputs of the last build, so Update can skip the rebuild when
	/// nothing has moved by 0.001 or more.
	/// </summary>
	Mesh mesh;
	Vector3[] vertices;
	float oldWidth;
	float oldHeight;
	Vector2 oldImageRenderSize;
	Vector2 oldRenderPadding;
	string oldTag;
	MeshRenderer meshRenderer;

	void Awake() {
		meshRenderer = GetComponent<MeshRenderer>();
	}

	/// <summary>
	/// Rebuilds only on change, so the mesh is not recreated every frame.
	/// </summary>
	void Update() {
		if (
			Mathf.Abs(transform.localScale.x - oldWidth) < 0.001
			&& Mathf.Abs(transform.localScale.y - oldHeight) < 0.001
			&& Mathf.Abs(imageRenderSize.x - oldImageRenderSize.x) < 0.001
			&& Mathf.Abs(imageRenderSize.y - oldImageRenderSize.y) < 0.001
			&& Mathf.Abs(renderPadding.x - oldRenderPadding.x) < 0.001
			&& Mathf.Abs(renderPadding.y - oldRenderPadding.y) < 0.001
			&& this.tag == oldTag
		) {
			return;
		}

		this.Generate();
		oldWidth = transform.localScale.x;
		oldHeight = transform.localScale.y;
		oldImageRenderSize = new Vector2(imageRenderSize.x, imageRenderSize.y);
		oldRenderPadding = new Vector2(renderPadding.x, renderPadding.y);
		oldTag = this.tag;
		
		// The sorting layer and order are applied only after a rebuild, so editing them alone has
		// no effect until a size, padding or tag change triggers one.
		meshRenderer.sortingLayerName = sortinLayerName;
		meshRenderer.sortingOrder = sortinLayerID;
	}

	void Generate() {
		// The previous mesh is released, or each rebuild would leak one.
		if (mesh != null) {
			DestroyImmediate(mesh);
		}
		GetComponent<MeshFilter>().mesh = mesh = new Mesh();
		mesh.name = "Procedural Grid";

		// Tile count is one plus however many tile-plus-gap steps fit in the rest of the width,
		// truncated; e.g. scale 5, tile 1, padding 0.5 gives 1 + (int)(4 / 1.5) = 3.
		int xSize = 1, ySize = 1;
		float scaleX = 1;
		float scaleY = 1;

		if (transform.localScale.x > imageRenderSize.x) {
			xSize += (int)((transform.localScale.x - 1 * imageRenderSize.x) / (imageRenderSize.x + renderPadding.x));
		}
		// Stretch factor that makes the tiles and gaps fill the scale exactly; continuing the
		// example, 5 / (3 * 1 + 2 * 0.5) = 1.25.
		scaleX = transform.localScale.x / (xSize * imageRenderSize.x + (xSize - 1) * renderPadding.x);
		
		if (transform.localScale.y > imageRenderSize.y) {
			ySize += (int)((transform.localScale.y - 1 * imageRenderSize.y) / (imageRenderSize.y + renderPadding.y));
		}
		scaleY = transform.localScale.y / (ySize * imageRenderSize.y + (ySize - 1) * renderPadding.y);
		
		// Tiles share no vertices, four each, so every tile can carry its own full 0 to 1 UV
		// square and its own color.
		vertices = new Vector3[(xSize * 2) * (ySize * 2)];
		Color[] colors = new Color[vertices.Length];
		int[] triangles = new int[xSize * ySize * 6];
		Vector2[] uv = new Vector2[vertices.Length];
		for (int i = 0, y = 0; y < ySize; y++) {
			for (int x = 0; x < xSize; x++) {
				// Positions are divided by localScale because the transform multiplies them back,
				// and 0.5 is subtracted so the grid spans -0.5 to 0.5; in the example the last
				// right edge is 4 * 1.25 / 5 - 0.5 = 0.5.
				vertices[i] = new Vector3(
					(x * imageRenderSize.x + x * renderPadding.x) * scaleX / transform.localScale.x - 0.5f
					,
					(y * imageRenderSize.y + y * renderPadding.y) * scaleY / transform.localScale.y - 0.5f
				);
				vertices[i + 1] = new Vector3(
					((x + 1) * imageRenderSize.x + x * renderPadding.x) * scaleX / transform.localScale.x - 0.5f
					,
					(y * imageRenderSize.y + y * renderPadding.y) * scaleY / transform.localScale.y - 0.5f
				);
				vertices[i + 2] = new Vector3(
					(x * imageRenderSize.x + x * renderPadding.x) * scaleX / transform.localScale.x - 0.5f
					,
					((y + 1) * imageRenderSize.y + y * renderPadding.y) * scaleY / transform.localScale.y - 0.5f
				);
				vertices[i + 3] = new Vector3(
					((x + 1) * imageRenderSize.x + x * renderPadding.x) * scaleX / transform.localScale.x - 0.5f
					,
					((y + 1) * imageRenderSize.y + y * renderPadding.y) * scaleY / transform.localScale.y - 0.5f
				);

				uv[i] = new Vector2(0f, 0f);
				uv[i + 1] = new Vector2(1f, 0f);
				uv[i + 2] = new Vector2(0f, 1f);
				uv[i + 3] = new Vector2(1f, 1f);

				// Vertex order per tile is bottom-left, bottom-right, top-left, top-right, and
				// both triangles are wound in the same direction.
				triangles[(x + y * xSize) * 6] = i;
				triangles[(x + y * xSize) * 6 + 1] = i + 2;
				triangles[(x + y * xSize) * 6 + 2] = i + 1;
				triangles[(x + y * xSize) * 6 + 3] = i + 1;
				triangles[(x + y * xSize) * 6 + 4] = i + 2;
				triangles[(x + y * xSize) * 6 + 5] = i + 3;
				
				i += 4;
			}
		}
		
		// Color alternates on the row-major tile index, not on x and y separately; with three
		// columns this gives a checkerboard, with two columns each column keeps one color.
		for (int i = 0; i < colors.Length; i += 4) {
			if (this.tag == "triggerGood") {
				if (i / 4 % 2 == 0) {
					colors[i] = colorGood;
					colors[i + 1] = colorGood;
					colors[i + 2] = colorGood;
					colors[i + 3] = colorGood;
				} else {
					colors[i] = colorGood2;
					colors[i + 1] = colorGood2;
					colors[i + 2] = colorGood2;
					colors[i + 3] = colorGood2;
				}
			}
			else if (this.tag == "triggerEvil") {
				if (i / 4 % 2 == 0) {
					colors[i] = colorEvil;
					colors[i + 1] = colorEvil;
					colors[i + 2] = colorEvil;
					colors[i + 3] = colorEvil;
				} else {
					colors[i] = colorEvil2;
					colors[i + 1] = colorEvil2;
					colors[i + 2] = colorEvil2;
					colors[i + 3] = colorEvil2;
				}
			}
			else {
				colors[i] = Color.green;
				colors[i + 1] = Color.green;
				colors[i + 2] = Color.green;
				colors[i + 3] = Color.green;
			}
		}
		
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
	}

	/// <summary>
	/// Replaces every vertex color with the tag's first color and the given alpha, so the
	/// alternating second color is lost until the next Generate; it needs Generate to have run,
	/// since it uses its mesh and vertices.
	/// </summary>
	public void setAlpha(float alpha) {
		Color c = Color.green;
		if (this.tag == "triggerGood") {
			c = colorGood;
		}
		else if (this.tag == "triggerEvil") {
			c = colorEvil;
		}
		Color newColor = new Color(c.r, c.g, c.b, alpha);
		Color[] colors = new Color[vertices.Length];
		for (int i = 0; i < colors.Length; i++) {
			colors[i] = newColor;
		}
		mesh.colors = colors;
	}
}
