/*
 * Offers the player a random pick of unlocked rooms between game stages and spawns the chosen room
 * under the cursor for dragging onto the level matrix. When a stage starts, the panel hides, the
 * end block is placed, and rooms listed for that stage number are added to the unlocked pool. When
 * a stage ends, the panel opens, the end block is removed, and up to three shuffled rooms are
 * shown as buttons. Clicking a button adds the room's cost plus scoreUp to the score and starts a
 * drag; clicking again before the next stage reverses that amount and replaces the room.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using MatrixBasedGame;

public class RoomPanel : MonoBehaviour
{
    [SerializeField] private Transform buttonContainer;
    [SerializeField] private GameObject buttonPrefab;
    [SerializeField] private RoomList roomList;
    [SerializeField] private GameObject roomPanel;
    [SerializeField] private Transform roomSpawnParent;
    [SerializeField] private LevelMatrix levelMatrix;

    /// <summary>
    /// Only grows: each stage start appends that stage's rooms without clearing, so a stage handled
    /// twice adds its rooms twice.
    /// </summary>
    private List<RoomConfig> availableRooms = new List<RoomConfig>();

    private GameObject currentDraggedRoom;
    private GameManager gameManager;
    private int startCoins;
    /// <summary>
    /// Holds the amount last added to the score for the current dragged room, so a replacement pick
    /// can undo it exactly.
    /// </summary>
    private int spendCoins;
    private int scoreUp;

    private void Start()
    {
        // Runs before gameManager is assigned and before the event subscription; it reads
        // TurnBasedGameManager.Instance itself, so the starting stage's rooms still load.
        OnStageStarted();
        gameManager = TurnBasedGameManager.Instance as GameManager;
        startCoins = ServiceLocator.Get<ProgressManager>().gameConfig.coins;
        scoreUp = ServiceLocator.Get<ProgressManager>().gameConfig.iterCost;
        SubscribeDependencies();
    }

    private void SubscribeDependencies()
    {
        EventBus.OnGameStageEnded += OnStageEnded;
        EventBus.OnGameStageStarted += OnStageStarted;
    }

    private void UnsubscribeDependencies()
    {
        EventBus.OnGameStageEnded -= OnStageEnded;
        EventBus.OnGameStageStarted -= OnStageStarted;
    }

    private void OnStageEnded()
    {
        roomPanel.SetActive(true);
        levelMatrix.DestroyEndBlock();
        ShowRandomRooms();
    }

    private void OnStageStarted()
    {
        roomPanel.SetActive(false);
        levelMatrix.PlaceEndBlock();
        currentDraggedRoom = null;
        
        if (TurnBasedGameManager.Instance)
        {
            UpdateRoomsList(TurnBasedGameManager.Instance.stage);
        }
    }

    private bool ValidateRoom(RoomConfig Room, Dictionary<(int, int), ConstrainedConfiguration> configs)
    {
        // A negative cost is a price, checked against starting coins plus score without scoreUp;
        // with cost -5, startCoins 3 and score 1, 4 < 5 rejects the room.
        if (Room.cost < 0 && startCoins + gameManager.GetScore() < -Room.cost)
        {
            return false;
        }

        // The room fits if its Block satisfies any one computed configuration; an empty dictionary
        // makes every room invalid.
        foreach (var (_, config) in configs)
        {
            if (Room.roomPrefab.GetComponent<Block>().DoesSatisfyConstraints(config))
            {
                return true;
            }
        }

        return false;
    }

    // returns true if at least one of them have at least 1 possible location
    private bool ValidateRooms(RoomConfig[] Rooms)
    {
        // Without a game manager, every set counts as valid, so ShowRandomRooms never swaps a
        // slot.
        if (!gameManager)
        {
            return true;
        }
        var configs = levelMatrix.CalculateAllPossibleConfigurations();
        foreach (var roomConfig in Rooms)
        {
            if (ValidateRoom(roomConfig, configs))
            {
                return true;
            }
        }

        return false;
    }

    private RoomConfig PickFirstAvailableRoom()
    {
        var configs = levelMatrix.CalculateAllPossibleConfigurations();
        foreach (var roomConfig in availableRooms)
        {
            if (ValidateRoom(roomConfig, configs))
            {
                return roomConfig;
            }
        }

        return null;
    }

    private void ShowRandomRooms()
    {
        CleanRooms();
        var randomRooms = GetRandomRooms(3);

        // When none of the offered rooms fits or is affordable, only the first slot is swapped for
        // the first valid unlocked room, if there is one.
        if (!ValidateRooms(randomRooms))
        {
            randomRooms[0] = PickFirstAvailableRoom() ?? randomRooms[0];
        }

        ShowRooms(randomRooms);
    }

    private void UpdateRoomsList(int stage)
    {
        foreach (var roomOnStage in roomList.Rooms)
        {
            if (roomOnStage.stage == stage)
            {
                availableRooms.Add(roomOnStage.room);
            }
        }
    }

    private void CleanRooms()
    {
        if (buttonContainer == null) return;

        // Walks backwards so child indices stay valid while children are destroyed.
        for (int i = buttonContainer.childCount - 1; i >= 0; i--)
        {
            Transform child = buttonContainer.GetChild(i);
            if (child != null)
            {
                Destroy(child.gameObject);
            }
        }
    }

    private RoomConfig[] GetRandomRooms(int count)
    {
        List<RoomConfig> copy = new List<RoomConfig>(availableRooms);

        // Fisher–Yates shuffle on a copy: the int Random.Range excludes its upper bound, so each
        // swap partner comes from i to Count - 1.
        for (int i = 0; i < copy.Count; i++)
        {
            RoomConfig temp = copy[i];
            int randomIndex = Random.Range(i, copy.Count);
            copy[i] = copy[randomIndex];
            copy[randomIndex] = temp;
        }

        // Fewer unlocked rooms than requested returns them all; an empty pool yields an empty
        // array, which ShowRooms only warns about.
        int actualCount = Mathf.Min(count, copy.Count);
        return copy.GetRange(0, actualCount).ToArray();
    }

    public void ShowRooms(RoomConfig[] Rooms)
    {
        if (buttonContainer == null)
        {
            Debug.LogError("Button container is not assigned!");
            return;
        }

        if (buttonPrefab == null)
        {
            Debug.LogError("Button prefab is not assigned!");
            return;
        }

        if (Rooms == null || Rooms.Length == 0)
        {
            Debug.LogWarning("No Rooms to show!");
            return;
        }

        foreach (var Room in Rooms)
        {
            GameObject buttonObj = Instantiate(buttonPrefab, buttonContainer);
            RoomButton button = buttonObj.GetComponent<RoomButton>();

            // The foreach variable is fresh on each pass, so each button spawns its own room and
            // charges cost + scoreUp.
            button.btn.onClick.AddListener(() => SpawnRoom(Room.roomPrefab, Room.cost + scoreUp));
            button.SetupRoomButton(Room, scoreUp);
            
            // Same affordability rule as ValidateRoom; such buttons are still created but set
            // inactive.
            if (gameManager && Room.cost < 0 && startCoins + gameManager.GetScore() < -Room.cost)
            {
                button.SetInactive();
            }
            else
            {
                button.SetActive();
            }
        }

        gameObject.SetActive(true);
    }

    public void SpawnRoom(GameObject room, int costCoins)
    {
        if (room == null)
        {
            Debug.LogWarning("[SpawnRoom] Room is null");
            return;
        }

        // A second pick before placement first reverses the earlier score change, then destroys
        // the earlier room.
        if (currentDraggedRoom != null)
        {
            if (gameManager)
            {
                gameManager.AddScore(-spendCoins);
            }

            Destroy(currentDraggedRoom);
            currentDraggedRoom = null;
        }

        if (gameManager)
        {
            spendCoins = costCoins;
            gameManager.AddScore(spendCoins);
        }

        GameObject spawnedRoom = Instantiate(room, roomSpawnParent);

        // A depth equal to the camera's distance from z = 0 puts the spawned room on that plane
        // when the camera looks along the z axis.
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(
            Input.mousePosition.x,
            Input.mousePosition.y,
            Mathf.Abs(Camera.main.transform.position.z) // depth from camera
        ));

        spawnedRoom.transform.position = worldPos;

        BlockDraggable drag = spawnedRoom.GetComponent<BlockDraggable>();
        if (drag != null)
        {
            drag.mtx = levelMatrix;
            drag.StartDrag(Input.mousePosition);
        }
        else
        {
            Debug.LogError("[SpawnRoom] BlockDraggable component not found!");
        }

        // Kept so a later pick can replace it; OnStageStarted clears the reference without
        // destroying the object.
        currentDraggedRoom = spawnedRoom;
    }


    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        UnsubscribeDependencies();
    }
}
