// Stand-in for the Android Native plugin with its Google Play Games real-time multiplayer: only the
// classes and members that the scripts call. What the phone would show prints as one line. Nothing
// answers by itself: what comes from the user or from Google's servers comes in through the public
// methods marked "From the host", which the host and the tests call.
using System;
using System.Text;
using UnityEngine;

public class SA_Singleton<T> where T : new() {
	// One object each, kept across scene loads.
	public static T instance { get; } = new T();
}

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GooglePlayConnectionResult {
	public bool IsSuccess;
}

public class GooglePlayConnection {
	public static GPConnectionState state;
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate {};
	public static event Action ActionPlayerConnected = delegate {};
	public static event Action ActionPlayerDisconnected = delegate {};

	public void connect() {
		if(state == GPConnectionState.STATE_DISCONNECTED) {
			state = GPConnectionState.STATE_CONNECTING;
			Engine.Print("[play games] signing in");
		}
	}
	public void disconnect() {
		if(state != GPConnectionState.STATE_DISCONNECTED) {
			state = GPConnectionState.STATE_DISCONNECTED;
			Engine.Print("[play games] signed out");
		}
	}
	// From the host: the sign-in that connect() started succeeded or failed.
	public static void SignInFinished(bool success) {
		if(state != GPConnectionState.STATE_CONNECTING) {
			Engine.Print("[play games] no sign-in in progress");
			return;
		}
		state = success ? GPConnectionState.STATE_CONNECTED : GPConnectionState.STATE_DISCONNECTED;
		ActionConnectionResultReceived(new GooglePlayConnectionResult { IsSuccess = success });
		if(success) {
			ActionPlayerConnected();
		}
	}
	// From the host: the player's connection to Google Play is lost.
	public static void PlayerLost() {
		state = GPConnectionState.STATE_DISCONNECTED;
		ActionPlayerDisconnected();
	}
}

public enum GP_RTM_PackageType { RELIABLE, UNRELIABLE }

public class GP_RTM_Result {
}

public class GP_RTM_Network_Package {
	public byte[] buffer;
}

public class AndroidActivityResult {
	public bool IsSucceeded;
}

public class GooglePlayRTM {
	// Whether this player is in a room, and the opponent who joined it.
	static bool in_room;
	static string opponent = "";

	public static event Action<string> ActionP2PConnected = delegate {};
	public static event Action<string> ActionP2PDisconnected = delegate {};
	public static event Action<GP_RTM_Network_Package> ActionDataRecieved = delegate {};
	public static event Action<AndroidActivityResult> ActionInvitationBoxUIClosed = delegate {};
	public static event Action ActionDisconnectedFromRoom = delegate {};
	public static event Action<GP_RTM_Result> ActionLeftRoom = delegate {};
	public static event Action<string[]> ActionPeerDeclined = delegate {};
	public static event Action<string[]> ActionPeerLeft = delegate {};

	public void FindMatch(int minPlayers, int maxPlayers) {
		in_room = true;
		Engine.Print("[play games] looking for a match with " + minPlayers + "-" + maxPlayers + " opponents");
	}
	public void OpenInvitationBoxUI(int minPlayers, int maxPlayers) {
		Engine.Print("[play games] invite box open: pick " + minPlayers + "-" + maxPlayers + " friends");
	}
	public void OpenInvitationInBoxUI() {
		Engine.Print("[play games] inbox open");
	}
	public void AcceptInvitation(string id) {
		in_room = true;
		Engine.Print("[play games] invitation " + id + " accepted");
	}
	public void SendDataToAll(byte[] data, GP_RTM_PackageType type) {
		Engine.Print("[play games] sent: " + Encoding.UTF8.GetString(data));
	}
	public void LeaveRoom() {
		if(in_room) {
			in_room = false;
			Engine.Print("[play games] room left");
		}
	}
	// From the host: the invite box closed with a friend picked, or cancelled.
	public static void InvitationBoxClosed(bool picked) {
		in_room |= picked;
		ActionInvitationBoxUIClosed(new AndroidActivityResult { IsSucceeded = picked });
	}
	// From the host: the opponent joined the room.
	public static void OpponentJoined(string id) {
		in_room = true;
		opponent = id;
		ActionP2PConnected(id);
	}
	// From the host: a packet from the opponent.
	public static void DataReceived(string text) {
		ActionDataRecieved(new GP_RTM_Network_Package { buffer = Encoding.UTF8.GetBytes(text) });
	}
	// From the host: the P2P link or the room is lost, left or declined; false for an unknown kind.
	public static bool ConnectionLost(string what) {
		switch(what) {
			case "p2p": ActionP2PDisconnected(opponent); break;
			case "room": ActionDisconnectedFromRoom(); break;
			case "left": ActionLeftRoom(new GP_RTM_Result()); break;
			case "peer": ActionPeerLeft(new[] { opponent }); break;
			case "declined": ActionPeerDeclined(new[] { opponent }); break;
			default: return false;
		}
		return true;
	}
}

