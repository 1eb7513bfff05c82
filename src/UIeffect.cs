using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The freeze effect on the timer: while enabled it tints the text with its colour.
/// </summary>
public class UIeffect : MonoBehaviour
{
    public Color color = new Color(0.5f, 0.8f, 1f, 1f);

    void Update ()
    {
        GetComponent<Text>().color = color;
    }
}
