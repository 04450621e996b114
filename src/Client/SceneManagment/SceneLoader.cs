/*
 * Static entry points that switch between the menu, game, upgrade, win and comic scenes by their
 * fixed names, with some also raising an EventBus event. Each name must match a scene included in
 * the build for LoadScene to find it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Client.SceneManagment
{
    public static class SceneLoader
    {
        private const string MenuScene = "Menu";
        private const string GameScene = "Game";
        private const string UpgradeScene = "Upgrade";
        private const string WinScene = "Win";
        private const string ComicBadScene = "ComicBad";
        private const string ComicGoodScene = "ComicGood";

        public static void StartGame()
        {
            SceneManager.LoadScene(GameScene);
            // The event fires right after the load is requested, and Unity finishes the load on
            // the next frame, so handlers run while the old scene is still present.
            EventBus.TriggerGameStart();
        }

        /// <summary>
        /// Time runs again, since the pause menu opens the menu with time stopped and the menu music
        /// starts after a delay in game time.
        /// </summary>
        public static void OpenMenu()
        {
            Time.timeScale = 1f;
            SceneManager.LoadScene(MenuScene);
            EventBus.TriggerMenuEnter();
        }

        public static void OpenUpgradeScene()
        {
            // Unlike the game, menu and comic scenes, this one raises no event.
            SceneManager.LoadScene(UpgradeScene);
        }

        public static void StartComicWin()
        {
            // Loads the Win scene without the comic-start event that the two comic variants below
            // raise.
            SceneManager.LoadScene(WinScene);
        }

        public static void StartComicWinBad()
        {
            SceneManager.LoadScene(ComicBadScene);
            EventBus.TriggerComicStart();
        }

        public static void StartComicWinGood()
        {
            SceneManager.LoadScene(ComicGoodScene);
            EventBus.TriggerComicStart();
        }

        public static void Quit()
        {
            // Application.Quit does nothing in the editor and closes a built player.
            Application.Quit();
        }
    }
}
