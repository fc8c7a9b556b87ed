/*
 * Drives a store entry that, once bought with coins, turns ads off. Ownership is kept in
 * ObscuredPrefs as 1 under the item's title, which Awake and OnEnable read to show the owned look.
 * A click opens UIManager's confirmation popup or its not-enough-coins window. Confirming deducts
 * the cost, saves, sets removeAds, destroys any banner and, when signed in to Play Games with
 * CloudSave on, triggers a cloud save.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using GooglePlayGames;
using CodeStage.AntiCheat.ObscuredTypes;

public class RemoveAdsItem : MonoBehaviour
{
	public ObscuredString title;
	public ObscuredInt cost;
	public Sprite texture;

	public Text titleText;
	public Text costText;
	public Image textureArea;

	public Button itemBtn;
	public Sprite usingBtnSprite;

	UserSessionScript userSession;

	/// <summary>
	/// 1 means owned and 0 means not owned; it is set from and mirrors the prefs entry keyed by
	/// title.
	/// </summary>
	ObscuredInt isItemOwned = 0;

	Text btnText;
	Outline itemUsingOutline;

	LanguageManager languageManager;

	void Awake()
	{
		userSession = UserSessionScript.Instance;

		languageManager = LanguageManager.Instance;
		languageManager.OnChangeLanguage += OnChangeLanguage;

		itemUsingOutline = GetComponent<Outline>();

		// title serves both as the localisation key and as the prefs key for ownership.
		titleText.text = languageManager.GetTextValue (title);
		costText.text = cost.ToString ();
		textureArea.sprite = texture;

		btnText = itemBtn.GetComponentInChildren<Text> ();
		isItemOwned = ObscuredPrefs.GetInt (title);
			
		if (isItemOwned == 1) {
			ItemUsing ();
			costText.transform.parent.gameObject.SetActive (false);
		} else {
			btnText.text = LanguageManager.Instance.GetTextValue ("StoreItemBuy");
			itemUsingOutline.enabled = false;
		}
	}

	public void StoreItemBtnClick()
	{
		UIManager ui = UIManager.Instance;
		ui.BtnClickSoundPlay (0.3f);

		// Clicking an owned item only plays the click sound.
		if (isItemOwned == 0) {
			if (userSession.coin >= cost) {
				ui.purchaseImage.sprite = texture;
				ui.pupBuyItemShow (gameObject);

				Text purchaseText = ui.pupBuyItem.GetComponentInChildren<Text> ();
				// The localised text holds a {1} placeholder that is replaced with the cost.
				purchaseText.text = languageManager.GetTextValue ("BuyItemText").Replace ("{1}", cost.ToString ());
			} else {
				ui.BtnClickSoundPlay (0.3f);

				ui.buyCoinText.text = languageManager.GetTextValue ("NotEnoughCoin");
				ui.winBuyCoinShow ();
			}
		}
	}

	public void BuyItemYesBtnClicked ()
	{
		ItemUsing ();
		costText.transform.parent.gameObject.SetActive (false);

		isItemOwned = 1;

		// Coins are reduced through the Coin property, then the coin field is saved.
		userSession.Coin -= cost;
		ObscuredPrefs.SetInt ("Coin", userSession.coin);

		ObscuredPrefs.SetInt (title, 1);
		// With removeAds set to 1, AdManager.ShowBanner no longer requests new banners.
		userSession.removeAds = 1;

		if (AdManager.Instance.banner != null) {
			AdManager.Instance.DestroyBanner ();
		}

		if (PlayGamesPlatform.Instance.IsAuthenticated () && ObscuredPrefs.GetBool ("CloudSave")) {
			CloudSaveManager.Instance.AutoSaveData ();
		}
	}

	public void ItemUsing()
	{
		itemBtn.image.sprite = usingBtnSprite;
		itemBtn.image.color = Color.gray;
		btnText.text = LanguageManager.Instance.GetTextValue ("StoreItemUsing");
		itemUsingOutline.enabled = true;
	}
		
	void OnChangeLanguage (LanguageManager thisLanguageManager)
	{
		if (isItemOwned == 1) {
			btnText.text = languageManager.GetTextValue ("StoreItemUsing");
		} else {
			btnText.text = LanguageManager.Instance.GetTextValue ("StoreItemBuy");
		}
	}

	void OnEnable()
	{
		// Ownership is read again each time the item becomes active; this only switches to the
		// owned look, never back.
		isItemOwned = ObscuredPrefs.GetInt (title);
			
		if (isItemOwned == 1) {
			ItemUsing ();
			costText.transform.parent.gameObject.SetActive (false);
		}
	}

	void OnDestroy () 
	{
		languageManager.OnChangeLanguage -= OnChangeLanguage;		
	}
}
