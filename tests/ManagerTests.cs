/*
 * Covers Manager's static grid. Cells are placed with RegisterGrid, saved and loaded with WriteXML
 * and ReadXML, and parsed with StringToVector2. Each test works on the fresh grid that the Play
 * constructor creates.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static state (Manager.grid, Time.timeScale, the stand-ins' scene and lobby).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ManagerTests : Play
{
    [Fact]
    public void LevelFileRoundTripsAndStaysInTheLevelsFolder()
    {
        var levels = TempLevels();
        // The optional fourth argument sets the cell's id, so (4,2) gets type 4 and id 3.
        Manager.RegisterGrid(0, 0, 1);
        Manager.RegisterGrid(4, 2, 4, 3);
        Manager.RegisterGrid(18, 14, 7, 3);
        Assert.True(Manager.WriteXML("round"));
        Assert.True(File.Exists(levels + "/round.xml"));

        // Clearing the grid before reading ensures that every value checked below came from the
        // file.
        Manager.grid = new Grid[Manager.width, Manager.height];
        Manager.ReadXML("round.xml");
        Assert.Equal(1, Manager.grid[0, 0].type);
        Assert.Equal((4, 3), (Manager.grid[4, 2].type, Manager.grid[4, 2].id));
        Assert.Equal((7, 3), (Manager.grid[18, 14].type, Manager.grid[18, 14].id));
        Assert.Null(Manager.grid[1, 1]);

        // A name that climbs out with "../" is refused with false, and nothing is written beside
        // the levels folder.
        Assert.False(Manager.WriteXML("../escaped"));
        Assert.False(File.Exists(levels + "/../escaped.xml"));
        File.Copy(levels + "/round.xml", levels + "/../outside.xml");
        Manager.grid = new Grid[Manager.width, Manager.height];
        // Reading a copied file through "../" leaves the grid untouched, so (0,0) stays null.
        Manager.ReadXML("../outside.xml");
        Assert.Null(Manager.grid[0, 0]);
    }

    [Fact]
    public void RegisterAndUnregisterKeepToTheGrid()
    {
        // Valid cells run from x 0..18 and y 0..14; an occupied cell refuses a second type and
        // keeps the first.
        Assert.False(Manager.RegisterGrid(-1, 0, 1));
        Assert.False(Manager.RegisterGrid(0, -1, 1));
        Assert.False(Manager.RegisterGrid(19, 0, 1));
        Assert.False(Manager.RegisterGrid(0, 15, 1));
        Assert.True(Manager.RegisterGrid(18, 14, 1));
        Assert.False(Manager.RegisterGrid(18, 14, 2));
        Assert.Equal(1, Manager.grid[18, 14].type);
        // Called without a type, RegisterGrid reports success but leaves the cell null.
        Assert.True(Manager.RegisterGrid(2, 2));
        Assert.Null(Manager.grid[2, 2]);

        Assert.False(Manager.Unregister(19, 0));
        Assert.False(Manager.Unregister(0, -1));
        Assert.True(Manager.Unregister(18, 14));
        Assert.Null(Manager.grid[18, 14]);
    }

    [Fact]
    public void StringToVector2ReadsBothForms()
    {
        // Both the bare "3, 4" form and the parenthesised "(3, 4)" form give the same vector.
        Assert.Equal((3f, 4f), (Manager.StringToVector2("3, 4").x, Manager.StringToVector2("3, 4").y));
        Assert.Equal((3f, 4f), (Manager.StringToVector2("(3, 4)").x, Manager.StringToVector2("(3, 4)").y));
    }
}
