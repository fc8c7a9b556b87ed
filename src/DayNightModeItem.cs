/*
 * Drives the store entry for a day/night theme, using the same buy, use and in-use flow as the
 * other store items. Unlike them, the title is also a localization key for its label, and
 * ownership is kept only as a per-title flag, with no list of owned titles. All mode items share a
 * static owned list and a static current-mode title, so selecting one resets every other owned
 * entry. A purchase takes the coins, saves the selection and can start a cloud save.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SmartLocalization;
using GooglePlayGames;

public class DayNightModeItem : MonoBehaviour
{
    public ObscuredBool isDefaultItem = false;
    public ObscuredString title;
    public ObscuredInt cost;
    public Sprite texture;

    public Text titleText;
    public Text costText;
    public Image textureArea;
    public Button itemBtn;
    public Sprite usingBtnSprite;
    public Sprite useBtnSprite;

    UserSessionScript userSession;
    Text btnText;
    ObscuredBool isItemOwned = false;
    /// <summary>
    /// Live owned mode items, used to reset the others' buttons when the mode in use changes.
    /// </summary>
    static List<DayNightModeItem> ownedItems = new List<DayNightModeItem>();
    Color color = new Color(0.300f, 0.388f, 0.700f);
    /// <summary>
    /// Title of the mode in use, shared by all mode items and kept equal to the CurrentDayNightMode
    /// pref.
    /// </summary>
    static ObscuredString currentMode;
    Outline itemUsingOutline;
    LanguageManager languageManager;
    UIManager uiManager;

    void Awake()
    {
        itemUsingOutline = GetComponent<Outline>();
        btnText = itemBtn.GetComponentInChildren<Text>();
        userSession = UserSessionScript.Instance;
        languageManager = LanguageManager.Instance;
        languageManager.OnChangeLanguage += OnChangeLanguage;
        // The title serves as a localization key here, though it is compared and stored as plain
        // text elsewhere.
        titleText.text = languageManager.GetTextValue(title);
        costText.text = cost.ToString();
        textureArea.sprite = texture;
        currentMode = ObscuredPrefs.GetString("CurrentDayNightMode");
    }

    void Start()
    {
        uiManager = UIManager.Instance;
    }

    public void StoreItemBtnClick()
    {
        uiManager.BtnClickSoundPlay(0.3f);
        if (isItemOwned)
        {
            // Reselecting the current mode does nothing; another owned mode becomes current and
            // resets the rest.
            if (!currentMode.Equals(title))
            {
                ItemUsing();
                foreach (DayNightModeItem item in ownedItems)
                {
                    if (item != this)
                        ItemUse(item);
                }
            }
        }
        else
        {
            // Enough coins only opens the confirmation popup with the price in {1}; too few shows
            // the not-enough-coin window.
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
    /// Completes a purchase. For example, 1000 coins and a cost of 400 leave 600, which is saved to
    /// the Coin pref.
    /// </summary>
    public void BuyItemYesBtnClicked()
    {
        ItemUsing();
        costText.transform.parent.gameObject.SetActive(false);
        ownedItems.Add(this);
        isItemOwned = true;
        userSession.Coin -= cost;
        ObscuredPrefs.SetInt("Coin", userSession.coin);
        // This flag is the only ownership record for a mode, and OnEnable reads it back.
        ObscuredPrefs.SetBool(title, true);
        if (PlayGamesPlatform.Instance.IsAuthenticated() && ObscuredPrefs.GetBool("CloudSave"))
            CloudSaveManager.Instance.AutoSaveData();
        // Reverts every other owned mode to the use state, now that this one is in use.
        foreach (DayNightModeItem item in ownedItems)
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
        ObscuredPrefs.SetString("CurrentDayNightMode", title);
        currentMode = title;
    }

    /// <summary>
    /// Sets the given item's button to the selectable look with this item's sprite and tint.
    /// </summary>
    public void ItemUse(DayNightModeItem item)
    {
        item.itemBtn.image.sprite = useBtnSprite;
        item.itemBtn.image.color = color;
        item.btnText.text = LanguageManager.Instance.GetTextValue("StoreItemUse");
        item.GetComponent<Outline>().enabled = false;
    }

    /// <summary>
    /// Rebuilds the title, and the button text from ownership and the current mode, in the new language.
    /// </summary>
    void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
        titleText.text = languageManager.GetTextValue(title);
        if (isItemOwned)
        {
            if (currentMode.Equals(title))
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
        // The default mode is owned without a purchase, and it is in use when nothing has been
        // saved yet.
        if (isDefaultItem)
        {
            if (string.IsNullOrEmpty(currentMode) || currentMode.Equals(title))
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
                if (currentMode.Equals(title))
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
        // Empties the owned list shared by all mode items.
        ownedItems.Clear();
    }
}
