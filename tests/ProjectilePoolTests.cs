/*
 * Checks ProjectilePool built with two copies of a bullet prefab: GetProjectile hands one out
 * active or gives null when none is left, and ReturnProjectile and RESET take them back.
 */
using UnityEngine;

public class ProjectilePoolTests : Rig
{
    private ProjectilePool pool;

    public ProjectilePoolTests()
    {
        Host.Build(() => pool = new GameObject("Pool").AddComponent<ProjectilePool>());
        pool.Initialize(Host.Prefab("Bullet"), 2);
    }

    [Fact]
    public void ThePoolHandsOutEachProjectileOnceUntilItIsReturnedInactiveAndUnmoved()
    {
        GameObject first = pool.GetProjectile(), second = pool.GetProjectile();
        Assert.True(first.activeSelf && second.activeSelf && first != second);
        // The pool does not grow: with both out, a third request gets null.
        Assert.Null(pool.GetProjectile());

        // Moved and turned before the return so the lines below can show that handing it out again
        // clears the transform.
        first.transform.position = new Vector3(3f, 4f, 0f);
        first.transform.Rotate(0f, 0f, 45f);
        pool.ReturnProjectile(first);
        Assert.False(first.activeSelf);

        Assert.Same(first, pool.GetProjectile());
        Assert.Equal(Vector3.zero, first.transform.position);
        Assert.Equal(Quaternion.identity, first.transform.rotation);
        Assert.Null(pool.GetProjectile());
    }

    [Fact]
    public void ResetTakesBackEveryOutstandingProjectileAndNoneTwice()
    {
        GameObject first = pool.GetProjectile(), second = pool.GetProjectile();
        pool.ReturnProjectile(first);
        // RESET takes back the one still out. Called twice, with one projectile already returned,
        // it must list none twice, so exactly two can be taken afterwards.
        pool.RESET();
        pool.RESET();

        Assert.False(first.activeSelf || second.activeSelf);
        Assert.NotNull(pool.GetProjectile());
        Assert.NotNull(pool.GetProjectile());
        Assert.Null(pool.GetProjectile());
    }
}
