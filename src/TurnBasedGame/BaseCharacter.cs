/*
 * Shared character behaviour: health taken from a CharacterData config, a timed outline highlight,
 * movement scaled by speed and the fixed step, and death through an animator trigger. While the
 * game is started, each FixedUpdate asks the assigned controller for the actions of TurnManager's
 * current frame and lets the controller run them. SetController must therefore have been called
 * before the game starts.
 */
using UnityEngine;

namespace TurnBasedGame
{
public abstract class BaseCharacter : MonoBehaviour, IGameCharacter
{
    [Header("Character Settings")]
    [SerializeField] private CharacterData characterConfig;
    [SerializeField]protected GameObject outline;
    [SerializeField]protected Animator animator;

    public string Name => characterConfig.characterName;
    /// <summary>
    /// Set from the config in Start and restored by _Reset.
    /// </summary>
    private float health;
    public bool IsAlive => health > 0;

    protected ICharacterController currentController;
    protected float reloadTime = 1f;
    private float outlineDuration = 2f;

    Transform IGameCharacter.transform => transform;
    GameObject IGameCharacter.gameObject => gameObject;

    protected virtual void Start()
    {
        health = characterConfig.maxHealth;
        reloadTime = characterConfig.reloadTime;
        outline.GetComponent<SpriteRenderer>().color = ServiceLocator.Get<ColorPaletteManager>().GetColor(UIColorKey.ButtonHover);
        ShowOutline();
    }

    public void ShowOutline() {
        outline.SetActive(true);
        // Hides the outline after outlineDuration seconds; each call schedules one more hide.
        Invoke(nameof(HideOutline),outlineDuration); 
    }

    private void HideOutline() {
        outline.SetActive(false);
    }

    public virtual void Move(Vector2 movement)
    {
        if (!IsAlive)
            return;

        // Move the character
        Vector3 movement3D = movement * characterConfig.moveSpeed * Time.fixedDeltaTime;
        // Example: input (1, 0), moveSpeed 5, fixedDeltaTime 0.02 moves 0.1 units per step.
        transform.position += movement3D;
    }


    public virtual void LightShoot(Vector2 direction) {
        
    }

    public virtual void TakeDamage(int damage)
    {
        // Health can drop below zero, for example 2 - 3 = -1; Die then pins it to 0.
        health -= damage;
        if (health <= 0) {
            Die();
            Debug.Log(Name + " has been defeated!");
        }  
    }

    protected virtual void Die()
    {
        health = 0;
        animator.SetTrigger("Die");
    }

    //overrided for girl
    public virtual void _Reset() {
        health = characterConfig.maxHealth;
    }

    public virtual void OnDeathAnimationEnd() {
        if (animator != null) {
            animator.SetTrigger("Reset");
        }
        // Asks the turn logic to evaluate win or loss once the death animation has finished.
        EventBus.TriggerCheckWinLoose();
    }

    public void SetController(ICharacterController controller)
    {
        currentController = controller;
    }

    public void FixedUpdate()
    {
        if(!TurnBasedGameManager.Instance.isGameStarted){
            return;
        }

        // The same frame index drives live input and replays, so recorded step n is replayed at
        // step n.
        var actions = currentController.GetActionsInFrame(TurnManager.Instance.currentFrame);

        currentController.FixedUpdateController(actions);
    }
}
}
