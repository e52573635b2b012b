/*
 * Builds Unity components directly, without the example process, and checks two rules that the
 * jobs depend on. First, the largest value QuantityCalcul returns over 2000 draws depends on the
 * stat the resource names. Second, GetNeighboursFor on a 3 by 3 grid follows row offsets and drops
 * coordinates off the map.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class Rules
{
    [Fact]
    public void TheStatThatQuantityCalculReadsBoundsWhatMiningGives()
    {
        PlayerController player = new GameObject("Player").AddComponent<PlayerController>();
        int Most(string stat)
        {
            // Only the stat named in Stats changes between calls. For this player Strength caps
            // mining at 5 and Intellect at 1.
            RessourceData ressource = new RessourceData(1, 0, "Ore", 1, 10, 2, 4, "FFFFFF", JSON.Parse("{\"Stats\":[\"" + stat + "\"]}").AsObject, "Ore", false, "Common");
            return Enumerable.Range(0, 2000).Max(_ => player.QuantityCalcul(ressource));
        }
        Assert.Equal(5, Most("Strength"));
        Assert.Equal(1, Most("Intellect"));
    }

    [Fact]
    public void NeighboursFollowTheRowOffsetAndStopAtTheMapsEdge()
    {
        HexGrid grid = new GameObject("HexGrid").AddComponent<HexGrid>();
        // Only the keys matter, so every value is left null.
        for (int x = 0; x < 3; x++) { for (int z = 0; z < 3; z++) { grid.hexTileDict[new Vector3Int(x, 0, z)] = null; } }
        string Neighbours(int x, int z) => string.Join(" ", grid.GetNeighboursFor(new Vector3Int(x, 0, z), new List<Civilization.Direction> { Civilization.Direction.All })
            .Select(c => c.x + "," + c.z).OrderBy(c => c));
        // In row 1 the diagonal neighbours of column 1 are columns 0 and 1. In row 0 they are
        // columns x and x+1, so (1,0) reaches 1,1 and 2,1.
        Assert.Equal("0,0 0,1 0,2 1,0 1,2 2,1", Neighbours(1, 1));
        Assert.Equal("0,0 1,1 2,0 2,1", Neighbours(1, 0));
        Assert.Equal("0,0 0,2 1,1", Neighbours(0, 1));
    }
}
