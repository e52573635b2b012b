/*
 * Instantiates the hex prefab for each tile at its offset position, names it "Hex_x_z", puts it
 * under the grid and registers it in HexGrid. HexGrid.grid must exist before BuildMap runs. For
 * example, tile (2,1) becomes coordinates (2,0,1) and the object Hex_2_1.
 */
using UnityEngine;

public class MapBuilder : MonoBehaviour
{
    public static MapBuilder mapbuilder;

    public MapDataScriptableObject mapData;
    public GameObject hexPrefab;

    private void Awake()
    {
        mapbuilder = this;
    }

    public void BuildMap()
    {
        foreach (TileData tile in mapData.tiles)
        {
            Vector3Int coords = new Vector3Int(tile.coords.x, 0, tile.coords.y);
            GameObject hexObject = Instantiate(hexPrefab, Hex.ConvertOffsetToPosition(coords), Quaternion.identity);
            hexObject.name = "Hex_" + coords.x + "_" + coords.z;
            hexObject.transform.SetParent(HexGrid.grid.transform);
            Hex hex = hexObject.GetComponent<Hex>();
            hex.hexType = tile.type;
            hex.hexCoords = coords;
            // The indexer lets a later tile with the same coordinates replace an earlier one.
            HexGrid.grid.hexTileDict[coords] = hex;
        }
    }
}
