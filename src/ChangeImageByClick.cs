using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script to change the image of the button depending on what it is set to with the PlayerPrefs
/// </summary>
public class ChangeImageByClick : MonoBehaviour {
    
    private Image _img;
    public string prefsName;
    /// <summary>
    /// Needs at least two sprites: index 0 is shown for any nonzero value, index 1 for zero.
    /// </summary>
    public Sprite[] spr;   
	
    void Start () {
        _img = GetComponent<Image>();
    }
	
	void Update () {
        //Change the image based off if it isn't 0 or if it is.
        if (PlayerPrefs.GetInt(prefsName) == 0)
        {
            _img.sprite = spr[1];
        }
        else
        {
            _img.sprite = spr[0];
        }
	}

    public void Click()
    {
        //Change the PlayerPrefs
        if (PlayerPrefs.GetInt(prefsName) == 0)
        {
            // A missing key reads as 0, so the first click stores 1.
            PlayerPrefs.SetInt(prefsName, 1);
        }
        else
        {
            PlayerPrefs.SetInt(prefsName, 0);
        }
    }
}
