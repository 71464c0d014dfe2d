using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps an invitation listener active for the scene and lets an accepted invitation start a friend
/// game, but only from "MainMenu".
/// </summary>
public class InvitationStart : MonoBehaviour {

	void Start () {
		//connect to service google play and register for the event it a invitation is accepted
		GooglePlayInvitationManager.ActionInvitationAccepted += ActionInvitationAccepted;

		SA_Singleton<GooglePlayInvitationManager>.instance.RegisterInvitationListener();

		//connect to googleplay service
		SA_Singleton<GooglePlayConnection>.instance.connect();
	}
	//if the user accept an invitation than check if the user is in mainmenu if yes than accept invitation and start the game else show message
	void ActionInvitationAccepted (GP_Invite invitation) {
		// Outside "MainMenu", or for a non-request invite, a connection failure toast is shown and
		// nothing is accepted.
		if(Application.loadedLevelName == "MainMenu" && invitation.InvitationType == GP_InvitationType.REQUEST) {
			SA_Singleton<GooglePlayRTM>.instance.AcceptInvitation(invitation.Id);
			StartCoroutine(ChangeSceneAfterAcception());
		} else {
			AndroidToast.ShowToastNotification(Languages.GetMenu(3));	
		}
	}
	/// <summary>
	/// One second delay so AcceptInvitation can begin before the scene is replaced.
	/// </summary>
	IEnumerator ChangeSceneAfterAcception() {
		yield return new WaitForSeconds(1.0f);
		Application.LoadLevel("FriendPlayer");
	}
	void OnDestroy() {
		//destroy event when user change scene
		GooglePlayInvitationManager.ActionInvitationAccepted -= ActionInvitationAccepted;
		SA_Singleton<GooglePlayInvitationManager>.instance.UnregisterInvitationListener();
	}
}
