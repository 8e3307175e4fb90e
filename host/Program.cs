// The start. It does the part of the engine's work that Unity would, and no more: it builds the
// game's scenes and prefabs in code (Scenes.Register, which the tests call too), then runs frames
// for the commands typed on standard input and prints what each drew.
using System;
using System.Linq;
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Engine.scenes["MainScene"] = () =>
        {
            Camera();
            var menu = new GameObject("MainMenu").AddComponent<MainMenu>();
            menu.playStyle = Style("play");
            menu.editStyle = Style("editor");
            menu.credStyle = Style("credits");
            menu.quitStyle = Style("quit");
        };
        Engine.scenes["Credits"] = () =>
        {
            Camera();
            new GameObject("Credits").AddComponent<Credits>();
        };
        Engine.scenes["Editor"] = () =>
        {
            Camera();
            new GameObject("Init").AddComponent<Init>().mode = GameMode.Editor;
            new GameObject("LevelEditor").AddComponent<LevelEditor>().quitStyle = Style("quit");
        };
        Engine.scenes["GameScene"] = () =>
        {
            Camera();
            new GameObject("Init").AddComponent<Init>().mode = GameMode.InGame;
            var lobby = new GameObject("NetworkManager");
            lobby.AddComponent<NetworkManager>().quitStyle = Style("quit");
            lobby.AddComponent<PhotonView>();
        };

        Prefab("Brush", go => go.AddComponent<Renderer>());
        Prefab("Brick", Tile);
        Prefab("SpawnPoint", go => { Tile(go); go.AddComponent<SpawnPoint>(); go.AddComponent<PhotonView>(); });
        Prefab("Spike", go => { Tile(go); go.AddComponent<Spike>(); });
        Prefab("Trigger", go => { Tile(go); go.AddComponent<Trigger>(); });
        Prefab("Triggable", go => { Tile(go); go.AddComponent<Triggable>(); });
        Prefab("TriggableNT", go => { Tile(go); go.AddComponent<Triggable>(); });
        Prefab("EndTile", go => { Tile(go); go.AddComponent<EndScript>().pic = new Texture2D { name = "win" }; });
        Prefab("Spawner", go => go.AddComponent<Spawner>());
        Prefab("bullet", go =>
        {
            go.AddComponent<Bullet>();
            go.AddComponent<PhotonView>();
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        });
        foreach (var name in new[] { "Player", "PlayerA", "PlayerB", "PlayerC", "PlayerD" })
        {
            Prefab(name, go =>
            {
                Tile(go);
                var player = go.AddComponent<Player>();
                player.quitStyle = Style("quit");
                player.pic = new Texture2D { name = "lost" };
                go.AddComponent<PlayerVisualizer>();
                go.AddComponent<PhotonView>();
                go.AddComponent<Rigidbody2D>();
                go.AddComponent<Animator>();
                var fireSlot = new GameObject("FireSlot");
                fireSlot.transform.parent = go.transform;
                fireSlot.transform.localPosition = new Vector3(0.8f, 0, 0);
            });
        }
    }

    /// <summary>Every scene's camera frames the 19×15 grid.</summary>
    static void Camera()
    {
        var cam = new GameObject("Main Camera").AddComponent<Camera>();
        cam.transform.position = new Vector3(9, 7, -10);
        cam.orthographicSize = 9;
    }

    /// <summary>Art is missing: a style only has the name that tells its button apart.</summary>
    static GUIStyle Style(string name) => new GUIStyle { name = name };

    static void Prefab(string name, Action<GameObject> build) => Engine.prefabs["Prefabs/" + name] = build;

    /// <summary>A piece that the editor places: shown, and found by a right click.</summary>
    static void Tile(GameObject go)
    {
        go.AddComponent<Renderer>();
        go.AddComponent<BoxCollider2D>();
    }
}

public static class Program
{
    const string Commands = "commands: click X Y, rclick X Y, mouse X Y, key NAME, axis NAME VALUE, wheel VALUE, type TEXT, frames N, objects, room NAME, guest";

    public static void Main()
    {
        Scenes.Register();
        Engine.Load("MainScene");
        string line;
        while (!Application.quitCalled && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            int frames = 1;
            try
            {
                switch (words[0])
                {
                    case "click": Input.Click(0, float.Parse(words[1]), float.Parse(words[2])); break;
                    case "rclick": Input.Click(1, float.Parse(words[1]), float.Parse(words[2])); break;
                    case "mouse": Input.MoveMouse(float.Parse(words[1]), float.Parse(words[2])); break;
                    case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(words[1])); break;
                    case "axis": Input.axes[words[1]] = float.Parse(words[2]); break;
                    case "wheel": Input.wheel = float.Parse(words[1]); break;
                    case "type": Input.typed = line.Trim().Substring(4).Trim(); break;
                    case "frames": frames = int.Parse(words[1]); break;
                    case "room": PhotonNetwork.OtherPlayerOpensRoom(words[1]); break;
                    case "guest": PhotonNetwork.OtherPlayerJoins(); break;
                    case "objects": break;
                    default: Console.WriteLine(Commands); continue;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine(Commands);
                continue;
            }
            for (int i = 0; i < frames; i++) Engine.Frame();
            if (words[0] == "objects")
            {
                foreach (var o in Engine.objects)
                {
                    var r = o.GetComponent<Renderer>();
                    var components = string.Join(", ", o.components.Select(c => c.GetType().Name));
                    Console.WriteLine($"object {o.name} [{components}] at {o.transform.position}{(r == null ? "" : r.enabled ? " shown" : " hidden")}");
                }
            }
            foreach (var d in GUI.drawn) Console.WriteLine($"{d.kind} [{d.style}] \"{d.text}\" {d.rect}");
        }
    }
}
