/*
 * Runs the Photon lobby. It connects on Start, lists local level files and open rooms, and lets
 * the player create or join a room. Inside a room the master client presses LOAD, and an RPC runs
 * StartToTolad on every client to spawn the Spawner with the chosen level name. begin then hides
 * the lobby panels.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public class NetworkManager : MonoBehaviour {

    const string roomName = "RoomName";
    RoomInfo[] roomsList;
    bool begin = false;

    string levelName = "Test.xml";

    public GUIStyle necroStyle = new GUIStyle();

    public GUISkin necroSkin;
    public GUIStyle quitStyle;
    List<string> levels = new List<string>();
    void ReadLevel()
    {
        // Keeps every file in the levels folder except Unity's .meta files, storing only the
        // names, such as Test.xml.
        foreach (var l in Directory.GetFiles(Application.dataPath + "/Resources/XML/Levels"))
        {
            if(l.Split('.').Last() != "meta")
            {
                levels.Add(Path.GetFileName(l));
            }
        }
    }

    void Start()
    {
        PhotonNetwork.sendRate = 100;
        PhotonNetwork.sendRateOnSerialize = 50;
        // Clients that use a different version string are kept out of each other's rooms.
        PhotonNetwork.ConnectUsingSettings("0.1");
        ReadLevel();
        
    }

    void OnGUI()
    {
        GUI.skin = necroSkin;
        if (!PhotonNetwork.connected)
        {
            GUILayout.Label(PhotonNetwork.connectionStateDetailed.ToString());
        }
        else if (PhotonNetwork.room == null)
        {
            for (int i = 0; i < levels.Count; i++)
            {
                if (GUI.Button(new Rect(Screen.width / 2, Screen.height / 10 + Screen.height / 10 * i, Screen.width / 5, Screen.height / 10), levels[i]))
                {
                    levelName = levels[i];
                }
                // The chosen level is marked by an extra box drawn over its button.
                if (levelName == levels[i])
                {
                    GUI.Box(new Rect(Screen.width / 2, Screen.height / 10 + Screen.height / 10 * i, Screen.width / 5, Screen.height / 10), string.Empty);
                }
            }
            if (GUI.Button(new Rect(Screen.width - 100, 10, 100, 100), string.Empty, quitStyle))
            {
                Application.LoadLevel("MainScene");
            }

            // Create Room
            if (GUI.Button(new Rect(Screen.width / 2 - Screen.width / 5, Screen.height / 10, Screen.width / 5, Screen.height / 10), "Start Server"))
                PhotonNetwork.CreateRoom(roomName + System.Guid.NewGuid().ToString("N"), true, true, 5);

            // Join room
            if (roomsList != null)
            {
                // Join buttons start one row below Start Server. Each one is labelled with the
                // local level choice, not the room's.
                for (int i = 0; i < roomsList.Length; i++)
                    if (GUI.Button(new Rect(Screen.width / 2 - Screen.width / 5, Screen.height / 10 + Screen.height / 10 * (i + 1), Screen.width / 5, Screen.height / 10), "Join " + levelName))
                        PhotonNetwork.JoinRoom(roomsList[i].name);
            }
        }
        else
        {
            // begin is set before the RPC, so the LOAD button is gone on the next GUI pass.
            if (begin == false && PhotonNetwork.isMasterClient)
            {
                if (GUI.Button(new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2), "LOAD"))
                {
                    begin = true;
                    // PhotonTargets.All includes the sender, so the master spawns its own Spawner
                    // too.
                    GetComponent<PhotonView>().RPC("StartToTolad", PhotonTargets.All, levelName);
                }
            }
            else if (!begin && !PhotonNetwork.isMasterClient)
            {
                GUI.Box(new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2), "Waitin for server to start...");
            }
        }
    }

    private void OnReceivedRoomListUpdate()
    {
        // Photon calls this by name when the room list changes, and the cached array drives the
        // join buttons.
        roomsList = PhotonNetwork.GetRoomList();
    }

    private void OnJoinedRoom()
    {
        Debug.Log("Connected to Room");
    }

    [RPC]
    void StartToTolad(string level)
    {
        var spawner = Instantiate(Resources.Load("Prefabs/Spawner"), Vector3.zero, Quaternion.identity) as GameObject;
        spawner.GetComponent<Spawner>().levelName = level;
        // Setting begin here also hides the waiting box on clients that never pressed LOAD.
        begin = true;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The writing side sends its selected level and the reading side overwrites its own with
        // it.
        if (stream.isWriting)
        {
            stream.SendNext(levelName);
        }
        else
        {
            levelName = (string)stream.ReceiveNext();
        }
    }
}
