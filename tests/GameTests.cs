/*
 * Each test starts a networked game through Play.StartGame as the room's master, then feeds input
 * through Input.axes and Input.keysDown, advances frames and checks positions, velocities,
 * renderer flags, Time.timeScale and the GUI.drawn list. Died reads a private Player flag, and
 * BackToTheMenu is the shared ending for tests that finish a game. Test.xml comes from the default
 * Assets folder unless a test writes its own into TempLevels first.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameTests : Play
{
    /// <summary>
    /// Reads the non-public instance field "died" by reflection; if Player loses or renames that
    /// field, GetField returns null and this throws NullReferenceException.
    /// </summary>
    static bool Died(Player p) => (bool)typeof(Player).GetField("died", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p);

    static void BackToTheMenu()
    {
        // Leaving a finished game must disconnect, put timeScale back to 1 after the game end set
        // it to 0, and show the MainMenu.
        Press("Main Menu");
        Assert.False(PhotonNetwork.connected);
        Assert.Equal(1, Time.timeScale);
        Assert.NotNull(One<MainMenu>());
    }

    [Fact]
    public void StartSpawnsEachPlayerOfTheRoomAtAFreeSpawnPoint()
    {
        var me = StartGame(guests: 1);
        // Cell positions come from Test.xml: a trigger with id 1 at (5,1), a door at (7,1) that
        // listens to id 1, and an exit at (11,1) that waits on id 2 and starts hidden.
        Assert.Equal(1, At<Trigger>(5, 1).triggerId);
        Assert.Equal(new[] { 1 }, At<Triggable>(7, 1).triggerIds);
        Assert.Equal(new[] { 2 }, At<EndScript>(11, 1).triggerIds);
        Assert.False(At<EndScript>(11, 1).renderer.enabled);
        Assert.All(Object.FindObjectsOfType<SpawnPoint>(), sp => Assert.True(sp.photonView.viewID > 0 && !sp.available && !sp.renderer.enabled));

        // The master is spawned as PlayerA at (3,1) with Player enabled and renderer hidden; the
        // guest's copy is PlayerB at (5,6), owned by the second playerList entry, with Player
        // disabled and renderer shown.
        Assert.Equal(("PlayerA(Clone)", 3f, 1f), (me.name, me.transform.position.x, me.transform.position.y));
        Assert.True(me.enabled);
        Assert.False(me.renderer.enabled);
        var other = Object.FindObjectsOfType<Player>().Single(p => p != me);
        Assert.Equal(("PlayerB(Clone)", 5f, 6f), (other.name, other.transform.position.x, other.transform.position.y));
        Assert.Equal(PhotonNetwork.playerList[1].ID, other.photonView.ownerId);
        Assert.False(other.enabled);
        Assert.True(other.renderer.enabled);
    }

    [Fact]
    public void AFifthPlayerSpawnsAsPlayerAAgain()
    {
        // Writes a Test.xml with five type-2 cells at x = 1..5, y = 1 into a fresh levels folder,
        // so StartGame loads it instead of the default.
        File.WriteAllText(TempLevels() + "/Test.xml", "<Level>" + string.Concat(Enumerable.Range(1, 5).Select(x => $"<Grid type=\"2\" coords=\"{x}, 1\" id=\"0\" />")) + "</Level>");
        StartGame(guests: 4);
        // Groups are ordered by name, so with the master plus four guests the counts 2,1,1,1 mean
        // four distinct names, the first of which is used twice.
        Assert.Equal(new[] { 2, 1, 1, 1 }, Object.FindObjectsOfType<Player>().GroupBy(p => p.name).OrderBy(g => g.Key).Select(g => g.Count()));
    }

    [Fact]
    public void AxisMovesWJumpsOnlyFromTheGroundAndSpaceFires()
    {
        var me = StartGame();
        Input.axes["Horizontal"] = 1;
        Frames(1);
        // Axis 1 gives x velocity 200/60 ≈ 3.333, and the same at 30 fps, so horizontal speed does
        // not scale with frame time.
        Assert.Equal(200f / 60, me.rigidbody2D.velocity.x, 3);
        Time.frameRate = 30;
        Frames(1);
        Assert.Equal(200f / 60, me.rigidbody2D.velocity.x, 3);
        Time.frameRate = 60;
        Input.axes["Horizontal"] = 0;
        Input.keysDown.Add(KeyCode.W);
        Frames(1);
        Assert.Equal(8, me.rigidbody2D.velocity.y);
        Frames(8);
        Input.keysDown.Add(KeyCode.W);
        Frames(1);
        Assert.Equal(8, me.rigidbody2D.velocity.y);

        Input.keysDown.Add(KeyCode.Space);
        Frames(1);
        // Space spawns one Bullet at the FireSlot child's x, more than 0.5 units right of the
        // player.
        var bullet = One<Bullet>().transform.position;
        Assert.Equal(me.transform.FindChild("FireSlot").position.x, bullet.x, 3);
        Assert.True(bullet.x > me.transform.position.x + 0.5f);
    }

    [Fact]
    public void NumberKeysTrackAnotherPlayerAndQuitKillsEveryone()
    {
        var me = StartGame(guests: 1);
        // Alpha1 moves the camera to the other player: after 30 frames its size is near 3 and its
        // y near that player's 6; a second press takes the size back to about 9.
        Input.keysDown.Add(KeyCode.Alpha1);
        Frames(30);
        Assert.InRange(Camera.main.orthographicSize, 3, 3.01f);
        Assert.Equal(6, Camera.main.transform.position.y, 1);
        Input.keysDown.Add(KeyCode.Alpha1);
        Frames(30);
        Assert.InRange(Camera.main.orthographicSize, 8.99f, 9);

        // Quit marks every player dead and stops time; the "lost" box and the local renderer only
        // appear after one more frame.
        Press("quit");
        Assert.True(Died(Object.FindObjectsOfType<Player>().Single(p => p != me)));
        Assert.True(Died(me));
        Assert.Equal(0, Time.timeScale);
        Frames(1);
        Assert.True(Drawn("Box", "lost"));
        Assert.True(me.renderer.enabled);
        BackToTheMenu();
    }

    [Fact]
    public void BulletFliesAlongItsFacingAndKillsThePlayerItMeets()
    {
        var me = StartGame();
        // Rotated by -90 degrees about z, the bullet faces down, so at 30 fps it moves at -500/60
        // in y while x stays at 3.
        var bullet = Object.Instantiate(Resources.Load("Prefabs/bullet"), new Vector3(3, 3, 0), Quaternion.Euler(new Vector3(0, 0, -90))) as GameObject;
        Time.frameRate = 30;
        Frames(2);
        Assert.Equal(-500f / 60, bullet.GetComponent<Rigidbody2D>().velocity.y, 3);
        Time.frameRate = 60;
        Assert.Equal(3, bullet.transform.position.x, 3);
        Assert.True(bullet.transform.position.y < 3);
        // Fifteen frames later the bullet has left Engine.objects after hitting the player below
        // it at (3,1).
        Frames(15);
        Assert.DoesNotContain(bullet, Engine.objects);
        Assert.True(Died(me));
        Assert.True(Drawn("Box", "lost"));
    }

    [Fact]
    public void BulletStopsAtASpikeAndTheSpikeKillsThePlayer()
    {
        var me = StartGame();
        // One frame of axis -1 turns the player left, so the shot heads toward the spike at (1,1);
        // the bullet is gone within 20 frames while the spike stays and the player lives.
        Input.axes["Horizontal"] = -1;
        Frames(1);
        Input.axes["Horizontal"] = 0;
        Input.keysDown.Add(KeyCode.Space);
        Frames(20);
        Assert.Empty(Object.FindObjectsOfType<Bullet>());
        Assert.NotNull(At<Spike>(1, 1));
        Assert.False(Died(me));

        Input.axes["Horizontal"] = -1;
        // Walking left into the spike kills the player and stops time.
        Frames(20);
        Assert.True(Died(me));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void SwitchOpensOnlyTheDoorsWithItsIdAndTheExitWins()
    {
        StartGame();
        var door = At<Triggable>(7, 1);
        var exit = At<EndScript>(11, 1);
        Input.axes["Horizontal"] = 1;
        // After 25 frames walking right the player has passed the trigger at x 5; the door at 7
        // has its renderer and collider off, but the exit has not yet won.
        Frames(25);
        Assert.False(door.renderer.enabled);
        Assert.False(door.GetComponent<BoxCollider2D>().enabled);
        Assert.False(exit.win);

        // Seventy-five more frames reach the exit at 11, which sets win, stops time and draws the
        // "win" box.
        Frames(75);
        Assert.True(exit.win);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Drawn("Box", "win"));
        BackToTheMenu();
    }
}
