/*
 * Every frame, shows the objects that belong to the saved language and hides those of the other
 * six, so a choice saved elsewhere takes effect without reloading the scene. Each language group
 * is switched as a whole by Changer.
 */
using UnityEngine;

public class LanguageSlots : MonoBehaviour
{
    private int language;

    public GameObject[] english;
    public GameObject[] france;
    public GameObject[] spain;
    public GameObject[] russian;
    public GameObject[] italy;
    public GameObject[] china;
    public GameObject[] japan;

    void Start ()
	{
	    if (PlayerPrefs.HasKey("language"))
	    {
	        language = PlayerPrefs.GetInt("language");
	    }
    }
	

	void Update ()
	{
	    ChangeLang();
    }

    public void ChangeLang()
    {
        // Read again every frame rather than cached; a missing key reads as 0, which shows the
        // English group, and any value outside 0 to 6 hides all seven groups.
        language = PlayerPrefs.GetInt("language");

        //0 - english, 1 - france, 2 - spain, 3 - russian, 4 - italy, 5 - china, 6 - japan 
        if (language == 0)
        {
            Changer(english, true);
        }
        else
        {
            Changer(english, false);
        }

        if (language == 1)
        {
            Changer(france, true);
        }
        else
        {
            Changer(france, false);
        }

        if (language == 2)
        {
            Changer(spain, true);
        }
        else
        {
            Changer(spain, false);
        }

        if (language == 3)
        {
            Changer(russian, true);
        }
        else
        {
            Changer(russian, false);
        }

        if (language == 4)
        {
            Changer(italy, true);
        }
        else
        {
            Changer(italy, false);
        }

        if (language == 5)
        {
            Changer(china, true);
        }
        else
        {
            Changer(china, false);
        }

        if (language == 6)
        {
            Changer(japan, true);
        }
        else
        {
            Changer(japan, false);
        }

    }

    /// <summary>
    /// Sets the same active state on every object in the group; an empty array changes nothing.
    /// </summary>
    void Changer(GameObject[] GO, bool state)
    {
        for (int i = 0; i < GO.Length; i++)
        {
            GO[i].SetActive(state);
        }
        
    }
}
