using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drives the scenes and prefabs that host/ registers with input, as a person would.
/// </summary>
public abstract class Play
{
    protected Play()
    {
        Scenes.Register();
        Manager.grid = new Grid[Manager.width, Manager.height];
        Time.timeScale = 1;
        Time.frameRate = 60;
        Input.axes.Clear();
        Application.quitCalled = false;
        Application.dataPath = Path.GetFullPath("Assets");
        PhotonNetwork.Disconnect();
    }

    /// <summary>Points Application.dataPath at a new folder and gives its levels folder.</summary>
    protected static string TempLevels()
    {
        Application.dataPath = Directory.CreateTempSubdirectory().FullName;
        return Directory.CreateDirectory(Application.dataPath + "/Resources/XML/Levels").FullName;
    }

    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    /// <summary>Runs a frame to see the GUI, then clicks the button with that text or style.</summary>
    protected static void Press(string label)
    {
        Engine.Frame();
        var b = GUI.drawn.Last(d => d.kind == "Button" && (d.text == label || d.style == label));
        Input.Click(0, b.rect.x + b.rect.width / 2, b.rect.y + b.rect.height / 2);
        Engine.Frame();
    }

    /// <summary>Clicks the middle of a grid cell through the scene's camera.</summary>
    protected static void ClickCell(int button, int x, int y)
    {
        Input.Click(button, 400 + (x - 8.5f) * 300 / 9, 300 - (y - 6.5f) * 300 / 9);
        Engine.Frame();
    }

    protected static bool Drawn(string kind, string text) => GUI.drawn.Any(d => d.kind == kind && d.text == text);

    protected static T One<T>() where T : Object => Object.FindObjectOfType<T>();

    protected static T At<T>(float x, float y) where T : Component => Object.FindObjectsOfType<T>().Single(c => c.transform.position.x == x && c.transform.position.y == y);

    /// <summary>Plays Test.xml as the room's master with guests, and gives the local player.</summary>
    protected static Player StartGame(int guests = 0)
    {
        Engine.Load("GameScene");
        Press("Start Server");
        for (int i = 0; i < guests; i++) PhotonNetwork.OtherPlayerJoins();
        Press("LOAD");
        Press("START!");
        Frames(2);
        return Object.FindObjectsOfType<Player>().Single(p => p.photonView.isMine);
    }
}
