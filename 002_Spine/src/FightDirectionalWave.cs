/*
 * Builds a flat grid mesh of width × height vertices spaced gridSize apart, then each frame raises
 * every vertex with a sine wave that travels along x and weakens toward larger z. The vertices
 * array is shared state: Update rewrites its y values and pushes them into the mesh, and the
 * static GetHeight reads them back for other objects. Start must run before Update or GetHeight,
 * since it creates the mesh and the array.
 */
using UnityEngine;

public class FightDirectionalWave : MonoBehaviour {

	private static FightDirectionalWave _instance;

	public Vector3[] vertices;
	public float offset;

	private Mesh mesh;
	private Vector2 uvScale;

	public int width = 31;
	public int height = 31;

	public int gridSize = 1;

	public float amplitude = 0.2f;
	// angular wavelength
	public float angularWaveLength = 1f;
	//angular frequency
	public float angularFrequency = 1f;

	void Start(){
		_instance = this;

		mesh = new Mesh ();
		// Vertices are stored row by row along z, so the index is width * z + x; with width 31, x
		// = 2 and z = 1 give index 33.
		vertices = new Vector3[width * height];
		int[] meshTriangles = new int[(width - 1) * (height - 1) * 6];
		// UVs run from 0 to 1 across the grid; with width 31 each column adds 1/30, so x = 30 maps
		// to u = 1.
		uvScale = new Vector2 (1.0f / (width - 1), 1.0f / (height - 1));
		Vector2[] meshUVs = new Vector2[width * height];

		for (int x = 0; x < width; x++) {
			for (int z = 0; z < height; z++) {
				var vertex = new Vector3 (x*gridSize,0,z*gridSize); 
				vertices[width * z + x] = vertex;
				meshUVs[width * z + x] = Vector2.Scale(new Vector2 (x, z), uvScale);
			}
		}
		mesh.vertices = vertices;
		mesh.uv = meshUVs;

		int tIndex = 0;
		for (int squareX = 0; squareX < width - 1; squareX++) {
			for (int squareZ = 0; squareZ < height - 1; squareZ++) {
				// Each grid cell becomes two triangles that share the cell's corner at (squareX,
				// squareZ) and the opposite corner at (squareX+1, squareZ+1).
				meshTriangles [tIndex++] = squareZ * width + squareX;
				meshTriangles [tIndex++] = (squareZ+1) * width + squareX;
				meshTriangles [tIndex++] = (squareZ+1) * width + squareX + 1;

				meshTriangles [tIndex++] = squareZ * width + squareX;
				meshTriangles [tIndex++] = (squareZ+1) * width + squareX + 1;
				meshTriangles [tIndex++] = squareZ * width + squareX + 1;
			}
		}
		mesh.triangles = meshTriangles;
		GetComponent<MeshFilter> ().mesh = mesh;
	}

	private void OnDestroy(){
		_instance = null;
	}

	// Update is called once per frame
	void Update () {
		CalculateWave ();
	}

	private void CalculateWave(){

		// The (1 - z/height) factor fades the wave along z. With height 31, row 0 moves with full
		// amplitude and row 30 with 1/31 of it, so no row is fully still.
		float angularlimit = 1f / height;
		for (int x = 0; x < width; x++) { 
			for (int z = 0; z < height; z++) {
				vertices[width * z + x].y = amplitude * (1 - z * angularlimit)* Mathf.Sin(angularWaveLength * x - Time.unscaledTime * angularFrequency +offset);
			}
		}
		// The array is assigned again because editing the array alone does not change the mesh.
		mesh.vertices = vertices;
	}

	public static float GetHeight(Vector3 position){
		if (_instance == null) {
			return 0;
		}
		var localPosition = position - _instance.transform.position;

		// Each coordinate is truncated to an int before the integer division, which picks the
		// vertex at or below the position on the grid.
		var zPos = (int)localPosition.z / _instance.gridSize;
		var xPos = (int)localPosition.x / _instance.gridSize;
		var vertexIndex = zPos * _instance.width + xPos;
		// Only the flattened index is range-checked; out of range, the result is 0.
		if (vertexIndex < 0 || vertexIndex >= _instance.vertices.Length) {
			return 0;
		}
		return _instance.vertices [vertexIndex].y;
	}
}
