using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a star's state on its Image: 0 - earned, eased to full colour; 1 - lost, eased to faded.
/// </summary>
public class starAnimator : MonoBehaviour
{
    public int state;

    public float lostAlpha = 0.3f;

    private Image _img;

    void Start ()
    {
        _img = GetComponent<Image>();
    }

    void Update ()
    {
        float alpha = state == 0 ? 1f : lostAlpha;

        _img.color = new Color(_img.color.r, _img.color.g, _img.color.b, Mathf.Lerp(_img.color.a, alpha, Time.deltaTime * 5f));
    }
}
