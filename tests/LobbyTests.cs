/*
 * Checks the lobby in GameScene: level files from the levels folder are listed as buttons, a
 * chosen level is highlighted, and only the master gets LOAD, which passes the chosen name to the
 * Spawner. A client that joins another room sees a waiting box instead.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LobbyTests : Play
{
    [Fact]
    public void LobbyListsLevelsAndTheMasterLoadsTheChosenOne()
    {
        var levels = TempLevels();
        File.WriteAllText(levels + "/A.xml", "<Level />");
        File.WriteAllText(levels + "/Test.xml", "<Level />");
        Engine.Load("GameScene");
        Press("A.xml");
        Frames(1);
        Assert.True(PhotonNetwork.connected);
        Assert.True(Drawn("Button", "Test.xml"));
        var box = GUI.drawn.Find(d => d.kind == "Box");
        // The selection box is drawn on the same rect as the pressed level's button.
        Assert.Equal(GUI.drawn.Find(d => d.text == "A.xml").rect, box.rect);

        Press("Start Server");
        Assert.True(PhotonNetwork.isMasterClient);
        Press("LOAD");
        Assert.Equal("A.xml", One<Spawner>().levelName);
    }

    [Fact]
    public void AnotherPlayersRoomShowsJoinAndJoiningShowsTheWaitingBox()
    {
        Engine.Load("GameScene");
        Frames(1);
        // The other room's button is labelled with its level, Test.xml, while the joined room
        // keeps the name "Theirs".
        PhotonNetwork.OtherPlayerOpensRoom("Theirs");
        Press("Join Test.xml");
        Assert.Equal("Theirs", PhotonNetwork.room.name);
        Assert.False(PhotonNetwork.isMasterClient);
        Frames(1);
        Assert.True(Drawn("Box", "Waitin for server to start..."));
        Assert.False(Drawn("Button", "LOAD"));
    }
}