// TURN_BASED: a kind of invitation that the scripts don't play.
public enum GP_InvitationType { REQUEST, TURN_BASED }

public class GP_Invite {
	public string Id;
	public GP_InvitationType InvitationType;
}

public class AN_InvitationInboxCloseResult {
}

public class GooglePlayInvitationManager {
	static bool listening;

	public static event Action<GP_Invite> ActionInvitationAccepted = delegate {};
	public static event Action<AN_InvitationInboxCloseResult> ActionInvitationInboxClosed = delegate {};
	public static event Action<GP_Invite> ActionInvitationReceived = delegate {};

	public void RegisterInvitationListener() {
		listening = true;
	}
	public void UnregisterInvitationListener() {
		listening = false;
	}
	// From the host: the user accepts an invitation of the given kind.
	public static void InvitationAccepted(string id, GP_InvitationType type) {
		ActionInvitationAccepted(new GP_Invite { Id = id, InvitationType = type });
	}
	// From the host: the user closes the inbox.
	public static void InboxClosed() {
		ActionInvitationInboxClosed(new AN_InvitationInboxCloseResult());
	}
	// From the host: an invitation arrives; only a registered listener hears of it.
	public static void InvitationReceived(string id) {
		Engine.Print("[play games] invitation " + id + " received" + (listening ? "" : ", nobody listens"));
		if(listening) {
			ActionInvitationReceived(new GP_Invite { Id = id, InvitationType = GP_InvitationType.REQUEST });
		}
	}
}

// The message or dialog on screen; the user presses one of its buttons.
public abstract class PhonePopup : UnityEngine.Object {
	public static PhonePopup current;
	string[] buttons;

	protected void Open(string text, params string[] buttons) {
		this.buttons = buttons;
		current = this;
		Engine.Print(text);
	}
	// From the host: the user presses ok, yes or no.
	public static void Press(string button) {
		PhonePopup popup = current;
		if(popup == null || Array.IndexOf(popup.buttons, button) < 0) {
			Engine.Print("[phone] no " + button + " button on screen");
			return;
		}
		current = null;
		popup.Closed(button);
	}
	protected abstract void Closed(string button);
}

public class AndroidMessage : PhonePopup {
	public event Action OnComplete = delegate {};

	public static AndroidMessage Create(string title, string message) {
		AndroidMessage msg = new AndroidMessage();
		msg.Open("[message] " + title + " / " + message + " [ok]", "ok");
		return msg;
	}
	protected override void Closed(string button) {
		OnComplete();
	}
}

public enum AndroidDialogResult { YES, NO }

public class AndroidDialog : PhonePopup {
	public event Action<AndroidDialogResult> OnComplete = delegate {};

	public static AndroidDialog Create(string title, string message, string yes, string no) {
		AndroidDialog dialog = new AndroidDialog();
		dialog.Open("[dialog] " + title + " / " + message + " [" + yes + "] [" + no + "]", "yes", "no");
		return dialog;
	}
	public void clearEvents() {
		OnComplete = delegate {};
	}
	protected override void Closed(string button) {
		OnComplete(button == "yes" ? AndroidDialogResult.YES : AndroidDialogResult.NO);
	}
}

public static class AndroidNativeUtility {
	static bool preloader;

	public static void ShowPreloader(string title, string message) {
		preloader = true;
		Engine.Print("[preloader] " + title + " / " + message);
	}
	public static void HidePreloader() {
		if(preloader) {
			preloader = false;
			Engine.Print("[preloader] hidden");
		}
	}
	public static void HideCurrentPopup() {
		if(PhonePopup.current != null) {
			PhonePopup.current = null;
			Engine.Print("[popup] hidden");
		}
	}
}

public static class AndroidToast {
	public static void ShowToastNotification(string text) {
		Engine.Print("[toast] " + text);
	}
}

public static class AndroidSocialGate {
	// The package pattern picks the app; the empty pattern shows the picker.
	public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern) {
		string app = packageNamePattern == "" ? "the picker" : "app \"" + packageNamePattern + "\"";
		Engine.Print("[share] " + caption + ": \"" + message + "\" with image " + texture.name + " to " + app);
	}
}
