/*
 * Drives the scripts through Host with the commands a user would type, then checks the printed
 * lines and the engine's state. The constructor sends standard output into one StringWriter and
 * calls Host.Begin, so each test starts in MainMenu after one frame. Run returns everything
 * printed since the constructor, not only the new lines, so counts and Contains checks also see
 * earlier commands. StartMatch, Count and Position are helpers the tests combine; Position throws
 * if the current scene has no object of that name.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The scripts share static state (the loaded scene, Google Play's events).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the scripts through the example's host and scene table.
public class JobTests {
	readonly StringWriter output = new StringWriter();

	public JobTests() {
		Console.SetOut(output);
		// English unless a test changes LANG later; systemLanguage reads the variable on every
		// access, so a change takes effect at once.
		Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		Host.Begin();
	}

	string Run(params string[] commands) {
		foreach(string command in commands) {
			Host.Command(command);
		}
		return output.ToString();
	}
	static int Count(string text, string part) {
		// Escaped so brackets and dots in lines such as "[message] Error" match literally.
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}
	static Vector3 Position(string name) {
		return Engine.objects.First(o => o.name == name).transform.position;
	}
	// Loads a match, lets the opponent join in random mode, and answers the own draw with draw + delta.
	string StartMatch(string scene, int delta) {
		Run("load " + scene);
		// Random mode waits for the opponent to join; friend mode needs no join, so "wait 0" runs
		// just one frame before "wait 1" gives time for the own draw to be sent.
		string text = Run(scene == "RandomPlayer" ? "join p2" : "wait 0", "wait 1");
		// The first "sent:" number in the whole output is the own draw.
		int draw = int.Parse(Regex.Match(text, @"sent: (\d+)").Groups[1].Value);
		// With delta 1 the opponent's draw is the higher one, so this player is host, as
		// LowerDrawStarts checks.
		return Run("data " + (draw + delta), "wait 0.5");
	}

	// The menu box starts at y 1050 and slides down to its place, or a little below it.
	[Fact]
	public void MenuBoxSlidesIn() {
		// Begin has run one frame by now; the last argument is the number of decimals compared.
		Assert.Equal(1040f, Position("menu box").y, 2);
		Run("wait 2");
		// Two seconds are 100 frames plus the command's own one.
		Assert.InRange(Position("menu box").y, 390f, 400f);
	}

	[Fact]
	public void ButtonLoadsTheSceneItNames() {
		// Click passes PlayMenu as the single string argument of LoadScene.
		Run("click LoadScene PlayMenu");
		Assert.Equal("PlayMenu", Application.loadedLevelName);
	}

	// Every scene of BackScript's table to its target.
	[Theory]
	[InlineData("PlayMenu", "MainMenu")]
	[InlineData("Share", "MainMenu")]
	[InlineData("Tutorial", "MainMenu")]
	[InlineData("SinglePlayer", "PlayMenu")]
	[InlineData("RandomPlayer", "PlayMenu")]
	[InlineData("FriendMenu", "PlayMenu")]
	[InlineData("FriendPlayer", "FriendMenu")]
	public void BackKeyGoesOneLevelBack(string scene, string target) {
		// The load applies at the end of its frame; the key is down during the next command's
		// frame, and a level that Update queues then loads at its end.
		Run("load " + scene, "key escape");
		Assert.Equal(target, Application.loadedLevelName);
	}

	[Fact]
	public void BackKeyInMainMenuQuits() {
		Run("key escape");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void TutorialShowsItsTextsAndEndsWithTheMenu() {
		string text = Run("load Tutorial", "wait 100");
		int at = 0;
		for(int i = 0; i < 11; i++) {
			// Each search starts at the last hit, so the eleven texts must appear in order.
			at = text.IndexOf("[text] nachricht: " + Languages.GetTutorial(i).Trim(), at);
			Assert.True(at >= 0, "text " + i);
		}
		Assert.Equal(0.4f, Position("castle").y, 3);
		Assert.Equal(0.85f, Position("wall").y, 3);
		Assert.Equal(0f, Position("items").x, 3);
		Assert.Equal(0f, Engine.objects.First(o => o.name == "card").GetComponents<SpriteRenderer>()[0].color.a, 3);
		Assert.True(Position("menu").y <= -62f);
	}

	// One index of each array, and an index past the end.
	[Theory]
	[InlineData("de_DE.UTF-8", "Zum Schutz hast du noch eine Mauer.", "Castle Decline - Lass uns spielen!", "Verbindung fehlgeschlagen", "Verbindung unterbrochen", "Ja")]
	[InlineData("C.UTF-8", "As protection you have a wall.", "Castle Decline - Let's play!", "Connection failed", "Interrupted connection", "Yes")]
	public void TextsFollowTheSystemLanguage(string lang, string tutorial, string share, string menu, string multiplayer, string yes) {
		// "C.UTF-8" does not start with de, so it gives English.
		Environment.SetEnvironmentVariable("LANG", lang);
		Assert.Equal(new[] { tutorial, share, menu, multiplayer, yes },
			new[] { Languages.GetTutorial(3), Languages.GetShare(0), Languages.GetMenu(3), Languages.GetMultiplayer(0), Languages.GetDefault(0) });
		Assert.All(new[] { Languages.GetTutorial(11), Languages.GetShare(2), Languages.GetMenu(4), Languages.GetMultiplayer(9), Languages.GetDefault(2) }, Assert.Empty);
	}

	[Fact]
	public void ShareButtonsOpenTheShareSheet() {
		string text = Run("load Share", "click ShareGooglePlus", "click ShareFacebook", "click ShareTwitter", "click ShareOthers");
		// Only an empty package pattern prints "the picker"; the three others name their apps.
		foreach(string app in new[] { "app \"com.google.android.apps.plus\"", "app \"facebook.katana\"", "app \"twi\"", "the picker" }) {
			Assert.Contains("\"Castle Decline - Let's play!\" with image share_img (blank) to " + app, text);
		}
	}

	[Fact]
	public void RandomButtonSignsInThenLoadsTheMatch() {
		// signin ok answers the sign-in the button started; without a pending connect,
		// SignInFinished only prints "no sign-in in progress".
		Run("load PlayMenu", "click RandomButtonClicked", "signin ok");
		Assert.Equal("RandomPlayer", Application.loadedLevelName);
	}

	[Fact]
	public void RandomButtonShowsOneErrorAndStays() {
		string text = Run("load PlayMenu", "click RandomButtonClicked", "signin fail", "click RandomButtonClicked", "signin fail");
		// Two failed sign-ins, yet one error message in the output.
		Assert.Equal(1, Count(text, "[message] Error / Connection failed"));
		Assert.Equal("PlayMenu", Application.loadedLevelName);
	}

	[Fact]
	public void RandomButtonWhileSignedInLoadsAtOnce() {
		// This first signin ok counts only if MainMenu's scripts called connect(), since
		// SignInFinished ignores it otherwise.
		Run("signin ok", "load PlayMenu", "click RandomButtonClicked");
		Assert.Equal("RandomPlayer", Application.loadedLevelName);
	}

	[Fact]
	public void AcceptedGameRequestStartsTheFriendGame() {
		string text = Run("signin ok", "accept 5");
		Assert.Contains("invitation 5 accepted", text);
		// The friend game loads only after about one second, not at once.
		Run("wait 0.9");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Run("wait 0.1");
		Assert.Equal("FriendPlayer", Application.loadedLevelName);
	}

	[Fact]
	public void AcceptedInvitationOfAnotherKindShowsTheToast() {
		// "other" makes the invitation TURN_BASED, which is not accepted.
		string text = Run("signin ok", "accept 5 other", "wait 1");
		Assert.Contains("[toast] Connection failed", text);
		Assert.DoesNotContain("accepted", text);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void InboxAcceptsAGameRequest() {
		string text = Run("load FriendMenu", "signin ok", "click GetInvitationButton", "accept 7", "wait 1");
		Assert.Contains("inbox open", text);
		Assert.Contains("invitation 7 accepted", text);
		Assert.Equal("FriendPlayer", Application.loadedLevelName);
	}

	[Fact]
	public void InboxOpensOnceAndAgainAfterItIsClosed() {
		string text = Run("load FriendMenu", "signin ok", "click GetInvitationButton", "click GetInvitationButton");
		Assert.Equal(1, Count(text, "inbox open"));
		text = Run("inbox close", "click GetInvitationButton", "accept 7");
		// The output is cumulative, so two means one more opening after the inbox was closed.
		Assert.Equal(2, Count(text, "inbox open"));
		Assert.Equal(1, Count(text, "invitation 7 accepted"));
	}

	[Fact]
	public void ArrivingInvitationOpensTheInbox() {
		// An arriving invitation reaches the scripts only while a listener is registered;
		// otherwise it prints "nobody listens".
		Assert.Contains("inbox open", Run("load FriendMenu", "signin ok", "invite 9"));
		Assert.Equal(1, Count(Run("invite 10", "accept 10"), "invitation 10 accepted"));
	}

	[Fact]
	public void InvitedFriendJoinsTheMatch() {
		string text = Run("load FriendMenu", "signin ok", "click SetInvitationButton", "click SetInvitationButton", "box ok");
		// The second click, while the box is open, opens nothing.
		Assert.Equal(1, Count(text, "invite box open: pick 1-1 friends"));
		Assert.Contains("[preloader] Loading... / Waiting for friend", text);
		Run("join f1");
		Assert.Equal("FriendPlayer", Application.loadedLevelName);
	}

	[Fact]
	public void WaitingForTheFriendAsksEvery25Seconds() {
		const string dialog = "[dialog] Waiting for friend / Again wait for your friend? [Yes] [No]";
		string text = Run("load FriendMenu", "signin ok", "click SetInvitationButton", "box ok", "wait 24.9");
		Assert.DoesNotContain(dialog, text);
		text = Run("wait 0.1", "yes", "wait 25");
		// Two dialogs: one at 25 seconds, one 25 seconds after Yes.
		Assert.Equal(2, Count(text, dialog));
		text = Run("no", "click SetInvitationButton");
		// No leaves the room and frees the invite button.
		Assert.Contains("room left", text);
		Assert.Equal(2, Count(text, "invite box open"));
		// After a second No, no handler of this menu is left to answer in the next one.
		text = Run("box ok", "wait 25", "no", "key escape", "click LoadScene FriendMenu", "click SetInvitationButton", "box ok");
		// Only output from the last FriendMenu load on is counted, so one preloader line means no
		// handler of the earlier menu added a second.
		Assert.Equal(1, Count(text.Substring(text.LastIndexOf("[scene] FriendMenu")), "[preloader] Loading..."));
	}

	[Fact]
	public void CancelledInviteBoxFreesTheButton() {
		string text = Run("load FriendMenu", "signin ok", "click SetInvitationButton", "box cancel", "click SetInvitationButton");
		Assert.Equal(2, Count(text, "invite box open"));
	}

	[Fact]
	public void FailedSignInInFriendMenuGoesBackToPlayMenu() {
		string text = Run("load FriendMenu", "signin fail", "ok");
		Assert.Contains("[message] Error / Connection failed", text);
		Assert.Equal("PlayMenu", Application.loadedLevelName);
	}

	// The lower draw is host and starts, the higher is not.
	[Theory]
	[InlineData(1, true)]
	[InlineData(-1, false)]
	public void LowerDrawStarts(int delta, bool host) {
		string text = StartMatch("RandomPlayer", delta);
		Assert.Contains("Searching for opponents", text);
		Assert.Contains("looking for a match with 1-1 opponents", text);
		Assert.Contains("[log] Host: " + host, text);
		Assert.Equal(host, text.Contains("Game started"));
		Assert.Contains("[toast] Connected", text);
	}

	[Fact]
	public void OpponentsDrawBeforeTheOwnStillDecides() {
		// The opponent's draw arrives before the own one is sent and still decides the roles.
		Assert.Contains("[log] Host: True", Run("load RandomPlayer", "join p2", "data 100000", "wait 1.5"));
	}

	[Fact]
	public void MovesReachTheGameAndOtherPacketsAreIgnored() {
		StartMatch("FriendPlayer", 1);
		// Only slot;bool;floor is a move; the two other packets neither log a move nor throw.
		string text = Run("data 3;true;7", "data 1;2", "data foo");
		Assert.Equal(1, Count(text, "[log] Opponent's move"));
		Assert.Contains("[log] Opponent's move: slot 3, True, floor 7", text);
		Assert.DoesNotContain("exception", text);
	}

	[Fact]
	public void NoOpponentFor15SecondsCancels() {
		string text = Run("load RandomPlayer", "wait 14.9");
		Assert.DoesNotContain("Canceled", text);
		// The message comes at 15 seconds, and its ok returns to PlayMenu.
		text = Run("wait 0.1", "ok");
		Assert.Contains("[message] Canceled / There was no match found", text);
		Assert.Equal("PlayMenu", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("RandomPlayer", "PlayMenu")]
	[InlineData("FriendPlayer", "FriendMenu")]
	public void LostConnectionShowsOneMessage(string scene, string menu) {
		string text = StartMatch(scene, 1);
		// Six ways of losing the connection, one message.
		text = Run("lost p2p", "lost room", "lost left", "lost peer", "lost declined", "lost player");
		Assert.Equal(1, Count(text, "[message] Interrupted connection / The connection to your opponent has been interrupted!"));
		Run("ok");
		Assert.Equal(menu, Application.loadedLevelName);
	}

	[Fact]
	public void LossBeforeTheStartShowsNothing() {
		// Right after the join, before any data comes in, losing the opponent or the player shows
		// no message.
		Assert.DoesNotContain("Interrupted", Run("load RandomPlayer", "join p2", "lost p2p", "lost player"));
	}
}
