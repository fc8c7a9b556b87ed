/*
 * Cycles an Image through spritePack every repeatRate seconds, starting at once and wrapping to
 * the first sprite after the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReminderItem : MonoBehaviour {

	public Image image;

	public Sprite[] spritePack;

	public float repeatRate = 0.5f;

	int i;

	// Use this for initialization
	void Awake () 
	{
		image.sprite = spritePack[0];

		InvokeRepeating ("AnimateSprite", 0, repeatRate);
	}

	public void AnimateSprite()
	{
		image.sprite = spritePack [i];

		i++;

		if (i >= spritePack.Length) {
			i = 0;
		}
	}
}
