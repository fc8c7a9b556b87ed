/*
 * Loads and saves progress as Play Games saved games through one shared instance. Loading runs
 * from the picker in LoadFromCloud to SavedGameSelected, then SavedGameOpened, SavedGameLoaded and
 * finally ProcessCloudData, which writes every field to ObscuredPrefs and the live session. Saving
 * runs from AutoSaveData on a fixed slot through SavedGameOpened to CommitUpdate and
 * SavedGameWritten. The isSaving flag, set by whichever entry point ran last, decides which branch
 * SavedGameOpened takes, and only those entry points assign uiManager.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi;
using SmartLocalization;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Text;

public class CloudSaveManager
{
	/// <summary>
	/// Shared by both flows, so starting one while the other still awaits its open callback changes
	/// which branch that callback follows.
	/// </summary>
	private bool isSaving;
	private UIManager uiManager;
	
	/// <summary>
	/// These initializers run when sInstance is constructed, so they hold whatever singletons exist
	/// the first time the class is touched.
	/// </summary>
	LanguageManager languageManager = LanguageManager.Instance;
	UserSessionScript userSession = UserSessionScript.Instance;
	
	private static CloudSaveManager sInstance = new CloudSaveManager ();
	public static CloudSaveManager Instance{
		get {
			return sInstance;
		}
	}
	
	public void LoadFromCloud(){
		uiManager = UIManager.Instance;
		
		isSaving = false;
		string headerText = SmartLocalization.LanguageManager.Instance.GetTextValue ("Load").ToLower ();
		// Converts the localized word to sentence case, so "LOAD" becomes "Load".
		headerText = char.ToUpper (headerText [0]) + headerText.Substring (1);
		((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI ("WoodBall - " + headerText, 1, false, true, SavedGameSelected);
	}
	
	public void AutoSaveData ()
	{
		uiManager = UIManager.Instance;
		
		// Always writes to the same slot name, overwriting the previous auto-save; on a conflict
		// the original copy is kept.
		isSaving = true;
		((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution (
			"AutoSave",
			DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseOriginal,
			SavedGameOpened);
	}

	public void SavedGameSelected (SelectUIStatus status, ISavedGameMetadata game)
	{
		if (status == SelectUIStatus.SavedGameSelected) {
			// handle selected game save
			string filename = game.Filename;
			if (string.IsNullOrEmpty (filename)) {
				// A slot without a name gets one built from the current time, so each new slot
				// name differs.
				filename = "save" + System.DateTime.Now.ToBinary ().ToString ();
			}
			((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution (filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseOriginal, SavedGameOpened);
		
			// The wait popup opens after the request is sent; SavedGameLoaded or the error branch
			// of SavedGameOpened closes it.
			uiManager.pupCloudWaitShow();
			
		}
	}
	
	public void SavedGameOpened (SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success) {
			// handle reading or writing of saved game.
			if (isSaving) {
				
				byte[] savedData = userSession.GetGameDataBytes();
				
				// Shown as the slot description in the picker, for example a localized score label
				// followed by the score, then "| Coins:40".
				string description =   languageManager.GetTextValue("Score") + userSession.score + " | " +   languageManager.GetTextValue("Coins") + ":" + userSession.coin;
				
				SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder().WithUpdatedDescription(description);
							
				SavedGameMetadataUpdate updatedMetadata = builder.Build();
				
				((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updatedMetadata, savedData, SavedGameWritten);
				
			} else {
				
				// handle loaded game
				((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData (game, SavedGameLoaded);
			}
			
		} else {
			// handle error
			uiManager.pupCloudWaitHide();
			uiManager.cloudFinishText.text = languageManager.GetTextValue("CloudSaveError");
			uiManager.pupCloudFinishedShow();
		}
	}
	
	public void SavedGameWritten (SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if(status != SavedGameRequestStatus.Success){
			// handle error
			uiManager.cloudFinishText.text = languageManager.GetTextValue("CloudSaveError");
			uiManager.pupCloudFinishedShow();
		}
	}
	
	public void SavedGameLoaded (SavedGameRequestStatus status, byte[] data)
	{
		uiManager.pupCloudWaitHide();
		
		if (status == SavedGameRequestStatus.Success) {
			// A successful read that returns no bytes is reported as an error.
			if(data == null){
				
				uiManager.cloudFinishText.text = languageManager.GetTextValue("CloudSaveError");
				uiManager.pupCloudFinishedShow();
				
			}else{
				ProcessCloudData(data);
			
				uiManager.cloudFinishText.text = languageManager.GetTextValue("CloudLoadSuccess");
				uiManager.pupCloudFinishedShow();
			}
		}else{
			uiManager.cloudFinishText.text = languageManager.GetTextValue("CloudSaveError");
			uiManager.pupCloudFinishedShow();
		}
	}
	
	public void ProcessCloudData(byte[] cloudData){
		
		// Expects semicolon-separated key:value entries. For example
		// "Score:120;Coin:40;OwnedFlags:a-b;" loses its trailing separator and splits into three
		// entries, and "a-b" marks both a and b owned.
		string stringToProcess = System.Text.Encoding.Default.GetString(cloudData);

		// Trimming removes empty entries at either end; empty entries in the middle are skipped by
		// the check below.
		stringToProcess = stringToProcess.Trim(';');
		
		string[] split = stringToProcess.Split(';');
		
		foreach(string s in split)
		{
			if(!string.IsNullOrEmpty(s)){
				string[] innerSplit = s.Split(':');
			
				if(innerSplit[0].Equals("Score"))
				{
					int value = int.Parse(innerSplit[1]);
				
					ObscuredPrefs.SetInt("Score", value);
				
					UserSessionScript.Instance.score = value;
				
					uiManager.scoreText.text = value.ToString();
				
					// The loaded score also goes to the UI calculator so the displayed state
					// follows the restored value.
					uiManager.PlayerStarCalculator(value);
				
				}else if(innerSplit[0].Equals("Coin"))
				{
					int value = int.Parse(innerSplit[1]);
				
					ObscuredPrefs.SetInt("Coin", value);
				
					// Coins go through the property, while score is assigned directly to its
					// field.
					UserSessionScript.Instance.Coin = value;
				
				}else if(innerSplit[0].Equals("OwnedCoins"))
				{
					// The whole list is stored as one string, and each hyphen-separated name is
					// also set as its own owned flag.
					ObscuredPrefs.SetString("OwnedCoins", innerSplit[1]);
					string[] titles = innerSplit[1].Split('-');
					
					foreach(string item in titles)
					{
						ObscuredPrefs.SetBool(item, true);
					}
				}else if(innerSplit[0].Equals("OwnedFlags"))
				{
					ObscuredPrefs.SetString("OwnedFlags", innerSplit[1]);
					string[] titles = innerSplit[1].Split('-');
					
					foreach(string item in titles)
					{
						ObscuredPrefs.SetBool(item, true);
					}
				}else if(innerSplit[0].Equals("CloudSave"))
				{
					// The flag entries that follow only ever switch features on; an entry missing
					// from the cloud data never clears a feature already unlocked locally.
					ObscuredPrefs.SetBool("CloudSave", true);
				
				}else if(innerSplit[0].Equals("RemoveAds"))
				{
					userSession.removeAds = 1;
					ObscuredPrefs.SetInt("RemoveAds", 1);
					// The banner is destroyed only if one exists.
					if(AdManager.Instance.banner != null){
						AdManager.Instance.DestroyBanner();
					}
				}else if(innerSplit[0].Equals("NightTime"))
				{
					ObscuredPrefs.SetBool("NightTime", true);
				}else if(innerSplit[0].Equals("CreateYourArea"))
				{
					ObscuredPrefs.SetBool("CreateYourArea", true);
				}

			}
		}
	}
}
