using UnityEngine;
using System.Security.Policy;

/// <summary>
/// Texts by index for German or English; any system language other than German gets English.
/// </summary>
public static class Languages
{
	//all arrays with texts for tutorial
	private static string[] tutorial_de = {"Das Ziel des Spiels ist es, die Herrschaft über das Gebiet zu erlangen.\n",
					  "Dazu muss deine Burg 100 Punkte hoch sein,",
					  "oder die Burg des Gegners zerstört werden.",
					  "Zum Schutz hast du noch eine Mauer.",
					  "Um den Spielverlauf zu ändern hast du Items.",
					  "Zum Beispiel bekommst du jede Runde so viele Steine(Bricks), wie du Arbeiter(Builders) hast.",
					  "Mit diesen Items kannst du Karten einsetzen.",
					  "Wische über die Karte nach oben, um die Karte einzusetzen.",
					  "Jede Karte hat ein Ereignis das ausgeführt wird, wird die Karte gelegt.",
					  "Wische über die Karte nach unten, um sie zu verwerfen.",
					  "Perfekt! Jetzt bist du bereit eine Partie gegen den Computer als Übung zu spielen."};
	private static string[] tutorial_en = {"The aim of the game is to gain domination over the area.\n",
				  	  "Therefore your castle must be 100 dots high,",
				  	  "or the castle of the enemy must be destroyed.",
				  	  "As protection you have a wall.",
				  	  "To change the course of the game you have items.",
				  	  "For Example you get every round as many bricks as you have builders.",
				  	  "With these items you can use your cards.",
				  	  "Swipe the card up to execute the card.",
				  	  "Each card has an event that is executed when used.",
				  	  "Swipe the card down to discard the card.",
		 			  "Perfect! Now you are ready to play a game against the computer to practice."};

	//arrays with texts for social buttons
	private static string[] share_de = {"Castle Decline - Lass uns spielen!",
					  string.Empty};
	/// <summary>
	/// The arrays of each pair must keep the same order and length, since callers use one index for
	/// both languages.
	/// </summary>
	private static string[] share_en = {"Castle Decline - Let's play!",
				  string.Empty};

	//texts for loading and errors
	private static string[] menu_de = {"Lade...",
					  "Verbindung wird hergestellt",
					  "Fehler",
					  "Verbindung fehlgeschlagen"};
	private static string[] menu_en = {"Loading...",
				  "Connection is established",
				  "Error",
				  "Connection failed"};

	//texts for multiplayer online
	private static string[] multiplayer_de = {"Verbindung unterbrochen",
					  			"Die Verbindung zu deinem Gegner wurde unterbrochen!",
					  			"Lade...",
					  			"Gegner wird gesucht",
					  			"Abgebrochen",
					  			"Es wurde kein Gegner gefunden",
					  			"Warte auf Freund",
		  				  		"Spiel wurde nicht angenommen",
					  			"Nochmals auf Freund warten?"};
	private static string[] multiplayer_en = {"Interrupted connection",
				  			"The connection to your opponent has been interrupted!",
				  			"Loading...",
				  			"Searching for opponents",
				  			"Canceled",
				  			"There was no match found",
				  			"Waiting for friend",
			  				"Invitation was not accepted",
				  			"Again wait for your friend?"};

	private static string[] default_de = {"Ja",
					  "Nein"};
	private static string[] default_en = {"Yes",
				  "No"};

	//returns the text for a given number
	public static string GetTutorial(int nr)
	{
		//handover languagetext to the buttons
		if(nr < tutorial_en.Length) {
			//if the systemlanguage is german give back the deutsch text otherwise give the english text
			if(Application.systemLanguage == SystemLanguage.German) {
				return tutorial_de[nr];
			} else {
				return tutorial_en[nr];
			}
		}
		// Indexes past the end return an empty string; a negative index is not checked and throws.
		return string.Empty;
	}
	//returns the text for a given number
	public static string GetShare(int nr)
	{
		//handover languagetext to the buttons
		if(nr < share_de.Length) {
			//if the systemlanguage is german give back the deutsch text otherwise give the english text
			if(Application.systemLanguage == SystemLanguage.German) {
				return share_de[nr];
			} else if(nr < share_en.Length){
				return share_en[nr];
			}
		}
		return string.Empty;
	}
	//returns the text for a given number
	public static string GetMenu(int nr)
	{
		//handover languagetext to the buttons
		if(nr < menu_de.Length) {
			//if the systemlanguage is german give back the deutsch text otherwise give the english text
			if(Application.systemLanguage == SystemLanguage.German) {
				return menu_de[nr];
			} else if(nr < menu_en.Length){
				return menu_en[nr];
			}
		}
		return string.Empty;
	}
	//returns the text for a given number
	public static string GetMultiplayer(int nr)
	{
		//handover languagetext to the buttons
		if(nr < multiplayer_de.Length) {
			//if the systemlanguage is german give back the deutsch text otherwise give the english text
			if(Application.systemLanguage == SystemLanguage.German) {
				return multiplayer_de[nr];
			} else if(nr < multiplayer_en.Length){
				return multiplayer_en[nr];
			}
		}
		return string.Empty;
	}
	//returns the text for a given number
	public static string GetDefault(int nr)
	{
		//handover languagetext to the buttons
		if(nr < default_de.Length) {
			//if the systemlanguage is german give back the deutsch text otherwise give the english text
			if(Application.systemLanguage == SystemLanguage.German) {
				return default_de[nr];
			} else if(nr < default_en.Length){
				return default_en[nr];
			}
		}
		return string.Empty;
	}
}
