/*
 * Toggles the isOrbit flag that CameraCYA and CYAWoodBallManager read in the flick scheme; the
 * button is shown only when shoot2 is 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraTouch : MonoBehaviour, IPointerUpHandler
{
    private Button orbitButton;
    [HideInInspector] public bool isOrbit;

    private void Awake()
    {
        orbitButton = GetComponent<Button>();
        if (UserSessionScript.Instance.shoot2 == 1)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        // Each release flips isOrbit, and the button is interactable only while orbiting is on.
        isOrbit = isOrbit == true ? false : true;
        orbitButton.interactable = isOrbit == true ? true : false;
    }
}
