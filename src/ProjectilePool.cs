/*
 * Keeps a fixed number of projectile instances, parented to this object, and hands them out on
 * request. Instances waiting in the queue are inactive. Handed-out ones are active and also
 * tracked in a set, so RESET can return every outstanding projectile at once. The pool never
 * grows: when all are out, GetProjectile returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectilePool : MonoBehaviour
{
    [SerializeField]
    public GameObject projectilePrefab;

    [SerializeField]
    public int poolSize = 10;

    private Queue<GameObject> pool;
    /// <summary>
    /// Projectiles currently handed out; ReturnProjectile and RESET remove entries.
    /// </summary>
    private HashSet<GameObject> releasedObjects = new HashSet<GameObject>();
    private bool isInitialized = false;

    public void Initialize(GameObject prefab, int size)
    {
        if (prefab == null)
        {
            Debug.LogError("ProjectilePool: prefab is null, cannot initialize.");
            return;
        }

        projectilePrefab = prefab;
        poolSize = size;

        pool = new Queue<GameObject>(poolSize);
        for (int i = 0; i < poolSize; i++)
        {
            GameObject obj = Instantiate(projectilePrefab, this.transform);
            obj.SetActive(false);
            pool.Enqueue(obj);
        }
        isInitialized = true;
        Debug.Log($"ProjectilePool initialized with {poolSize} projectiles.");
    }

    public void RESET()
    {
        foreach (GameObject obj in releasedObjects)
        {
            Enque(obj);
        }
        // Cleared after the loop because the set cannot be changed while it is being enumerated.
        releasedObjects.Clear();
    }

    public GameObject GetProjectile()
    {
        if (!isInitialized || pool == null)
        {
            Debug.LogWarning("Pool not initialized, no projectile available.");
            return null;
        }

        if (pool.Count == 0)
        {
            Debug.LogWarning("Pool exhausted, no projectile available.");
            return null;
        }
        GameObject obj = pool.Dequeue();
        // Position and rotation are reset before activation; the caller places the projectile.
        obj.transform.position = Vector3.zero;
        obj.transform.rotation = Quaternion.identity;
        obj.SetActive(true);
        releasedObjects.Add(obj);
        return obj;
    }

    void Enque(GameObject obj)
    {
        // Returns made before Initialize are ignored, and the object is left as it is.
        if (obj == null || !isInitialized || pool == null)
        {
            return;
        }
        obj.SetActive(false);
        pool.Enqueue(obj);
    }

    public void ReturnProjectile(GameObject obj)
    {
        Enque(obj);
        releasedObjects.Remove(obj);
    }
}
