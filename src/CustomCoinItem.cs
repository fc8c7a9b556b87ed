/*
 * Drives one coin-skin entry in the store. It fills its labels from inspector values, works out on
 * enable whether the player owns the skin by reading a per-title flag from ObscuredPrefs, and
 * switches its button between the buy, use and in-use states. All coin items share a static list
 * of owned entries and a static current-skin title, so putting one skin in use means resetting the
 * button of every other owned entry through ItemUse. A purchase takes the coins, saves ownership
 * and the selection, and can start a cloud save. Awake and Start cache the managers and the
 * current title, so they must run before any click.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using SmartLocalization;
using GooglePlayGames;

public class CustomCoinItem : MonoBehaviour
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
    /// Owned coin items that are currently alive; used to switch every other entry back to the use
    /// state when the selection changes.
    /// </summary>
    static List<CustomCoinItem> ownedItems = new List<CustomCoinItem>();
    Color color = new Color(0.300f, 0.388f, 0.700f);
    /// <summary>
    /// Title of the skin in use, shared by all coin items and kept equal to the CurrentCoinTexture
    /// pref.
    /// </summary>
    static ObscuredString currentCoinTexture;
    Outline itemUsingOutline;
    LanguageManager languageManager;
    UIManager uiManager;

    void Awake()
    {
        titleText.text = title;
        costText.text = cost.ToString();
        textureArea.sprite = texture;
        itemUsingOutline = GetComponent<Outline>();
        btnText = itemBtn.GetComponentInChildren<Text>();
        userSession = UserSessionScript.Instance;
        languageManager = LanguageManager.Instance;
        languageManager.OnChangeLanguage += OnChangeLanguage;
        // Each item's Awake reloads this shared value from the same pref, so it is set before that
        // item's OnEnable compares its title against it.
        currentCoinTexture = ObscuredPrefs.GetString("CurrentCoinTexture");
    }

    void Start()
    {
        uiManager = UIManager.Instance;
    }

    public void StoreItemBtnClick()
    {
        uiManager.BtnClickSoundPlay(0.3f);
        // An owned item that is already in use does nothing; otherwise it becomes current and the
        // rest of the owned list is reset.
        if (isItemOwned)
        {
            if (!currentCoinTexture.Equals(title))
            {
                ItemUsing();
                foreach (CustomCoinItem item in ownedItems)
                {
                    if (item != this)
                        ItemUse(item);
                }
            }
        }
        else
        {
            // This branch only opens the confirmation popup, with the {1} placeholder replaced by
            // the price; no coins are taken here.
            if(userSession.coin >= cost)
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
    /// Completes a purchase. For example, with 500 coins and a cost of 200, the player is left with
    /// 300, and that value is written to the Coin pref.
    /// </summary>
    public void BuyItemYesBtnClicked()
    {
        ItemUsing();
        costText.transform.parent.gameObject.SetActive(false);
        ownedItems.Add(this);
        isItemOwned = true;
        userSession.Coin -= cost;
        ObscuredPrefs.SetInt("Coin", userSession.coin);
        // OnEnable reads this per-title flag to restore ownership.
        ObscuredPrefs.SetBool(title, true);
        // Appends the title to a dash-separated list: an empty value becomes "A", and a second
        // purchase turns it into "A-B".
        string itemTitles = ObscuredPrefs.GetString("OwnedCoins");
        if (string.IsNullOrEmpty(itemTitles))
            itemTitles += title;
        else
            itemTitles += "-" + title;
        ObscuredPrefs.SetString("OwnedCoins", itemTitles);
        if (PlayGamesPlatform.Instance.IsAuthenticated() && ObscuredPrefs.GetBool("CloudSave"))
            CloudSaveManager.Instance.AutoSaveData();
        // This runs after this item has joined the list, so every other owned entry is switched
        // back to the use state.
        foreach (CustomCoinItem item in ownedItems)
        {
            if (item != this)
                ItemUse(item);
        }
    }

    /// <summary>
    /// Marks this item as in use, both on screen and in the shared title and its pref.
    /// </summary>
    public void ItemUsing()
    {
        itemBtn.image.sprite = usingBtnSprite;
        itemBtn.image.color = Color.gray;
        btnText.text = LanguageManager.Instance.GetTextValue("StoreItemUsing");
        itemUsingOutline.enabled = true;
        ObscuredPrefs.SetString("CurrentCoinTexture", title);
        currentCoinTexture = title;
    }

    /// <summary>
    /// Resets the given item, which need not be this one, to the selectable state, using this
    /// item's sprite and tint.
    /// </summary>
    public void ItemUse(CustomCoinItem item)
    {
        item.itemBtn.image.sprite = useBtnSprite;
        item.itemBtn.image.color = color;
        item.btnText.text = LanguageManager.Instance.GetTextValue("StoreItemUse");
        item.GetComponent<Outline>().enabled = false;
    }

    /// <summary>
    /// Relabels the button in the new language, based on ownership and the shared current title.
    /// </summary>
    void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
        if (isItemOwned)
        {
            if (currentCoinTexture.Equals(title))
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
        // A default item counts as owned without a purchase, and it becomes the one in use when no
        // selection has been saved yet.
        if (isDefaultItem)
        {
            if (string.IsNullOrEmpty(currentCoinTexture) || currentCoinTexture.Equals(title))
            {
                ItemUsing();
            }
            else
            {
                ItemUse(this);
            }
            isItemOwned = true;
            costText.transform.parent.gameObject.SetActive(false);
            // The Contains check stops the same item from being added again each time its object
            // is re-enabled.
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
                if (currentCoinTexture.Equals(title))
                {
                    ItemUsing();
                }
                else
                {
                    ItemUse(this);
                }
                costText.transform.parent.gameObject.SetActive(false);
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
        // Empties the shared list for all coin items, not just for this one.
        ownedItems.Clear();
    }
}
