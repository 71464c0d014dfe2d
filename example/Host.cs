// Console host: does Unity's part for the scripts. It builds each scene's objects, runs the player
// loop, and turns typed commands into taps, the back key and Google Play's answers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Begin must run before Command, since Begin installs the scene builder that every later level
/// load calls.
/// </summary>
public static class Host {
	// The scene table: each scene that the scripts load, with its objects, scripts and public fields.
	public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action> {
		["MainMenu"] = () => {
			// The box is placed at y 400 and handed to AnimateButtons through tmp_buttons;
			// MenuBoxSlidesIn expects it to end between y 390 and 400.
			GameObject box = new GameObject("menu box");
			box.transform.position = new Vector3(0f, 400f, 0f);
			GameObject scene = Menu("MainMenu");
			scene.AddComponent<InvitationStart>();
			scene.AddComponent<AnimateButtons>().tmp_buttons = box;
		},
		["PlayMenu"] = () => Menu("PlayMenu").AddComponent<RandomEnemy>(),
		["FriendMenu"] = () => Menu("FriendMenu").AddComponent<FriendEnemy>().InvitationsNr = new GameObject("invitations").AddComponent<Text>(),
		["Share"] = () => {
			GameObject scene = new GameObject("Share");
			scene.AddComponent<BackScript>();
			scene.AddComponent<Share>().share_img = new Texture2D { name = "share_img (blank)" };
		},
		["Tutorial"] = () => {
			Ablauf ablauf = Menu("Tutorial").AddComponent<Ablauf>();
			ablauf.nachricht = new GameObject("nachricht").AddComponent<Text>();
			ablauf.castle = new GameObject("castle");
			ablauf.wall = new GameObject("wall");
			ablauf.items = new GameObject("items");
			ablauf.pointer = new GameObject("pointer");
			ablauf.pointer.SetActive(false);
			ablauf.card = new GameObject("card").AddComponent<SpriteRenderer>();
			ablauf.card_item = new GameObject("card_item").AddComponent<SpriteRenderer>();
			ablauf.menu = new GameObject("menu").AddComponent<RectTransform>();
			ablauf.menu.anchoredPosition = new Vector2(0f, 300f);
		},
		["RandomPlayer"] = () => Match("RandomPlayer", true),
		["FriendPlayer"] = () => Match("FriendPlayer", false),
		["SinglePlayer"] = () => new GameObject("SinglePlayer").AddComponent<BackScript>(),
	};

	/// <summary>
	/// Every menu scene carries BackScript and ChangeScene on one object, so click commands reach
	/// the public methods of both.
	/// </summary>
	static GameObject Menu(string name) {
		GameObject scene = new GameObject(name);
		scene.AddComponent<BackScript>();
		scene.AddComponent<ChangeScene>();
		return scene;
	}
	/// <summary>
	/// Server reaches its match control through stg on the same object; RandomPlayer is true only
	/// for the RandomPlayer scene.
	/// </summary>
	static void Match(string name, bool random) {
		GameObject scene = new GameObject(name);
		scene.AddComponent<BackScript>();
		Server server = scene.AddComponent<Server>();
		server.RandomPlayer = random;
		server.stg = scene.AddComponent<Steuerung_Multiplayer>();
	}

	// Clears what a former run left, then loads MainMenu and runs its first frame.
	public static void Begin() {
		// These calls reset static state left by an earlier Begin in the same process; each prints
		// a line only if something was open.
		SA_Singleton<GooglePlayRTM>.instance.LeaveRoom();
		SA_Singleton<GooglePlayConnection>.instance.disconnect();
		AndroidNativeUtility.HidePreloader();
		AndroidNativeUtility.HideCurrentPopup();
		// Frame calls this once a queued level is applied, after the old objects are destroyed; an
		// unknown name prints a line and leaves the scene empty.
		Engine.SceneBuilder = name => {
			if(Scenes.TryGetValue(name, out Action build)) {
				build();
			} else {
				Console.WriteLine("unknown scene: " + name);
			}
		};
		Engine.quit = false;
		// LoadLevel only queues the name; the next Frame applies it and runs Start of the new
		// scripts, so MainMenu is ready for the first command.
		Application.LoadLevel("MainMenu");
		Engine.Frame();
	}

