/*
 * Sets up the game once at startup. On Awake it keeps its own object alive across scene loads and
 * adds each manager as a component of that object. Each manager is registered in ServiceLocator
 * under its own type and then initialized with assets assigned in the inspector. Registration
 * happens in that order, so when a manager's Initialize runs, only it and the managers above it
 * can be found. Once every manager is set up, it loads the menu.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Client
{
    /// <summary>
    /// The start: creates, initializes and registers the persistent managers, then opens the menu.
    /// </summary>
    public class GameBootstrap : MonoBehaviour
    {
        [SerializeField] private GameData gameData;
        [SerializeField] private UpgradeList upgradeList;
        [SerializeField] private MusicAudioLibrary musicLibrary;
        [SerializeField] private MusicPlaylist gameMusicPlaylist;
        [SerializeField] private SFXAudioLibrary sfxLibrary;
        [SerializeField] private UIAudioLibrary uiLibrary;
        [SerializeField] private GameSettings gameSettings;
        [SerializeField] private AudioMixer mixer;
        [SerializeField] private AudioMixerGroup musicGroup;
        [SerializeField] private AudioMixerGroup sfxGroup;
        [SerializeField] private AudioMixerGroup uiGroup;
        [SerializeField] private Color buttonNormal;
        [SerializeField] private Color buttonHover;
        [SerializeField] private Color buttonClick;
        [SerializeField] private Color buttonDisabled;

        private void Awake()
        {
            // The managers are components of this object, so without this the menu load would
            // destroy them.
            DontDestroyOnLoad(gameObject);

            Add<ProgressManager>().Initialize(gameData, upgradeList);
            Add<ColorPaletteManager>().Initialize(buttonNormal, buttonHover, buttonClick, buttonDisabled);
            // The only manager added without an Initialize call.
            Add<LocalizationManager>();
            Add<AudioSettingsManager>().Initialize(gameSettings, mixer);
            Add<MusicAudioManager>().Initialize(musicLibrary, musicGroup, gameMusicPlaylist);
            Add<SFXAudioManager>().Initialize(sfxLibrary, sfxGroup);
            Add<UIAudioManager>().Initialize(uiLibrary, uiGroup);

            // Runs last so the menu scene finds every manager already registered.
            SceneLoader.OpenMenu();
        }

        /// <summary>
        /// Registers under the type argument T, so lookups must ask for that exact type; adding a
        /// second T replaces the first in the locator while both components stay on the object.
        /// </summary>
        private T Add<T>() where T : MonoBehaviour
        {
            T component = gameObject.AddComponent<T>();
            ServiceLocator.Register(component);
            return component;
        }
    }
}
