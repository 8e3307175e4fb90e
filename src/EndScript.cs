/*
 * Acts as the level-end target. In game mode it is invisible and has no collider. Once Open is
 * called, it freezes time and shows a win picture with a button back to the menu.
 */
using UnityEngine;

public class EndScript : Triggable
{

    public bool win = false;
    public Texture2D pic;
    public GUISkin skin;

    void OnGUI()
    {
        GUI.skin = skin;
        if (win)
        {
            GUI.Box(new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2), pic);
            if (GUI.Button(new Rect(Screen.width / 4, Screen.height / 4 * 3, Screen.width / 2, Screen.height / 5), "Main Menu"))
            {
                PhotonNetwork.Disconnect();
                // Time.timeScale is global and keeps its value across scene loads, so it must be
                // set back to 1 before leaving.
                Time.timeScale = 1;
                Application.LoadLevel("MainScene");
            }
        }
    }

    // Use this for initialization
    void Start () {
        if (Manager.mode == GameMode.InGame)
        {
            renderer.enabled = false;
            GetComponent<BoxCollider2D>().enabled = false;
        }
        
    }
    
    public override void Open()
    {
        win = true;
        Time.timeScale = 0;
    }
}