	// Passes on one typed command, then the game runs one frame.
	public static void Command(string line) {
		// At most two parts, the command word and the rest: "click LoadScene PlayMenu" gives click
		// and "LoadScene PlayMenu"; a blank line gives no words.
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1] : null;
		bool known = true;
		// If Do throws, Guard prints the exception and known stays true, so the line is not also
		// reported as unknown.
		Engine.Guard(() => known = Do(words.Length > 0 ? words[0] : "", arg));
		if(!known) {
			Console.WriteLine("unknown command: " + line);
		}
		// Every line, even an unknown one, runs one more frame, the one in which a pressed key is
		// down; "wait 1" runs 50 frames plus this one.
		Engine.Frame();
	}

	static bool Do(string command, string arg) {
		switch(command) {
			case "load":
				if(arg == null || !Scenes.ContainsKey(arg)) {
					Console.WriteLine("unknown scene: " + arg);
				} else {
					Application.LoadLevel(arg);
				}
				return true;
			case "key":
				if(arg != "escape") return false;
				Engine.PressKey(KeyCode.Escape);
				return true;
			case "wait":
				// Invariant culture lets "0.5" parse whatever LANG says; Run rounds to whole
				// frames, 0.5 / 0.02 giving 25.
				if(!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return false;
				Engine.Run(seconds);
				return true;
			case "show":
				foreach(GameObject go in Engine.objects) {
					Text text = go.GetComponents<Text>().FirstOrDefault();
					SpriteRenderer sprite = go.GetComponents<SpriteRenderer>().FirstOrDefault();
					Console.WriteLine(go.name + " " + go.transform.position + (go.activeSelf ? "" : " inactive")
						+ (text != null ? " text \"" + text.text.Trim() + "\" alpha " + Engine.Format(text.color.a) : "")
						+ (sprite != null ? " alpha " + Engine.Format(sprite.color.a) : ""));
				}
				return true;
			case "click":
				Click(arg);
				return true;
			case "signin":
				if(arg != "ok" && arg != "fail") return false;
				GooglePlayConnection.SignInFinished(arg == "ok");
				return true;
			case "box":
				if(arg != "ok" && arg != "cancel") return false;
				GooglePlayRTM.InvitationBoxClosed(arg == "ok");
				return true;
			case "accept":
				// "accept 5 other" sends id 5 as TURN_BASED, "accept 5" or any other second word
				// as REQUEST; a missing id makes the command unknown.
				string[] invite = (arg ?? "").Split(' ');
				if(invite[0] == "") return false;
				GooglePlayInvitationManager.InvitationAccepted(invite[0], invite.Length > 1 && invite[1] == "other" ? GP_InvitationType.TURN_BASED : GP_InvitationType.REQUEST);
				return true;
			case "inbox":
				if(arg != "close") return false;
				GooglePlayInvitationManager.InboxClosed();
				return true;
			case "invite":
				if(arg == null) return false;
				GooglePlayInvitationManager.InvitationReceived(arg);
				return true;
			case "join":
				if(arg == null) return false;
				GooglePlayRTM.OpponentJoined(arg);
				return true;
			case "data":
				GooglePlayRTM.DataReceived(arg ?? "");
				return true;
			case "lost":
				if(arg == "player") {
					GooglePlayConnection.PlayerLost();
					return true;
				}
				// Any other word, null included, goes to ConnectionLost, whose false for an
				// unknown kind makes the command unknown.
				return GooglePlayRTM.ConnectionLost(arg);
			case "ok":
			case "yes":
			case "no":
				PhonePopup.Press(command);
				return true;
		}
		return false;
	}

	// A button: calls the public method of that name of the scene's script that has it.
	static void Click(string arg) {
		// Splits into the method name and at most one string argument, which may contain spaces;
		// with no argument only parameterless methods match.
		string[] words = (arg ?? "").Split(' ', 2);
		foreach(MonoBehaviour script in Engine.Behaviours()) {
			// DeclaredOnly keeps inherited public methods such as StartCoroutine out of reach of a
			// click.
			MethodInfo method = script.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			// The first script in object and component order whose method has that name and
			// parameter count is called, and no other.
			if(method != null && method.GetParameters().Length == words.Length - 1) {
				method.Invoke(script, words.Skip(1).ToArray());
				return;
			}
		}
		Console.WriteLine("no button here calls " + arg);
	}

	static void Main() {
		Begin();
		string line;
		while(!Engine.quit && (line = Console.ReadLine()) != null) {
			Command(line);
		}
	}
}
