using UnityEngine;
using UnityEngine.UI;

public class menuController : MonoBehaviour
{
    public int language;

    public Image langIcon;

    // One sprite a language, in the order used by LanguageController.
    public Sprite[] langSprites;

    public GameObject langMenu;

    public string[] levelNames;

    public int starsToOpenBlock1;

    public int starsToOpenBlock2;

    public static bool landStating;

    public static int openLogo;

    void Start ()
    {
        // gameController reads the level list and the block totals from PlayerPrefs at its Start.
        for (int i = 0; i < levelNames.Length; i++)
        {
            PlayerPrefs.SetString("levelNames_" + i, levelNames[i]);
        }

        PlayerPrefs.SetInt("starsToOpenBlock1", starsToOpenBlock1);

        PlayerPrefs.SetInt("starsToOpenBlock2", starsToOpenBlock2);
    }

    public void LangIconSet()
    {
        langIcon.sprite = langSprites[language];
    }

    public void ExitFromLangMenu()
    {
        langMenu.SetActive(false);
    }
}
