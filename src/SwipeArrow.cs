using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An arrow whose image shows a swipe's progress as its alpha, from 0 to 1.
/// </summary>
public class SwipeArrow : MonoBehaviour {
    public Image arrowImage;

    public float NormalizedY {
        get { return arrowImage.color.a; }
        set {
            Color color = arrowImage.color;
            color.a = value;
            arrowImage.color = color;
        }
    }
}
