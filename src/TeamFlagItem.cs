/*
 * Shop entry for one team flag, which is bought with coins and then selected as the current flag.
 * Ownership is stored in ObscuredPrefs under the item's title, and the selected flag under
 * "CurrentTeamFlag". The static currentTeamFlag and ownedItems are shared by every item, so
 * choosing one flag can switch every other owned item's button back to blue with the "KULLAN"
 * label.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class TeamFlagItem : MonoBehaviour {

    public ObscuredString title;
    public ObscuredInt cost;
    public Sprite texture;

    public Text titleText;
    public Text costText;
    public Image textureArea;
    public Button itemBtn;

    UserSessionScript userSession;
    Text btnText;

    /// <summary>
    /// Shared by all items, and loaded from prefs only in the Awake of an owned item.
    /// </summary>
    static ObscuredString currentTeamFlag;
    ObscuredBool isItemOwned = false;

    /// <summary>
    /// Owned items are registered here so that a new selection can restyle the others; the list is
    /// filled in Awake and on purchase.
    /// </summary>
    static List<TeamFlagItem> ownedItems = new List<TeamFlagItem>();

	// Use this for initialization
	void Awake () {
        titleText.text = title;
        costText.text = cost.ToString();
        textureArea.sprite = texture;
        btnText = itemBtn.GetComponentInChildren<Text>();
        userSession = UserSessionScript.Instance;

        // The title doubles as the ownership key, so two items with the same title share their
        // ownership.
        isItemOwned = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(title);

        if (isItemOwned)
        {
            currentTeamFlag = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("CurrentTeamFlag");
            if (currentTeamFlag.Equals(title))
            {
                itemBtn.image.color = Color.gray;
                btnText.text = "KULLANILAN";
                costText.gameObject.SetActive(false);
            }
            else
            {
                itemBtn.image.color = Color.blue;
                btnText.text = "KULLAN";
                costText.gameObject.SetActive(false);
            }
            ownedItems.Add(this);
        }

    }
	
    public void StoreItemBtnClick()
    {
        // Clicking an owned item that is already the current flag does nothing.
        if (isItemOwned)
        {
            if (!currentTeamFlag.Equals(title))
            {
                Debug.Log("item zaten açık gereğini yap");
                itemBtn.image.color = Color.gray;
                btnText.text = "KULLANILAN";
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("CurrentTeamFlag", title);
                currentTeamFlag = title;
                foreach(TeamFlagItem team in ownedItems)
                {
                    if (team != this)
                    {
                        team.itemBtn.image.color = Color.blue;
                        team.btnText.text = "KULLAN";
                    }
                }
            }
        }
        else
        {
            // Example: with 120 coins and a cost of 100 the flag is bought, leaving 20; with 80
            // coins the click only logs.
            if (userSession.coin >= cost)
            {
                Debug.Log("satın alma işlemi tamamlandi");
                itemBtn.image.color = Color.gray;
                btnText.text = "KULLANILAN";
                costText.gameObject.SetActive(false);
                ownedItems.Add(this);
                isItemOwned = true;
                // This writes the coin field, not the Coin property, so OnCoinChanged is not
                // raised here.
                userSession.coin -= cost;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool(title, true);
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("CurrentTeamFlag", title);
                currentTeamFlag = title;
                foreach (TeamFlagItem team in ownedItems)
                {
                    if (team != this)
                    {
                        team.itemBtn.image.color = Color.blue;
                        team.btnText.text = "KULLAN";
                    }
                }
            }
            else
            {
                Debug.Log("Para Alma menüsünü aç");
            }
        }
    }

    void OnDestroy()
    {
        // Clears the shared list for all items, not only this one; owned items register again in
        // Awake when a scene creates them.
        ownedItems.Clear();
    }
}
