using UnityEngine;
using System.Security.Policy;

public class ChangeScene: MonoBehaviour {
	//This method makes a switch to another scene
	public void LoadScene (string SceneName) {
		// Public so UI buttons can call it with a scene name.
		Application.LoadLevel(SceneName);
	}
}
