/*
 * Checks the Escape key every frame and maps the current scene to its parent. In the main menu it
 * quits the application, and in the other listed scenes it loads the menu above. In any unlisted
 * scene it does nothing. Scene names are compared as exact strings.
 */
using UnityEngine;

//Class to make some hardkey escapements
public class BackScript : MonoBehaviour
{
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(Application.loadedLevelName == "MainMenu") {
				Application.Quit();
			} else if (Application.loadedLevelName == "PlayMenu") {
				Application.LoadLevel("MainMenu");
			} else if (Application.loadedLevelName == "SinglePlayer") {
				Application.LoadLevel("PlayMenu");
			} else if (Application.loadedLevelName == "Share") {
				Application.LoadLevel("MainMenu");
			} else if (Application.loadedLevelName == "Tutorial") {
				Application.LoadLevel("MainMenu");
			} else if (Application.loadedLevelName == "RandomPlayer") {
				Application.LoadLevel("PlayMenu");
			} else if (Application.loadedLevelName == "FriendPlayer") {
				Application.LoadLevel("FriendMenu");
			} else if (Application.loadedLevelName == "FriendMenu") {
				Application.LoadLevel("PlayMenu");
			}
		}
	}
}
