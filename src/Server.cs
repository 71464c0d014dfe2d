using UnityEngine;
using System.Collections;
using System.Text;
using System;

/// <summary>
/// Match session for both modes: finds or joins a room, draws who starts, and passes each incoming
/// move to stg as "slot;bool;floor".
/// </summary>
public class Server : MonoBehaviour {
	public bool RandomPlayer;
	public Steuerung_Multiplayer stg;
	AndroidMessage msg;
	AndroidMessage msg2;
	bool Host;
	bool game_started;
	bool error_msg_recieved;
	bool connected_to_enemy;
	bool starter_selected;
	/// <summary>
	/// Own draw in 1..99999; 0 means "not drawn yet", which MakeStartPlayer waits on.
	/// </summary>
	int tmp_random;

	//Start connect to the server to find an opponent or player
	void Start () {
		//set variables
		game_started = false;
		error_msg_recieved = false;
		starter_selected = false;

		//register event if other player is found the game will start
		GooglePlayRTM.ActionP2PConnected += EnemyFound;
		GooglePlayConnection.ActionPlayerDisconnected += PlayerDisconnected;
		//register an event if the server got the data send from another user
		GooglePlayRTM.ActionDataRecieved += NeueDaten;
		GooglePlayRTM.ActionP2PDisconnected += P2PDisconnected;
		GooglePlayRTM.ActionDisconnectedFromRoom += RoomDisconnected;
		GooglePlayRTM.ActionLeftRoom += RoomLeft;
		GooglePlayRTM.ActionPeerDeclined += PeerDeclined;
		GooglePlayRTM.ActionPeerLeft += PeerLeft;

		//if the player play against a random player than find a random player otherwise set the activated redirection to the invitation for a friend connection
		if(RandomPlayer) {
			//if the player dont connect to a player for 15 secons show message
			StartCoroutine (waittolong());
			
			//show to the user that the game connects to service
			AndroidNativeUtility.ShowPreloader(Languages.GetMultiplayer(2), Languages.GetMultiplayer(3));
			
			//connect with the normal server until a player is found
			FindRandomPlayer();
		} else {
			//close any popup or preloader
			AndroidNativeUtility.HidePreloader();
			AndroidNativeUtility.HideCurrentPopup();

			//deregister the playinviter to close the connection and create an new one
			SA_Singleton<GooglePlayInvitationManager>.instance.UnregisterInvitationListener();

			//connect with the server and play with the player, what have sent an invitation
			GetFriendPlayer();
		}
	}
	//connect with the normal server until a player is found
	void FindRandomPlayer () {
		// One opponent exactly: a two-player match.
		int minPlayers = 1;
		int maxPlayers = 1;
		SA_Singleton<GooglePlayRTM>.instance.FindMatch (minPlayers, maxPlayers);
	}
	//if the player have or have not sent an invitation than connnect to the room and play with the friend
	void GetFriendPlayer () {
		//connect to enemy
		connected_to_enemy = true;

		//make prepare to set the random starter
		StartCoroutine (SelectPlayer());
	}
	//if other player is found than start the game
	void EnemyFound (string user) {
		//close preloader
		AndroidNativeUtility.HidePreloader();

		//connect to enemy
		connected_to_enemy = true;

		//set random starter
		StartCoroutine (SelectPlayer());
	}

	//Diese Methode ist für das zufällige Verteilen der Spielerrollen zuständig
	IEnumerator SelectPlayer()
	{
		// EnemyFound and GetFriendPlayer can both lead here; the flag keeps each side to a single
		// draw.
		if(!starter_selected) {
			starter_selected = true;

			//wait for one second, that the other player is ready for reciving messages
			yield return new WaitForSeconds (1f);

			//generate random number for role detection
			tmp_random = UnityEngine.Random.Range (1, 100000);
			
			//send the random value to the other player
			SendDaten (tmp_random.ToString ());
		}
	}
	//Diese Methode ist für das zufällige Verteilen der Spielerrollen zuständig
	IEnumerator MakeStartPlayer(int tmp_random_enemy)
	{
		//wait to be sure that your own variable is set
		while (tmp_random == 0) {
			// A peer's number can arrive before the own draw after the one second delay, so this
			// polls until tmp_random is set.
			yield return new WaitForSeconds (0.2f);
		}

		//Zufallsentscheidung, wer der Host ist
		if (tmp_random_enemy > tmp_random) {
			//this user have to make his turn first
			Host = true;
		} else {
			//the opponent have to make his turn first
			Host = false;
		}

		// Each side compares its number with the peer's one: e.g. own 400, peer 900 gives Host
		// true here and false on the peer. Equal numbers make both sides false and neither starts.
		stg.SetPlayer(Host);

		//wer Host ist fängt an
		if (Host) {
			stg.StartGame();
		}

		AndroidToast.ShowToastNotification ("Connected");
		game_started = true;
	}
	public void SendDaten(string msg)
	{
		//schickt eine Nachricht an den anderen Spieler
		//es darf nur eine Zeichenkette übergeben werden, das enthält aber alle nötigen Informationen
		
		UTF8Encoding encoding = new UTF8Encoding();
		byte[] buffer = encoding.GetBytes (msg);
		
		// Reliable delivery is used so the starter number and moves arrive in full and in order.
		SA_Singleton<GooglePlayRTM>.instance.SendDataToAll (buffer, GP_RTM_PackageType.RELIABLE);
	}

