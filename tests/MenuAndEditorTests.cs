/*
 * Drives the main menu buttons and the level editor as a user would. Editor tests pick tiles with
 * number keys and the wheel, click cells through ClickCell, and save by typing a name and pressing
 * KeypadEnter. Each menu press replaces the scene, so MainScene is loaded again before each
 * button.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuAndEditorTests : Play
{
    [Fact]
    public void MenuButtonsOpenTheirScenesAndQuitEndsTheProgram()
    {
        Engine.Load("MainScene");
        Press("play");
        Assert.NotNull(One<NetworkManager>());
        Engine.Load("MainScene");
        Press("editor");
        Assert.NotNull(One<LevelEditor>());
        Engine.Load("MainScene");
        Press("credits");
        Assert.NotNull(One<Credits>());
        Press("Main Menu");
        Assert.NotNull(One<MainMenu>());
        Press("quit");
        // Quit only sets Application.quitCalled.
        Assert.True(Application.quitCalled);
    }

    [Fact]
    public void EditorPlacesRefusesClearsAndSaves()
    {
        var levels = TempLevels();
        Engine.Load("Editor");
        // Alpha4 chooses the trigger tile; two frames with wheel 1 leave the next placed trigger
        // with id 2.
        Input.keysDown.Add(KeyCode.Alpha4);
        Input.wheel = 1;
        Frames(1);
        Input.wheel = 1;
        Frames(1);
        ClickCell(0, 2, 3);
        Assert.Equal(2, At<Trigger>(2, 3).triggerId);

        // The exit placed next takes the current id 2 and becomes visible in the editor after one
        // frame.
        Input.keysDown.Add(KeyCode.Alpha7);
        Frames(1);
        ClickCell(0, 4, 3);
        var exit = At<EndScript>(4, 3);
        Assert.Equal(new[] { 2 }, exit.triggerIds);
        Frames(1);
        Assert.True(exit.renderer.enabled);

        // Clicking an occupied cell or column 19, off the grid, adds nothing: there are still two
        // objects, and (4,3) keeps type 7.
        ClickCell(0, 4, 3);
        ClickCell(0, 19, 3);
        Assert.Equal(2, Engine.objects.Count(o => o.name == "4" || o.name == "7"));
        Assert.Equal(7, Manager.grid[4, 3].type);

        // Button 1 removes both the trigger object and its grid cell.
        ClickCell(1, 2, 3);
        Frames(1);
        Assert.Empty(Object.FindObjectsOfType<Trigger>());
        Assert.Null(Manager.grid[2, 3]);

        Input.typed = "saved";
        Frames(1);
        Input.keysDown.Add(KeyCode.KeypadEnter);
        Frames(1);
        Assert.Contains("coords=\"4, 3\"", File.ReadAllText(levels + "/saved.xml"));
        Assert.DoesNotContain("coords=\"2, 3\"", File.ReadAllText(levels + "/saved.xml"));

        Press("quit");
        Assert.NotNull(One<MainMenu>());
    }
}
