using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static state (Manager.grid, Time.timeScale, the stand-ins' scene and lobby).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ManagerTests
{
    public ManagerTests()
    {
        Manager.grid = new Grid[Manager.width, Manager.height];
        Application.dataPath = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Application.dataPath + "/Resources/XML/Levels");
    }

    [Fact]
    public void LevelFileRoundTripsAndStaysInTheLevelsFolder()
    {
        Manager.RegisterGrid(0, 0, 1);
        Manager.RegisterGrid(4, 2, 4, 3);
        Manager.RegisterGrid(18, 14, 7, 3);
        Assert.True(Manager.WriteXML("round"));
        Assert.True(File.Exists(Application.dataPath + "/Resources/XML/Levels/round.xml"));

        Manager.grid = new Grid[Manager.width, Manager.height];
        Manager.ReadXML("round.xml");
        Assert.Equal(1, Manager.grid[0, 0].type);
        Assert.Equal((4, 3), (Manager.grid[4, 2].type, Manager.grid[4, 2].id));
        Assert.Equal((7, 3), (Manager.grid[18, 14].type, Manager.grid[18, 14].id));
        Assert.Null(Manager.grid[1, 1]);

        Assert.False(Manager.WriteXML("../escaped"));
        Assert.False(File.Exists(Application.dataPath + "/Resources/XML/escaped.xml"));
        File.Copy(Application.dataPath + "/Resources/XML/Levels/round.xml", Application.dataPath + "/Resources/XML/outside.xml");
        Manager.grid = new Grid[Manager.width, Manager.height];
        Manager.ReadXML("../outside.xml");
        Assert.Null(Manager.grid[0, 0]);
    }
}
