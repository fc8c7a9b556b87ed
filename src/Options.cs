/*
 * Runs a settings panel that opens and closes through the "IsOpen" bool of optionsAnimator. Awake
 * reads the stored choices from the UserSessionScript singleton to set up the slider, toggles,
 * sprites and labels. Each UI callback writes its change back to that same session object. Labels
 * come from LanguageManager, so the component subscribes to its language event in Awake,
 * unsubscribes in OnDestroy, and refreshes the shoot-type and graphics labels on every language
 * change.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class Options : MonoBehaviour
{
    public UnityEngine.UI.Slider musicSlider;
    public UnityEngine.UI.Slider soundSlider;
    public Toggle vibration;
    public GameObject cameraTouch;
    public GameObject shootTypeGo;
    public UnityEngine.UI.Text shootTypeText;
    public UnityEngine.UI.Text graphicText;
    public Sprite dragAndHold;
    public Sprite hit;
    public Toggle shootDirection;
    public Toggle blockMessaging;
    public Animator optionsAnimator;
    public AudioClip btnClickSound;

    /// <summary>
    /// Audio sources on the object tagged "coin"; stays null in the MainMenu scene or when no such
    /// object exists, which SoundSliderChanged checks before use.
    /// </summary>
    private AudioSource[] soundAudios;
    private Image shootTypeImage;
    private UserSessionScript userSession;

    /// <summary>
    /// The panel's open state lives only in the animator's "IsOpen" parameter, so both reading and
    /// writing need optionsAnimator assigned.
    /// </summary>
    public bool IsOptios
    {
        get
        {
            return optionsAnimator.GetBool("IsOpen");
        }

        set
        {
            optionsAnimator.SetBool("IsOpen", value);
        }
    }

    private void Awake()
    {
        LanguageManager.Instance.OnChangeLanguage += OnLanguageChanged;
        userSession = UserSessionScript.Instance;

        // FindGameObjectWithTag returns one active object with the tag, or null, in which case
        // soundAudios stays null.
        if (!Application.loadedLevelName.Equals("MainMenu"))
        {
            GameObject obj = GameObject.FindGameObjectWithTag("coin");
            if (obj)
                soundAudios = obj.GetComponents<AudioSource>();
        }

        shootTypeImage = shootTypeGo.GetComponent<Image>();
        // shoot1 equal to 1 selects pull-and-release mode, the only mode that shows the
        // shoot-direction toggle; any other value is treated as swipe.
        if (userSession.shoot1 == 1)
        {
            shootTypeImage.sprite = dragAndHold;
            shootTypeText.text = "(" + LanguageManager.Instance.GetTextValue("PullAndRelease") + ")";
            shootDirection.gameObject.SetActive(true);
        }
        else
        {
            shootTypeImage.sprite = hit;
            shootTypeText.text = "(" + LanguageManager.Instance.GetTextValue("Swipe") + ")";
            shootDirection.gameObject.SetActive(false);
        }

        if (userSession.shootDirectionOnOff)
            shootDirection.isOn = true;
        else
            shootDirection.isOn = false;

        if (graphicText)
        {
            // Stored graphicLevel 3 maps to Low and 4 to Normal; any other value, 0 included,
            // falls through to High and applies quality level 5.
            if (userSession.graphicLevel == 3)
            {
                graphicText.text = LanguageManager.Instance.GetTextValue("Low");
                QualitySettings.SetQualityLevel(3);
            }
            else if (userSession.graphicLevel == 4)
            {
                graphicText.text = LanguageManager.Instance.GetTextValue("Normal");
                QualitySettings.SetQualityLevel(4);
            }
            else
            {
                graphicText.text = LanguageManager.Instance.GetTextValue("High");
                QualitySettings.SetQualityLevel(5);
            }
        }

        // The vibration toggle is hidden on every Awake, whatever the stored vibrationOnOff value.
        vibration.gameObject.SetActive(false);
        soundSlider.value = userSession.soundVolume;
    }

    private void OnDestroy()
    {
        LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
    }

    private void Update()
    {
        // Escape closes the panel only when it is open; there is no way back to open from here.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (IsOptios)
                IsOptios = false;
        }
    }

    public void BackBtnClick()
    {
        IsOptios = false;
    }

    public void SoundSliderChanged()
    {
        // Stores the raw slider value but sets coin sounds to half of it, e.g. slider 0.8 gives
        // each coin AudioSource volume 0.4.
        userSession.soundVolume = soundSlider.value;

        if (soundAudios != null)
        {
            foreach (var item in soundAudios)
            {
                item.volume = soundSlider.value * 0.5f;
            }
        }
    }

    public void ShootBtnClick()
    {
        BtnClickSoundPlay(0.3f);
        // Keeps shoot1 and shoot2 opposite (1/0 or 0/1) when flipping; cameraTouch is enabled only
        // in swipe mode, and its null check lets scenes without it use the panel.
        if (userSession.shoot1 == 1)
        {
            userSession.shoot1 = 0;
            userSession.shoot2 = 1;
            shootTypeImage.sprite = hit;
            shootTypeText.text = "(" + LanguageManager.Instance.GetTextValue("Swipe") + ")";
            shootDirection.gameObject.SetActive(false);
            if (cameraTouch)
                cameraTouch.SetActive(true);
        }
        else
        {
            userSession.shoot1 = 1;
            userSession.shoot2 = 0;
            shootTypeImage.sprite = dragAndHold;
            shootTypeText.text = "(" + LanguageManager.Instance.GetTextValue("PullAndRelease") + ")";
            shootDirection.gameObject.SetActive(true);
            if (cameraTouch)
                cameraTouch.SetActive(false);
        }
    }

    public void VibrationToggleChanged()
    {
        BtnClickSoundPlay(0.3f);
        if (vibration.isOn)
            userSession.vibrationOnOff = true;
        else
            userSession.vibrationOnOff = false;
    }

    public void MessagingToggleChanged()
    {
        BtnClickSoundPlay(0.3f);
        // Blocking sends the state through MultiplayerManager and turns off raycast blocking and
        // interaction on the chat controls; unblocking reverses all three. Both multiplayer
        // singletons are used without null checks.
        if (blockMessaging.isOn)
        {
            MultiplayerManager.Instance.SendBlockMessagingPack(true);
            OnlineMultiplayerController.Instance.chatControls.blocksRaycasts = false;
            OnlineMultiplayerController.Instance.chatControls.interactable = false;
        }
        else
        {
            MultiplayerManager.Instance.SendBlockMessagingPack(false);
            OnlineMultiplayerController.Instance.chatControls.blocksRaycasts = true;
            OnlineMultiplayerController.Instance.chatControls.interactable = true;
        }
    }

    public void ShootDirectionToggleChanged()
    {
        BtnClickSoundPlay(0.3f);
        if (shootDirection.isOn)
            userSession.shootDirectionOnOff = true;
        else
            userSession.shootDirectionOnOff = false;
    }

    public void GraphicsBtnClick()
    {
        BtnClickSoundPlay(0.3f);
        // Cycles by the live quality level, not the stored one: 3 goes to 4, 4 to 5, and 5 or any
        // other level back to 3.
        int qualityLevel = QualitySettings.GetQualityLevel();
        if (qualityLevel == 3)
        {
            QualitySettings.SetQualityLevel(4, true);
            userSession.graphicLevel = 4;
            graphicText.text = LanguageManager.Instance.GetTextValue("Normal");
        }
        else if (qualityLevel == 4)
        {
            QualitySettings.SetQualityLevel(5, true);
            userSession.graphicLevel = 5;
            graphicText.text = LanguageManager.Instance.GetTextValue("High");
        }
        else
        {
            QualitySettings.SetQualityLevel(3, true);
            userSession.graphicLevel = 3;
            graphicText.text = LanguageManager.Instance.GetTextValue("Low");
        }
    }

    private void OnLanguageChanged(LanguageManager thisLanguageManager)
    {
        // Rebuilds only label text from the stored session values; sprites, toggles and quality
        // settings are left as they are.
        if (userSession.shoot1 == 1)
        {
            shootTypeText.text = "(" + LanguageManager.Instance.GetTextValue("PullAndRelease") + ")";
        }
        else
        {
            shootTypeText.text = "(" + LanguageManager.Instance.GetTextValue("Swipe") + ")";
        }

        if (graphicText)
        {
            if (userSession.graphicLevel == 3)
            {
                graphicText.text = LanguageManager.Instance.GetTextValue("Low");
            }
            else if (userSession.graphicLevel == 4)
            {
                graphicText.text = LanguageManager.Instance.GetTextValue("Normal");
            }
            else
            {
                graphicText.text = LanguageManager.Instance.GetTextValue("High");
            }
        }
    }

    public void BtnClickSoundPlay(float volume)
    {
        // Plays the click once at the world origin; PlayClipAtPoint makes a temporary audio object
        // that is removed when the clip ends.
        AudioSource.PlayClipAtPoint(btnClickSound, Vector3.zero, volume);
    }
}
