/*
 * Serializable record pairing a language name string with a Sprite.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

[System.Serializable]
public class LanguageList
{
    public string name; // language name

    public Sprite image;
}
