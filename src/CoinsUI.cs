/*
 * Shows a coin total equal to the configured starting coins plus the current game score. The total
 * is computed once in Start and again each time the event bus raises OnUpdateUI, and OnDestroy
 * removes that subscription.
 */
using TMPro;
using UnityEngine;

public class CoinsUI : MonoBehaviour
{
    [SerializeField] private TMP_Text coinsText;
    private int currCoins;
    private int startCoins = 0;
    private GameManager gameManager;

    private void Start()
    {
        startCoins = ServiceLocator.Get<ProgressManager>().gameConfig.coins;
        // A manager that is not a GameManager gives null, and GetScore then throws.
        gameManager = TurnBasedGameManager.Instance as GameManager;
        currCoins = startCoins + gameManager.GetScore();
        
        SubscribeDependencies();
        UpdateUI();
    }

    private void SubscribeDependencies(){
        EventBus.OnUpdateUI += OnScoreUpdated;
    }

    private void UnsubscribeDependencies()
    {
        EventBus.OnUpdateUI -= OnScoreUpdated;
    }

    private void OnScoreUpdated()
    {
        // The Unity null check also catches a manager that has been destroyed; in that case the
        // label keeps its last value.
        if (!gameManager) return;

        currCoins = startCoins + gameManager.GetScore();
        UpdateUI();
    }

    private void UpdateUI()
    {
        coinsText.text = $"{currCoins}";
    }

    private void OnDestroy()
    {
        UnsubscribeDependencies();
    }
}
