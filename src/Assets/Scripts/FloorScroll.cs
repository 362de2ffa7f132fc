/*
 * Builds a curved strip mesh for the floor at start, then scrolls its texture along V while the
 * game is playing. The curve follows InfinityObjectManager's two radii, and the scroll rate
 * follows GameManager's speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorScroll : MonoBehaviour {

	Material mat;
	
	void Start () 
	{
		createPlanes();
		// Read after the mesh is built; renderer.material gives this renderer its own material
		// copy.
		mat = renderer.material;
	}
	
	void Update () 
	{
		if (GameManager.Instance.IsPlaying) 
		{
			
			// Example: speed 20 scrolls V by 2 per second.
			float planeSpeed = GameManager.Instance.Speed / 10;
		
			mat.mainTextureOffset += new Vector2 (0,  planeSpeed * Time.deltaTime);
		}
	}

	void createPlanes () 
	{
		
		float radiusVertical = InfinityObjectManager.Instance.radiusVertical;
		float radiusHorizontal = InfinityObjectManager.Instance.radiusHorizontal;

		Mesh minGroundMesh = GetComponent<MeshFilter>().mesh;

		List<Vector3> vertices = new List<Vector3> ();
		List<int> triangles = new List<int> ();
		List<Vector2> uvs = new List<Vector2> ();
		List<Vector3> normals = new List<Vector3> ();
		
		
		float hor = 6f;
		float x = 0;
        float y = 0.2f;
        float z = 0;

		vertices.Add (new Vector3 (x + hor  , y, z));
		uvs.Add (new Vector2 (0, 0));
		normals.Add (Vector3.up);
		
		vertices.Add (new Vector3 (x - hor , y, z));
		uvs.Add (new Vector2 (1, 0));
		normals.Add (Vector3.up);

		
		// Each of 50 steps adds an edge 2 units further along z, with V up 0.02 (reaching 1 at z =
		// 100), and two triangles linking indices 2i, 2i+1 to 2i+2, 2i+3.
		for (int i = 0; i < 50; i++)
		{
			
			y = Mathf.Sqrt (radiusVertical * radiusVertical - z * z) - radiusVertical + 0.2f;

			// x1 is 0 at z = 0 and bends the strip sideways along a circle of radius
			// radiusHorizontal.
			float x1 = Mathf.Sqrt (radiusHorizontal * radiusHorizontal - z * z) - radiusHorizontal;

			float v = 0.0f + 0.02f * (i+1);

			vertices.Add (new Vector3 (x + hor + x1, y, z + 2));
			uvs.Add (new Vector2 (0, v));
			normals.Add (Vector3.up);
			
			vertices.Add (new Vector3 (x - hor + x1, y, z + 2));
			uvs.Add (new Vector2 (1, v));
			normals.Add (Vector3.up);

			triangles.Add (0 + i * 2);
			triangles.Add (1 + i * 2);
			triangles.Add (2 + i * 2);
			triangles.Add (1 + i * 2);
			triangles.Add (3 + i * 2);
			triangles.Add (2 + i * 2);
			z += 2;
		}
		
		minGroundMesh.Clear();
		minGroundMesh.vertices = vertices.ToArray();
		minGroundMesh.triangles = triangles.ToArray();
		minGroundMesh.uv = uvs.ToArray();
		minGroundMesh.normals = normals.ToArray();
		
		minGroundMesh.RecalculateBounds ();
		minGroundMesh.RecalculateNormals ();
		minGroundMesh.Optimize ();
	}
}
