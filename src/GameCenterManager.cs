using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.Events;

///This class is used to establish a connection to the major Game Center services, using Google Game Services.  Type safety is enforced, 
///helping protect us from any nasty bugs.   GameCenterManager must handle its own updating of the Leaderboards, to do so
///directly call GameCenterManager.instance.SaveScore(myScore);  
/// 
///We use Unity Events to drive this class, so that it can be more easily expanded when using later scores.  This implementation uses 
///the Android Play Store, through the Unity Social API.
public class GameCenterManager : MonoBehaviour {

	/// <summary>
	/// Leaderboard key passed to every Social.ReportScore call here: the board HighscoreLoader reads.
	/// </summary>
	private static string LEADERBOARD_METRO_HIGH_ID = "grp.02102016";

	private static bool authenticated = false;
	/// <summary>
	/// Static so PlayGamesPlatform.Activate runs at most once per process, even when a duplicate
	/// manager wakes in a later scene.
	/// </summary>
	private static bool PGPActivated = false;
	
	public Text debugText;

	private long scoreToRetry;

	#region Singleton Design Pattern
	/// We use a Singleton so that we never have more than one GameCenterManager GameObject.  Otherwise, this
	/// 'Persistent' game object would keep generating copies of itself.
	public static GameCenterManager instance
	{
		get;
		private set;
	}

	void Awake (){
		if (instance == null){
			instance = this;
		} else if (instance != this){
			// Destroy is deferred to the end of the frame, so a duplicate still runs the rest of
			// Awake; the static PGPActivated guard keeps it from activating the platform twice.
			Destroy (gameObject);
		}

		if (!PGPActivated){
			GooglePlayGames.PlayGamesPlatform.Activate();
			Debug.Log("Setup PGP");
			PGPActivated = true;
		}
	}
    #endregion

    /// If the player isn't already authenticated, we run a simple authentification, which just creates a new user for the player.  It can also recieve an existing login
    /// from a user
    void Start (){
        // Start still runs on a destroyed duplicate within the same frame, but the static
        // authenticated flag skips a second sign-in once one has succeeded.
        if (!authenticated) EnsureAuthenticity();
    }
    
    ///Public/private side of the score saver method.  Only accepts scores as its exposed type.
	public void SaveScore(int scoreToSave){
		SaveScore((long)scoreToSave);
	}
	
	///Actual method which reports the score to the leaderboard, or schedules a retry if the user isn't authenticated.
	public void SaveScore(long scoreToSave){
		if (UnityEngine.Social.localUser.authenticated) {
			Social.ReportScore(scoreToSave,LEADERBOARD_METRO_HIGH_ID,PostScoreSubmit);
		} else {
			// Only one pending score is kept; a second failed call before the retry fires
			// overwrites the first.
			scoreToRetry = scoreToSave;
			Debug.Log("Failed to send. Resending in 1 second");
			// The retry fires after 2 seconds, whatever the log message says, and happens only
			// once.
			Invoke("delayedSend",2f);
		}
	}
	
	/// To prevent potentially dropped score messages, if a user is trying to connect with an overly-long wait.
	void delayedSend(){
		// Authenticate reports back through a callback, so the retry sends from there once the
		// sign-in has succeeded.
		Social.localUser.Authenticate(succeded => {
			PostAuthenticate(succeded);
			if(succeded){
				Social.ReportScore(scoreToRetry,LEADERBOARD_METRO_HIGH_ID,PostScoreSubmit);
			}
		});
	}
	
	///Allows us to access the native leaderboard UI.  Sweet-sweet popular kids.
	public void ShowLeaderboard(){
		Social.ShowLeaderboardUI();
	}
	
	/// A sanity check, mostly for when the player loses internet connection midgame.
	public void ValidateAuthenticity(){
		EnsureAuthenticity();
	}

	#region GooglePlayServices Overrides
	///Checks the playerstore account(GooglePlay or AppleGC), to see if there is any type of active login.  Used primarily for validation, before any update is requested.
	private bool EnsureAuthenticity(){
		// Asynchronous: the return value is the state before this request completes, not its
		// result.
		Social.localUser.Authenticate(PostAuthenticate);
		Debug.Log("User is authenticated: " + connectedToGC.ToString());
		return connectedToGC;
	}

	/// Checks to see the score was submitted successfully.  Since this function can be pinged from any number of sources, it must be a unique function
	/// as defined by Google's API
	private void PostScoreSubmit(bool succeded){
		if (succeded){
			Debug.Log("Score Submit Successful");
		} else {
			Debug.Log("Score Submit Failed");
		}
	}
	
	///Sets the class variables based on the results of the login.
	private void PostAuthenticate(bool succeded){
		if (succeded){
			Debug.Log("User Authentication Successful");
			userName = Social.localUser.userName;
			userId = Social.localUser.id;
			connectedToGC = authenticated = true;
			// debugText must be assigned in the inspector, or both branches throw before the
			// events are invoked.
			debugText.text = "Auth Success. Name: " + userName;
			// Listeners run only after userName, userId and the flags are set, so they can read
			// them.
			OnAuthenticatedSuccess.Invoke(userName);
		} else {
			Debug.LogError("User Authentication Failed");
			connectedToGC = authenticated = false;
			debugText.text = "Auth FAILED";
			OnAuthenticatedFailed.Invoke();
		}
	}
	#endregion

    #region GTA_GoogleImplementation
    /// Unity event to allow chaining of responses, in the event a future script is added as a response to user authentification.
    public StringEvent OnAuthenticatedSuccess;
    /// <summary>
    /// Invoked on every failed sign-in, including the ones started by the score retry.
    /// </summary>
    public UnityEvent OnAuthenticatedFailed;

	/// Active local user name.
	[HideInInspector]
	public string userName { get; private set; }

	/// Active local user ID.
	[HideInInspector]
	public string userId { get; private set; }

	/// Active connection state.
	[HideInInspector]
	public bool connectedToGC { get; private set; }
    #endregion
}
