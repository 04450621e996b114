using UnityEngine;

/// <summary>
/// Places endSprite on the last point of the line, or the first if attachToStart, rotated to face
/// away from the line.
/// </summary>
public class LineEndSprite : MonoBehaviour
{
    public LineRenderer lineRenderer; // Assign in inspector
    public GameObject endSprite; // Assign in inspector
    public bool attachToStart = false; // Toggle this  to attach to start instead of end

    void Update()
    {
        // Two points are needed to get a direction.
        if (lineRenderer.positionCount < 2)
            return;

        int index = lineRenderer.positionCount - 1;
        Vector3 last = lineRenderer.GetPosition(index - 1);
        Vector3 lastPos = lineRenderer.GetPosition(index);

        if (attachToStart)
        {
            last = lineRenderer.GetPosition(1);
            lastPos = lineRenderer.GetPosition(0);
        }

        Vector3 direction = (lastPos - last).normalized;
        endSprite.transform.position = lastPos;

        // Calculate angle from direction vector
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        endSprite.transform.rotation = Quaternion.Euler(0, 0, angle);
    }
}
