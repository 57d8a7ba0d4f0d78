/*
 * Builds a square grid mesh and places it on this object's MeshFilter and MeshCollider.
 * update_mesh rebuilds everything in order: generate_vertices fills the position, UV and
 * index-grid arrays from supplied heights or generated ones. generate_triangles then reads that
 * index grid. The car is reset after each rebuild. The text handlers change resolution or size,
 * which apply only at the next rebuild.
 */
using UnityEngine;


[RequireComponent(typeof(MeshFilter))]
public class mesh_generator : MonoBehaviour
{
    Mesh mesh;
    public GameObject car;
    Vector3[] vertices_list;
    int [,] vertices_number_grid;
    int[] triangles;
    float[] Zposes;
    Vector2[] uvs;
    public float size = 10f;
    public int resolution = 5; // edge count
    void Awake()
    {
        mesh = new Mesh();
        // 32-bit indices let a grid hold more than 65535 vertices.
        mesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
        GetComponent<MeshFilter>().mesh = mesh;
        update_mesh();
    }

    void Start()
    {

    }

    void generate_vertices(float[] Z_POSES=null)
    {
        // With a resolution of 5 edges per side, this gives 6 x 6 = 36 vertices.
        int count = (int)(Mathf.Pow(resolution + 1, 2));
        int vertices_id = 0;
        Zposes = new float[count];
        uvs = new Vector2[count];
        vertices_list = new Vector3[count];
        vertices_number_grid = new int[resolution + 1, resolution + 1];


        if (Z_POSES == null)
        {
            get_random_z_poses();
        }
        else
        {
            // A supplied array must hold at least count entries, or the read below throws.
            Zposes = Z_POSES;
        }

        for (int i = 0; i <= resolution; i++)
        {
            for (int j = 0; j <= resolution; j++)
            {


                // The grid is scaled by size/1000 and centred. With size 10 and resolution 5, X
                // steps by 0.002 from -0.005 to 0.005. The grid's Y goes into the vertex's Z, and
                // the height goes into Y.
                float X = (j * (size / 1000f)) / resolution - (size / 2000f);
                float Y = (i * (size / 1000f)) / resolution - (size / 2000f);
                float Z = Zposes[vertices_id];
                // The grid is indexed [column, row], which is the layout generate_triangles relies
                // on.
                vertices_number_grid[j, i] = vertices_id;
                vertices_list[vertices_id] = new Vector3(X, Z, Y);
                uvs[vertices_id] = new Vector2((float)j / resolution / (500f / (size / 1000f)), (float)i / resolution / (500f / (size / 1000f)));
                vertices_id++;

            }
        }

        Debug.Log("vertices count : " + vertices_id);



    }

    void get_random_z_poses()
    {
        for (int i = 0; i < Zposes.Length; i++)
        {
            Zposes[i] = Random.Range(0f, 0f);
        }
    }

    void generate_triangles()
    {
        // Each cell gets two triangles, so resolution 5 gives 50 triangles and 150 indices.
        int count = (int)(Mathf.Pow(resolution, 2f) * 2);
        triangles = new int[count * 3];
        int triangles_id = 0;
        for (int i = 0; i < resolution; i++)
        {
            for (int j = 0; j < resolution; j++)
            {
                // Each cell is split along the diagonal from (i,j) to (i+1,j+1). Both triangles
                // share one winding.
                triangles[triangles_id] = vertices_number_grid[i, j];
                triangles[triangles_id + 1] = vertices_number_grid[i, j + 1];
                triangles[triangles_id + 2] = vertices_number_grid[i + 1, j + 1];

                triangles[triangles_id + 3] = vertices_number_grid[i, j];
                triangles[triangles_id + 4] = vertices_number_grid[i + 1, j + 1];
                triangles[triangles_id + 5] = vertices_number_grid[i + 1, j];

                triangles_id += 6;
            }
        }
    }

    public void update_mesh(float[] Z_POSES = null)
    {
        // Clearing first stops old triangle indices from pointing past a smaller new vertex array.
        mesh.Clear();
        generate_vertices(Z_POSES);
        generate_triangles();

        mesh.vertices = vertices_list;
        mesh.triangles = triangles;
        mesh.uv = uvs;
        mesh.RecalculateNormals();
        // This needs a MeshCollider here and a car component on car.
        GetComponent<MeshCollider>().sharedMesh = mesh;


        car.GetComponent<car>().reset_position();
    }

    public void back_button_update()
    {
        update_mesh();

    }

    public void get_resolution(string text)
    {
        int temp;
        if (int.TryParse(text, out temp) && temp > 0)
        {
            // Takes effect only on the next rebuild.
            resolution = temp;

        }

    }

    public void get_size(string text)
    {
        float temp;
        // Unlike get_resolution, zero and negative sizes are accepted.
        if (float.TryParse(text, out temp))
        {
            size = temp;

        }
        return;
    }

}
