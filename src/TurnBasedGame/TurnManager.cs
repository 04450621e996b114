/*
 * Runs the alternating turn loop. Awake spawns the main character, starts its first turn and
 * subscribes to the event bus. On a main turn the player drives the main character live. On an
 * enemy turn a new enemy appears at the next spawn point and the player drives it, while the main
 * character replays the previous main turn. Each enemy then keeps replaying what was recorded for
 * it. currentFrame restarts at each turn and indexes those recordings. OnCheckWinLoose restarts
 * the same turn on a loss, and on a win either moves to the next turn or ends the level after
 * twice the spawn count plus one turns.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace TurnBasedGame
{
public class TurnManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake; characters read currentFrame through it.
    /// </summary>
    public static TurnManager Instance {get; private set;}

    [Header("Game Settings")]
    private int targetFrameRate = 30;  // Set the target frame rate

    [SerializeField] private GameObject mainCharacterPrefab;
    [SerializeField] private GameObject enemyCharacterPrefab;
    [SerializeField] private GameObject enemySpawnPrefab;

    [Header("Spawn Settings")]
    [SerializeField] private Transform mainCharacterSpawn;
    [SerializeField] private Transform enemySpawnParentTransform;


    private List<Transform> enemySpawnTransforms = new List<Transform>();

    [Header("Game State")]
    private GameState currentState;
    private int currentTurn;
    /// <summary>
    /// Reset to 0 at each turn start and advanced in FixedUpdate while the game is started.
    /// </summary>
    [System.NonSerialized] public int currentFrame;

    private GameObject mainCharacter;


    /// <summary>
    /// Index i pairs with enemySpawnTransforms[i], which respawn relies on.
    /// </summary>
    private List<GameObject> enemies = new List<GameObject>();  // Enemies spawned per turn

    /// <summary>
    /// Returns the most recently spawned enemy, which is the one the player controls on enemy
    /// turns.
    /// </summary>
    BaseCharacter getLastControlledEnemy()
    {
        int count = enemies.Count;
        if (count > 0)
        {
            return cast(enemies[count - 1]);
        }
        else
        {
            return null; // No enemy spawned yet
        }
    }

    PlayerController playerController;
    ComputerController computerController;
    private List<ComputerController> computerControllers = new();


    [SerializeField] private CameraFollow cameraFollow;
        

    private void Awake()
    {
        Instance = this;
         // Set the target frame rate when the game starts
        Application.targetFrameRate = targetFrameRate;
        // Disable VSync so that we can control the frame rate precisely
        QualitySettings.vSyncCount = 0;
        // Initialization runs before subscribing, so no event handler runs during the first turn
        // setup.
        InitializeGame();
        SubscribeDependencies();
    }

    private void FixedUpdate() {
        if(!TurnBasedGameManager.Instance.isGameStarted){
            return;
        }
        ++currentFrame;
    }

    private void InitializeGame()
    {
        // Spawn main character at the beginning
        FillSpawnPoints();
        SpawnMainCharacter();
        // The first call raises currentTurn to 1; no enemy exists yet, so nothing is set up for
        // replay.
        StartMainCharacterTurn(false);

    }

    private void SubscribeDependencies() {
        EventBus.OnCheckWinLoose += OnCheckWinLoose;
        EventBus.OnGameStageStarted += StartNextStage;
        EventBus.OnRoomAdded += AddEnemySpawn;
    }

    private void UnsubscribeDependencies() {
        EventBus.OnCheckWinLoose -= OnCheckWinLoose;
        EventBus.OnGameStageStarted -= StartNextStage;
        EventBus.OnRoomAdded -= AddEnemySpawn;
    }

    private void FillSpawnPoints() {
        enemySpawnTransforms.Clear();

        if(enemySpawnParentTransform == null) {
            return;
        }

        foreach(Transform child in enemySpawnParentTransform) {
            enemySpawnTransforms.Add(child);
        }
    }

    private void SpawnMainCharacter()
    {    
        mainCharacter = Instantiate(mainCharacterPrefab, mainCharacterSpawn.position, Quaternion.identity);
    }

    private void SpawnEnemyCharacter()
    {
        int count = enemies.Count;

        // The nth enemy uses the nth spawn point, so there must be more spawn points than enemies.
        enemies.Add(Instantiate(enemyCharacterPrefab, enemySpawnTransforms[count].position, Quaternion.identity));

        enemies.Last().name = $"Ghost_{currentTurn}";
    }

    public void AddEnemySpawn(List<Transform> spawnTransforms)
    {
        foreach (var spawnTransform in spawnTransforms)
        {
            // Spawn points may come from a rotated block, so their rotation is reset before they
            // are stored.
            spawnTransform.rotation = Quaternion.identity;
            enemySpawnTransforms.Add(spawnTransform);
        }
    }

    private BaseCharacter cast(GameObject obj) {
        return (BaseCharacter)obj.GetComponent<IGameCharacter>();
    }

    private MainCharacter mainChar() {
        return mainCharacter.GetComponent<MainCharacter>();
        
    }

    private void UpdateTurn() {
        currentTurn++;
    }


    private void StartMainCharacterTurn(bool Restart = false)
    {
        currentState = GameState.MainCharacterTurn;
        currentFrame = 0;

        // Main character gets to play
        PlayerController lastPlayerController = playerController; // Save the last PlayerController instance
        // The constructor assigns itself to the main character, replacing any replay controller on
        // it.
        playerController = new PlayerController(mainChar());

        cameraFollow.SetFollowMode(mainChar().transform);

        EventBus.TriggerOnStartMainCharTurn();
        
        // A restart keeps the turn count and the existing replay assignments.
        if (Restart) {
            return;
        }

        UpdateTurn();
                
        BaseCharacter enemy = getLastControlledEnemy();

        if (enemy != null)
        {

            // What the player recorded while controlling that enemy becomes its fixed replay from
            // now on.
            List<List<IGameAction>> actions = lastPlayerController.GetRecordedActions();
            computerController = new ComputerController(enemy, actions);
            computerControllers.Add(computerController);
        }
        
    }

    private void StartEnemyCharacterTurn(bool Restart = false)
    {
        currentState = GameState.EnemyCharacterTurn;
        currentFrame = 0;

        if (!Restart) {

            UpdateTurn();

            SpawnEnemyCharacter();

            // The main character replays the main turn just played; the new controller assigns
            // itself to it.
            computerController = new ComputerController(mainChar(), playerController.GetRecordedActions());

        } else {
            getLastControlledEnemy().ShowOutline();
        }

        // The newest enemy is then handed to live player control.
        playerController = new PlayerController(getLastControlledEnemy());

        cameraFollow.SetFollowMode(getLastControlledEnemy().transform);

        EventBus.TriggerOnStartEnemyTurn();

    }

    private void respawn() {
        mainCharacter.GetComponent<Transform>().position = mainCharacterSpawn.position;
        mainChar()._Reset();
        for(int i = 0; i < enemies.Count; ++i) {
            enemies[i].GetComponent<Transform>().position = enemySpawnTransforms[i].position;
            cast(enemies[i])._Reset();
        }
    }

    private bool girl_wins() {

        return mainChar().IsAlive && mainChar().isWin;
    }

    private bool ghost_wins() {
        return !mainChar().IsAlive;
    }

    /// <summary>
    /// The outcome counts as a win for the side currently controlled: reaching the key alive on a
    /// main turn, killing the main character on an enemy turn.
    /// </summary>
    private bool playerWins()
    {
        return currentState switch {
            GameState.MainCharacterTurn => girl_wins(),
            GameState.EnemyCharacterTurn => ghost_wins(),
            _ => throw new System.InvalidOperationException($"Unexpected game state: {currentState}")
        };
    }

    private bool playerLoses()
    {
        switch (currentState) {
            case GameState.MainCharacterTurn:
                return ghost_wins();
            case GameState.EnemyCharacterTurn:
                // An enemy turn is lost if the controlled enemy died or the main character still
                // reached the key.
                bool enemyLoses = !getLastControlledEnemy().IsAlive || girl_wins();
                if (enemyLoses) {
                    EventBus.TriggerEnemyLoose();
                }
                return enemyLoses;
            default:
                throw new System.InvalidOperationException($"Unexpected game state: {currentState}");
        }
    }

    /// <summary>
    /// Example: 2 spawn points give turns 1 main, 2 enemy, 3 main, 4 enemy, 5 main, so the level
    /// completes when turn 5 is won.
    /// </summary>
    private bool levelComplete() {
        // + 1 for the last main character turn
        return currentTurn == enemySpawnTransforms.Count*2 + 1;
    }

    void OnCheckWinLoose()
    {
        // Loss is checked first, so a turn meeting both conditions restarts.
        if (playerLoses())
        {
            RestartIteration();
            EventBus.TriggerPlayerLoose();
            EventBus.TriggerIterationEnd();
            return;
        }

        if (playerWins())
        {
            EventBus.TriggerPlayerWin();
            EventBus.TriggerIterationEnd();
            if (levelComplete()) {
                OnLevelComplete();
                return;  
            }
            
            NextTurn();
        }
    }

    private void OnLevelComplete()
    {
        EventBus.TriggerGameStageEnded();
        // Free the camera
        cameraFollow.SetFreeMode();
        HideAllCharacters();
    }

    void NextTurn()
    {
        switch (currentState) {
            case GameState.MainCharacterTurn:
                StartEnemyCharacterTurn();
                break;
            case GameState.EnemyCharacterTurn:
                StartMainCharacterTurn();
                break;
            default:
                throw new System.InvalidOperationException($"Unexpected game state: {currentState}");
        }

        // Runs after the switch, so the newly spawned enemy is moved to its spawn point as well.
        respawn();
    }

    /// <summary>
    /// Raised when a block is placed: restarts the current turn, puts the camera back on the main
    /// character and shows the characters that were hidden at level end.
    /// </summary>
    private void StartNextStage() {
        RestartIteration();

        //reset main camera
        cameraFollow.SetFollowMode(mainChar().transform);

        ShowAllCharacters();

    }

    private void RestartIteration()
    {
        switch (currentState) {
            case GameState.MainCharacterTurn:
                StartMainCharacterTurn(true);
                break;
            case GameState.EnemyCharacterTurn:
                StartEnemyCharacterTurn(true);
                break;
            default:
                throw new System.InvalidOperationException($"Unexpected game state: {currentState}");
        }


        // Every character returns to its spawn point and has its health reset.
        respawn();
    }

    private void HideAllCharacters()
    {
        // Hides the characters when the level is complete; they stay hidden until the next stage
        // starts.
        mainCharacter.SetActive(false);
        foreach (var enemy in enemies) {
            enemy.SetActive(false);
        }
    }

    private void ShowAllCharacters()
    {
        mainCharacter.SetActive(true);
        foreach (var enemy in enemies) {
            enemy.SetActive(true);
        }
    }


    void OnDestroy()
    {
        UnsubscribeDependencies();
    }
}
}
