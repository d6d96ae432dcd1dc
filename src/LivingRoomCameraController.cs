using DG.Tweening;
using UnityEngine;

/// <summary>
/// A room camera that the player drags sideways, within Range of its start position.
/// </summary>
public class LivingRoomCameraController : MonoBehaviour
{
    public static LivingRoomCameraController main;
    public static bool isDrag;
    public bool CanMove = true;

    const float Range = 3f;
    const float PixelsPerUnit = 200f;
    Vector3 startPosition;
    bool stopped;
    bool scripted;
    bool pressed;
    float lastX;

    void Awake()
    {
        startPosition = transform.position;
    }

    void OnEnable()
    {
        main = this;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            pressed = true;
            // Cleared on the next press, not on release, so the release that ends a drag is no tap.
            isDrag = false;
            lastX = Input.mousePosition.x;
        }
        if (pressed && Input.GetMouseButton(0))
        {
            float dx = Input.mousePosition.x - lastX;
            lastX = Input.mousePosition.x;
            if (dx != 0f && CanMove && !stopped && !scripted)
            {
                isDrag = true;
                transform.DOKill();
                Vector3 p = transform.position;
                p.x = Mathf.Clamp(p.x - dx / PixelsPerUnit, startPosition.x - Range, startPosition.x + Range);
                transform.position = p;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            pressed = false;
        }
    }

    /// <summary>
    /// Held while a panel such as the furniture one is open.
    /// </summary>
    public void StopCameraMove(bool stop)
    {
        stopped = stop;
    }

    public void MoveInitPostion()
    {
        transform.DOKill();
        transform.DOMove(startPosition, 0.5f);
    }

    public void MoveInitPostionIm()
    {
        transform.DOKill();
        transform.position = startPosition;
    }

    /// <summary>
    /// True while a scripted move (the giraffe's drink) owns the camera.
    /// </summary>
    public void SetCameraState(bool state)
    {
        scripted = state;
    }
}
