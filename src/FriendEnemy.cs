using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Scene script for the friend menu: connects to Google Play, lets the user open received
/// invitations or invite one friend, and loads "FriendPlayer" once a match is formed.
/// </summary>
public class FriendEnemy: MonoBehaviour {

	AndroidMessage msg;
	public Text InvitationsNr;
	AndroidDialog dialog;
	/// <summary>
	/// Set in Start when already connected, otherwise only by a ConnectionFinished callback; both
	/// buttons do nothing while it is false.
	/// </summary>
	bool connected;
	/// <summary>
	/// Click guards: they keep a second tap from opening the box again and adding the same handlers
	/// twice, which would make each callback run twice.
	/// </summary>
	bool getinvite_clicked;
	bool setinvite_clicked;
	bool error_showed;
	/// <summary>
	/// True while one WaitForOpponent wait is running; FriendInvited and WaitForOpponent both check
	/// it so only one 25 second timer runs at a time.
	/// </summary>
	bool waiting_for_opponent;

	//Start create connection to google service
	void Start() {
		//set variables
		getinvite_clicked = false;
		setinvite_clicked = false;
		waiting_for_opponent = false;
		error_showed = false;

		//disconnect from the room for changing matches
		SA_Singleton<GooglePlayRTM>.instance.LeaveRoom();

		//connection to service google play
		GooglePlayConnection.ActionConnectionResultReceived += ConnectionFinished;
		// The handler is attached before this check, so a connect result that arrives later still
		// reaches ConnectionFinished.
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			connected = true;
			SA_Singleton<GooglePlayInvitationManager>.instance.RegisterInvitationListener();
			GooglePlayInvitationManager.ActionInvitationReceived += ActionInvitationReceived;
		} else {
			connected = false;
			SA_Singleton<GooglePlayConnection>.instance.connect();
		}
	}
	//Start show invitations from other users
	public void GetInvitationButton () {
		//get invitations
		if(connected && !getinvite_clicked) {
			//set variables
			getinvite_clicked = true;

			//register for events when the friend accept the invitation, once even if the inbox was opened before
			GooglePlayInvitationManager.ActionInvitationAccepted -= InvitationClicked;
			GooglePlayInvitationManager.ActionInvitationAccepted += InvitationClicked;
			// Closing the inbox without accepting resets the guard so the button works again.
			GooglePlayInvitationManager.ActionInvitationInboxClosed += InvitationCanceled;

			//open the invitationbox
			SA_Singleton<GooglePlayRTM>.instance.OpenInvitationInBoxUI();
		}
	}
	//if the invitationbox is closed nobody accepted the invitation
	void InvitationCanceled (AN_InvitationInboxCloseResult result) {
		getinvite_clicked = false;
	}
	//the invitation is accepted from a friend
	void InvitationClicked (GP_Invite result) {
		getinvite_clicked = false;

		//if the invitation is an invitation for playing a game
		if(result.InvitationType == GP_InvitationType.REQUEST) {
			//free resources
			AndroidNativeUtility.HidePreloader ();
			// Handlers are removed before accepting so a second accept event cannot start another
			// scene change.
			SA_Singleton<GooglePlayInvitationManager>.instance.UnregisterInvitationListener();
			GooglePlayInvitationManager.ActionInvitationAccepted -= InvitationClicked;
			GooglePlayInvitationManager.ActionInvitationInboxClosed -= InvitationCanceled;

			//accept the invitation, that the user start the game
			SA_Singleton<GooglePlayRTM>.instance.AcceptInvitation(result.Id);

			//change to the game
			StartCoroutine(ChangeSceneAfterAcception());
		}
	}
	//waittime to start the game
	IEnumerator ChangeSceneAfterAcception() {
		//wait one second
		yield return new WaitForSeconds(1f);
		// The one second wait gives AcceptInvitation time to start before this scene and its
		// handlers are destroyed.
		Application.LoadLevel("FriendPlayer");
	}
	//when the user get an invitation
	void ActionInvitationReceived(GP_Invite invitation) {
		//register for the event when a friend accept our invitation, once for all invitations
		GooglePlayInvitationManager.ActionInvitationAccepted -= InvitationClicked;
		GooglePlayInvitationManager.ActionInvitationAccepted += InvitationClicked;

		//open the invitationbox
		SA_Singleton<GooglePlayRTM>.instance.OpenInvitationInBoxUI();
	}
	//Start inviting friends as an enemy
	public void SetInvitationButton() {
		// Requires exactly one opponent: OpenInvitationBoxUI is called with minimum and maximum
		// both 1.
		if (connected && !setinvite_clicked) {
			//set variables
			setinvite_clicked = true;

			//register for events, what happens after the friend accept and connect to the room
			GooglePlayRTM.ActionInvitationBoxUIClosed += FriendInvited;
			// Either the box closing or the peer connecting may come first; both handlers stay
			// attached until FriendConnected, a cancelled box or a No in the retry dialog removes them.
			GooglePlayRTM.ActionP2PConnected += FriendConnected;

			//open the window for inviting friends
			SA_Singleton<GooglePlayRTM>.instance.OpenInvitationBoxUI(1, 1);
		}
	}
	//if the user didnt invite a friend close the event and if the user pressed the invite button than open the preloader to wait for the friend
	void FriendInvited(AndroidActivityResult result) {
		if(result.IsSucceeded && !waiting_for_opponent) {
			//wait for the opponent to join the room
			StopCoroutine(WaitForOpponent());
			// StopCoroutine with a new enumerator instance does not stop a running wait; the
			// waiting_for_opponent check inside WaitForOpponent is what prevents a second timer.
			StartCoroutine(WaitForOpponent());
			AndroidNativeUtility.ShowPreloader(Languages.GetMultiplayer(2), Languages.GetMultiplayer(6));
		} else if(!result.IsSucceeded) {
			//nobody is invited: deregister of events and free the invite button
			setinvite_clicked = false;
			GooglePlayRTM.ActionInvitationBoxUIClosed -= FriendInvited;
			GooglePlayRTM.ActionP2PConnected -= FriendConnected;
		}
	}
	//25 seconds to wait for the friend
	IEnumerator WaitForOpponent() {
		//if the invitation button is clicked then find an friend for 25 seconds
		if(!waiting_for_opponent) {
			waiting_for_opponent = true;
			// After 25 seconds without FriendConnected the user is asked whether to keep waiting.
			yield return new WaitForSeconds(25f);

			//close the preloader
			AndroidNativeUtility.HidePreloader();

			//ask if the user want to wait for his friend one more time
			dialog = AndroidDialog.Create ( Languages.GetMultiplayer(6),  Languages.GetMultiplayer(8), Languages.GetDefault(0), Languages.GetDefault(1));
			//register for event if the dialog is closed with a userinput
			dialog.OnComplete += DialogClosed;
		}
	}
	/// <summary>
	/// Yes restarts the 25 second wait; No leaves the room and re-enables the invite button.
	/// </summary>
	void DialogClosed(AndroidDialogResult result) {
		if(waiting_for_opponent) {
			// Cleared before the restart so the new WaitForOpponent passes its own guard.
			waiting_for_opponent = false;
			if(result == AndroidDialogResult.YES) {
				//open the waiting preloader and set variables to be able to wait for the friend again
				StartCoroutine(WaitForOpponent());
				AndroidNativeUtility.HidePreloader();
				AndroidNativeUtility.ShowPreloader(Languages.GetMultiplayer(2), Languages.GetMultiplayer(6));
			} else {
				//leave room and deregister of event
				SA_Singleton<GooglePlayRTM>.instance.LeaveRoom();
				setinvite_clicked = false;
				GooglePlayRTM.ActionInvitationBoxUIClosed -= FriendInvited;
				GooglePlayRTM.ActionP2PConnected -= FriendConnected;
			}
		}
	}
	//if the friend is connected with google switch to game
	void FriendConnected (string result) {
		//close preloader
		AndroidNativeUtility.HidePreloader();

		//deregister of events
		GooglePlayRTM.ActionInvitationBoxUIClosed -= FriendInvited;
		GooglePlayRTM.ActionP2PConnected -= FriendConnected;

		//change to the game
		Application.LoadLevel("FriendPlayer");

		//close the dialogbox
		if(dialog != null) {
			// The retry dialog may still be open when the friend joins, so it is removed here to
			// keep DialogClosed from firing after the scene change.
			dialog.clearEvents();
			GameObject.DestroyImmediate(dialog);
			AndroidNativeUtility.HideCurrentPopup();
		}

		//unregiester as friendinviter
		SA_Singleton<GooglePlayInvitationManager>.instance.UnregisterInvitationListener();
	}
	//the connection status of google
	void ConnectionFinished (GooglePlayConnectionResult result) {
		//if the connection isnt succesfull show message
		if(!result.IsSuccess && !error_showed) {
			// error_showed limits the failure message to one per scene visit, even if connect
			// results keep arriving.
			msg = AndroidMessage.Create(Languages.GetMenu(2), Languages.GetMenu(3));
			msg.OnComplete += ErrorWithGoogle;
			error_showed = true;
		} else if(result.IsSuccess) {
			//set variables
			connected = true;

			//register the game as tmp connection
			SA_Singleton<GooglePlayInvitationManager>.instance.RegisterInvitationListener();

			//register for events
			GooglePlayInvitationManager.ActionInvitationReceived += ActionInvitationReceived;
		}

	}
	//return to the play menu after the user have clicked the only message button
	void ErrorWithGoogle() {
		// Leaving goes back to "PlayMenu" after the listener is removed and the connection closed,
		// so the next menu starts a fresh connect.
		msg.OnComplete -= ErrorWithGoogle;
		SA_Singleton<GooglePlayInvitationManager>.instance.UnregisterInvitationListener();
		SA_Singleton<GooglePlayConnection>.instance.disconnect();
		Application.LoadLevel("PlayMenu");
	}
	//unregister of all the events to prevent malfunction
	void OnDestroy() {
		// Handlers are static events; without removing them a destroyed instance would still be
		// called after the scene changes.
		GooglePlayConnection.ActionConnectionResultReceived -= ConnectionFinished;
		GooglePlayInvitationManager.ActionInvitationAccepted -= InvitationClicked;
		GooglePlayInvitationManager.ActionInvitationInboxClosed -= InvitationCanceled;
		GooglePlayRTM.ActionP2PConnected -= FriendConnected;
		GooglePlayRTM.ActionInvitationBoxUIClosed -= FriendInvited;
		GooglePlayInvitationManager.ActionInvitationReceived -= ActionInvitationReceived;
	}

}
