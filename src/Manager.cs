/*
 * Holds one static 19 by 15 grid of placed tiles and moves it to and from XML files. RegisterGrid
 * and Unregister guard the bounds. WriteXML writes one Grid element per filled cell, and ReadXML
 * feeds each element back through RegisterGrid. Both file methods pass the name through LevelPath,
 * which keeps paths inside the Resources levels folder.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;

[System.Serializable]
public class Grid
{
    public int x, y, id;
    /// <summary>
    /// -1 is the default; passed to RegisterGrid, it means check the cell but store nothing.
    /// </summary>
    public int type = -1;
    public Grid() { }
    public Grid(int _x, int _y, int _type)
    {
        x = _x;
        y = _y;
        type = _type;
    }
    public Grid(int _x, int _y, int _type, int _id)
    {
        x = _x;
        y = _y;
        type = _type;
        id = _id;
    }
}

public static class Manager
{
    #region Variables
    public static int height = 15;
    public static int width = 19;
    /// <summary>
    /// Built once from the starting width and height, so changing those fields later does not
    /// resize it. Empty cells are null.
    /// </summary>
    public static Grid[,] grid = new Grid[width, height];
    public static int id = 0;

    public static GameMode mode = GameMode.InGame;
    #endregion

    #region API

    /// <summary>
    /// Function that registers a grid cell if it is free and in range.
    /// </summary>
    public static bool RegisterGrid(int x, int y, int type = -1, int id = 0)
    {
        // Fails on out-of-range or occupied cells. For example, (19, 0) fails because width is 19.
        // With type -1 the call only checks and stores nothing.
        if (x < 0 || x >= width || y < 0 || y >= height || grid[x, y] != null)
        {
            return false;
        }
        if (type != -1)
        {
            grid[x, y] = new Grid(x, y, type, id);
        }
        return true;
    }

    /// <summary>
    /// Function that clears a grid cell.
    /// </summary>
    public static bool Unregister(int x, int y)
    {
        // Returns true for any in-range cell, whether or not it held a tile.
        if(x < 0 || x >= width || y < 0 || y >= height)
        {
            return false;
        }
        else
        {
            grid[x, y] = null;
            return true;
        }
    }

    /// <summary>
    /// Function that writes level to XML
    /// </summary>
    public static bool WriteXML(string levelName)
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.IndentChars = "\t";
        try
        {
            string path = LevelPath(levelName + ".xml");
            if (path == null)
            {
                return false;
            }
            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("Level");
                // Cells are written with x as the outer loop and y as the inner one, and coords as
                // "x, y" text that StringToVector2 reads back.
                for (int i = 0; i < width; i++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        if (grid[i, j] != null)
                        {
                            writer.WriteStartElement("Grid");
                            writer.WriteAttributeString("type", grid[i, j].type.ToString());
                            writer.WriteAttributeString("coords", grid[i, j].x.ToString() + ", " + grid[i, j].y.ToString());
                            writer.WriteAttributeString("id", grid[i, j].id.ToString());
                            writer.WriteEndElement();
                        }
                    }
                }
                writer.WriteEndElement();
            }
        }
        catch
        {
            // Any exception while writing, such as a missing folder, makes this return false
            // instead of throwing.
            return false;
        }
        return true;
    }

    /// <summary>
    /// Function that reads level from XML
    /// </summary>
    public static void ReadXML(string levelName)
    {
        Debug.LogWarning("Reding " + levelName);
        // No extension is added here, unlike in WriteXML, so the caller passes the full file name.
        string path = LevelPath(levelName);
        if (path == null)
        {
            Debug.LogError("Level is not inside the levels folder: " + levelName);
            return;
        }
        XmlDocument doc = new XmlDocument();
        // With no resolver, loading does not fetch external DTDs or entities.
        doc.XmlResolver = null;
        doc.Load(path);

        foreach (XmlNode n in doc)
        {
            if (n.Name == "Level")
            {
                ReadLevel(n);
            }
        }
    }

    private static string LevelPath(string fileName)
    {
        // The base is normalized and made to end with a separator, so a sibling folder such as
        // Levels2 cannot pass the prefix test; a name like "../x.xml" resolves outside and yields
        // null.
        string baseDir = Path.GetFullPath(Application.dataPath + "/Resources/XML/Levels/");
        if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseDir.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            baseDir += Path.DirectorySeparatorChar;
        }
        string full = Path.GetFullPath(Application.dataPath + "/Resources/XML/Levels/" + fileName);
        return full.StartsWith(baseDir, StringComparison.Ordinal) ? full : null;
    }

    private static void ReadLevel(XmlNode node)
    {
        foreach (XmlNode n in node.ChildNodes)
        {
            if (n.Name == "Grid")
            {
                var coords = StringToVector2(n.Attributes["coords"].Value);
                // The grid is not cleared first, so a cell that is already filled makes this fail
                // and only log.
                if (!RegisterGrid((int)coords.x, (int)coords.y, int.Parse(n.Attributes["type"].Value), int.Parse(n.Attributes["id"].Value)))
                {
                    Debug.Log("Wow! there is something wrong!!!");
                }
            }
        }
    }
    /// <summary>
    /// Function that converts numbers in string (if it is 2 numbers only) to Vector2
    /// </summary>
    public static Vector2 StringToVector2(string s)
    {
        float x, y;
        // "(3, 5)" trims to "3, 5" and gives (3, 5). float.Parse skips the space, parts past the
        // second are ignored, and fewer than two parts throw.
        string trimmed = s.Trim(new char[] { '(', ')' });
        x = float.Parse(trimmed.Split(new char[] { ',' })[0]);
        y = float.Parse(trimmed.Split(new char[] { ',' })[1]);
        return new Vector2(x, y);
    }

    #endregion
}
