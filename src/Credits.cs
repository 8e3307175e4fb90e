/*
 * Shows a centred credits box in the given skin, with a button under it that loads the main scene.
 * All widths and positions follow the screen size.
 */
using UnityEngine;

public class Credits : MonoBehaviour {
    public GUISkin skin;
    void OnGUI()
    {
        GUI.skin = skin;
        // An empty box is drawn first in the same rectangle, and the text box is drawn over it.
        GUI.Box(new Rect(Screen.width / 4, Screen.height / 3, Screen.width / 2, 200), string.Empty);
        GUI.Box(new Rect(Screen.width / 4, Screen.height / 3, Screen.width / 2, 200), "Programmers\n\nJordan Miller\nSam Taylor\n\n2D Artists\n\nRiley Brooks\nCasey Morgan\n\nNetwork is handled with help of PhotonNetwork");
        // Sits 10 pixels below the 200-pixel-tall box.
        if(GUI.Button(new Rect(Screen.width / 4, Screen.height / 3 + 210, Screen.width / 2, 50), "Main Menu"))
        {
            Application.LoadLevel("MainScene");    
        }
    }
}
