/// <summary>
/// Pairs a string key with a UI Text, serializable so lists of them show in the Inspector.
/// </summary>
[System.Serializable]
public class ChangableTexts
{
    public string key;
    public UnityEngine.UI.Text text;
}