	void NeueDaten(GP_RTM_Network_Package package)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		string tmpstr = encoding.GetString (package.buffer);
		int slot = 0;
		int floor = 0;
		bool t_F1 = false;

		//wait for the other user to choose random value, and if its not inited than do
		if(connected_to_enemy && !game_started) {

			// The first packet before game_started must be the peer's draw; Int32.Parse throws on
			// anything else.
			StartCoroutine(MakeStartPlayer(Int32.Parse(tmpstr)));

			//action if its not the first messages
		} else if(connected_to_enemy){


			//Diese Methode ist für die Zuordnung der Daten zuständig
			string[] anteil = tmpstr.Split (';');
			
			// A move needs exactly three fields; other messages are ignored. Failed TryParse
			// leaves 0 or false.
			if (anteil.Length == 3) {

				//parse for slot and floor
				int.TryParse (anteil [0], out slot);
				bool.TryParse (anteil [1], out t_F1);
				int.TryParse (anteil [2], out floor);
				
				//Methode zum Ausführen des gegnerischen Zuges
				StartCoroutine(stg.GegnerZug(slot, t_F1, floor));
			}
		}
	}
	//The player left the room
	void PlayerDisconnected() {
		ErrorOccured();
	}
	//If any error in the connection occured close the game
	void ErrorOccured() {
		// Only after the game has started, and only once, so the several disconnect events don't
		// stack messages.
		if(game_started && !error_msg_recieved) {
			SA_Singleton<GooglePlayRTM>.instance.LeaveRoom();
			error_msg_recieved = true;
			AndroidNativeUtility.HidePreloader();
			msg = AndroidMessage.Create(Languages.GetMultiplayer(0), Languages.GetMultiplayer(1));
			msg.OnComplete += onMessageClose;
		}
	}
	//close the game after the user have pressed the message button
	void onMessageClose() {
		SA_Singleton<GooglePlayRTM>.instance.LeaveRoom();
		
		//switch to menu
		if(RandomPlayer) {
			Application.LoadLevel("PlayMenu");
		} else {
			Application.LoadLevel("FriendMenu");
		}
	}
	IEnumerator waittolong() {
		// Runs in friend mode too, but connected_to_enemy is already true there, so the timeout
		// message appears only in random mode.
		yield return new WaitForSeconds(15f);

		//if the player is not connected show message
		if(!connected_to_enemy) {
			AndroidNativeUtility.HidePreloader ();
			msg2 = AndroidMessage.Create(Languages.GetMultiplayer(4), Languages.GetMultiplayer(5));
			msg2.OnComplete += onMessageClose;
		}
	}
	void P2PDisconnected(string result) {
		ErrorOccured();
	}
	void RoomDisconnected() {
		ErrorOccured();
	}
	void PeerLeft(string[] result) {
		ErrorOccured();
	}
	void RoomLeft(GP_RTM_Result result) {
		ErrorOccured();
	}
	void PeerDeclined(string[] result) {
		ErrorOccured();
	}
	void OnDestroy() {
		//unregister all events to prevent malfunctions
		GooglePlayConnection.ActionPlayerDisconnected -= PlayerDisconnected;
		GooglePlayRTM.ActionDataRecieved -= NeueDaten;
		GooglePlayRTM.ActionP2PDisconnected -= P2PDisconnected;
		GooglePlayRTM.ActionP2PConnected -= EnemyFound;
		GooglePlayRTM.ActionDisconnectedFromRoom -= RoomDisconnected;
		GooglePlayRTM.ActionLeftRoom -= RoomLeft;
		GooglePlayRTM.ActionPeerDeclined -= PeerDeclined;
		GooglePlayRTM.ActionPeerLeft -= PeerLeft;

		//leave the room
		SA_Singleton<GooglePlayRTM>.instance.LeaveRoom();
	}
}
