/*
 * Builds a walkability grid for a sea area and saves it as JSON. A button samples one cell per
 * width-by-height step across BattleMap.instance's sea size. Each cell is marked 1 if it touches
 * an Island-tagged collider and 0 otherwise. The grid is transposed and written to dataPath as
 * seaID followed by grid.txt. When the object is selected, the gizmos draw the current grid as red
 * (blocked) and blue (open) cubes.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class SeaTriInfo : MonoBehaviour {
    string path;

    public int maxLine;

    public int maxColumn;

    public float width = 1;

    public float height = 1;

    public string seaID = "Sea_7001";

    public byte[,] ways = new byte[1, 1];

    void Start()
    {
        path =  Application.dataPath;
    }

    void OnGUI()
    {
        if (GUILayout.Button("生成海域碰撞信息"))
        {
            List<byte> bytes = new List<byte>();

            // Cell counts truncate sea size over cell size. For example, seaWith 20.7 and width 1
            // give 20 cells along x. maxLine counts x cells and maxColumn counts y cells.
            maxLine = (int)(BattleMap.instance.seaWith / width);
            maxColumn = (int)(BattleMap.instance.seaHeight / height);

            ways = new byte[maxLine, maxColumn];
            for (int i = 0; i < ways.GetLength(0); i++)
            {
                for (int j = 0; j < ways.GetLength(1); j++)
                {
                    Vector3 pos = GetGridPosition(i, j);
                   
                    // A circle of radius width/2 at the cell centre is tested against any
                    // collider. One Island tag is enough to block the cell.
                    Collider2D[] col2ds =  Physics2D.OverlapCircleAll(pos, width/2);
                    ways[i, j] = 0;
                    for (int k = 0; k < col2ds.Length; k++)
                    {
                        if (col2ds[k].tag == "Island")
                        {
                            ways[i, j] = 1;
                            break;
                        }

                    }
                }
            }
            // Transposed so the saved array is indexed [y, x], with one inner row per horizontal
            // strip.
            byte[,] ways2 = new byte[ways.GetLength(1), ways.GetLength(0)];

            for (int i = 0; i < ways2.GetLength(0); i++)
            {
                for (int j = 0; j < ways2.GetLength(1); j++)
                {
                    ways2[i, j] = ways[j, i];
                }
            }

				// Only width is saved as size; height is not written.
				SeaTriInfo.Sea sea  = new SeaTriInfo.Sea()
               {
                size = width,
                ways = ways2,
                w = maxLine,
                h = maxColumn,
           };
		  string jsonStr = LitJson.JsonMapper.ToJson(sea);
          File.WriteAllText(path+"/" + seaID + "grid.txt", jsonStr);
            
        }
    }

    /// <summary>
    /// The grid is centred on the origin with y=0 at the top. For maxLine 20, maxColumn 10 and cell
    /// size 1, cell (0,0) lies at (-9.5, 4.5).
    /// </summary>
    public Vector3 GetGridPosition(int x, int y)
    {
        return new Vector3(-maxLine / 2f * width + x * width + width/2, maxColumn / 2f * height - y * height - height/2, 0);
    }

    void OnDrawGizmosSelected()
    {
        if (ways == null)
        {
            return;
        }
        for (int i = 0; i < ways.GetLength(0); i++)
        {
            for (int j = 0; j < ways.GetLength(1); j++)
            {
                if(ways[i, j] > 0)
                {
                    Gizmos.color = Color.red;
                }
                else
                {
                    Gizmos.color = Color.blue;
                }
                // Uses the array's own dimensions with the same formula as GetGridPosition. Cubes
                // are drawn at 98% size so neighbouring cells stay visibly apart.
                Gizmos.DrawCube(new Vector3(-ways.GetLength(0) / 2f * width + i * width + width / 2, ways.GetLength(1) / 2f * height - j * height - height / 2, 0),
                    new Vector3(width * 0.98f, height * 0.98f, width * 0.98f));
            }
        }
    }

	/// <summary>
	/// Shape of the JSON record written by the button.
	/// </summary>
	public class Sea
	{
		public int w;
		public int h;
		public double size;
	    public byte[,] ways = new byte[1, 1];
	}
}
