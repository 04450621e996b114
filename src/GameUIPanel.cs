/*
 * Switches the in-game HUD between the main character's turn, the enemy's turn and the build stage
 * by toggling panels from event bus callbacks. It also opens or closes a pause menu from the
 * Escape key or the menu button.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUIPanel : MonoBehaviour
{
    [SerializeField] private GameObject fearPanel;
    [SerializeField] private GameObject timerPanel;
    [SerializeField] private GameObject fillerPanel;
    [SerializeField] private GameObject turnPanel;
    [SerializeField] private Image turnImage;

    [SerializeField] private Sprite girlSprite;
    [SerializeField] private Sprite monsterSprite;

    [SerializeField] private Button MenuButton;
    [SerializeField] private GameObject menuPanel;
    [SerializeField] private GameObject gamePanel;
    /// <summary>
    /// True while the game panel is showing; Escape uses it to decide whether to open or close the
    /// menu.
    /// </summary>
    private bool is_game = true;

    private void Start()
    {
        // Called directly so the HUD starts in the main-character layout before any turn event
        // arrives.
        OnStartMainCharTurn();
        SubscribeDependencies();
        // The button only opens the menu; in this class the menu is closed by Escape.
        MenuButton.onClick.AddListener(ShowMenu);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (is_game)
            ShowMenu();
            else
            HideMenu();

        }
    }

    private void SubscribeDependencies()
    {
        EventBus.OnStartEnemyTurn += OnStartEnemyTurn;
        EventBus.OnStartMainCharTurn += OnStartMainCharTurn;
        EventBus.OnGameStageEnded += OnStartBuildStage;
        EventBus.OnGameStageStarted += OnStartGameStage;
    }

    private void UnsubscribeDependencies()
    {
        EventBus.OnStartEnemyTurn -= OnStartEnemyTurn;
        EventBus.OnStartMainCharTurn -= OnStartMainCharTurn;
        EventBus.OnGameStageEnded -= OnStartBuildStage;
        EventBus.OnGameStageStarted -= OnStartGameStage;
    }

    private void ShowMenu()
    {
        menuPanel.SetActive(true);
        gamePanel.SetActive(false);
        SetPause(true);
        is_game = false;
    }

    private void HideMenu()
    {
        menuPanel.SetActive(false);
        gamePanel.SetActive(true);
        SetPause(false);
        is_game = true;
    }

    private void SetPause(bool pause)
    {
        // GameManager.Instance is used when present, and TurnBasedGameManager only when it is
        // absent.
        if (GameManager.Instance)
            GameManager.Instance.SetPause(pause);
        else if (TurnBasedGameManager.Instance)
            TurnBasedGameManager.Instance.SetPause(pause);
    }

    private void OnStartEnemyTurn()
    {
        turnImage.sprite = monsterSprite;
        // During the enemy turn the timer panel is swapped for the filler panel.
        timerPanel.SetActive(false);
        fillerPanel.SetActive(true);
    }

    private void OnStartMainCharTurn()
    {
        turnImage.sprite = girlSprite;
        timerPanel.SetActive(true);
        fillerPanel.SetActive(false);
    }

    private void OnStartBuildStage()
    {
        // The build stage hides all four HUD panels; OnStartGameStage brings back the fear, timer
        // and turn panels.
        fearPanel.SetActive(false);
        timerPanel.SetActive(false);
        turnPanel.SetActive(false);
        fillerPanel.SetActive(false);
    }

    private void OnStartGameStage()
    {
        fearPanel.SetActive(true);
        timerPanel.SetActive(true);
        turnPanel.SetActive(true);
        fillerPanel.SetActive(false);
    }

    private void OnDestroy()
    {
        UnsubscribeDependencies();
    }
}
