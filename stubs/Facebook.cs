// Stand-in for the Facebook SDK (FB, FBResult, FbDebug, Facebook.HttpMethod, Facebook.MiniJSON.Json), a
// sign-in service these machines cannot reach. FB answers a frame later, as the SDK does, from the account
// that the host set up; a dialog hides the game while it is open. Json hands the parsing on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class FBResult {
	public string Text, Error;
	public Texture Texture;
}

public static class FbDebug {
	public static void Log (string message) => Console.WriteLine(message);
	public static void Error (string message) => Console.WriteLine("Error: " + message);
}

public static class FB {
	// The account that Login signs in, set up by the host: id, first name, friends (id to first name).
	public static string accountId, accountName;
	public static Dictionary<string, string> accountFriends = new Dictionary<string, string>();
	public static bool IsLoggedIn;
	public static string UserId, AccessToken;
	static Action<bool> hideUnity;
	static int answers;

	public static void Init (Action onInitComplete, Action<bool> onHideUnity, string authResponse) {
		hideUnity = onHideUnity;
		Engine.coroutines.Add(Later(onInitComplete));
	}

	public static void Login (string scope, Action<FBResult> callback) => Answer(callback, "login " + scope, () => {
		IsLoggedIn = accountId != null;
		UserId = accountId;
		AccessToken = IsLoggedIn ? Guid.NewGuid().ToString("N") : null;
		return IsLoggedIn ? Text(new { user_id = UserId, access_token = AccessToken }) : new FBResult { Error = "login failed" };
	});

	public static void API (string query, Facebook.HttpMethod method, Action<FBResult> callback) => Answer(callback, null, () =>
		!IsLoggedIn ? new FBResult { Error = "not logged in" }
		: query.Contains("/picture") ? new FBResult { Texture = new Texture() }
		: Text(new { id = accountId, first_name = accountName, friends = new { data = accountFriends.Select(f => new { first_name = f.Value, id = f.Key }) } }));

	public static void AppRequest (string message, string[] to = null, string data = "", string title = "", Action<FBResult> callback = null) =>
		Answer(callback, title + ": " + message, () => IsLoggedIn ? Text(new { request = "" + ++answers, to = to ?? accountFriends.Keys.ToArray() }) : Text(new { cancelled = true }));

	public static void Feed (string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", Action<FBResult> callback = null) =>
		Answer(callback, linkName + ": " + link, () => IsLoggedIn ? Text(new { id = UserId + "_" + ++answers }) : Text(new { cancelled = true }));

	static FBResult Text (object value) => new FBResult { Text = JsonSerializer.Serialize(value) };

	// A dialog, when there is one, shows what it asks and hides the game until it answers.
	static void Answer (Action<FBResult> callback, string dialog, Func<FBResult> result) {
		if (dialog != null) {
			Console.WriteLine("dialog " + dialog);
			hideUnity(false);
		}
		Engine.coroutines.Add(Later(() => {
			if (dialog != null) hideUnity(true);
			callback(result());
		}));
	}

	static IEnumerator Later (Action action) {
		action();
		yield break;
	}
}

namespace Facebook {
	public enum HttpMethod { GET, POST }
}

namespace Facebook.MiniJSON {
	public static class Json {
		public static object Deserialize (string json) => Value(JsonDocument.Parse(json).RootElement);

		static object Value (JsonElement e) => e.ValueKind switch {
			JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value)),
			JsonValueKind.Array => e.EnumerateArray().Select(Value).ToList(),
			JsonValueKind.String => e.GetString(),
			JsonValueKind.Number => e.TryGetInt64(out long l) ? l : (object)e.GetDouble(),
			JsonValueKind.True => true,
			JsonValueKind.False => false,
			_ => null
		};
	}
}
