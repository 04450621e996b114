/*
 * Moves an orthographic camera either by smoothly following a target transform or, in free mode,
 * with the WASD keys, and zooms it with the mouse wheel in both modes. Follow smoothing runs in
 * FixedUpdate. Free movement and zoom run in Update on unscaled time, so they keep working when
 * the time scale is zero. Free-mode movement is clamped to a rectangle grown from the positions
 * reported by EventBus.OnCellAdded, plus a margin. The subscription is made in Awake and removed
 * in OnDestroy.
 */
using System;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [Header("Target Settings")]
    private Transform target;

    [SerializeField]
    private Vector3 offset = new Vector3(0f, 0f, -10f);

    [Header("Smoothing")]
    [SerializeField]
    private float smoothSpeed = 0.125f;

    [Header("Free Mode")]
    [SerializeField]
    private float moveSpeed = 5f;

    [SerializeField]
    private float zoomSpeed = 2f;

    [SerializeField]
    private float minZoom = 3f;

    [SerializeField]
    private float maxZoom = 15f;

    private Camera cam;
    private bool isFreeMode = false;
    /// <summary>
    /// Goal that free mode eases toward; follow mode only refreshes it.
    /// </summary>
    private Vector3 targetPosition;
    private float targetZoom;
    /// <summary>
    /// Starts as an empty rect at the origin, so the confiner always contains (0, 0) as well as
    /// every reported cell.
    /// </summary>
    private Rect confinerRect;
    /// <summary>
    /// Margin added on every side of the cell rectangle to get the clamp area.
    /// </summary>
    private float bound = 10f;
    private Rect confinerRectBounded;

    private void Awake()
    {
        cam = GetComponent<Camera>();
        targetZoom = cam.orthographicSize;
        targetPosition = transform.position;
        SubscribeDependencies();
    }

    private void Update()
    {
        HandleZoom();

        if (isFreeMode)
        {
            HandleFreeMovement();
            targetPosition = ClampToBounds(targetPosition);

            // Frame-rate independent smoothing for manual movement
            float t = 1f - Mathf.Pow(1f - smoothSpeed, Time.unscaledDeltaTime * 60f);
            // With smoothSpeed 0.125, t is 0.125 at 60 fps and 1 - 0.875^2 ≈ 0.23 at 30 fps, so
            // the camera closes the same share of the gap per second.
            transform.position = Vector3.Lerp(transform.position, targetPosition, t);
        }
    }

    private void FixedUpdate()
    {
        if (!isFreeMode && target != null)
        {
            Vector3 desiredPosition = target.position + offset;

            // Frame-rate independent smoothing to prevent jitter
            float t = 1f - Mathf.Pow(1f - smoothSpeed, Time.deltaTime * 60f);
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so following advances at the
            // physics rate.
            transform.position = Vector3.Lerp(transform.position, desiredPosition, t);
        }
    }

    private void SubscribeDependencies()
    {
        EventBus.OnCellAdded += UpdateConfinerRect;
    }

    private void UnsubscribeDependencies()
    {
        EventBus.OnCellAdded -= UpdateConfinerRect;
    }

    public void SetFollowMode(Transform newTarget = null)
    {
        isFreeMode = false;

        if (newTarget != null)
        {
            target = newTarget;
        }

        if (target != null)
        {
            // Only targetPosition is refreshed; the camera itself still glides to the target in
            // FixedUpdate.
            targetPosition = target.position + offset;
        }
    }

    public void SetFreeMode()
    {
        isFreeMode = true;
        // Starting free mode from the current position avoids a jump toward an old goal.
        targetPosition = transform.position;
    }

    public void SetPosition(Vector3 position)
    {
        targetPosition = position;

        if (!isFreeMode)
        {
            // In follow mode the camera jumps now, though FixedUpdate keeps pulling it back toward
            // the target; in free mode Update eases toward the new goal.
            transform.position = position;
        }
    }

    public void SetZoom(float zoom)
    {
        targetZoom = Mathf.Clamp(zoom, minZoom, maxZoom);
        // Setting the size directly skips the smoothing in HandleZoom.
        cam.orthographicSize = targetZoom;
    }

    private void UpdateConfinerRect(float posX, float posY)
    {
        confinerRect.xMax = Math.Max(confinerRect.xMax, posX);
        confinerRect.xMin = Math.Min(confinerRect.xMin, posX);
        confinerRect.yMax = Math.Max(confinerRect.yMax, posY);
        confinerRect.yMin = Math.Min(confinerRect.yMin, posY);
        // Example: cells at (3, 2) and (-1, 5) give x from -1 to 3 and y from 0 to 5. With the
        // margin of 10, the clamp area is x -11 to 13 and y -10 to 15.
        confinerRectBounded.xMax = confinerRect.xMax + bound;
        confinerRectBounded.xMin = confinerRect.xMin - bound;
        confinerRectBounded.yMax = confinerRect.yMax + bound;
        confinerRectBounded.yMin = confinerRect.yMin - bound;
    }

    private void HandleFreeMovement()
    {
        Vector3 movement = Vector3.zero;
        // Unscaled time keeps panning speed the same whether the game is paused or sped up.
        float speed = moveSpeed * Time.unscaledDeltaTime;

        if (Input.GetKey(KeyCode.W))
            movement.y += speed;
        if (Input.GetKey(KeyCode.S))
            movement.y -= speed;
        if (Input.GetKey(KeyCode.A))
            movement.x -= speed;
        if (Input.GetKey(KeyCode.D))
            movement.x += speed;

        targetPosition += movement;
    }

    private Vector3 ClampToBounds(Vector3 position)
    {
        // Width stays 0 only until the first cell is reported, since the margin then makes it at
        // least 20; until then movement is not limited.
        if (confinerRectBounded.width == 0)
        {
            return position;
        }

        float clampedX = Mathf.Clamp(position.x, confinerRectBounded.xMin, confinerRectBounded.xMax);
        float clampedY = Mathf.Clamp(position.y, confinerRectBounded.yMin, confinerRectBounded.yMax);

        return new Vector3(clampedX, clampedY, position.z);
    }

    private void HandleZoom()
    {
        float scroll = Input.mouseScrollDelta.y;

        if (Mathf.Abs(scroll) > 0.01f)
        {
            // Scrolling up reduces the orthographic size, zooming in: one notch with zoomSpeed 2
            // takes 8 to 6.
            targetZoom -= scroll * zoomSpeed;
            targetZoom = Mathf.Clamp(targetZoom, minZoom, maxZoom);
        }

        // Frame-rate independent smoothing
        if (Mathf.Abs(cam.orthographicSize - targetZoom) > 0.01f)
        {
            // Zoom uses twice the smoothing factor, so with 0.125 it closes a quarter of the gap
            // per frame at 60 fps.
            float t = 1f - Mathf.Pow(1f - smoothSpeed * 2f, Time.unscaledDeltaTime * 60f);
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, targetZoom, t);
        }
    }

    private void OnDestroy()
    {
        UnsubscribeDependencies();
    }
}
