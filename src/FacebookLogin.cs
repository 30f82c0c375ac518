/*
 * Connects the game to the Facebook SDK: it initializes on wake, logs the user in, loads the
 * user's name and picture into shared game state and the UI, and posts feed stories. Each post
 * method sets Message and Picture, then starts PostFeedToFacebook. That coroutine reads both
 * fields only after the frame ends, so they must stay set until then. The component stays disabled
 * until SetInit runs, and game time is frozen while the SDK covers the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class FacebookLogin : MonoBehaviour 
{    
    public tk2dSpriteFromTexture ImageUser;
    public tk2dTextMesh NameUser;

    public string objectFacebook = "level";
    /// <summary>
    /// Joined with namespaceFacebook only for the log line in RequsetPost.
    /// </summary>
    public string actionFacebook = "Score";
    public string namespaceFacebook = "flappyspirit";

    public string LinkToGame = "https://play.google.com/store/apps/details?id=com.ZalnoVel.FlappySpirit";
    public string PictureForGame = "http://images.example/flappy/game.png";
    /// <summary>
    /// Message texts are kept URL-encoded because they are concatenated directly into the request
    /// query string.
    /// </summary>
    public string MessageForGame = "I%20am%20playing%20a%20great%20game.%20Try%20and%20you!";

    public string PictLevel2 = "http://images.example/flappy/level2.png";
    public string MessageLevel2 = "I%20opened%20a%20new%20level,%20and%20you%20can?";

    public string PictLevel3 = "http://images.example/flappy/level3.png";
    public string MessageLevel3 = "I%20opened%20a%20new%20level,%20and%20you%20can?";

    public string PictScore = "http://images.example/flappy/score.png";
    /// <summary>
    /// Score and crystal messages are prefixes; PostScore and PostCrystal append the number and an
    /// encoded ending.
    /// </summary>
    public string MessageScore = "I%20was%20able%20to%20score%20";

    public string PictCrystal = "http://images.example/flappy/crystal.png";
    public string MessageCrystal = "I%20was%20able%20to%20dial%20";

    public string Message;
    public string Picture;

    /// <summary>
    /// Static, so loaded profile data, friends and images are shared by every instance and kept
    /// across scene loads.
    /// </summary>
    static List<object> friends = null;
    static Dictionary<string, string> profile = null;
    static List<object> scores = null;
    static Dictionary<string, Texture> friendImages = new Dictionary<string, Texture>();

    int tournamentWidth = 512;
    bool haveUserPicture = false;
    float tournamentLength;
    int lives;
    int score = 0;
    float lastChallengeSentTime;
    int mainMenuLevel = 0;

    void Awake()
    {
        // Stays disabled until the SDK finishes initializing and SetInit turns it back on.
        enabled = false;
        FB.Init(SetInit, OnHideUnity,null);      
    }   

    /// <summary>
    /// Does nothing unless logged in. For example, score 42 produces MessageScore followed by
    /// 42%20points,%20and%20now%20you%20try, sent with the score picture.
    /// </summary>
    public void PostScore(int score)
    {
        if (FB.IsLoggedIn)
        {
            Message = MessageScore + "" + score.ToString() + "%20points,%20and%20now%20you%20try";
            Picture = PictScore;
            StartCoroutine("PostFeedToFacebook");
        }
    }

    /// <summary>
    /// Same flow as PostScore, using the crystal count and the crystal picture.
    /// </summary>
    public void PostCrystal(int crystal)
    {
        if (FB.IsLoggedIn)
        {
            Message = MessageCrystal + "" + crystal.ToString() + "%20magic%20crystals,%20and%20now%20you%20try";
            Picture = PictCrystal;
            StartCoroutine("PostFeedToFacebook");
        }
    }

    /// <summary>
    /// The level posts send fixed texts with no number appended.
    /// </summary>
    public void PostLevel2()
    {
        if (FB.IsLoggedIn)
        {
            Message = MessageLevel2;
            Picture = PictLevel2;
            StartCoroutine("PostFeedToFacebook");
        }
    }

    public void PostLevel3()
    {
        if (FB.IsLoggedIn)
        {
            Message = MessageLevel3;
            Picture = PictLevel3;
            StartCoroutine("PostFeedToFacebook");
        }
    }

    void SetInit()
    {
        FbDebug.Log("SetInit");
        enabled = true; // "enabled" is a property inherited from MonoBehaviour
        if (FB.IsLoggedIn)
        {
            FbDebug.Log("Already logged in");
        }
    }

    /// <summary>
    /// Sets timeScale to 0 while the SDK hides the game and back to 1 when the game is shown again.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        FbDebug.Log("OnHideUnity");
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
    
    /// <summary>
    /// A logged-out user is sent to login first, and the game post then happens in LoginCallback; a
    /// logged-in user posts immediately.
    /// </summary>
    private void LoginFacebook()
    {
        if (!FB.IsLoggedIn)
        {
            // Asks for email and publish permissions in one login request.
            FB.Login("email,publish_actions", LoginCallback);           
        }
        else
        {           
            Message = MessageForGame;
            Picture = PictureForGame;
            StartCoroutine("PostFeedToFacebook");
        }        
    }

    void LoginCallback(FBResult result)
    {
        FbDebug.Log("LoginCallback");
        // Checks login state rather than the result, so a cancelled or failed login posts nothing.
        if (FB.IsLoggedIn)
        {         
            Message = MessageForGame;
            Picture = PictureForGame;
            StartCoroutine("PostFeedToFacebook"); 
        }
    }

    void OnLoggedIn()
    {
        FbDebug.Log("Logged in. ID: " + FB.UserId);
        // Profile with up to 100 friends and a 128x128 picture are requested separately; each
        // callback handles its own errors.
        FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", Facebook.HttpMethod.GET, APICallback);
        
        FB.API(Util.GetPictureURL("me", 128, 128), Facebook.HttpMethod.GET, MyPictureCallback);
    }  

    void APICallback(FBResult result)
    {        
        FbDebug.Log("APICallback");
        // On any error the same request is issued again from this callback, with no retry count
        // kept.
        if (result.Error != null)
        {
            FbDebug.Error(result.Error);
            // Let's just try again
            FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", Facebook.HttpMethod.GET, APICallback);
            return;
        }

        // Profile and friends are parsed from the same response text; the first name goes to
        // shared state and to the name label.
        profile = Util.DeserializeJSONProfile(result.Text);
        // The dictionary indexer throws if the parsed profile has no first_name entry.
        GameStateManager.Username = profile["first_name"];
        friends = Util.DeserializeJSONFriends(result.Text);
        NameUser.text = GameStateManager.Username;
        // Commit applies the new text to the text mesh.
        NameUser.Commit();              
    }
 
    
    void MyPictureCallback(FBResult result)
    {
        FbDebug.Log("MyPictureCallback");		
        if (result.Error != null)
        {			
            FbDebug.Error(result.Error);
            // Let's just try again
            FB.API(Util.GetPictureURL("me", 128, 128), Facebook.HttpMethod.GET, MyPictureCallback);
            return;
        }
	   		
        // The texture is stored in shared state first, then ForceBuild rebuilds the sprite so the
        // new texture appears.
        GameStateManager.UserTexture = result.Texture;
        ImageUser.texture = GameStateManager.UserTexture;
        ImageUser.ForceBuild();        
    }   

    void Invite()
    {
        FbDebug.Log("onChallengeClicked");
        // A nonzero score with a chosen friend sends a challenge to that one friend; otherwise a
        // general invite with no to list is sent.
        if (GameStateManager.Score != 0&& GameStateManager.FriendID != null)
        {
            string[] to = new string[] { GameStateManager.FriendID };
            // The data payload carries the score, e.g. score 7 gives {"challenge_score":7}.
            FB.AppRequest(
                message: "I just smashed you " + GameStateManager.Score + " times! Can you beat it?",
                to: to,
                data: "{\"challenge_score\":" + GameStateManager.Score + "}",
                title: "Friend Smash Challenge!",
                callback: appRequestCallback
            );
        } else
        {
            FB.AppRequest(
                message: "Friend Smash is smashing! Check it out.",
                title: "Play Friend Smash with me!",
                callback: appRequestCallback
            );
        }
    }

    void RequsetPost()
    {
        if (FB.IsLoggedIn)
        {
            // Only logs the action path; the post itself is the same general game post that
            // LoginFacebook sends.
            UnityEngine.Debug.Log("/me/" + namespaceFacebook + ":" + actionFacebook);
            Message = MessageForGame;
            Picture = PictureForGame;
            StartCoroutine("PostFeedToFacebook");
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then sends a GET request whose query names POST as the
    /// method and carries the access token, link, message and picture for the user's feed.
    /// </summary>
    public IEnumerator PostFeedToFacebook() 
    {
        yield return new WaitForEndOfFrame(); 
        string url = "https://graph.facebook.com/me/feed?access_token=" + FB.AccessToken + "&method=POST&link=" + LinkToGame + "&message=" + Message + "&picture=" + Picture;
        WWW w = new WWW(url);
        yield return w;

        // The logged URL repeats the request without the access token.
        UnityEngine.Debug.Log("https://graph.facebook.com/me/feed?link=" + LinkToGame + "&message=" + Message + "&picture=" + Picture);
        // An empty error counts as success; the response body is not examined.
        if(string.IsNullOrEmpty(w.error))
        {
            UnityEngine.Debug.Log("Picture posted to facebook");
        }
        else
        {
            UnityEngine.Debug.LogError(w.error);
        }
    }

    /// <summary>
    /// Opens the SDK feed dialog with fixed texts, instead of the direct URL request that
    /// PostFeedToFacebook uses.
    /// </summary>
    void FeedPost()
    {
        FbDebug.Log("Feed");
        // "link" can be used to reference a webpage or other external resource to your game and Android will give the user an option to visit that location if they so choose.
        FB.Feed(
            link: "http://play.google.com/store/apps/details?id=com.ZalnoVel.FlappySpirit",
            linkName: "Flappy Spirit",
            linkCaption: "Great game, and you want to try to score more points than I do?",
            linkDescription: "Simplest control - play on the way to work and study. ",
            picture: "http://images.example/flappy/game.png",
            callback: LogCallback
        );
    }

    void appRequestCallback(FBResult result)
    {
        FbDebug.Log("appRequestCallback");
        // A null result is ignored; a response with a cancelled key is logged as cancelled, and
        // one with a request key records the send time.
        if (result != null)
        {
            var responseObject = Json.Deserialize(result.Text) as Dictionary<string, object>;
            object obj = 0;
            if (responseObject.TryGetValue("cancelled", out obj))
            {
                FbDebug.Log("Request cancelled");
            }
            else if (responseObject.TryGetValue("request", out obj))
            {
                // Uses real time since startup, which keeps counting while timeScale is 0.
                lastChallengeSentTime = Time.realtimeSinceStartup;
                FbDebug.Log("Request sent");
            }
        }
    }

    void LogCallback(FBResult response)
    {
        UnityEngine.Debug.Log(response.Text);
    }
}
