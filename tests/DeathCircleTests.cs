/*
 * Fires a pooled DeathCircle from an owner at (1, 2) and checks its flight out, its way back, and
 * its return to the ProjectilePool. The constructor gives the Circle prefab its components and
 * data, then fills a pool of one. Fire takes that one circle, subscribes Pooled to OnDeactivated
 * and initializes the circle with a direction. Out projects the circle's offset from its owner
 * onto (0.6, 0.8), the unit vector of the default direction (3, 4). UntilPooled runs frames until
 * the circle is inactive, then checks it ended just behind its owner and is back in the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeathCircleTests : Rig
{
    private readonly List<DeathCircle> pooled = new List<DeathCircle>();
    private GameObject owner;
    private ProjectilePool pool;
    private DeathCircle circle;

    /// <summary>Out at 5 units a second for half a second at most, back at 15; the owner at (1, 2) fires up and right.</summary>
    public DeathCircleTests()
    {
        var data = ScriptableObject.CreateInstance<DeathCircleData>();
        (data.speed, data.backSpeed, data.lifetime) = (5f, 15f, 0.5f);
        GameObject prefab = Host.Prefab("Circle");
        prefab.AddComponent<BoxCollider2D>();
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<LineRenderer>();
        prefab.AddComponent<EdgeCollider2D>();
        Set(prefab.AddComponent<DeathCircle>(), "_deathCircleData", data);
        Host.Build(() =>
        {
            owner = new GameObject("Enemy", typeof(BoxCollider2D));
            owner.transform.position = new Vector3(1f, 2f, 0f);
            pool = new GameObject("ProjectilePool").AddComponent<ProjectilePool>();
            pool.transform.SetParent(owner.transform);
        });
        // A pool of one means GetProjectile gives null while the circle is out, which the first
        // test checks.
        pool.Initialize(prefab, 1);
    }

    private void Fire(float x = 3f, float y = 4f)
    {
        circle = pool.GetProjectile().GetComponent<DeathCircle>();
        circle.OnDeactivated += Pooled;
        circle.Initialize(owner, new Vector2(x, y), pool);
    }

    private void Pooled(DeathCircle c)
    {
        pooled.Add(c);
        // Unsubscribes itself, so each firing is noted once; the next Fire subscribes again.
        c.OnDeactivated -= Pooled;
    }

    /// <summary>How far along the firing direction the circle is from its owner.</summary>
    private float Out()
    {
        Vector2 d = circle.transform.position - owner.transform.position;
        return d.x * 0.6f + d.y * 0.8f;
    }

    /// <summary>Runs steps until the circle is pooled, checking it is not pooled before; returns the farthest it got.</summary>
    private float UntilPooled()
    {
        float farthest = Out();
        for (int i = 0; circle.gameObject.activeSelf; i++)
        {
            Assert.True(i < 200, "the circle never went back to the pool");
            Assert.Empty(pooled);
            Host.Frame();
            farthest = Mathf.Max(farthest, Out());
        }
        // The circle must end between 0.01 and 0.3 units behind its owner. 0.3 is one step back at
        // 15 units/s with the 0.02 s steps that the 1.0 units in ten frames at 5 units/s imply.
        Assert.InRange(Out(), -0.3f, -0.01f);
        Assert.Equal(new[] { circle }, pooled);
        Assert.Same(circle.gameObject, pool.GetProjectile());
        // Taking the circle to check it left the pool empty, so it goes back for the next Fire.
        pool.ReturnProjectile(circle.gameObject);
        return farthest;
    }

    [Fact]
    public void ItFliesOutAtSpeedForItsLifetimeThenComesBackAndIsPooledOncePastItsOwner()
    {
        Fire();
        Host.Frame();
        Assert.Null(pool.GetProjectile());
        Frames(9);
        // Ten frames moved it (0.6, 0.8), which is one unit at 5 units/s, so each frame is 0.02 s
        // of flight.
        Assert.Equal("(1.60, 2.80, 0.00)", circle.transform.position.ToString());

        // Half a second out at 5 units/s is 2.5 units; the range allows about one outward step
        // either way.
        Assert.InRange(UntilPooled(), 2.49f, 2.61f);
    }

    [Fact]
    public void AHitTurnsItBackOnceAndAForcedStopOrNowhereToFlyPoolsItAtOnce()
    {
        Fire();
        Frames(10);
        circle.Deactivate();
        Frames(2);
        // After the hit, two return steps of 0.3 units from 1.0 leave 0.4.
        Assert.InRange(Out(), 0.39f, 0.41f);
        circle.Deactivate();
        // A second Deactivate while the circle is coming back neither pools it nor changes its
        // course.
        Assert.True(circle.gameObject.activeSelf);
        UntilPooled();

        // The first flight left its circle in the list.
        pooled.Clear();
        Fire();
        Frames(5);
        // Passing true pools the circle at once, with no return flight.
        circle.Deactivate(true);
        Assert.False(circle.gameObject.activeSelf);
        Assert.Equal(new[] { circle }, pooled);
        Assert.Same(circle.gameObject, pool.GetProjectile());

        pool.ReturnProjectile(circle.gameObject);
        pooled.Clear();
        // A zero direction gives nowhere to fly, so one frame is enough for the circle to be
        // pooled.
        Fire(0f, 0f);
        Host.Frame();
        Assert.False(circle.gameObject.activeSelf);
        Assert.Equal(new[] { circle }, pooled);
    }
}
