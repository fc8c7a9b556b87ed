/*
 * Switches between three emoticon panels by opening the chosen panel's Animator Open flag and
 * closing the previous one. It remembers the current panel so that it can be reopened when the
 * object is re-enabled.
 */
using UnityEngine;

public class Emoticons : MonoBehaviour 
{
	public Animator blackEmoticons;
	public Animator yellowEmoticons;
	public Animator fingerEmoticons;
    Animator currentEmoticons;

    void Awake()
    {
        blackEmoticons.gameObject.SetActive(true);
        blackEmoticons.SetBool("Open", true);
        currentEmoticons = blackEmoticons;
    }

	public void BlackEmoticonsClick()
	{
		// Clicking the panel that is already open does nothing; otherwise the new panel opens and
		// the previous one closes.
		if(!blackEmoticons.GetBool("Open"))
		{
			blackEmoticons.gameObject.SetActive(true);
			blackEmoticons.SetBool("Open", true);
			currentEmoticons.SetBool("Open", false);
            currentEmoticons = blackEmoticons;
		}
	}

	public void YellowEmoticonsClick()
	{
		if(!yellowEmoticons.GetBool("Open"))
		{
			yellowEmoticons.gameObject.SetActive(true);
			yellowEmoticons.SetBool("Open", true);
			currentEmoticons.SetBool("Open", false);
			currentEmoticons = yellowEmoticons;
		}
	}

	public void FingerEmoticonsClick()
	{
		if(!fingerEmoticons.GetBool("Open"))
		{
			fingerEmoticons.gameObject.SetActive(true);
			fingerEmoticons.SetBool("Open", true);
			currentEmoticons.SetBool("Open", false);
			currentEmoticons = fingerEmoticons;
		}
	}

	void OnEnable()
    {
        // Awake has already set the current panel before this runs.
        currentEmoticons.gameObject.SetActive(true);
        currentEmoticons.SetBool("Open", true);
    }
}
