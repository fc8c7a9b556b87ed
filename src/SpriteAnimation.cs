/*
 * Steps a RectTransform left by offset on a fixed timer to show successive frames of a wide sprite
 * strip, then jumps back to the start after the last frame.
 */
using UnityEngine;

public class SpriteAnimation : MonoBehaviour 
{
	public float offset = 256f;
	public float timing = 0.5f;

	RectTransform rectTransform;

	Vector3 initialPos;
	Vector3 pos;

	int frameCount;
	int i;

	// Use this for initialization
	void Start ()
	{
		rectTransform = gameObject.GetComponent<RectTransform>();

		// Frame count is width divided by offset, truncated: a width of 1024 with an offset of 256
		// gives 4, so the position cycles through 0, -256, -512 and -768, then returns to 0.
		frameCount = (int)(rectTransform.sizeDelta.x / offset);
		i = frameCount-1;

		initialPos = rectTransform.localPosition;
		pos = initialPos;

		// The method is invoked by its name, so renaming AnimateSprite breaks the timer.
		InvokeRepeating("AnimateSprite", timing, timing);

	}
	
	public void AnimateSprite()
	{
		if(i == 0){
			i = frameCount;
			pos = initialPos;
		}
		else{
			pos = new Vector3(pos.x - offset, pos.y, pos.z);
		}

		i--;
		rectTransform.localPosition = pos;
	}
}
