/*
 * A countdown bar for the turn. The player-activated event starts it after a short delay, it
 * counts down only while the game is started, and on reaching zero it stops and raises the
 * timer-end event.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTimer : MonoBehaviour
{
    [SerializeField] private Image imageBar;
    private float iterationTime = 10f;
    private float mulTime;
    private float timer;
    private bool isRunning = false;

    private const float TIMER_DELAY = 0.2f;

    public bool IsTimerEnd => !isRunning;

    /// <summary>
    /// The length grows with the stage. For example, iterationTime 10, timerMultiplier 2 and stage
    /// 3 give 16 seconds; with no manager instance the stage counts as 0.
    /// </summary>
    private float GetMaxTime() { return iterationTime + (mulTime * (TurnBasedGameManager.Instance?.stage ?? 0)); }

    private void Start()
    {
        ProgressManager pm = ServiceLocator.Get<ProgressManager>();
        iterationTime = pm.GetIterationTime;
        mulTime = pm.gameConfig.timerMultiplier;

        imageBar.color = ServiceLocator.Get<ColorPaletteManager>().GetColor(UIColorKey.ButtonHover);
        ResetTimer();

        SubscribeDependencies();
    }

    private void Update()
    {
        if (!isRunning || !TurnBasedGameManager.Instance.isGameStarted) return;

        timer -= Time.deltaTime;

        if (timer <= 0f)
        {
            StopTimer();
            EventBus.TriggerTimerEnd();
        }

        UpdateUI();
    }

    private void SubscribeDependencies()
    {
        EventBus.OnPlayerActivated += SetActive;
        // A new main-character turn refills the bar without starting it.
        EventBus.OnStartMainCharTurn += ResetTimer;
    }

    private void UnsubscribeDependencies()
    {
        EventBus.OnPlayerActivated -= SetActive;
        EventBus.OnStartMainCharTurn -= ResetTimer;
    }

    private void SetActive()
    {
        Invoke(nameof(StartTimer), TIMER_DELAY);
    }

    public void StartTimer()
    {
        ResetTimer();
        isRunning = true;
    }

    private void StopTimer()
    {
        isRunning = false;
        // CancelInvoke also drops a StartTimer call still waiting from SetActive.
        if (gameObject != null) CancelInvoke();
    }

    private void ResetTimer()
    {
        timer = GetMaxTime();
        UpdateUI();
    }

    private void UpdateUI()
    {
        // The fill is remaining time over full length, so the bar empties from 1 toward 0.
        imageBar.fillAmount = timer / GetMaxTime();
    }

    private void OnDestroy()
    {
        StopTimer();
        UnsubscribeDependencies();
    }
}
