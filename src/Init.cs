using UnityEngine;

public class Init : MonoBehaviour {

    public GameMode mode = GameMode.InGame;

	// Use this for initialization
	void Start () {
        // Copies the inspector-chosen mode into the static Manager.mode.
        Manager.mode = mode;
	}
	
}
