/*
 * UI mesh effect that recolors a Graphic's vertices, blending from bottomColor at its lowest
 * vertex to topColor at its highest according to each vertex's height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect {
 
    [SerializeField]
    private Color32 topColor = Color.white;
    [SerializeField]
    private Color32 bottomColor = Color.black;
 
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }
 
        List<UIVertex> vertexList = new List<UIVertex>();
        // The mesh is read as a flat triangle list, which is why it is written back with
        // AddUIVertexTriangleStream after Clear.
        vh.GetUIVertexStream(vertexList);
 
        int count = vertexList.Count;
        if (count == 0)
        {
            return;
        }
        ApplyGradient(vertexList, 0, count);
        vh.Clear();
        vh.AddUIVertexTriangleStream(vertexList);	
    }
 
    private void ApplyGradient(List<UIVertex> vertexList, int start, int end)
    {
        float bottomY = vertexList[0].position.y;
        float  topY = vertexList[0].position.y;
        for (int i = start; i < end; ++i)
        {
            float y = vertexList[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }
 
        float uiElementHeight = topY - bottomY;
		
		for(int i=start;i<end;i++){
			UIVertex uiVertex = vertexList[i];
			// Fraction of the height above bottomY: with bottomY -50 and topY 50, a vertex at y 0
			// gets 0.5, the halfway color.
			uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY) / uiElementHeight);
			vertexList[i] = uiVertex;
		}
    }
}
