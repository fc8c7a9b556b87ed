/*
 * Runs one shop entry. On wake it fills the label, cost and picture, then reads the owned flag
 * stored under the item's title key and shows either a buy button or the in-use look. A click
 * compares coins with the cost and opens either the shared purchase popup or the not-enough-coins
 * window. The confirm handler deducts coins, stores the flag and, when signed in to Play Games,
 * starts a cloud auto-save. Language changes relabel the button through an event that OnDestroy
 * unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;

public class CloudSaveItem : MonoBehaviour {

	public ObscuredString title;
	public ObscuredInt cost;
	public Sprite texture;
	public Text titleText;
	public Text costText;
	public Image textureArea;
	public Button itemBtn;
	public Sprite usingBtnSprite;

	/// <summary>
	/// Cached copy of the stored flag, reread in Awake and OnEnable so an ownership key written
	/// while the entry was hidden shows on the next enable.
	/// </summary>
	private ObscuredBool isItemOwned = false;
	private UserSessionScript userSession;
	private Text btnText;
	private Outline itemUsingOutline;
	private LanguageManager languageManager;
	
	private void Awake ()
	{
		userSession = UserSessionScript.Instance;
		
		languageManager = LanguageManager.Instance;
		
		languageManager.OnChangeLanguage += OnChangeLanguage;
		
		itemUsingOutline = GetComponent<Outline>();

		titleText.text = languageManager.GetTextValue(title);
		costText.text = cost.ToString();
		textureArea.sprite = texture;
		btnText = itemBtn.GetComponentInChildren<Text>();
		
		// The title is also the storage key, so a cloud load marks this item owned only when its
		// list holds this exact string.
		isItemOwned = ObscuredPrefs.GetBool(title);
		
		if(isItemOwned){
			ItemUsing();
			costText.transform.parent.gameObject.SetActive(false);
		}else{
			btnText.text = LanguageManager.Instance.GetTextValue ("StoreItemBuy");
			itemUsingOutline.enabled = false;
		}
	}
	
	public void StoreItemBtnClick ()
	{
		UIManager uiManager = UIManager.Instance;
		uiManager.BtnClickSoundPlay(0.3f);
		
		if(!isItemOwned){
			
			// Equal coins are enough: with 100 coins, an item costing 100 opens the confirm popup.
			if(userSession.coin >= cost){
				uiManager.purchaseImage.sprite = texture;
				uiManager.pupBuyItemShow(gameObject);
				Text text = uiManager.pupBuyItem.GetComponentInChildren<Text>();
				// Only the {1} placeholder in the localized text is filled, here with the cost.
				text.text = languageManager.GetTextValue("BuyItemText").Replace("{1}", cost.ToString());
			}else{
				uiManager.BtnClickSoundPlay(0.3f);
				uiManager.buyCoinText.text = languageManager.GetTextValue("NotEnoughCoin");
				uiManager.winBuyCoinShow();
			}
			
		}
	}
	
	public void BuyItemYesBtnClicked ()
	{
		ItemUsing();
		
		costText.transform.parent.gameObject.SetActive(false);
		
		isItemOwned = true;
		
		// The Coin property is decremented but the coin field is persisted, so the saved amount
		// depends on the property updating that field.
		userSession.Coin -= cost;
		
		ObscuredPrefs.SetInt("Coin", userSession.coin);	
		
		ObscuredPrefs.SetBool (title, true);
		
		if(PlayGamesPlatform.Instance.IsAuthenticated()){
			CloudSaveManager.Instance.AutoSaveData();
		}
	}
	
	public void ItemUsing ()
	{
		itemBtn.image.sprite = usingBtnSprite;
		itemBtn.image.color = Color.gray;
		btnText.text = LanguageManager.Instance.GetTextValue ("StoreItemUsing");
		itemUsingOutline.enabled = true;
	}
	
	void OnChangeLanguage(LanguageManager thisLanguageManager)
	{
		btnText.text = isItemOwned ? languageManager.GetTextValue("StoreItemUsing") : LanguageManager.Instance.GetTextValue("StoreItemBuy");
	}
	
	void OnEnable()
	{
		isItemOwned = ObscuredPrefs.GetBool(title);
		
		// Only switches to the owned look; an item already showing as owned is never turned back
		// into a buy button here.
		if(isItemOwned){
			ItemUsing();
			costText.transform.parent.gameObject.SetActive(false);
		}
	}
	
	void OnDestroy()
	{
		languageManager.OnChangeLanguage -= OnChangeLanguage;
	}
	
}
