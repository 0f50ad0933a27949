/*
 * Shrinks and offsets this object on screens close to square.
 */
using UnityEngine;

public class ScaleForIpad : MonoBehaviour
{
    void Awake()
    {
        float width = Screen.width;
        float height = Screen.height;

        // Swapping the sides makes the ratio short side over long side in either orientation.
        if (height > width)
        {
            float ftemp = width;
            width = height;
            height = ftemp;
        }

        float ratio = height / width;
        // For example, 1024x768 gives 0.75 and is scaled to 0.95, while 1920x1080 gives 0.5625 and
        // is left unchanged.
        if (ratio > 0.7f)
        {
            transform.localPosition = new Vector3(0.5f, 0.5f, 0);
            transform.localScale = new Vector3(0.95f, 0.95f, 1);
        }
    }
}
