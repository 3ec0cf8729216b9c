/*
 * Tints its Image according to an ElementColor and destroys its object once the Animation's clip
 * has played for its length.
 */
using UnityEngine;
using UnityEngine.UI;

public class StripeEffect : MonoBehaviour
{
    void Start()
    {
        // The delayed Destroy removes the object after one clip length.
        Destroy(gameObject, GetComponent<Animation>().clip.length);
    }

    public void SetColor(ElementColor elementColor)
    {
        // Colors without a branch leave the Image's color unchanged. Channels are given as n/256.
        if (elementColor == ElementColor.RED)
        {
            GetComponent<Image>().color = new Color(255/256f, 3/256f, 0);
        }
        else if (elementColor == ElementColor.BLUE)
        {
            GetComponent<Image>().color = new Color(28/256f, 197/256f, 255f/256);
        }
        else if (elementColor == ElementColor.ORANGE)
        {
            GetComponent<Image>().color = new Color(255/256f, 115/256f, 0);
        }
        else if (elementColor == ElementColor.PURPLE)
        {
            GetComponent<Image>().color = new Color(195/256f, 50/256f, 255/256f);
        }
        else if (elementColor == ElementColor.GREEN)
        {
            GetComponent<Image>().color = new Color(0, 249/256f, 0);
        }
        else if (elementColor == ElementColor.YELLOW)
        {
            GetComponent<Image>().color = new Color(255/256f, 228/256f, 0);

        }
    }
}
