/*
 * Lays out cells as a square grid gridRange wide, centred on the origin with row 0 on top. Cell i
 * gets object i as its required object, and each cell gets a starting object from a
 * comma-separated list of 1-based indices.
 */
using System;
using UnityEngine;

public class Puzzle046 : MonoBehaviour
{
    public float cellSize;
    public int gridRange;

    public string startPositions;

    [Space(5)]
    public Cell046[] cells;
    public Object046[] objects;

    void Awake()
    {
        var count = cells.Length;

        for (int i = 0; i < count; i++)
        {
            var cell = cells[i];
            cell.requiredObject = objects[i];
           
            // With gridRange 3 and cellSize 100, cell 0 sits at (-100, 100) and cell 4 at (0, 0).
            cell.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2((i % gridRange - gridRange / 2f) * cellSize + cellSize / 2, ((gridRange - 1) - i / gridRange - gridRange / 2f) * cellSize + cellSize / 2);
        }

        var positions = new int[count];
        var positionsStr = startPositions.Split(',');
        for (int i = 0; i < count; i++)
        {
            positions[i] = int.Parse(positionsStr[i]) - 1;

            cells[i].curObject = objects[positions[i]];      
        }      
    }  
}
