/*
 * Recolors a UI graphic's mesh with a two-color gradient. ModifyMesh reads the vertices as a
 * triangle stream, and ApplyGradient chooses the vertical or horizontal pass. That pass finds the
 * extent along its axis and lerps each vertex color by its position within that extent, then the
 * stream is written back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/UIGradient")]
public class UIGradient : BaseMeshEffect
{
    public bool isHorizontal = false;
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;
        List<UIVertex> vertexList = new List<UIVertex>();
        vh.GetUIVertexStream(vertexList);
        int count = vertexList.Count;
        ApplyGradient(vertexList, 0, count);
        // Clearing first stops the rebuilt triangles from being added on top of the old ones.
        vh.Clear();
        vh.AddUIVertexTriangleStream(vertexList);
    }


    private void ApplyGradient(List<UIVertex> vertexList, int start, int end)
    {
        // An empty mesh returns here, before either pass reads the first vertex.
        if (end == 0)
            return;
        if(isHorizontal)
        {
            ApplyGradientH(vertexList, start, end);
        }else
            ApplyGradientV(vertexList, start, end);
    }
    private void ApplyGradientV(List<UIVertex> vertexList, int start, int end)
    {
        // Both bounds start at the first vertex, so topY never falls below bottomY and one else-if
        // branch is enough.
        float bottomY = vertexList[0].position.y;
        float topY = vertexList[0].position.y;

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

        for (int i = start; i < end; ++i)
        {
            UIVertex uiVertex = vertexList[i];
            // For example, with vertices from y = -50 to 50, a vertex at y = 0 gets t = 0.5,
            // halfway between bottomColor and topColor.
            uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY) / uiElementHeight);
            vertexList[i] = uiVertex;
        }
    }
    private void ApplyGradientH(List<UIVertex> vertexList, int start, int end)
    {
        float leftX = vertexList[0].position.x;
        float rightX = vertexList[0].position.x;

        for (int i = start; i < end; ++i)
        {
            float x = vertexList[i].position.x;
            if (x > rightX)
            {
                rightX = x;
            }
            else if (x < leftX)
            {
                leftX = x;
            }
        }

        float uiElementWidth = rightX - leftX;

        for (int i = start; i < end; ++i)
        {
            UIVertex uiVertex = vertexList[i];
            // The horizontal pass puts bottomColor at the left edge and topColor at the right.
            uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.x - leftX) / uiElementWidth);
            vertexList[i] = uiVertex;
        }
    }
}
