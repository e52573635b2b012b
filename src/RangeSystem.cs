/*
 * Finds and highlights a unit's path with a breadth-first search from its hex, where each step
 * costs one move. Obstacles and occupied hexes are never entered. A target that is not reached is
 * highlighted red instead. ResetPath clears both kinds of highlight.
 */
using System.Collections.Generic;
using UnityEngine;
using static Civilization;

public class RangeSystem
{
    private readonly Unit unit;
    public List<Hex> path = new List<Hex>();
    private Hex unreachableHex;

    public RangeSystem(Unit unit)
    {
        this.unit = unit;
    }

    //shortest path round obstacles and units, within the moves left
    public void ShowPath(Vector3Int target)
    {
        ResetPath();
        HexGrid grid = HexGrid.grid;
        Vector3Int start = unit.hex.hexCoords;
        Dictionary<Vector3Int, Vector3Int> cameFrom = new Dictionary<Vector3Int, Vector3Int>();
        Dictionary<Vector3Int, int> cost = new Dictionary<Vector3Int, int> { { start, 0 } };
        Queue<Vector3Int> frontier = new Queue<Vector3Int>();
        frontier.Enqueue(start);
        while (frontier.Count > 0)
        {
            Vector3Int current = frontier.Dequeue();
            // A hex whose cost has reached the moves left is not expanded further, so with 3 moves
            // left no path is longer than 3 steps.
            if (cost[current] >= unit.movementPointsLeft) { continue; }
            foreach (Vector3Int next in grid.GetNeighboursFor(current, new List<Direction> { Direction.All }))
            {
                Hex nextHex = grid.GetTileAt(next);
                // In breadth-first order, the first visit gives the lowest cost, so hexes already
                // seen are skipped; the start is seen from the beginning. Neighbours come from the
                // dictionary, so nextHex is never null.
                if (cost.ContainsKey(next) || nextHex.IsObstacle() || nextHex.unitIn != null) { continue; }
                cost[next] = cost[current] + 1;
                cameFrom[next] = current;
                frontier.Enqueue(next);
            }
        }
        // A target that is out of range, blocked, off the map or equal to the start is not in
        // cameFrom, so the target itself turns red when it exists.
        if (!cameFrom.ContainsKey(target))
        {
            unreachableHex = grid.GetTileAt(target);
            unreachableHex?.EnableHightLightRed();
            return;
        }
        // Walking back and inserting each step at the front orders the path from the first step to
        // the target and leaves the start out. For example, a path from (0,0,0) to (2,0,0) is
        // [(1,0,0), (2,0,0)].
        for (Vector3Int step = target; step != start; step = cameFrom[step])
        {
            path.Insert(0, grid.GetTileAt(step));
        }
        foreach (Hex hex in path)
        {
            hex.HighlightPath();
        }
    }

    public void ResetPath()
    {
        foreach (Hex hex in path)
        {
            hex.ResetHighlight();
        }
        unreachableHex?.DisableHighlightRed();
        unreachableHex = null;
        // A new list is assigned instead of clearing the old one, because Unit.Move keeps the old
        // list and walks it after calling ResetPath.
        path = new List<Hex>();
    }
}
