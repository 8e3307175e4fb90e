/*
 * Draws the main menu as four image buttons. Play opens the game scene, the two lower side buttons
 * open the editor and the credits, and the top-right button quits the application.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public GUISkin playButton;
    public GUIStyle playStyle;
    public GUIStyle credStyle, editStyle, quitStyle;
    void OnGUI()
    {
        // Button sizes are fixed in pixels, while positions follow the screen size.
        if (GUI.Button(new Rect(Screen.width/2-100, Screen.height - Screen.height / 3, 200, 200), string.Empty, playStyle))
        {
            Application.LoadLevel("GameScene");
        }
        if (GUI.Button(new Rect(Screen.width / 2 + 100, Screen.height - Screen.height / 5, 100, 100), string.Empty, editStyle))
        {
            Application.LoadLevel("Editor");
        }
        if (GUI.Button(new Rect(Screen.width / 2 - 200, Screen.height - Screen.height / 5, 100, 100), string.Empty, credStyle))
        {
            Application.LoadLevel("Credits");
        }
        if (GUI.Button(new Rect(Screen.width - 100, 10, 100, 100), string.Empty, quitStyle))
        {
            Application.Quit();
        }
    }

	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
