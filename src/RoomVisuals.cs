/*
 * Recolors or hides a sprite or UI image as turns and game stages change, according to inspector
 * flags. Start reads the target color from the palette service, finds a SpriteRenderer or else an
 * Image, subscribes to EventBus and applies the main-character-turn look at once. Enemy turns make
 * visual objects white and others black, and main-character turns reverse that. Build items take
 * the target color when a stage ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomVisuals : MonoBehaviour
{
    /// <summary>
    /// Inverted coloring: white on enemy turns, black on main-character turns.
    /// </summary>
    public bool isVisual = false;
    private SpriteRenderer spriteRenderer;
    private Image image;
    private Color TargetColor = Color.white;
    
    [SerializeField]
    private bool isTarget = false;
    [SerializeField]
    private bool isBuildItem = false;
    [SerializeField]
    private bool isHideForEnemies = false;
    [SerializeField]
    private bool isUI = false;

    void Start()
    {
        TargetColor = ServiceLocator.Get<ColorPaletteManager>().GetColor(UIColorKey.ButtonHover);
        spriteRenderer = GetComponent<SpriteRenderer>();
        // A SpriteRenderer wins when both are present; the Image is looked up only when there is
        // none.
        if (spriteRenderer == null) image = GetComponent<Image>();
        SubscribeDependencies();
        OnStartMainCharTurn();
        if (isBuildItem)
        {
           // Build items start with the target color instead of the main-character-turn color just
           // applied.
           OnGameStageEnded();
        }
    }

    private void SubscribeDependencies()
    {
        EventBus.OnStartEnemyTurn += OnStartEnemyTurn;
        EventBus.OnStartMainCharTurn += OnStartMainCharTurn;
        EventBus.OnGameStageStarted += OnStartMainCharTurn;
        EventBus.OnGameStageEnded += OnGameStageEnded;
        if (isUI)
        {
            // UI objects also take the enemy-turn look when a stage ends.
            EventBus.OnGameStageEnded += OnStartEnemyTurn;

        }
    }
    
    private void UnsubscribeDependencies()
    {
        EventBus.OnStartEnemyTurn -= OnStartEnemyTurn;
        EventBus.OnStartMainCharTurn -= OnStartMainCharTurn;
        EventBus.OnGameStageStarted -= OnStartMainCharTurn;
        EventBus.OnGameStageEnded -= OnGameStageEnded;
        if (isUI)
        {
            EventBus.OnGameStageEnded -= OnStartEnemyTurn;

        }
    }

    private static readonly Color WhiteColor = Color.white;
    private static readonly Color BlackColor = Color.black;
    
    private void SetObjectsColor(Color color)
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.color = color;
        }
        else if (image != null)
        {
            image.color = color;
        }
    }

    private void OnStartEnemyTurn()
    {
       // Hide-for-enemies objects hide their SpriteRenderer, or else their Image.
       if (isHideForEnemies)
       {
            if (spriteRenderer != null) spriteRenderer.enabled = false;
            else if (image != null) image.enabled = false;
            return;
       }

        if (isVisual)
        {
            SetObjectsColor(WhiteColor);
            return;
        }
      
        SetObjectsColor(BlackColor);

    }

    private void OnStartMainCharTurn()
    {
        // Re-showing does not return early, so the object then gets its color below as usual.
        if (isHideForEnemies)
        {
            if (spriteRenderer != null) spriteRenderer.enabled = true;
            else if (image != null) image.enabled = true;
        }

        if (isVisual)
        {
            SetObjectsColor(BlackColor);
            return;
        }
        // isVisual is checked first, so an object with both flags turns black, not the target
        // color.
        if (isTarget)
        {
            SetObjectsColor(TargetColor);
            return;
        }

        SetObjectsColor(WhiteColor);

    }

    private void OnGameStageEnded()
    {
        // Only build items react to a stage ending; every other object keeps its current color.
        if(!isBuildItem)
            return;
        SetObjectsColor(TargetColor);
    }
    
    private void OnDestroy()
    {
        UnsubscribeDependencies();
    }
}
