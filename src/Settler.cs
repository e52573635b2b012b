/*
 * Is a unit that adds a "City" action on Awake. FoundCity gives the settler's hex and each of its
 * neighbours on the map to its civilization, which is up to seven hexes.
 */
using System.Collections.Generic;
using UnityEngine;
using static Civilization;

public class Settler : Unit
{
    protected override void Awake()
    {
        base.Awake();
        unitAuthorizedActions.Add(new UnitAuthorizedAction("City", FoundCity));
    }

    //the settler's hex, then each neighbour, become the civilization's
    private void FoundCity()
    {
        hex.EnableBorderInfluence(civilization);
        foreach (Vector3Int neighbour in HexGrid.grid.GetNeighboursFor(hex.hexCoords, new List<Direction> { Direction.All }))
        {
            HexGrid.grid.GetTileAt(neighbour).EnableBorderInfluence(civilization);
        }
    }
}
