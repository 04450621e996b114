/*
 * The player-side character. It adds a 2D light whose radius comes from the game config, detects
 * win and loss through trigger and collision tags, and changes its look on turn events. During the
 * enemy turn it is tinted and unlit; on its own turn it is white, lit when useLight is set, and
 * outlined again. It subscribes to the event bus in Start and unsubscribes in OnDestroy.
 */
using System;
using UnityEngine.Rendering.Universal;
using UnityEngine;
using UnityEngine.UI;
namespace TurnBasedGame
{
    public class MainCharacter : BaseCharacter
{
    [NonSerialized] public bool isWin;
    [SerializeField] private bool useLight = true;
    private Light2D Light;
    [SerializeField] private SpriteRenderer spriteRenderer;

    private Color targetColor;

    protected override void Start()
    {
        base.Start();
        Light = GetComponent<Light2D>();
        Light.pointLightOuterRadius = ServiceLocator.Get<ProgressManager>().gameConfig.girlRadius;
        Light.enabled = useLight;
        
        spriteRenderer.color = Color.white;

        targetColor = ServiceLocator.Get<ColorPaletteManager>().GetColor(UIColorKey.ButtonHover);
        SubscribeDependencies();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Key")) {
            // Set before the check-win event, so TurnManager's girl_wins sees it during that
            // check.
            isWin = true;

            EventBus.TriggerGirlWin();

            EventBus.TriggerCheckWinLoose();
        }

        if (other.CompareTag("DeathCircle")) {
            // Touching a death circle counts as an enemy win for this turn.
            OnMainCharacterLoose();
        }

        if (other.CompareTag("Win")) {
            EventBus.TriggerWin();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        if (collision.collider.CompareTag("Enemy")) {
            // Colliding with any object tagged Enemy ends the run the same way.
            OnMainCharacterLoose();
        }
    }

    private void SubscribeDependencies() {
        EventBus.OnStartEnemyTurn += OnStartEnemyTurn;
        EventBus.OnStartMainCharTurn += OnStartMainCharTurn;
        EventBus.OnTimerEnd += OnMainCharacterTimeOver;
    }

    private void UnsubscribeDependencies() {
        EventBus.OnStartEnemyTurn -= OnStartEnemyTurn;
        EventBus.OnStartMainCharTurn -= OnStartMainCharTurn;
        EventBus.OnTimerEnd -= OnMainCharacterTimeOver;
    }

    private void OnMainCharacterLoose()
    {
        EventBus.TriggerEnemyWin();
        Loose();
    }

    private void OnMainCharacterTimeOver()
    {
        EventBus.TriggerGirlLoose();
        Loose();
    }

    private void Loose()
    {
        // Die sets health to 0, so IsAlive becomes false and the turn logic reads it as a ghost
        // win.
        Die();
        isWin = false;
    }

    public override void _Reset() {
        base._Reset();
        // Clears the win flag so a replayed or restarted turn starts undecided.
        isWin = false;
    }

    private void OnStartEnemyTurn() {
         spriteRenderer.color = targetColor;
         // The light is off while an enemy is being controlled.
         Light.enabled = false;
    }

    private void OnStartMainCharTurn() {
         spriteRenderer.color = Color.white;
         Light.enabled = useLight;
         ShowOutline();
    }

    private void OnDestroy() {
        UnsubscribeDependencies();
    }
}
}
