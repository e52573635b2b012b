/*
 * Stores a named map's width, height and a list of tile coordinates with their hex types as an
 * asset creatable from the editor menu.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "MapData", menuName = "ScriptableObjects/MapDataScriptableObject", order = 1)]
public class MapDataScriptableObject : ScriptableObject
{
    public string mapName;
    public int width;
    public int height;
    public List<TileData> tiles = new List<TileData>();
}

[System.Serializable]
public class TileData
{
    public Vector2Int coords;
    public HexType type;
}
