using UnityEngine;

/// <summary>
/// What the Facebook part keeps of the player across scenes: the name and picture shown, and the score and
/// friend that a challenge goes to.
/// </summary>
public class GameStateManager {
	public static string Username;
	public static Texture UserTexture;
	public static int Score;
	public static string FriendID;
}
