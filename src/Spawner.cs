/*
 * Builds a level from XML grid data and, once the master client presses START, places networked
 * players at spawn points. Start loads the grid through Manager, maps each cell's type code to a
 * prefab and instantiates it at its cell coordinates, giving trigger-related cells their id. OnGUI
 * shows the START button only to the master client and sets the begin flag. Update reads that flag
 * once the level exists and runs the spawning pass on the master client until one player has been
 * spawned.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{

    /// <summary>
    /// Keys are the grid type codes 1 to 7, filled in Start before the grid walk; any other code
    /// makes the lookup throw.
    /// </summary>
    private Dictionary<int, GameObject> idDict;
    /// <summary>
    /// Collects every spawn-point object created in Start, networked or local.
    /// </summary>
    private List<GameObject> spawners;
    /// <summary>
    /// Set on the first successful spawn; it stops Update from running the spawning pass again.
    /// </summary>
    private bool spawned;

    //Game start
    private bool begin;
    public GUISkin skin;

    /// <summary>
    /// Level file name passed to Manager.ReadXML in Start.
    /// </summary>
    public string levelName = "Test.xml";

    public string prefab = "Prefabs/Player";
    /// <summary>
    /// Start appends four prefab names after any entries already in this list, and Update picks
    /// them in turn by spawn count.
    /// </summary>
    public List<string> prefabs = new List<string>();
    void OnGUI()
    {
        GUI.skin = skin;
        // The button's press sets begin, which Update needs before it spawns anyone.
        if (!begin && PhotonNetwork.isMasterClient)
        {
            if (GUI.Button(new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2), "START!"))
                begin = true;
        }
    }

    void Start()
    {
        prefabs.Add("PlayerA");
        prefabs.Add("PlayerB");
        prefabs.Add("PlayerC");
        prefabs.Add("PlayerD");

        spawners = new List<GameObject>();
        //Read from XML
        Manager.ReadXML(levelName);

        //Initialize id Dictionary
        idDict = new Dictionary<int, GameObject>();
        idDict.Add(1, Resources.Load("Prefabs/Brick") as GameObject);
        idDict.Add(2, Resources.Load("Prefabs/SpawnPoint") as GameObject);
        idDict.Add(3, Resources.Load("Prefabs/Spike") as GameObject);
        idDict.Add(4, Resources.Load("Prefabs/Trigger") as GameObject);
        idDict.Add(5, Resources.Load("Prefabs/Triggable") as GameObject);
        idDict.Add(6, Resources.Load("Prefabs/TriggableNT") as GameObject);
        idDict.Add(7, Resources.Load("Prefabs/EndTile") as GameObject);

        //Create objects at their grid positions from the information in XML
        for (int x = 0; x < Manager.width; x++)
        {
            for (int y = 0; y < Manager.height; y++)
            {
                //The grid is empty space
                if (Manager.grid[x, y] == null)
                    continue;

                // Spawn points, type 2, take the branch below so the master client can create them
                // over the network.
                if (Manager.grid[x, y].type != 2)
                {
                    //Create object in the scene
                    GameObject obj = Instantiate(idDict[Manager.grid[x, y].type],
                        new Vector2(x, y), Quaternion.identity) as GameObject;

                    //Name object after its grid entry
                    obj.name = Manager.grid[x, y].ToString();

                    //Set id for all trigger
                    if (Manager.grid[x, y].type == 4)
                        obj.GetComponent<Trigger>().triggerId = Manager.grid[x, y].id;
                    //Set id for all Triggabel
                    else if (Manager.grid[x, y].type == 5 || Manager.grid[x, y].type == 6 || Manager.grid[x, y].type == 7)
                        obj.GetComponent<Triggable>().triggerIds.Add(Manager.grid[x, y].id);
                }
                else if (Manager.grid[x, y].type == 2)
                {
                    GameObject obj;
                    // Only a connected master client creates a networked spawn point; every other
                    // case makes a local copy.
                    if (PhotonNetwork.connected && PhotonNetwork.isMasterClient)
                        obj = PhotonNetwork.Instantiate("Prefabs/SpawnPoint", new Vector2(x, y), Quaternion.identity, 0);
                    else
                        obj = Instantiate(idDict[Manager.grid[x, y].type],
                        new Vector2(x, y), Quaternion.identity) as GameObject;

                    //Name object after its grid entry
                    obj.name = Manager.grid[x, y].ToString();
                    spawners.Add(obj);
                }
            }
        }
    }

    void Update()
    {
        if (begin && !spawned)
        {
            // Counts successful spawns in this pass, indexing the prefab list.
            int j = 0;
            if (PhotonNetwork.connected && PhotonNetwork.isMasterClient)
            {
                foreach (PhotonPlayer player in PhotonNetwork.playerList)
                {
					foreach (SpawnPoint sp in GameObject.FindObjectsOfType<SpawnPoint>())
                    {
                        // j advances only on a successful spawn, so the n-th spawned player gets
                        // prefabs[n-1], e.g. the second gets PlayerB; a fifth starts again at PlayerA.
                        if (sp.SpawnPlayer(player, "Prefabs/" + prefabs[j % prefabs.Count]))
                        {
                            j++;
                            spawned = true;
							break;
                        }
                    }
                }

                // If no spawn point accepted any player, spawned stays false, so Update runs the
                // pass again next frame.
                if (!spawned && PhotonNetwork.connected == true)
                {
                    Debug.LogError("There is no space in this room!");
                    return;
                }
            }
        }
    }
}
