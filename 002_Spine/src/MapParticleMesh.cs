/*
 * Builds a triangle-fan mesh from Vertexes and gives it to the ParticleSystemRenderer on the same
 * object, on Start or whenever Refresh is called.
 */
using UnityEngine;

public class MapParticleMesh : MonoBehaviour
{   
    ParticleSystem particle;
    // particle 
    public Vector3[] Vertexes;

    void Start()
    {
        Refresh();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Refresh()
    {
        Mesh mesh = new Mesh();

        int triangleCount = Vertexes.Length - 2;
        int[] trangles = new int[triangleCount * 3];

        mesh.vertices = Vertexes;

        for (int i = 0; i < triangleCount; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                // Every triangle shares vertex 0: four vertices give the indices 0,1,2 then 0,2,3.
                trangles[i * 3 + j] = j == 0 ? 0 : i + j;
            }
        }
        mesh.triangles = trangles;

        var rend = gameObject.GetComponent<ParticleSystemRenderer>();
        rend.mesh = mesh;
    }
}
