/*
 * Moves a selection marker onto the icon of the chosen language, stores the choice under the
 * "language" preference key and hands it to the menuController on the main camera. Start restores
 * the saved index without leaving the menu, while each language button saves its own index and
 * then closes the menu through ChooserSet.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageController : MonoBehaviour
{
    public Transform[] langTrans;
    public Transform chooser;
    public Transform chooserLayer;

    /// <summary>
    /// Index into langTrans; it stays 0, the first icon, when no language has been saved yet.
    /// </summary>
    private int language;

    private menuController cont;

    void Start ()
    {
        cont = Camera.main.GetComponent<menuController>();

        if (PlayerPrefs.HasKey("language"))
        {
            language = PlayerPrefs.GetInt("language");
        }

        ChooserSet(false);
    }

    void ChooserSet(bool saveState)
    {
        // Parenting the marker to the icon and zeroing its local position puts it on the icon;
        // reparenting it to chooserLayer afterwards keeps that world position but moves it into
        // the drawing layer.
        chooser.SetParent(langTrans[language]);

        chooser.localPosition = Vector3.zero;

        chooser.SetParent(chooserLayer);

        cont.language = language;

        cont.LangIconSet();

        menuController.landStating = true;

        // Only the button handlers pass true, so restoring the choice in Start does not close the
        // menu.
        if (saveState)
        {
            cont.ExitFromLangMenu();
        }
    }

    public void English()
    {
        language = 0;

        PlayerPrefs.SetInt("language", language);

        ChooserSet(true);


    }

    public void France()
    {
        language = 1;

        PlayerPrefs.SetInt("language", language);

        ChooserSet(true);
    }

    public void Spain()
    {
        language = 2;

        PlayerPrefs.SetInt("language", language);

        ChooserSet(true);
    }

    public void Russian()
    {
        language = 3;

        PlayerPrefs.SetInt("language", language);

        ChooserSet(true);
    }

    public void Italy()
    {
        language = 4;

        PlayerPrefs.SetInt("language", language);

        ChooserSet(true);
    }

    public void China()
    {
        language = 5;

        PlayerPrefs.SetInt("language", language);

        ChooserSet(true);
    }

    public void Japan()
    {
        language = 6;

        PlayerPrefs.SetInt("language", language);

        ChooserSet(true);
    }
}
