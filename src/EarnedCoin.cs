using UnityEngine;

public class EarnedCoin : MonoBehaviour
{
    static EarnedCoin instance;

    public static EarnedCoin Instance
    {
        get
        {
            return instance;
        }
    }

    // The popup registers itself while the scene loads and stays hidden until it is opened
    private void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    public void OpenPanel()
    {
        gameObject.SetActive(true);
        GetComponent<Animator>().SetBool("IsOpen", true);
    }
}
