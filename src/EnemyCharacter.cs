/*
 * An enemy that fires DeathCircle projectiles from its own pool and tracks the ones in flight. It
 * stays put while any are out, and it dies when a trigger tagged DeathCircle touches it.
 */
using System.Collections.Generic;
using TurnBasedGame;
using UnityEngine;

public class EnemyCharacter : BaseCharacter
{

    [Header("Enemy Settings")]
    [SerializeField] private GameObject circlePrefab;
    
    [SerializeField] private int poolSize = 10;
    
    private ProjectilePool projectilePool;
    private float lastShootTime;
    private List<DeathCircle> activeProjectiles = new List<DeathCircle>();

    [SerializeField] private Collider2D enemyCollider;
    [SerializeField] private SpriteRenderer enemySpriteRenderer;



    private void Awake()
    {
        // The configured shoot charges replace the serialized poolSize, so the pool is sized from
        // the game config.
        poolSize = ServiceLocator.Get<ProgressManager>().gameConfig.enemyShootCharges;

        if (projectilePool == null)
        {
            if (circlePrefab == null)
            {
                Debug.LogError($"{nameof(EnemyCharacter)}: circlePrefab is not assigned. Cannot create pool.");
                return;
            }

            GameObject poolGO = new GameObject("ProjectilePool");
            poolGO.transform.SetParent(transform);
            projectilePool = poolGO.AddComponent<ProjectilePool>();
            projectilePool.Initialize(circlePrefab, poolSize);
        }


        if (enemyCollider == null)
        {
            enemyCollider = GetComponent<Collider2D>();
        }
    }

    public override void LightShoot(Vector2 direction)
    {
        if (!IsAlive) return;
        // Reload check: with reloadTime 1 and a last shot at 3.0, calls before 4.0 are rejected.
        if (Time.time - lastShootTime < reloadTime) return;

        if (projectilePool == null)
        {
            Debug.LogWarning("Cannot shoot: projectile pool not created.");
            return;
        }

        GameObject circleObj = projectilePool.GetProjectile();
        // With no projectile available nothing fires and lastShootTime is left alone, so the next
        // call can try again.
        if (circleObj == null) return;

        DeathCircle circle = circleObj.GetComponent<DeathCircle>();
        if (circle == null)
        {
            Debug.LogError("DeathCircle component missing on projectile prefab");
            projectilePool.ReturnProjectile(circleObj);
            return;
        }

        // A handler is added for each shot and removed in OnProjectileDeactivated, so a reused
        // pooled circle does not pile up handlers.
        circle.OnDeactivated += OnProjectileDeactivated;
        circle.Initialize(gameObject, direction, projectilePool);
        activeProjectiles.Add(circle);

        lastShootTime = Time.time;
    }

    private void OnProjectileDeactivated(DeathCircle projectile)
    {
        if (activeProjectiles.Contains(projectile))
        {
            activeProjectiles.Remove(projectile);
        }
        projectile.OnDeactivated -= OnProjectileDeactivated;
    }

    public override void Move(Vector2 movement)
    {
        // Holding still while circles are out also keeps the owner end of each circle's line, and
        // its return-angle test, fixed.
        if (activeProjectiles.Count > 0) return;
        base.Move(movement);
    }

    public override void _Reset()
    {
        base._Reset();
        
        SetActive(true);

        foreach (var circle in new List<DeathCircle>(activeProjectiles))
        {
            // Unsubscribing first keeps the forced Deactivate from calling OnProjectileDeactivated
            // while the list is being walked. The list is cleared in one go afterwards.
            circle.OnDeactivated -= OnProjectileDeactivated;
            circle.Deactivate(true);
        }
        activeProjectiles.Clear();
        projectilePool.RESET();

        // Zero lets the next shot fire as soon as Time.time reaches reloadTime.
        lastShootTime = 0f;
    }

    public override void OnDeathAnimationEnd()
    {
        SetActive(false);

        base.OnDeathAnimationEnd();
    }

    private void SetActive(bool active)
    {

        if (enemyCollider != null)
            enemyCollider.enabled = active;

        if (enemySpriteRenderer != null)
            enemySpriteRenderer.enabled = active;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!IsAlive) return;
        if(other.CompareTag("DeathCircle"))
        {
            // This enemy's own circles ignore the collider that GetComponent<Collider2D> returns
            // on it, so their hits do not arrive through that collider.
            Die();

            EventBus.TriggerEnemyLoose();
        }
    }

}
