using UnityEngine;
using System.Collections;

public class Localization : MonoBehaviour
{
    public bool loadImmediatly;
    public bool loadOnce;
    public GameObject en, ru;

    private Lang curLang;
    private bool init;

    private Localizator localizator;

    void Start()
    {
        // Кэшируем Localizator
        localizator = GameObject.Find("Localizator").GetComponent<Localizator>();

        // Если отмечен loadImmediatly, то корутины не используются для загрузки языка
        if (loadImmediatly)
        {
            LoadLang();
        }
    }

    /// <summary>
    /// With loadOnce set, later re-enables skip reloading once a language has been applied.
    /// </summary>
    void OnEnable()
    {
        // Не происходит загрузка каждого текста на каждой локализованной сцене.
        if (!init && !loadImmediatly)
        {
            StartCoroutine("LoadLangCoroutine");
        }
    }

    /// <summary>
    /// Both language objects are hidden for one frame before the current language is shown.
    /// </summary>
    IEnumerator LoadLangCoroutine()
    {
        // Выключаем оба языковых объекта
        ru.SetActive(false);
        en.SetActive(false);
        // Ждем
        yield return null;
        // Грузим текущий язык
        LoadLang();
    }

    public void LoadLang()
    {
        curLang = localizator.GetLang();
        // Only En and Ru are handled; any other value leaves both objects as they were.
        if (curLang == Lang.En)
        {
            en.SetActive(true);
            ru.SetActive(false);
        }
        else if (curLang == Lang.Ru)
        {
            ru.SetActive(true);
            en.SetActive(false);
        }

        if (loadOnce)
        {
            init = true;
        }
    }
}
