/*
 * Resizes this object's box collider with the turn: 4 by 5 when the main character's turn starts,
 * 4.5 by 5 when the enemy's does. The EventBus handlers are added on Start and removed on destroy.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class WinTriggerChanger : MonoBehaviour
{
    private BoxCollider2D boxCollider;

    void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();

        SubscribeDependencies();
    }
    
    private void SubscribeDependencies()
    {
        // Subscribed only after the collider is cached, so the handlers find it set.
        EventBus.OnStartMainCharTurn += OnStartMainCharTurn;
        EventBus.OnStartEnemyTurn     += OnStartEnemyTurn;
    }
    
    private void UnsubscribeDependencies()
    {
        EventBus.OnStartMainCharTurn -= OnStartMainCharTurn;
        EventBus.OnStartEnemyTurn     -= OnStartEnemyTurn;
    }

    private void OnStartMainCharTurn() { SetColliderSize(4, 5); }
    private void OnStartEnemyTurn()      { SetColliderSize(4.5f, 5); }
    /// <summary>
    /// Removes the static event handlers, so a destroyed object is not called again.
    /// </summary>
    void OnDestroy() { UnsubscribeDependencies(); }

    public void SetColliderSize(float width, float height)
    {
        if (boxCollider != null)
        {
            // Size is given in the collider's local units.
            boxCollider.size = new Vector2(width, height);
        }
    }
}
