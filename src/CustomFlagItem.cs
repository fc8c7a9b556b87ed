/*
 * Drives one flag entry in the store, using the same buy, use and in-use flow as the coin skins
 * but with its own prefs keys. Each entry works out ownership on enable from a per-title
 * ObscuredPrefs flag. All flag items share a static list of owned entries and a static
 * current-flag title, so selecting one resets the button of every other owned entry. A purchase
 * takes the coins, records the title in the OwnedFlags list, saves the selection and can start a
 * cloud save. Awake caches the current title and Start caches UIManager, so both must run before
 * any click.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using SmartLocalization;
using GooglePlayGames;

public class CustomFlagItem : MonoBehaviour
{
    public ObscuredString title;
    public ObscuredInt cost;
    public Sprite texture;

    public Text titleText;
    public Text costText;
    public Image textureArea;
    public Button itemBtn;
    public Sprite usingBtnSprite;
    public Sprite useBtnSprite;
    public ObscuredBool isDefaultItem = false;

    UserSessionScript userSession;
    Text btnText;
    ObscuredBool isItemOwned = false;
    /// <summary>
    /// Owned flag items that are alive now; iterated to reset every other entry when the selection
    /// moves.
    /// </summary>
    static List<CustomFlagItem> ownedItems = new List<CustomFlagItem>();
    Color color = new Color(0.300f, 0.388f, 0.700f);
    /// <summary>
    /// Title of the flag in use, shared across all flag items and kept equal to the
    /// CurrentFlagTexture pref.
    /// </summary>
    static ObscuredString currentFlagTexture;
    Outline itemUsingOutline;
    LanguageManager languageManager;
    UIManager uiManager;

    void Awake()
    {
        itemUsingOutline = GetComponent<Outline>();
        titleText.text = title;
        costText.text = cost.ToString();
        textureArea.sprite = texture;
        btnText = itemBtn.GetComponentInChildren<Text>();
        userSession = UserSessionScript.Instance;
        languageManager = LanguageManager.Instance;
        languageManager.OnChangeLanguage += OnChangeLanguage;
        // Every item reloads this shared value from the same pref in Awake, ahead of its own
        // OnEnable.
        currentFlagTexture = ObscuredPrefs.GetString("CurrentFlagTexture");
    }

    void Start()
    {
        uiManager = UIManager.Instance;
    }

    public void StoreItemBtnClick()
    {
        uiManager.BtnClickSoundPlay(0.3f);
        // Clicking the flag that is already in use has no effect; any other owned flag takes over
        // and the rest are reset.
        if (isItemOwned)
        {
            if (!currentFlagTexture.Equals(title))
            {
                ItemUsing();
                foreach (CustomFlagItem item in ownedItems)
                {
                    if (item != this)
                        ItemUse(item);
                }
            }
        } 
        else
        {
            // Only the popup is prepared here, with the price put into {1}; the coin balance is
            // changed later, in BuyItemYesBtnClicked.
            if (userSession.coin >= cost)
            {
                uiManager.purchaseImage.sprite = texture;
                uiManager.pupBuyItemShow(gameObject);
                Text text = uiManager.pupBuyItem.GetComponentInChildren<Text>();
                text.text = languageManager.GetTextValue("BuyItemText").Replace("{1}", cost.ToString());
            }
            else
            {
                uiManager.BtnClickSoundPlay(0.3f);
                uiManager.buyCoinText.text = languageManager.GetTextValue("NotEnoughCoin");
                uiManager.winBuyCoinShow();
            }
        }
    }

    /// <summary>
    /// Finalises a purchase. For example, a balance of 300 and a cost of 100 leave 200, which is
    /// then stored under the Coin pref.
    /// </summary>
    public void BuyItemYesBtnClicked()
    {
        ItemUsing();
        costText.transform.parent.gameObject.SetActive(false);
        ownedItems.Add(this);
        isItemOwned = true;
        userSession.Coin -= cost;
        ObscuredPrefs.SetInt("Coin", userSession.coin);
        ObscuredPrefs.SetBool(title, true);
        // Builds a dash-joined title list: empty becomes "A", and a later buy makes it "A-B".
        string itemTitles = ObscuredPrefs.GetString("OwnedFlags");
        if (string.IsNullOrEmpty(itemTitles))
            itemTitles += title;
        else
            itemTitles += "-" + title;
        ObscuredPrefs.SetString("OwnedFlags", itemTitles);
        if (PlayGamesPlatform.Instance.IsAuthenticated() && ObscuredPrefs.GetBool("CloudSave"))
            CloudSaveManager.Instance.AutoSaveData();
        // This item is already in the list at this point, so the loop skips it and reverts all the
        // others.
        foreach (CustomFlagItem item in ownedItems)
        {
            if (item != this)
                ItemUse(item);
        }
    }

    public void ItemUsing()
    {
        itemBtn.image.sprite = usingBtnSprite;
        itemBtn.image.color = Color.gray;
        btnText.text = LanguageManager.Instance.GetTextValue("StoreItemUsing");
        itemUsingOutline.enabled = true;
        ObscuredPrefs.SetString("CurrentFlagTexture", title);
        currentFlagTexture = title;
    }

    /// <summary>
    /// Puts the given item's button into the selectable state with this item's sprite and tint.
    /// </summary>
    public void ItemUse(CustomFlagItem item)
    {
        item.itemBtn.image.sprite = useBtnSprite;
        item.itemBtn.image.color = color;
        item.btnText.text = LanguageManager.Instance.GetTextValue("StoreItemUse");
        item.GetComponent<Outline>().enabled = false;
    }

    /// <summary>
    /// Picks the button label for the new language from ownership and the shared current title.
    /// </summary>
    void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
        if (isItemOwned)
        {
            if (currentFlagTexture.Equals(title))
                btnText.text = languageManager.GetTextValue("StoreItemUsing");
            else
                btnText.text = languageManager.GetTextValue("StoreItemUse");
        }
        else
        {
            btnText.text = LanguageManager.Instance.GetTextValue("StoreItemBuy");
        }
    }

    void OnEnable()
    {
        // A default flag is owned from the start, and it takes the in-use state when no flag has
        // been saved as current.
        if (isDefaultItem)
        {
            if (string.IsNullOrEmpty(currentFlagTexture) || currentFlagTexture.Equals(title))
            {
                ItemUsing();
            }
            else
            {
                ItemUse(this);
            }
            isItemOwned = true;
            costText.transform.parent.gameObject.SetActive(false);
            if (!ownedItems.Contains(this))
            {
                ownedItems.Add(this);
            }
        }
        else
        {
            isItemOwned = ObscuredPrefs.GetBool(title);
            if (isItemOwned)
            {
                if (currentFlagTexture.Equals(title))
                {
                    ItemUsing();
                }
                else
                {
                    ItemUse(this);
                }
                costText.transform.parent.gameObject.SetActive(false);
                // The check keeps repeated enables from adding duplicates.
                if (!ownedItems.Contains(this))
                    ownedItems.Add(this);
            }
            else
            {
                btnText.text = LanguageManager.Instance.GetTextValue("StoreItemBuy");
                itemUsingOutline.enabled = false;
            }
        }
    }
    
    void OnDestroy()
    {
        languageManager.OnChangeLanguage -= OnChangeLanguage;
        // Clears the list that all flag items share.
        ownedItems.Clear();
    }
}
