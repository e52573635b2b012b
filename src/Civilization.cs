/*
 * Each civilization adds itself to the static list on Awake and carries a synced player name and
 * colour plus the units it owns. On the server, CommandSpawnUnit places a clone of the room's unit
 * prefab one unit above the hex at coords, links the unit and the hex both ways, and spawns the
 * unit with the calling client's authority.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public class Civilization : NetworkBehaviour
{
    public enum Direction
    {
        All
    }

    public static List<Civilization> civilizations = new List<Civilization>();

    [SyncVar]
    public string playerName;
    [SyncVar]
    public Color civColor;
    public List<Unit> units = new List<Unit>();

    private void Awake()
    {
        civilizations.Add(this);
    }

    [Command]
    public void CommandSpawnUnit(Vector3Int coords, RoomBattleManager roomBattleManager)
    {
        Hex hex = HexGrid.grid.GetTileAt(coords);
        // A missing, obstacle or occupied hex spawns nothing.
        if (hex == null || hex.IsObstacle() || hex.unitIn != null) { return; }
        GameObject unitObject = Instantiate(roomBattleManager.unitPrefab, hex.getPosition() + Vector3.up, Quaternion.identity);
        Unit unit = unitObject.GetComponent<Unit>();
        unit.civilization = this;
        unit.hex = hex;
        hex.unitIn = unit;
        units.Add(unit);
        NetworkServer.Spawn(unitObject, connectionToClient);
    }

    [Command]
    public void CmdEndTurn()
    {
        foreach (Unit unit in units)
        {
            unit.movementPointsLeft = unit.movementPoints;
        }
        // The turn counter is shared by all civilizations, so each call adds one: two players
        // ending a round move it from 1 to 3.
        RoomBattleManager.roomBattleManager.turn++;
    }
}
