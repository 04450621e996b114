/*
 * Runs the stage cycle around Unity's time scale. Start resets the stage counter, subscribes to
 * the stage and iteration events and opens the first stage. A stage end pauses time, shows the
 * placement object and counts the stage; a stage start hides it, resumes time and, 0.2 s later,
 * lets Update accept input. The first qualifying key or click in an open stage raises
 * PlayerActivated once, and IterationEnd re-arms it for the next press.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using Client.SceneManagment;

namespace Client
{ 
    public class TurnBasedGameManager : MonoBehaviour
    {
        public static TurnBasedGameManager Instance { get; private set; }
        [SerializeField] protected GameObject placement;

        [System.NonSerialized] public int stage = 0; // The counter for globl levels
        [System.NonSerialized] public bool isGameStarted = false;
        private bool isGameStage = false;

        /// <summary>
        /// The first instance becomes Instance; any later one destroys its whole GameObject, not
        /// just this component.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        protected virtual void Start()
        {
            stage = 0;
            SetPause(false);
            SubscribeDependencies();
            OnStageStarted();
        }

        protected virtual void Update()
        {
            // Check for start input to start the game
            if (IsWASDPressed() && !isGameStarted && isGameStage)
            {
                // Both flags gate activation: isGameStage blocks input until the delay after a
                // stage start has passed, and isGameStarted stops further presses from firing
                // again until IterationEnd clears it.
                isGameStarted = true;
                EventBus.TriggerPlayerActivated();
            }
        }

        protected virtual void SubscribeDependencies()
        {
            EventBus.OnGameStageEnded += OnStageEnded;
            EventBus.OnGameStageStarted += OnStageStarted;
            EventBus.OnIterationEnd += OnEndIteration;
        }

        protected virtual void UnsubscribeDependencies()
        {
            EventBus.OnGameStageEnded -= OnStageEnded;
            EventBus.OnGameStageStarted -= OnStageStarted;
            EventBus.OnIterationEnd -= OnEndIteration;
        }

        private void OnEndIteration()
        {
            isGameStarted = false;
        }

        public void SetPause(bool is_pause)
        {
            // Pause the game,stop time
            if (is_pause == true)
            {
                Time.timeScale = 0f;
                return;
            }

            // Resume the game, continue time
            Time.timeScale = 1f;
        }

        protected virtual void OnStageEnded()
        {
            // Pause game
            SetPause(true);

            // Show the ui
            placement.SetActive(true);
            isGameStage = false;

            // Increase stage
            stage++;
        }

        protected virtual void OnStageStarted()
        {
            // Delete pause
            SetPause(false);

            placement.SetActive(false);

            // WaitForSeconds counts scaled time, so the delay only elapses while the time scale is
            // 1, which the SetPause(false) above ensures.
            StartCoroutine(DelayedSetGameStage(0.2f));
        }

        private IEnumerator DelayedSetGameStage(float delay)
        {
            yield return new WaitForSeconds(delay);
            isGameStage = true;
        }

        // Check if WASD, F, Space or left mouse button is pressed
        private bool IsWASDPressed()
        {
            // GetKeyDown is true only on the frame the key goes down, so holding a key does not
            // repeat the activation.
            return Input.GetKeyDown(KeyCode.W) ||
                   Input.GetKeyDown(KeyCode.A) ||
                   Input.GetKeyDown(KeyCode.S) ||
                   Input.GetKeyDown(KeyCode.D) ||
                   Input.GetKeyDown(KeyCode.F) ||
                   Input.GetKeyDown(KeyCode.Space) ||
                   Input.GetKeyDown(KeyCode.Mouse0);
        }

        /// <summary>
        /// Overrides of UnsubscribeDependencies also run from here.
        /// </summary>
        protected virtual void OnDestroy()
        {
            UnsubscribeDependencies();
        }
    }
}
