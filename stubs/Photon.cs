// Stand-in for Photon's client library and its server, which cannot be had here: one client in
// this process, a lobby and rooms held in memory, no network. It holds only the members that the
// game's scripts call, and two calls with which the start stands in for other clients. No
// serialisation loop runs, as there is no other client to send to.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class PunBehaviour : MonoBehaviour { }
}

public enum PeerState { Disconnected, JoinedLobby, Joined }

public enum PhotonTargets { All }

public class PhotonPlayer
{
    public readonly int ID;
    public PhotonPlayer(int id) { ID = id; }
}

public class RoomInfo
{
    public string name { get; internal set; }
    internal bool open, visible;
    internal int maxPlayers;
    internal PhotonPlayer master;
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
}

public class PhotonMessageInfo { }

/// <summary>What the owner's copy writes, in order, for the other copies to read back.</summary>
public class PhotonStream
{
    readonly Queue<object> data = new Queue<object>();
    public bool isWriting;
    public PhotonStream(bool isWriting) { this.isWriting = isWriting; }
    public void SendNext(object obj) => data.Enqueue(obj);
    public object ReceiveNext() => data.Dequeue();
}

public class PhotonView : Component
{
    public int ownerId, viewID;
    public bool isMine => ownerId == PhotonNetwork.player.ID;
    public void TransferOwnership(int newOwnerId) => ownerId = newOwnerId;

    /// <summary>Calls the [RPC] methods of that name on this object's scripts; every client is this one.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        foreach (var b in gameObject.components.OfType<UnityEngine.MonoBehaviour>().ToList())
        {
            var m = b.Find(methodName);
            if (m != null && m.IsDefined(typeof(UnityEngine.RPC), false)) m.Invoke(b, parameters);
        }
    }
}

public static class PhotonExtensions
{
    public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
}

public static class PhotonNetwork
{
    static readonly List<RoomInfo> rooms = new List<RoomInfo>();
    static int lastPlayerId = 1, lastViewId;
    public static readonly PhotonPlayer player = new PhotonPlayer(1);
    public static bool connected;
    public static PeerState connectionStateDetailed;
    public static RoomInfo room;
    public static int sendRate, sendRateOnSerialize;

    public static PhotonPlayer[] playerList => room == null ? new[] { player } : room.players.ToArray();
    public static bool isMasterClient => room != null && room.master == player;

    /// <summary>Connects at once to the lobby in this process.</summary>
    public static void ConnectUsingSettings(string gameVersion)
    {
        connected = true;
        connectionStateDetailed = PeerState.JoinedLobby;
        Engine.Broadcast("OnReceivedRoomListUpdate");
    }

    public static RoomInfo[] GetRoomList() => rooms.Where(r => r.visible).ToArray();

    public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
    {
        var r = new RoomInfo { name = roomName, visible = isVisible, open = isOpen, maxPlayers = maxPlayers, master = player };
        rooms.Add(r);
        Enter(r);
    }

    public static void JoinRoom(string roomName)
    {
        var r = rooms.Find(x => x.name == roomName);
        if (r != null && r.open && r.players.Count < r.maxPlayers) Enter(r);
        else Debug.LogError("Cannot join room " + roomName);
    }

    static void Enter(RoomInfo r)
    {
        r.players.Add(player);
        room = r;
        connectionStateDetailed = PeerState.Joined;
        Engine.Broadcast("OnJoinedRoom");
    }

    /// <summary>Leaves the room, which goes when no one is left in it.</summary>
    public static void Disconnect()
    {
        if (room != null)
        {
            room.players.Remove(player);
            if (room.players.Count == 0) rooms.Remove(room);
        }
        room = null;
        connected = false;
        connectionStateDetailed = PeerState.Disconnected;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName), position, rotation);
        var view = go.GetPhotonView();
        view.ownerId = player.ID;
        view.viewID = ++lastViewId;
        return go;
    }

    /// <summary>Another client opens a room, which shows in the lobby.</summary>
    public static void OtherPlayerOpensRoom(string roomName)
    {
        var other = new PhotonPlayer(++lastPlayerId);
        var r = new RoomInfo { name = roomName, visible = true, open = true, maxPlayers = 5, master = other };
        r.players.Add(other);
        rooms.Add(r);
        Engine.Broadcast("OnReceivedRoomListUpdate");
    }

    /// <summary>Another client joins the room that this one is in.</summary>
    public static void OtherPlayerJoins() => room?.players.Add(new PhotonPlayer(++lastPlayerId));
}
