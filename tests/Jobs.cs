/*
 * Each fact runs the example as a separate process through Run or RunWith, which reseed the
 * database and put "button Start" first, then feeds the given lines as its input. Shows then cuts
 * the output at each "show", and Line or Lines picks out object lines from that part. Facts share
 * one database and run one at a time. Order within a script matters, because later commands act on
 * what earlier ones created or selected.
 */
using System.Linq;
using Xunit;
using static Example;

/// <summary>One test a job, through the example.</summary>
public class Jobs
{
    /// <summary>
    /// Both prefixes stop before the alpha value, so they match a hex glowing green or red whatever
    /// its alpha.
    /// </summary>
    const string Green = "_GlowColor=RGBA(0.000, 1.000, 0.000", Red = "_GlowColor=RGBA(1.000, 0.000, 0.000";
    /// <summary>
    /// The embedded newlines make this three input lines once Run joins the script.
    /// </summary>
    const string SpawnAndSelectSettler = "click 1 1.73\nkey B\nclick 1 1.73";

    [Fact]
    public void StartBuildsTheMapAndLinksThePlayersCivilization()
    {
        string show = Shows(Run("key N", "show"))[0];
        Assert.StartsWith("gameScene", show);
        // Counts indented hex tile lines whose names have single-digit coordinates. The map is
        // expected to hold twenty.
        Assert.Equal(20, show.Split('\n').Count(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^\s+Hex_\d_\d \(")));
        Assert.DoesNotContain("border", show);
        // Line fails unless exactly one object line matches, so this checks the player's
        // civilization exists once.
        Line(show, "Civilization_player1");
    }

    [Fact]
    public void LoadingShowsThePlayersMoneyTimeUnitsAndJobButton()
    {
        string show = Shows(Run("show InGameHud"))[0];
        Assert.Contains("text=\"100\"", Line(show, "money"));
        Assert.Contains("text=\"20\"", Line(show, "timeUnit"));
        Assert.Contains("sprite=Spell/Mine", Line(show, "button12"));
        // With the "player1 nodb" arguments, opening the job list must still give it a Content
        // child.
        Assert.Contains("Content (", RunWith("player1 nodb", "button button12", "show JobList"));
    }

    [Fact]
    public void CameraKeysMoveAndTurnTheCamera()
    {
        // Each show is reduced to its single MainCamera line, giving four snapshots in order.
        string[] cameras = Shows(Run("show MainCamera", "hold Z 30", "show MainCamera", "hold A 30", "show MainCamera", "hold P 30", "show MainCamera"))
            .Select(s => Line(s, "MainCamera")).ToArray();
        Assert.Equal("MainCamera (4.00, 12.00, -6.00) angles (60.00, 0.00, 0.00)", cameras[0].Trim());
        // Holding Z for 30 steps moves z from -6.00 to 1.50, a change of 7.50, and leaves x, y and
        // the angles alone.
        Assert.Equal("MainCamera (4.00, 12.00, 1.50) angles (60.00, 0.00, 0.00)", cameras[1].Trim());
        Assert.EndsWith("angles (60.00, 18.75, 0.00)", cameras[2]);
        // A turns the yaw by 18.75 and also moves the position, so the coordinates before "
        // angles" must differ.
        Assert.NotEqual(cameras[1].Split(" angles")[0], cameras[2].Split(" angles")[0]);
        // P raises the pitch from 60.00 to 153.75, an increase of 93.75.
        Assert.EndsWith("angles (153.75, 18.75, 0.00)", cameras[3]);
    }

    [Fact]
    public void ClickMakesTheHexGlowAndTheOneBeforeStop()
    {
        // World point (1, 1.73) is Hex_1_1 and world point (4, 0) is Hex_2_0.
        string[] shows = Shows(Run("click 1 1.73", "show HexGrid", "click 4 0", "show HexGrid"));
        Assert.Contains(Green, Line(shows[0], "Hex_1_1"));
        // After the second click the first hex goes back to plain Hex material.
        Assert.EndsWith("material=Hex", Line(shows[1], "Hex_1_1"));
        Assert.Contains(Green, Line(shows[1], "Hex_2_0"));
    }

    [Fact]
    public void SpawnPutsOneSettlerOnAFreeHexAndNoneOnAnObstacle()
    {
        // The second spawn, at world x 3, must add no settler. Line fails if two settlers exist.
        string show = Shows(Run("click 1 1.73", "key B", "button button1", "click 3 1.73", "key B", "show"))[0];
        Assert.Equal("Settler(Clone) (1.00, 1.00, 1.73) material=Settler", Line(show, "Settler(Clone)"));
    }

    [Fact]
    public void PathGoesRoundTheObstacleWithinTheMovesLeft()
    {
        // World x 7 on this row is Hex_4_1. A first right click there is out of reach, so the
        // settler stays put and the target glows red. Reaching x 5 afterwards clears the red.
        string[] shows = Shows(Run(SpawnAndSelectSettler, "rclick 7 1.73", "show", "rclick 5 1.73", "show"));
        Assert.Contains(Red, Line(shows[0], "Hex_4_1"));
        Assert.StartsWith("Settler(Clone) (1.00, 1.00, 1.73)", Line(shows[0], "Settler(Clone)"));
        Assert.StartsWith("Settler(Clone) (5.00, 1.00, 1.73)", Line(shows[1], "Settler(Clone)"));
        Assert.EndsWith("material=Hex", Line(shows[1], "Hex_4_1"));
    }

    [Fact]
    public void EndOfTurnGivesTheSpentMovesBack()
    {
        // After moving to 5, the move to 7 is refused. Key N ends the turn, and the same move then
        // succeeds.
        string[] shows = Shows(Run(SpawnAndSelectSettler, "rclick 5 1.73", "rclick 7 1.73", "show", "key N", "rclick 7 1.73", "show"));
        Assert.StartsWith("Settler(Clone) (5.00, 1.00, 1.73)", Line(shows[0], "Settler(Clone)"));
        Assert.StartsWith("Settler(Clone) (7.00, 1.00, 1.73)", Line(shows[1], "Settler(Clone)"));
    }

    [Fact]
    public void FoundingACityDrawsBordersInItsColourOnTheEdgeOnly()
    {
        string show = Shows(Run(SpawnAndSelectSettler, "button button2", "show HexGrid"))[0];
        string[] lines = show.Split('\n');
        // A hex's borders are the four-space-indented lines directly after its own line.
        string[] BordersOf(string hex) => lines.SkipWhile(l => !l.Contains(hex + " ")).Skip(1).TakeWhile(l => l.StartsWith("    ")).ToArray();
        // The city's own hex has no borders. Only surrounding hexes carry edges.
        Assert.Empty(BordersOf("Hex_1_1"));
        string[] borders = BordersOf("Hex_1_0");
        Assert.Equal(new[] { "border Right", "border Left down", "border Rigth down" }, borders.Select(l => l.Trim().Split(" (")[0]));
        Assert.All(borders, b => Assert.EndsWith("_BaseColor=RGBA(0.000, 0.000, 1.000, 1.000)", b));
        // Counts every line in the grid show that mentions a border.
        Assert.Equal(18, lines.Count(l => l.Contains("border")));
    }

    [Fact]
    public void JobListShowsEachJobWithItsLevelAndColour()
    {
        string show = Shows(Run("button button12", "show Canvas"))[0];
        Assert.DoesNotContain("InGameHud", show);
        // Split(") ") drops the name and position part, leaving the printed text. Hunter is listed
        // before Miner.
        Assert.Equal(new[] { "text=\"Hunter\"", "text=\"Miner\"" }, Lines(show, "JobName").Select(l => l.Split(") ")[1]));
        Assert.Equal(new[] { "text=\"0\"", "text=\"3\"" }, Lines(show, "JobLVL").Select(l => l.Split(") ")[1]));
        // The second colour entry belongs to the Miner.
        Assert.Contains("color=RGBA(0.498, 0.549, 0.553, 1.000)", Lines(show, "JobColor")[1]);
    }

    [Fact]
    public void OpeningAJobShowsItsRessourcesAndEquipmentWithQuantities()
    {
        // JobAction 2 opens the second job, Miner, and the job list must be gone.
        string show = Shows(Run("button button12", "button JobAction 2", "show Canvas"))[0];
        Assert.DoesNotContain("JobList", show);
        Assert.Contains("text=\"Miner\"", Line(show, "Title"));
        // Split('"')[1] takes the first quoted value on the line.
        Assert.Equal(new[] { "Iron", "Crystal", "Pickaxe" }, Lines(show, "RessourceName").Select(l => l.Split('"')[1]));
        Assert.Equal(new[] { "2", "0", "1" }, Lines(show, "Quantity").Select(l => l.Split('"')[1]));
        Assert.Contains("Pickaxe", show.Split("EquipmentView")[1]);
    }

    [Fact]
    public void TabsShowHoverAndActiveSpritesAndSwapPanels()
    {
        // Hovering shows the hover sprite. After a press and an exit the tab stays active, and the
        // panels swap.
        string[] shows = Shows(Run("button button12", "button JobAction 2", "enter TabEquipment", "show MineUI",
            "press TabEquipment", "exit TabEquipment", "show MineUI"));
        Assert.Contains("sprite=tabHover", Line(shows[0], "TabEquipment"));
        Assert.Contains("sprite=tabIdle", Line(shows[0], "TabRessource"));
        Assert.Contains("sprite=tabActive", Line(shows[1], "TabEquipment"));
        Assert.Empty(Lines(shows[1], "RessourceView"));
        Line(shows[1], "EquipmentView");
    }

    [Fact]
    public void MiningAddsWhatQuantityCalculGivesAndSavesIt()
    {
        // Starting from 2 Iron, twenty Mine clicks must add at least 1 and at most 5 each, so the
        // result lies between 3 and 102.
        string show = Shows(Run(new[] { "button button12", "button JobAction 2" }.Concat(Enumerable.Repeat("button Mine 1", 20)).Append("show").ToArray()))[0];
        int quantity = int.Parse(Lines(show, "Quantity")[0].Split('"')[1]);
        Assert.InRange(quantity, 3, 2 + 20 * 5);
        Assert.Equal(quantity.ToString(), Sql("SELECT quantity FROM RessourcePlayer WHERE idPlayer = 'player1' AND idRessource = 1"));
    }

    [Fact]
    public void SellingAddsThePriceAndIsRefusedAtZero()
    {
        // Selling Iron takes it from 2 to 1. Selling Crystal at 0 is refused and changes nothing.
        string[] shows = Shows(Run("button button12", "button JobAction 2", "button Sell 1", "button Sell 2", "show", "button Leave", "show"));
        Assert.Equal(new[] { "1", "0", "1" }, Lines(shows[0], "Quantity").Select(l => l.Split('"')[1]));
        // One sale lifts money from 100 to 110, and Leave shows the HUD with that amount.
        Assert.Contains("text=\"110\"", Line(shows[1], "money"));
        Assert.Equal("110", Sql("SELECT money FROM Player WHERE login = 'player1'"));
        Assert.Equal("1", Sql("SELECT quantity FROM RessourcePlayer WHERE idPlayer = 'player1' AND idRessource = 1"));
        // An empty string means the query returned no value for Crystal.
        Assert.Equal("", Sql("SELECT quantity FROM RessourcePlayer WHERE idPlayer = 'player1' AND idRessource = 2"));
    }

    [Fact]
    public void LeavingDestroysTheItemsAndShowsTheHudAgain()
    {
        string[] shows = Shows(Run("button button12", "button JobAction 2", "button Leave", "show Canvas", "button button12", "show Canvas"));
        Line(shows[0], "InGameHud");
        Assert.DoesNotContain("MineUI", shows[0]);
        Assert.DoesNotContain("JobList", shows[0]);
        // Reopening must give exactly two items, so items left over from the first opening would
        // fail this.
        Assert.Equal(2, Lines(shows[1], "JobListItem(Clone)").Length);
    }
}
