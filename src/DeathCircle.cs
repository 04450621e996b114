/*
 * Runs one pooled projectile that flies out from its owner, turns back on a hit or when its
 * lifetime runs out, and goes back to the pool once it has flown back past the owner. FixedUpdate
 * moves it and stretches a LineRenderer and an EdgeCollider2D from the owner to the projectile.
 * Deactivate both starts the return leg and does the final teardown, and OnDeactivated is raised
 * once per flight.
 */
using System;
using UnityEngine;

public class DeathCircle : MonoBehaviour
{

    [Header("Projectile Settings")]
    [SerializeField] private DeathCircleData _deathCircleData;
    public event Action<DeathCircle> OnDeactivated;
    private GameObject owner;
    private ProjectilePool pool;
    private bool isActive;
    private bool isReturning = false;
    private bool disable = false;
    private float speed = 5f;
    private float backSpeed = 50f;
    private float lifeTime = 5f;
    private float spawnTime;
    private Vector2 direction = Vector2.zero;
    private Collider2D col;
    private Rigidbody2D rb;
    private LineRenderer lr;
    private EdgeCollider2D ec;

    
    private void Awake()
    {
        col = GetComponent<Collider2D>();
        rb = GetComponent<Rigidbody2D>();
        lr = GetComponent<LineRenderer>();
        ec = GetComponent<EdgeCollider2D>();


        speed = _deathCircleData.speed;
        backSpeed = _deathCircleData.backSpeed;
        lifeTime = _deathCircleData.lifetime;
        

        if (rb != null)
        {
            rb.bodyType = RigidbodyType2D.Kinematic;
            rb.gravityScale = 0f;
        }

        gameObject.SetActive(false);

        isActive = false;
        isReturning = false;
        disable = false;
    }

    public void Initialize(GameObject owner, Vector2 direction, ProjectilePool pool)
    {
        isActive = false;
        isReturning = false;
        disable = false;

        this.owner = owner;
        // Normalizing makes speed and backSpeed a distance per second whatever the passed vector's
        // length. A zero vector stays zero, and FixedUpdate then forces a teardown.
        this.direction = direction.normalized;
        this.pool = pool;
        spawnTime = Time.time;

        if (owner != null)
        {
            transform.position = owner.transform.position;
        }

        if (owner != null)
        {
            Collider2D ownerCol = owner.GetComponent<Collider2D>();
            if (ownerCol != null)
            {
                // Both colliders ignore the owner, so neither the projectile nor its line counts
                // the shooter as a hit.
                Physics2D.IgnoreCollision(col, ownerCol, true);
                Physics2D.IgnoreCollision(ec, ownerCol, true);
            }
        }

        gameObject.name = "deathC_"+owner.name;

        UpdateLine();
        // isActive must be true before SetActive(true), or OnEnable would hide the object again
        // straight away.
        isActive = true;
        gameObject.SetActive(true);
    }

    private void UpdateEdgeCollider(Vector2 start, Vector2 end)
    {
        Vector2[] worldPoints = { start, end };
        Vector2[] localPoints = new Vector2[worldPoints.Length];

        for (int i = 0; i < worldPoints.Length; i++)
        {
            localPoints[i] = transform.InverseTransformPoint(worldPoints[i]);
        }

        ec.points = localPoints;
    }

    private void UpdateLine()
    {
        Vector3 ownerPos = owner.transform.position;
        Vector3 currentPos = transform.position;
        lr.SetPosition(0, ownerPos);
        lr.SetPosition(1, currentPos);

        UpdateEdgeCollider(ownerPos, currentPos);
    }

    private void FixedUpdate()
    {
        if (!isActive || !gameObject.activeInHierarchy) return;

        if (pool == null || direction == Vector2.zero)
        {
            // Forced, since with nowhere to fly there is no return to wait for.
            Deactivate(true);
            return;
        }

        // The angle is near 0 while the projectile is ahead of the owner along its direction, and
        // near 180 once it has come back past the owner. For example, direction (1,0) with the
        // owner at x=0 and the projectile at x=-0.1 gives 180.
        float angleToOwner = Vector2.Angle(direction, transform.position - owner.transform.position);

        // When disable is set here, the Deactivate below skips its return-leg branches and tears
        // down fully.
        disable = isReturning && angleToOwner > 90f;

        if (!disable)
            UpdateLine();
        else
            Deactivate();

        if (!isReturning)
            transform.Translate(direction * speed * Time.fixedDeltaTime);
        else if(!disable)
            transform.Translate(-direction * backSpeed * Time.fixedDeltaTime);

        // Running out of lifetime calls the non-forced Deactivate, which starts the return leg.
        // For example, lifeTime 5 and spawnTime 2 start the return after time 7.
        if (Time.time - spawnTime > lifeTime)
            Deactivate();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!isActive || !gameObject.activeInHierarchy) return;
        if (collision.gameObject == owner) return;
        Deactivate();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!isActive || !gameObject.activeInHierarchy) return;
        if (other.gameObject == owner) return;
        Deactivate();
    }

    public void Deactivate(bool Force = false)
    {
        if (!isActive) return;

        // The first non-forced call switches to the return leg and keeps the projectile flying.
        // Later non-forced calls during the return are ignored, so hits on the way back change
        // nothing.
        if (!Force && !isReturning && !disable)
        {
            isReturning = true;
            return;
        }
        else if(!Force && isReturning && !disable){ return; }

        // isActive is cleared before the pool takes the object, so the OnDisable that follows does
        // not raise OnDeactivated a second time.
        isActive = false;
        isReturning = false;
        disable = true;
        owner = null;
        direction = Vector2.zero;

        OnDeactivated?.Invoke(this);

        if (pool != null)
            pool.ReturnProjectile(gameObject);
        else
            gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        // This covers the object being disabled from outside while still in flight, so listeners
        // still get their notification.
        if (isActive)
        {
            isActive = false;
            OnDeactivated?.Invoke(this);
        }
    }

    private void OnEnable()
    {
        if (!isActive)
            gameObject.SetActive(false);
    }
}
