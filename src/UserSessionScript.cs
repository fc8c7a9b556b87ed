/*
 * Holds the player's session state in one persistent object created on demand: score, coins,
 * settings, ad counters and first-use flags. Awake loads each value from ObscuredPrefs only when
 * its key exists and otherwise keeps the field default. SetChanges writes the persisted subset
 * back and runs on quit, on pause and on disable. Changes made through the Coin property notify
 * OnCoinChanged listeners, and the game data string turns score, coins and several purchase flags
 * into semicolon-separated text.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Text;

/// <summary>
/// Which player's turn it is; localPlayer is the default value.
/// </summary>
public enum WhoseTurn {
    localPlayer,
    otherPlayer
}

public class UserSessionScript : MonoBehaviour {

	public bool isOrbitUsed;
    public bool isZoomUsed;
    public bool isOpponentCamUsed;
    public bool isChatUsed;
	public bool wasSceneCreateYourArea;

    public bool announcementsIsDone;
    public string announcementsContent = string.Empty;

	public delegate void CoinChanged();
	public event CoinChanged OnCoinChanged;

    public ObscuredInt score = 0;
    /// <summary>
    /// These defaults apply only until a key has been saved: 50 coins, shoot1 at 1, graphics level
    /// 4, full volume, and both toggles on.
    /// </summary>
    public ObscuredInt coin = 50;
    public ObscuredInt removeAds = 0;
    public ObscuredInt language = 0;
    public ObscuredInt shoot1 = 1;
    public ObscuredInt shoot2 = 0;
    public ObscuredInt graphicLevel = 4;
    /// <summary>
    /// The ad counters, gameTypeCost, the announcement fields, wasSceneCreateYourArea and whoseTurn
    /// are neither loaded nor saved, so each new session object starts them from their defaults.
    /// </summary>
    public ObscuredInt intersMainMenuCounter = 0;
    public ObscuredInt intersPlayAgainCounter = 0;
    public ObscuredInt intersInHouseCounter = 0;
    public ObscuredInt unityAdsCounter = 0;
    public ObscuredInt gameTypeCost = 0;
    public ObscuredFloat soundVolume = 1;
    public ObscuredBool vibrationOnOff = true;
    public ObscuredBool shootDirectionOnOff = true;

    private string gameDataString;

    private static UserSessionScript instance;

    public static UserSessionScript Instance
    { 
        get
        {
            // AddComponent runs Awake before it returns, so the new instance already has its prefs
            // loaded and is marked DontDestroyOnLoad.
            if(instance == null) {
                GameObject session = new GameObject("UserSession");
                instance = session.AddComponent<UserSessionScript>();
            }
            return instance;
        }
    }

	public WhoseTurn whoseTurn; 

	public int Coin {
		get {
			return coin;
		}
		// Setting the coin field directly skips this notification; use Coin whenever listeners
		// must update.
		set {
			coin = value;
			if (OnCoinChanged != null) {
				OnCoinChanged ();
			}
		}
	}

	private void Awake() {
        
        if (ObscuredPrefs.HasKey("Score"))
        {
            score = ObscuredPrefs.GetInt("Score");
        }
        if (ObscuredPrefs.HasKey("Coin"))
        {
            coin = ObscuredPrefs.GetInt("Coin");
        }
        if (ObscuredPrefs.HasKey("RemoveAds"))
        {
            removeAds = ObscuredPrefs.GetInt("RemoveAds");
        }
        if (ObscuredPrefs.HasKey("Language"))
        {
            language = ObscuredPrefs.GetInt("Language");
        }
        if (ObscuredPrefs.HasKey("Shoot1"))
        {
            // Shoot2 is read under Shoot1's key check because SetChanges saves the two together.
            shoot1 = ObscuredPrefs.GetInt("Shoot1");
            shoot2 = ObscuredPrefs.GetInt("Shoot2");
        }
        if (ObscuredPrefs.HasKey("SoundVolume"))
        {
            soundVolume = ObscuredPrefs.GetFloat("SoundVolume");
        }
        if (ObscuredPrefs.HasKey("VibrationOnOff"))
        {
            vibrationOnOff = ObscuredPrefs.GetBool("VibrationOnOff");
        }
        if (ObscuredPrefs.HasKey("ShootDirectionOnOff"))
        {
            shootDirectionOnOff = ObscuredPrefs.GetBool("ShootDirectionOnOff");
        }
        if (ObscuredPrefs.HasKey("GraphicsLevel"))
        {
            // The key is "GraphicsLevel", not the field name, and it must match the key used in
            // SetChanges.
            graphicLevel = ObscuredPrefs.GetInt("GraphicsLevel");
        }

        if (ObscuredPrefs.HasKey("OrbitUsed"))
        {
            isOrbitUsed = ObscuredPrefs.GetBool("OrbitUsed");
        }
        if (ObscuredPrefs.HasKey("ZoomUsed"))
        {
            isZoomUsed = ObscuredPrefs.GetBool("ZoomUsed");
        }
        if (ObscuredPrefs.HasKey("OpponentCamUsed"))
        {
            isOpponentCamUsed = ObscuredPrefs.GetBool("OpponentCamUsed");
        }
        if (ObscuredPrefs.HasKey("ChatUsed"))
        {
            isChatUsed = ObscuredPrefs.GetBool("ChatUsed");
        }
		DontDestroyOnLoad(gameObject);
	}

    private void OnApplicationQuit()
    {
        SetChanges();
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        // Saves only when the app pauses, not when it resumes.
        if (pauseStatus)
        {
            SetChanges();
        }
    }

    private void OnDisable()
    {
        SetChanges();
    }

    public void SetChanges()
    {
        ObscuredPrefs.SetInt("Score", score);
        ObscuredPrefs.SetInt("Coin", coin);
        ObscuredPrefs.SetInt("RemoveAds", removeAds);
        ObscuredPrefs.SetInt("Language", language);
        ObscuredPrefs.SetInt("Shoot1", shoot1);
        ObscuredPrefs.SetInt("Shoot2", shoot2);
        ObscuredPrefs.SetBool("VibrationOnOff", vibrationOnOff);
        ObscuredPrefs.SetBool("ShootDirectionOnOff", shootDirectionOnOff);
        ObscuredPrefs.SetInt("GraphicsLevel", graphicLevel);
        ObscuredPrefs.SetFloat("SoundVolume", soundVolume);


        ObscuredPrefs.SetBool("OrbitUsed", isOrbitUsed);
        ObscuredPrefs.SetBool("ZoomUsed", isZoomUsed);
        ObscuredPrefs.SetBool("OpponentCamUsed", isOpponentCamUsed);
        ObscuredPrefs.SetBool("ChatUsed", isChatUsed);
    }
    public void ConstructGameDataString()
    {
        // Example: a score of 10, 75 coins and no other flags give "Score:10;Coin:75;". Each later
        // segment is appended only when its pref is non-empty or true.
        gameDataString = "Score:" + score + ";" + "Coin:" + coin + ";";
        string str = ObscuredPrefs.GetString("OwnedCoins");
        if (!string.IsNullOrEmpty(str))
        {
            gameDataString += "OwnedCoins:" + str + ";";
        }
        str = ObscuredPrefs.GetString("OwnedFlags");
        if (!string.IsNullOrEmpty(str))
        {
            gameDataString += "OwnedFlags:" + str + ";";
        }
        bool boolean = ObscuredPrefs.GetBool("CloudSave");
        if (boolean)
        {
            // bool.ToString yields "CloudSave:True;", while NightTime and CreateYourArea below add
            // only their bare names.
            gameDataString += "CloudSave:" + boolean + ";";
        }
        boolean = ObscuredPrefs.GetBool("NightTime");
        if (boolean)
        {
            gameDataString += "NightTime;";
        }
        boolean = ObscuredPrefs.GetBool("CreateYourArea");
        if (boolean)
        {
            gameDataString += "CreateYourArea;";
        }
        // Appended only when removeAds is exactly 1.
        if (removeAds == 1)
        {
            gameDataString += "RemoveAds:" + removeAds + ";";
        }
    }

    public string GetGameDataString()
    {
        ConstructGameDataString();
        return gameDataString;
    }
    public byte[] GetGameDataBytes()
    {
        ConstructGameDataString();
        // Encoding.Default depends on the runtime, so whatever reads these bytes must decode them
        // with the same encoding.
        return Encoding.Default.GetBytes(gameDataString);
    }
}
