using UnityEngine;

/// <summary>
/// Moves and turns the object steadily, per second along and around each axis, with the speeds the
/// photo mode menu sets; all zero keeps it still.
/// </summary>
public class AutoMoveAndRotate : MonoBehaviour
{
    [Header("Pan Speeds")]
    public float panXSpeed;
    public float panYSpeed;
    public float panZSpeed;

    [Header("Rotate Speeds")]
    public float rotateXSpeed;
    public float rotateYSpeed;
    public float rotateZSpeed;

    private void Update()
    {
        float deltaTime = Time.unscaledDeltaTime;
        transform.Translate(panXSpeed * deltaTime, panYSpeed * deltaTime, panZSpeed * deltaTime);
        transform.localRotation *= Quaternion.Euler(rotateXSpeed * deltaTime, rotateYSpeed * deltaTime, rotateZSpeed * deltaTime);
    }
}
