/*
 * Maps offset coordinates (x, 0, z) to the Hex objects that MapBuilder registers, and exposes the
 * last awoken grid through the static grid field. GetTileAt returns null for coordinates that are
 * not on the map. GetNeighboursFor picks the offset set by the parity of z and keeps only
 * coordinates that exist in the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using static Civilization;

public class HexGrid : MonoBehaviour
{
    public static HexGrid grid;

    public Dictionary<Vector3Int, Hex> hexTileDict = new Dictionary<Vector3Int, Hex>();

    //rows are offset: an even row touches x and x+1 of its neighbour rows, an odd row x-1 and x
    private static readonly Vector3Int[] evenRowOffsets = { new Vector3Int(1, 0, 0), new Vector3Int(-1, 0, 0), new Vector3Int(0, 0, 1), new Vector3Int(1, 0, 1), new Vector3Int(0, 0, -1), new Vector3Int(1, 0, -1) };
    private static readonly Vector3Int[] oddRowOffsets = { new Vector3Int(1, 0, 0), new Vector3Int(-1, 0, 0), new Vector3Int(-1, 0, 1), new Vector3Int(0, 0, 1), new Vector3Int(-1, 0, -1), new Vector3Int(0, 0, -1) };

    private void Awake()
    {
        grid = this;
    }

    public Hex GetTileAt(Vector3Int hexCoordinates)
    {
        hexTileDict.TryGetValue(hexCoordinates, out Hex result);
        return result;
    }

    public List<Vector3Int> GetNeighboursFor(Vector3Int hexCoordinates, List<Direction> directions)
    {
        List<Vector3Int> neighbours = new List<Vector3Int>();
        // For example, (2,0,1) is in an odd row and gets (3,0,1), (1,0,1), (1,0,2), (2,0,2),
        // (1,0,0) and (2,0,0). The corner (0,0,0) keeps only (1,0,0), (0,0,1) and (1,0,1).
        foreach (Vector3Int offset in hexCoordinates.z % 2 == 0 ? evenRowOffsets : oddRowOffsets)
        {
            if (hexTileDict.ContainsKey(hexCoordinates + offset))
            {
                neighbours.Add(hexCoordinates + offset);
            }
        }
        return neighbours;
    }
}
