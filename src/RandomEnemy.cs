using UnityEngine;

/// <summary>
/// Play menu button for a random opponent: loads "RandomPlayer" once connected, where Server
/// searches for the match.
/// </summary>
public class RandomEnemy : MonoBehaviour {

	bool clicked;
	bool error_showed;

	//start make an connection to play google service
	void Start () {
		//set variable
		clicked = false;
		error_showed = false;

		//connect to google service and register events
		GooglePlayConnection.ActionConnectionResultReceived += ConnectionFinished;
		// ActionPlayerConnected also fires for connects the user did not ask for; ConnectedPlayer
		// checks clicked so only a tap leads to a scene change.
		GooglePlayConnection.ActionPlayerConnected += ConnectedPlayer;
	}
	//when button is clicked
	public void RandomButtonClicked () {
		clicked = true;

		//if already connected than change to game otherwise login on service google play
		if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) {
			// Not connected yet: the load happens later in ConnectedPlayer when the
			// player-connected event arrives.
			SA_Singleton<GooglePlayConnection>.instance.connect();
		} else {
			ConnectedPlayer();
		}
	}
	//if connection was not successful show error message
	void ConnectionFinished (GooglePlayConnectionResult result) {
		// Shown once per scene visit; unlike FriendEnemy, the message does not leave this menu.
		if(!result.IsSuccess && !error_showed) {
			AndroidMessage.Create(Languages.GetMenu(2), Languages.GetMenu(3));
			error_showed = true;
		}
	}
	//if the button was clicked and the connection to google service is successful change to game
	void ConnectedPlayer() {
		//if the button was already clicked the player will be transfered to the random game
		if(Application.loadedLevelName != "RandomPlayer" && clicked) {
			Application.LoadLevel("RandomPlayer");
		}
	}
	void OnDestroy() {
		//destroy connection events if user leave game
		GooglePlayConnection.ActionConnectionResultReceived -= ConnectionFinished;
		GooglePlayConnection.ActionPlayerConnected -= ConnectedPlayer;
	}

}
