/*
 * Lets a user paint tiles onto Manager's grid and save them to XML. Each frame the brush snaps to
 * the mouse's integer world cell. Left click registers the cell and spawns the chosen prefab, and
 * right click unregisters the cell and destroys what sits there. Keys 1–7 pick the type, the
 * scroll wheel sets the link id, and keypad Enter saves under the typed name.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelEditor : MonoBehaviour
{
    /// <summary>
    /// Maps each tile type number to its prefab. Start fills it with keys 1 to 7, the same numbers
    /// the number keys select and Manager stores.
    /// </summary>
    Dictionary<int, GameObject> idDict = new Dictionary<int, GameObject>();
    GameObject brush;
    GameObject brick;
    GameObject spawnPoint;
    GameObject spike;
    GameObject trigger;
    GameObject triggerable, triggerableNT;
    GameObject endTile;

    int currentType = 1;
    public GUIStyle quitStyle;
    public GUISkin skin;

    /// <summary>
    /// Link id written into triggers and into the objects they open. It changes by one on each
    /// frame the wheel moves and has no bounds, so it can go negative.
    /// </summary>
    int id = 0;

    string levelName = "Test";

    void OnGUI()
    {
        GUI.skin = skin;
        GUI.Label(new Rect(10, 30, 150, 30), "id: " + id.ToString());
        GUI.Label(new Rect(10, 90, 150, 30), "type: " + currentType.ToString());
        // The name is capped at 20 characters, and WriteXML adds the .xml extension when saving.
        levelName = GUI.TextField(new Rect(10, 150, 150, 50), levelName, 20);
        if (GUI.Button(new Rect(Screen.width - 100, 10, 100, 100), string.Empty, quitStyle))
        {
            Application.LoadLevel("MainScene");
        }
    }

    void Start()
    {
        brush = Instantiate(Resources.Load("Prefabs/Brush"), Vector2.zero, Quaternion.identity) as GameObject;

        brick = Resources.Load("Prefabs/Brick") as GameObject;
        spawnPoint = Resources.Load("Prefabs/SpawnPoint") as GameObject;
        spike = Resources.Load("Prefabs/Spike") as GameObject;
        trigger = Resources.Load("Prefabs/Trigger") as GameObject;
        triggerable = Resources.Load("Prefabs/Triggable") as GameObject;
        triggerableNT = Resources.Load("Prefabs/TriggableNT") as GameObject;

        endTile = Resources.Load("Prefabs/EndTile") as GameObject;

        idDict.Add(1, brick);
        idDict.Add(2, spawnPoint);
        idDict.Add(3, spike);
        idDict.Add(4, trigger);
        idDict.Add(5, triggerable);
        idDict.Add(6, triggerableNT);
        idDict.Add(7, endTile);
    }

    // Update is called once per frame
    void Update()
    {
        var mouse = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
        var target = Camera.main.ScreenToWorldPoint(mouse);
        // The cast truncates toward zero, so a mouse at world (3.8, 2.2) puts the brush on cell
        // (3, 2), and -0.7 also lands on 0.
        brush.transform.position = new Vector2((int)target.x, (int)target.y);
        if (Input.GetMouseButtonDown(0))
        {
            // A prefab is spawned only when Manager accepts the cell, which keeps the grid and the
            // scene in step. An out-of-range or occupied cell is logged instead.
            if (Manager.RegisterGrid((int)brush.transform.position.x, (int)brush.transform.position.y, currentType, id))
            {
                var placed = Instantiate(idDict[currentType], brush.transform.position, Quaternion.identity) as GameObject;
                placed.name = currentType.ToString();

                // Type 4 carries a single trigger id, while types 5 to 7 are Triggable objects
                // that add the id to their list.
                if (currentType == 4) { placed.GetComponent<Trigger>().triggerId = id; }
                else if (currentType == 5 || currentType == 6 || currentType == 7)
                {
                    placed.GetComponent<Triggable>().triggerIds.Add(id);
                }
            }
            else
            {
                Debug.LogError("Cell is not empty or out of range! ");
            }
        }
        if (Input.GetMouseButtonDown(1))
        {
            if (Manager.Unregister((int)brush.transform.position.x, (int)brush.transform.position.y))
            {
                // A zero-length ray at the brush position returns whatever collider lies under
                // that point.
                var hit = Physics2D.Raycast(brush.transform.position, Vector2.zero);
                if (hit.collider != null) Destroy(hit.collider.gameObject);
            }
        }

        if (Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            id++;
        }
        if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            id--;
        }
        if (Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            if (Manager.WriteXML(levelName))
            {
                Debug.Log("Level is saved as " + levelName);
            }
            else
            {
                Debug.LogError("Failed to save level!");
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            currentType = 1;
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            currentType = 2;
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            currentType = 3;
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            currentType = 4;
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            currentType = 5;
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            currentType = 6;
        }
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            currentType = 7;
        }
    }
}
