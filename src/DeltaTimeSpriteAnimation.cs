/*
 * Steps a wide sprite strip to the left inside its RectTransform at a fixed interval, and jumps
 * back to the start after the last frame.
 */
using UnityEngine;

public class DeltaTimeSpriteAnimation : MonoBehaviour
{

    private RectTransform rectTransform;
    public float offset = 256;
    private Vector3 initialPos;
    public float timing = 0.5f;
    private Vector3 pos;
    private int frameCount;
    private int i = 0;
    private float myTimer = 0.0f;

    void Start()
    {
        rectTransform = gameObject.GetComponent<RectTransform>();
        // For example, a width of 1024 and an offset of 256 give 4 frames, at positions 0, -256,
        // -512 and -768, before returning to 0.
        frameCount = (int)(rectTransform.sizeDelta.x / offset);
        i = frameCount - 1;
        initialPos = rectTransform.localPosition;
        pos = initialPos;
    }

    void Update()
    {
        // Adds a fixed step while time is paused so that the animation keeps running.
        if (Time.timeScale == 0)
        {
            myTimer += 0.03f;
        }
        else
        {
            myTimer += Time.deltaTime;
        }

        if (myTimer >= timing)
        {
            AnimateSprite();
            // Resetting to zero drops any overshoot past the interval.
            myTimer = 0;
        }
    }

    public void AnimateSprite()
    {
        if (i == 0)
        {
            i = frameCount;
            pos = initialPos;
        }
        else
        {
            pos = new Vector3(pos.x - offset, pos.y, pos.z);
        }
        i--;
        rectTransform.localPosition = pos;
    }
}
