using UnityEngine;
using System.Collections;

/// <summary>
/// Control of an online match: Server hands it the role of this player, the start and each move of
/// the opponent.
/// </summary>
public class Steuerung_Multiplayer : MonoBehaviour {

	bool host;
	/// <summary>
	/// True while this player has to make his move; the card game that reads it is not in these files.
	/// </summary>
#pragma warning disable 0414
	bool am_zug;
#pragma warning restore 0414

	//keep whether this player is the host
	public void SetPlayer (bool Host) {
		host = Host;
		Debug.Log("Host: " + host);
	}
	//start the match, this player makes the first move
	public void StartGame () {
		am_zug = true;
		Debug.Log("Game started, your move");
	}
	//carry out the move of the opponent and give the move to this player
	public IEnumerator GegnerZug (int slot, bool t_F1, int floor) {
		am_zug = false;
		Debug.Log("Opponent's move: slot " + slot + ", " + t_F1 + ", floor " + floor);
		yield return null;
		am_zug = true;
	}
}
