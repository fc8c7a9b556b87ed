/*
 * Tints the Outline found among the children while the item is pressed: mostly opaque orange-brown
 * on pointer down, translucent gray on pointer up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StoreItem : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    Outline outline;

    private void Awake()
    {
        // GetComponentInChildren also searches this object; an Outline must exist here, or both
        // handlers throw.
        outline = GetComponentInChildren<Outline>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        outline.effectColor = new Color(132f / 255f, 48f / 255f, 0f, 198f / 255f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        outline.effectColor = new Color(73f / 255, 73f / 255, 73f / 255, 102f / 255);
    }

  
}
