/*
 * Drives one decoration shop entry: Awake fills its labels and reads the saved active area into a
 * static mode shared by every entry, and OnEnable sets ownership and the button state from saved
 * data. A click opens the purchase popup, which later calls BuyItemYesBtnClicked, or switches the
 * active area, or opens the editing scene. The static owned list lets the newly active entry reset
 * every other owned entry to the plain use state. Ownership and the active area are written to
 * ObscuredPrefs, keyed by the title.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using CodeStage.AntiCheat.ObscuredTypes;

// 영역 데코 아이템
public class CreateYourAreaItem : MonoBehaviour {
    public ObscuredString title;
    public ObscuredInt cost;
    public ObscuredBool isDefaultItem = false; // 기본으로 제공되는 아이템의 경우 true
    public Sprite texture;
    public Text titleText, costText;
    public Image textureArea;
    /// <summary>
    /// False until OnEnable reads saved ownership, a default entry claims it, or a purchase
    /// completes.
    /// </summary>
    private ObscuredBool isItemOwned = false;
    public Button itemBtn;
    Text btnText;
    public Sprite usingBtnSprite, useBtnSprite;
    private UserSessionScript userSession;
    /// <summary>
    /// Title of the active area, shared by all entries; ItemUsing and ItemEdit keep it equal to the
    /// saved CurrentUsedArea value.
    /// </summary>
    private static ObscuredString currentMode;
    private Color color = new Color(0.3f, 0.388f, 0.7f);
    Outline itemUsingOutline;
    // localization text
    LanguageManager languageManager;
    // 구매한 아이템 리스트
    private static List<CreateYourAreaItem> ownedItems = new List<CreateYourAreaItem>();
    // ui manager
    UIManager uiManager;

    private void Awake() {
        itemUsingOutline = GetComponent<Outline>();
        btnText = itemBtn.GetComponentInChildren<Text>();
        userSession = UserSessionScript.Instance;
        languageManager = LanguageManager.Instance;
        languageManager.OnChangeLanguage += OnChangeLanguage;
        titleText.text = languageManager.GetTextValue(title);
        costText.text = cost.ToString();
        textureArea.sprite = texture;
        // Read in Awake, which runs before OnEnable on the same object, so OnEnable compares
        // against the saved mode.
        currentMode = ObscuredPrefs.GetString("CurrentUsedArea");
    }

    void Start() {
        uiManager = UIManager.Instance;
    }

    // 스토어 아이템 클릭
    public void StoreItemBtnClick() {
        uiManager.BtnClickSoundPlay(0.3f);
        if (isItemOwned) {
            // 소유하고 있음. 편집 모드 or 적용 상태 or 편집 중
            if (!currentMode.Equals(title)) {
                // 편집 모드인 경우
                if (isDefaultItem) {
                    ItemUsing();
                } else {
                    ItemEdit();
                }
                // 나머지 아이템은 사용 상태에 버튼 텍스트로 변경
                foreach (CreateYourAreaItem item in ownedItems) {
                    // Runs after this entry became active, so every other owned entry loses its
                    // outline and shows the use label; ItemUse leaves currentMode unchanged.
                    if (item != this) {
                        ItemUse(item);
                    }
                }
            } else if (currentMode.Equals(title) && !isDefaultItem) {
                // 편집 중인 경우
                // 영역 공간 수정씬으로
                LoadingScreen.Instance.Load("CreateYourArea");
                userSession.wasSceneCreateYourArea = true;
            }
        } else {
            // 구매하지 않은 경우
            if (userSession.coin >= cost) {
                // Reached when coins cover the cost, equality included: 300 coins buy an entry
                // costing 300, while 250 coins lead to the not-enough-coin window.
                uiManager.purchaseImage.sprite = texture;
                uiManager.pupBuyItemShow(gameObject);
                Text pupText = uiManager.pupBuyItem.GetComponentInChildren<Text>();
                // The localized text carries a {1} placeholder that is replaced with the price.
                pupText.text = languageManager.GetTextValue("BuyItemText").Replace("{1}", cost.ToString());
            } else {
                uiManager.BtnClickSoundPlay(0.3f);
                uiManager.buyCoinText.text = languageManager.GetTextValue("NotEnoughCoin");
                uiManager.winBuyCoinShow();
            }
        }
    }

    /// <summary>
    /// ItemEdit runs first, so currentMode already holds this title when the other owned entries
    /// are reset at the end.
    /// </summary>
    public void BuyItemYesBtnClicked() {
        // 아이템을 구매하였을 때 호출
        ItemEdit();
        // cost off
        costText.transform.parent.gameObject.SetActive(false);
        // 아이템 구매 리스트에 넣기
        ownedItems.Add(this);
        // 아이템 소유
        isItemOwned = true;
        // 코인 차감
        userSession.Coin -= cost;
        // 저장
        ObscuredPrefs.SetInt("Coin", userSession.coin);
        // ObscuredPrefs에 아이템 정보 저장 (check 용도)
        ObscuredPrefs.SetBool(title, true);
        // Google Play Service 로그인 및 클라우드 저장 설정 시 아이템 정보 자동 저장
        if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated() && ObscuredPrefs.GetBool("CloudSave"))
            CloudSaveManager.Instance.AutoSaveData();
        // 나머지 아이템은 사용 상태로 버튼 텍스트로 변경
        foreach (CreateYourAreaItem item in ownedItems) {
            if (item != this) {
                ItemUse(item);
            }
        }
    }

    // 사용 중인 상태
    public void ItemUsing() {
        itemBtn.image.sprite = usingBtnSprite;
        itemBtn.image.color = Color.gray;
        btnText.text = languageManager.GetTextValue("StoreItemUsing");
        itemUsingOutline.enabled = true;
        // Same saving as ItemEdit; only the button look and label differ, with the using label
        // shown for default entries, which have no editing step.
        ObscuredPrefs.SetString("CurrentUsedArea", title);
        currentMode = title;
    }

    // 편집 상태
    public void ItemEdit() {
        itemBtn.image.sprite = useBtnSprite;
        itemBtn.image.color = new Color32(126, 146, 108, 255);
        btnText.text = languageManager.GetTextValue("Edit");
        itemUsingOutline.enabled = true;
        ObscuredPrefs.SetString("CurrentUsedArea", title);
        currentMode = title;
    }

    // 사용 상태
    public void ItemUse(CreateYourAreaItem item) {
        item.itemBtn.image.sprite = useBtnSprite;
        item.itemBtn.image.color = color;
        item.btnText.text = languageManager.GetTextValue("StoreItemUse");
        // Looks up the Outline on the given entry, because itemUsingOutline belongs to this one.
        item.GetComponent<Outline>().enabled = false;
    }

    // 언어설정
    void OnChangeLanguage(LanguageManager thisLanguageManager) {
        // Mirrors the states OnEnable sets, so the label stays correct after a language switch.
        if (isItemOwned) {
            if (currentMode.Equals(title)) {
                if (isDefaultItem) {
                    btnText.text = languageManager.GetTextValue("StoreItemUsing");
                } else {
                    btnText.text = languageManager.GetTextValue("Edit");
                }
            } else {
                btnText.text = languageManager.GetTextValue("StoreItemUse");
            }
        } else {
            btnText.text = languageManager.GetTextValue("StoreItemBuy");
        }
        
    }

    void OnEnable() {
        if (isDefaultItem) {
            // 기본으로 제공하는 아이템인 경우
            if (string.IsNullOrEmpty(currentMode) || currentMode.Equals(title)) {
                // A default entry is active when no area has been saved yet or when it is the
                // saved one.
                ItemUsing();
            } else {
                ItemUse(this);
            }
            isItemOwned = true;
            costText.transform.parent.gameObject.SetActive(false);
            // The check keeps the shared list free of duplicates when an entry is enabled more
            // than once.
            if (!ownedItems.Contains(this)) {
                ownedItems.Add(this);
            }
        } else {
            // Ownership comes from the boolean that BuyItemYesBtnClicked stores under the title
            // key.
            isItemOwned = ObscuredPrefs.GetBool(title);
            if (isItemOwned) {
                // 구매한 아이템 적용
                if (currentMode.Equals(title)) {
                    ItemEdit();
                } else {
                    ItemUse(this);
                }
                // 비용 제거 // 구매 X
                costText.transform.parent.gameObject.SetActive(false);
                // 아이템 목록에 저장
                if (!ownedItems.Contains(this)) {
                    ownedItems.Add(this);
                }
            } else {
                btnText.text = LanguageManager.Instance.GetTextValue("StoreItemBuy");
                itemUsingOutline.enabled = false;
            }
        }
    }

    void OnDestroy() {
        // Unsubscribing stops the language manager from calling back into a destroyed object;
        // Clear empties the list shared by all entries, and OnEnable adds owned entries back as
        // they are enabled.
        languageManager.OnChangeLanguage -= OnChangeLanguage;
        ownedItems.Clear();
    }
}
