/*
 * Holds a row of Cell045 pieces and a digit password. Start positions are recorded when the puzzle
 * is first shown. After each placed drag, the puzzle checks that every recorded slot holds a piece
 * whose number matches the password digit at that index, and fires its Events on success.
 * OnPuzzleShowed must run before CheckSolution, since only it fills startPositions.
 */
using System;
using UnityEngine;

public class Puzzle045 : MonoBehaviour {

    public string passwordStr;
    
    public Cell045[] cells;
    public RectTransform activeCellsCover;

    int[] password;
    Vector2[] startPositions;
    float solutionRangeY = 20;

    void Awake()
    {
        password = new int[passwordStr.Length];
        for (int i = 0; i < passwordStr.Length; i++)
        {
            // Each character must be a digit or int.Parse throws; "3142" gives 3, 1, 4, 2.
            password[i] = int.Parse(passwordStr[i].ToString());
        }
    }

    void Start () {
        gameObject.SetActive(false);
	}

    public void OnPuzzleShowed()
    {
        if (startPositions == null)
        {
            startPositions = new Vector2[cells.Length];
            for (int i = 0; i < cells.Length; i++)
            {
                startPositions[i] = cells[i].rect.position;
                cells[i].posIndex = i;
            }
        }
    }

    public void OnCellPlaced(Cell045 cell)
    {
        if (Mathf.Abs(cell.posY) > -solutionRangeY && Mathf.Abs(cell.posY) < solutionRangeY)
        {
            cell.posY = 0;
            cell.bindedCell.posY = 0;
        }
        CheckSolution();
    }

    public void CheckSolution()
    {
        for (int i = 0; i < startPositions.Length; i++)
        {
            Cell045 foundCell = null;
            for (int j = 0; j < cells.Length; j++)
            {
                // Distances are scaled by 100, so a piece within 0.2 units of the slot counts: a
                // distance of 0.15 gives 15 < 20.
                if (Vector2.Distance(startPositions[i], cells[j].rect.position) * 100 < solutionRangeY)
                {
                    foundCell = cells[j];
                    break;
                }
            }

            if (!foundCell || foundCell.number != password[i])
                return;
        }

        Success();
    }

    public void Success()
    {
        GetComponent<Events>().Action();
    }

    public Cell045 FindNearCell(Cell045 mainCell, bool isLeft)
    {
        var rangeX = 20;
        var rangeY = 20;

        var targetOffsetX = isLeft ? -75 : 75;

        for (int i = 0; i < cells.Length; i++)
        {
            if (cells[i] == mainCell)
                continue;

            var offset = cells[i].pos - mainCell.pos;
            // With isLeft, offset.x must lie between -95 and -55 and the y gap must be under 20.
            // The first such cell in array order is returned.
            if (offset.x > targetOffsetX - rangeX && offset.x < targetOffsetX + rangeX)
                if (cells[i].pos.y > mainCell.pos.y - rangeY)
                    if (cells[i].pos.y < mainCell.pos.y + rangeY)
                        return cells[i];
        }

        return null;
    }
}
