using UnityEngine;

public class LanguageHandle : MonoBehaviour
{
    // Shipped languages: name is the language code ("en", "tr"...), image its flag
    public LanguageList[] languageList;

    private static LanguageHandle instance;

    public static LanguageHandle Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<LanguageHandle>();
            return instance;
        }
    }
}
