/*
 * Keeps one language setting that survives scene loads. PlayerPrefs stores it under "Localization"
 * as the enum name. ChangeLang toggles between English and Russian and tells each Localization
 * component it finds to reload.
 */
using UnityEngine;

public class Localizator : MonoBehaviour
{
    public static Localizator Instance { get; private set; }

    private Lang curLang;
    public string curLangStr;
    
    void Awake()
    {
        // A second instance destroys its own object; the first one is kept across scene loads and
        // becomes Instance.
        if (Instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }

        LoadLang();
    }
    
    public void LoadLang()
    {
        // Проверяем язык, записанный в PlayerPrefs
        if (PlayerPrefs.HasKey("Localization"))
        {
            curLangStr = PlayerPrefs.GetString("Localization");
        }

        // An empty string counts as English; any other unrecognised string leaves curLang
        // unchanged.
        if (curLangStr == string.Empty || curLangStr == Lang.En.ToString())
        {
            curLang = Lang.En;
        }
        else if (curLangStr == Lang.Ru.ToString())
        {
            curLang = Lang.Ru;
        }
    }

    public void ChangeLang()
    {
        if (curLangStr == string.Empty)
        {
            // Если Playerprefs не пустой - берем оттуда, в противном случае устанавливаем на английский
            if (PlayerPrefs.HasKey("Localization"))
            {
                curLangStr = PlayerPrefs.GetString("Localization");
            }
        }
        // Toggles: empty or En becomes Ru, and Ru becomes En. The change stays in memory until
        // SaveLang writes it.
        if (curLangStr == string.Empty || curLangStr == Lang.En.ToString())
        {
            curLang = Lang.Ru;
            curLangStr = curLang.ToString();
        }
        else if (curLangStr == Lang.Ru.ToString())
        {
            curLang = Lang.En;
            curLangStr = curLang.ToString();
        }

        // Происходит перезагрузка языка для каждого объекта с компонентом Localisation
        GameObject[] gos = (GameObject[])FindObjectsOfType(typeof(GameObject));

        // FindObjectsOfType skips inactive objects, so Localization components on inactive objects
        // are not reloaded here.
        foreach (GameObject go in gos)
        {
            if (go.GetComponent<Localization>())
            {
                go.GetComponent<Localization>().LoadLang();
            }
        }
    }

    public void SaveLang()
    {
        // An empty string is never written, so an unchanged empty setting leaves no key in
        // PlayerPrefs.
        if (curLangStr != string.Empty)
        {
            PlayerPrefs.SetString("Localization", curLangStr);
        }
    }

    public Lang GetLang()
    {
        return curLang;
    }
}
