/*
 * Stores a fauna capture rate multiplier, 0.05 by default; nothing here applies it.
 */
using UnityEngine;

public class FaunaCaptureRateAttachmentModule : MonoBehaviour
{
    public float faunaCaptureRateMultiplier = 0.05f;
}
