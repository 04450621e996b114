/*
 * Extends the turn loop with a running score. AddScore accumulates points and asks the UI to
 * refresh. A game-over hands the total to ProgressManager as coins, clears it and opens the
 * upgrade scene, and a win wipes saved progress before the win comic.
 */
using Client.Content;
using Client.SceneManagment;
using UnityEngine;

namespace Client
{
    public class GameManager : TurnBasedGameManager
    {
        public static new GameManager Instance { get; private set; }

        private int winScore;

        protected override void Start()
        {
            base.Start();
            winScore = 0;
        }

        protected override void SubscribeDependencies()
        {
            // The base call comes first so the stage and iteration events are hooked too; the base
            // OnDestroy calls the override, which removes both sets.
            base.SubscribeDependencies();
            EventBus.OnGameEnd += OnGameOver;
            EventBus.OnWin += OnGameWin;
        }

        protected override void UnsubscribeDependencies()
        {
            base.UnsubscribeDependencies();
            EventBus.OnGameEnd -= OnGameOver;
            EventBus.OnWin -= OnGameWin;
        }

        public void AddScore(int score)
        {
            winScore += score;
            EventBus.TriggerUpdateUI();
        }

        public int GetScore() => winScore;

        private void OnGameOver()
        {
            ServiceLocator.Get<ProgressManager>().OnGameOver(winScore);
            winScore = 0;

            SceneLoader.OpenUpgradeScene();
        }

        private void OnGameWin()
        {
            ServiceLocator.Get<ProgressManager>().ResetProgress();
            SceneLoader.StartComicWin();
        }
    }
}
