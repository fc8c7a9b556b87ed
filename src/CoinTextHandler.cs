/*
 * Shows the session's coin count in a Text, setting it at once in Awake and again whenever
 * UserSessionScript raises OnCoinChanged; the handler is detached on disable and destroy and
 * attached again on enable.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class CoinTextHandler : MonoBehaviour
{
    private Text coinText;
    private UserSessionScript userSession;

    private void Awake()
    {
        coinText = GetComponent<Text>();
        userSession = UserSessionScript.Instance;
        CoinChanged();
        userSession.OnCoinChanged += CoinChanged;
    }

    private void OnDestroy()
    {
        userSession.OnCoinChanged -= CoinChanged;
    }

    private void OnDisable()
    {
        userSession.OnCoinChanged -= CoinChanged;
    }

    private void OnEnable()
    {
        userSession.OnCoinChanged += CoinChanged;
    }

    public void CoinChanged()
    {
        coinText.text = userSession.coin.ToString();
    }
}
