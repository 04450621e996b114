/*
 * Gives the game one static hub of events, most with no payload, so scene objects can signal each
 * other without holding references to one another. A sender calls a Trigger method, which invokes
 * every handler currently attached to the matching event, synchronously and in the order they were
 * added; with no handlers the null-conditional call does nothing. Because the events are static
 * they outlive any single scene object, so each subscriber has to detach in its own teardown, or
 * ClearAllSubscriptions has to be called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Client
{
    /// <summary>
    /// Static events live for the whole app domain, so a destroyed MonoBehaviour that never
    /// unsubscribed keeps its handler in the invocation list.
    /// </summary>
    public static class EventBus
    {
        // Game events
        public static event Action OnGameStart;
        public static event Action OnMenuEnter;
        public static event Action OnGameEnd;
        public static event Action OnComicStart;
        public static event Action OnTitresStart;
        public static event Action OnWin;

        // UI
        public static event Action OnUpdateUI;

        // UI events
        public static event Action OnButtonHover;
        public static event Action OnButtonClick;

        public static event Action OnComicFrameChanged;

        public static event Action OnVolumeChanged;

        // game states
        public static event Action OnGameStageEnded; // transition to win or loose state
        public static event Action OnGameStageStarted;
        public static event Action OnCheckWinLoose;

        public static event Action OnPlayerLoose;
        public static event Action OnPlayerWin;

        public static event Action OnTimerEnd;

        public static event Action OnPlayerActivated;
        public static event Action OnIterationEnd;

        /// <summary>
        /// Handlers receive the two float coordinates in the same order TriggerCellAdded was given
        /// them.
        /// </summary>
        public static event Action<float, float> OnCellAdded;

        /// <summary>
        /// Every handler gets the same List instance, so a handler that changes it changes what
        /// later handlers see.
        /// </summary>
        public static event Action<List<Transform>> OnRoomAdded;

        public static event Action OnStartMainCharTurn;
        public static event Action OnStartEnemyTurn; // used to enemy shot in each episode

        public static event Action OnEnemyLoose;
        public static event Action OnEnemyWin;

        public static event Action OnGirlLoose;
        public static event Action OnGirlWin;

        // Triggers

        public static void TriggerGameStart() => OnGameStart?.Invoke();
        /// <summary>
        /// As with every trigger here, if a handler throws, the exception reaches the caller of the
        /// Trigger method and handlers later in the list are not run.
        /// </summary>
        public static void TriggerMenuEnter() => OnMenuEnter?.Invoke();
        public static void TriggerGameEnd() => OnGameEnd?.Invoke();
        public static void TriggerComicStart() => OnComicStart?.Invoke();
        public static void TriggerTitresStart() => OnTitresStart?.Invoke();

        public static void TriggerWin() => OnWin?.Invoke();

        /// <summary>
        /// GameManager.AddScore raises this after each score change.
        /// </summary>
        public static void TriggerUpdateUI() => OnUpdateUI?.Invoke();


        public static void TriggerButtonHover() => OnButtonHover?.Invoke();
        public static void TriggerButtonClick() => OnButtonClick?.Invoke();

        public static void TriggerComicFrameChanged() => OnComicFrameChanged?.Invoke();

        public static void TriggerVolumeChanged() => OnVolumeChanged?.Invoke();


        /// <summary>
        /// These two drive the stage loop in TurnBasedGameManager, which pauses and shows its
        /// placement object on end and resumes on start.
        /// </summary>
        public static void TriggerGameStageEnded() => OnGameStageEnded?.Invoke();
        public static void TriggerGameStageStarted() => OnGameStageStarted?.Invoke();
        public static void TriggerCheckWinLoose() => OnCheckWinLoose?.Invoke();

        public static void TriggerPlayerLoose() => OnPlayerLoose?.Invoke();
        public static void TriggerPlayerWin() => OnPlayerWin?.Invoke();

        public static void TriggerTimerEnd() => OnTimerEnd?.Invoke();
        public static void TriggerPlayerActivated() => OnPlayerActivated?.Invoke();

        public static void TriggerIterationEnd() => OnIterationEnd?.Invoke();

        public static void TriggerCellAdded(float x, float y) => OnCellAdded?.Invoke(x, y);

        public static void TriggerRoomAdded(List<Transform> spawnTransforms) => OnRoomAdded?.Invoke(spawnTransforms);
        public static void TriggerOnStartMainCharTurn() => OnStartMainCharTurn?.Invoke();

        public static void TriggerOnStartEnemyTurn() => OnStartEnemyTurn?.Invoke();

        public static void TriggerEnemyLoose() => OnEnemyLoose?.Invoke();
        public static void TriggerEnemyWin() => OnEnemyWin?.Invoke();

        public static void TriggerGirlLoose() => OnGirlLoose?.Invoke();
        public static void TriggerGirlWin() => OnGirlWin?.Invoke();

        // Clear all subscriptions (useful for cleanup)
        public static void ClearAllSubscriptions()
        {
            // Assigning null drops every handler at once, which only the declaring class may do.
            // All 27 events are reset here, so any object still alive must subscribe again before
            // it hears anything.
            OnGameStart = null;
            OnMenuEnter = null;
            OnGameEnd = null;
            OnComicStart = null;
            OnTitresStart = null;
            OnWin = null;
            OnUpdateUI = null;
            OnButtonHover = null;
            OnButtonClick = null;

            OnComicFrameChanged = null;

            OnVolumeChanged = null;

            OnGameStageEnded = null;
            OnGameStageStarted = null;
            OnCheckWinLoose = null;
            OnPlayerLoose = null;

            OnPlayerWin = null;
            OnTimerEnd = null;
            OnPlayerActivated = null;
            OnIterationEnd = null;
            OnCellAdded = null;
            OnRoomAdded = null;
            OnStartMainCharTurn = null;
            OnStartEnemyTurn = null;
            OnEnemyLoose = null;
            OnEnemyWin = null;
            OnGirlLoose = null;
            OnGirlWin = null;
        }
    }
}
