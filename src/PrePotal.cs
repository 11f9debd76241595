/*
 * Pulses an image's alpha while enabled: starting opaque, every half second it drops by 0.05 down
 * to 0, then rises by 0.1 back to 1. Reaching either end flips direction, so a fade out takes
 * about 10 s and a fade in about 5 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrePotal : MonoBehaviour {

    public Image image;
    private float anpha;
    bool is_sub;
    
    private void OnEnable()
    {
        is_sub = true;
        image.color = new Color(1f, 1f, 1f, 1f);
        InvokeRepeating("changer_anpha", 0f, 0.5f);
    }

    void changer_anpha()
    {
        print(image.color.a);
        if (is_sub)
        {
            anpha = image.color.a - 0.05f;
        }
        else
        {
            anpha = image.color.a + 0.1f;
        }
        if (anpha < 0)
        {
            anpha = 0;
            is_sub = false;
        }
        if (anpha > 1)
        {
            anpha = 1;
            is_sub = true;
        }
        image.color = new Color(1f, 1f, 1f, anpha);
    }

}
