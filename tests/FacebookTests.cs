/*
 * Drives FacebookLogin in a freshly built scene by calling its button handlers through
 * SendMessage, with FB answering a frame later from the account a test sets up. The constructor
 * resets the engine and also clears the static FB and GameStateManager fields, because those carry
 * over from earlier tests. It then sends console output to log. Log returns what was written since
 * the last read and empties it, so each assertion sees only its own step. SignIn gives FB an
 * account, presses login and runs three frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// FacebookLogin in the play scene, its button handlers called by name as the scene's buttons do.
public class FacebookTests {
	GameObject buttons;
	FacebookLogin login;
	StringWriter log = new StringWriter();

	public FacebookTests () {
		Engine.Reset();
		FB.IsLoggedIn = false;
		FB.accountId = null;
		GameStateManager.Score = 0;
		GameStateManager.FriendID = null;
		Program.Build("Level_2");
		buttons = PlayTests.Find("Facebook");
		login = buttons.GetComponent<FacebookLogin>();
		Console.SetOut(log);
	}

	void SignIn () {
		FB.accountId = "7";
		FB.accountName = "Ann";
		buttons.SendMessage("LoginFacebook");
		// Three frames give FB's delayed answer and the calls it sets off time to come back before
		// the test reads the log.
		PlayTests.Run(3);
	}

	string Log () {
		string text = log.ToString();
		log.GetStringBuilder().Clear();
		return text;
	}

	[Fact]
	public void WaitsForTheSdkAndStopsTimeUnderItsDialogs () {
		// The component is expected to stay disabled until FB's init callback runs a frame later.
		// While a dialog is open timeScale should be 0, and it should return to 1 once FB answers.
		Assert.False(login.enabled);
		PlayTests.Run(1);
		Assert.True(login.enabled);
		buttons.SendMessage("LoginFacebook");
		Assert.Equal(0, Time.timeScale);
		PlayTests.Run(1);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void LoginPostsTheGamesMessage () {
		buttons.SendMessage("LoginFacebook");
		PlayTests.Run(3);
		Assert.False(FB.IsLoggedIn);
		Assert.DoesNotContain("feed", Log());
		SignIn();
		// Posted text appears URL-encoded in the log, so spaces show as %20.
		Assert.Contains("message=I%20am%20playing", Log());
		buttons.SendMessage("LoginFacebook");
		buttons.SendMessage("RequsetPost");
		PlayTests.Run(2);
		string posted = Log();
		Assert.DoesNotContain("dialog", posted);
		Assert.Equal(2, Regex.Matches(posted, "Picture posted").Count);
	}

	[Fact]
	public void PostsGoToTheFeedAfterAFrame () {
		login.PostScore(42);
		PlayTests.Run(2);
		Assert.DoesNotContain("feed", Log());
		SignIn();
		Log();
		login.PostScore(42);
		PlayTests.Run(2);
		Assert.Contains("message=I%20was%20able%20to%20score%2042%20points", Log());
		login.PostCrystal(5);
		login.PostLevel2();
		PlayTests.Run(2);
		Assert.Equal(2, Regex.Matches(Log(), "picture=http://images.example/flappy/level2.png").Count);
	}

	[Fact]
	public void ProfileShowsTheUserAndAsksAgainOnAnError () {
		FB.accountFriends["8"] = "Bob";
		buttons.SendMessage("OnLoggedIn");
		PlayTests.Run(2);
		// Without a login, two frames are expected to log the not-logged-in error four times,
		// since the profile is asked for again after each error.
		Assert.Equal(4, Regex.Matches(Log(), "Error: not logged in").Count);
		SignIn();
		Assert.Equal("Ann", login.NameUser.text);
		Assert.NotNull(login.ImageUser.texture);
		Assert.Same(GameStateManager.UserTexture, login.ImageUser.texture);
		// friends is a private static field, read by reflection; with only friend 8 set up it
		// should hold just Bob.
		var friends = (List<object>)typeof(FacebookLogin).GetField("friends", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Assert.Equal("Bob", ((Dictionary<string, object>)friends.Single())["first_name"]);
	}

	[Theory]
	[InlineData(5, "8", true, "I just smashed you 5 times!", "Request sent")]
	[InlineData(0, "8", true, "Check it out.", "Request sent")]
	[InlineData(5, null, false, "Check it out.", "Request cancelled")]
	public void InviteChallengesAFriendOrInvitesAll (int score, string friend, bool loggedIn, string shown, string answer) {
		// A score together with a friend gives the challenge text. A score of 0 falls back to the
		// general message. When logged out, FB answers cancelled.
		GameStateManager.Score = score;
		GameStateManager.FriendID = friend;
		FB.IsLoggedIn = loggedIn;
		buttons.SendMessage("Invite");
		PlayTests.Run(1);
		string text = Log();
		Assert.Contains(shown, text);
		Assert.Contains(answer, text);
	}

	[Fact]
	public void FeedDialogLogsTheAnswer () {
		buttons.SendMessage("FeedPost");
		PlayTests.Run(1);
		Assert.Contains("{\"cancelled\":true}", Log());
		FB.IsLoggedIn = true;
		FB.UserId = "7";
		buttons.SendMessage("FeedPost");
		PlayTests.Run(1);
		// The feed answer's id is the user id, an underscore and FB's running answer count, for
		// example 7_1.
		Assert.Matches("{\"id\":\"7_\\d+\"}", Log());
	}
}
