/*
 * Sets the label on this object to one of the translation fields, chosen by the device's system
 * language, with english as the fallback.
 */
using UnityEngine;

public class LanguageChanger : MonoBehaviour
{
    public UILabel label;
    public bool isAll;
    /// <summary>
    /// Each translation defaults to empty, so a language left unfilled in the inspector shows a
    /// blank label.
    /// </summary>
    public string korea = string.Empty;
    public string english = string.Empty;
    public string russia = string.Empty;
    public string germany = string.Empty;
    public string spain = string.Empty;
    public string italia = string.Empty;
    public string japan = string.Empty;
    public string turkey = string.Empty;

    void Start()
    {
        // The label is fetched from this object at Start, replacing any reference assigned in the
        // inspector.
        label = GetComponent<UILabel>();
        // Korean is checked before isAll, so it applies either way; with isAll false, every other
        // language shows english.
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            label.text = korea;
        }
        else if (isAll == false)
        {
            label.text = english;
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            label.text = russia;
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            label.text = germany;
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            label.text = spain;
        }
        else if (Application.systemLanguage == SystemLanguage.Italian)
        {
            label.text = italia;
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            label.text = japan;
        }
        else if (Application.systemLanguage == SystemLanguage.Turkish)
        {
            label.text = turkey;
        }
        else
        {
            label.text = english;
        }
    }
}
