using UnityEngine;

/// <summary>
/// Draws a box cast in the scene view: the box at its start, the box where the cast ends, and
/// lines joining their corners.
/// </summary>
public static class BoxCastDebug
{
    public static void DrawBoxCastBox(Vector3 origin, Vector3 halfExtents, Quaternion orientation, Vector3 direction, float distance, Color color, float duration)
    {
        Vector3 end = origin + direction.normalized * distance;

        Vector3[] startCorners = GetBoxCorners(origin, halfExtents, orientation);
        Vector3[] endCorners = GetBoxCorners(end, halfExtents, orientation);

        DrawBox(startCorners, color, duration);
        DrawBox(endCorners, color, duration);

        for (int i = 0; i < startCorners.Length; i++)
        {
            Debug.DrawLine(startCorners[i], endCorners[i], color, duration);
        }
    }

    /// <summary>
    /// Corners 0 to 3 are the bottom face and 4 to 7 the top face, each in the same winding.
    /// </summary>
    private static Vector3[] GetBoxCorners(Vector3 center, Vector3 halfExtents, Quaternion orientation)
    {
        return new Vector3[]
        {
            center + orientation * new Vector3(-halfExtents.x, -halfExtents.y, -halfExtents.z),
            center + orientation * new Vector3(halfExtents.x, -halfExtents.y, -halfExtents.z),
            center + orientation * new Vector3(halfExtents.x, -halfExtents.y, halfExtents.z),
            center + orientation * new Vector3(-halfExtents.x, -halfExtents.y, halfExtents.z),
            center + orientation * new Vector3(-halfExtents.x, halfExtents.y, -halfExtents.z),
            center + orientation * new Vector3(halfExtents.x, halfExtents.y, -halfExtents.z),
            center + orientation * new Vector3(halfExtents.x, halfExtents.y, halfExtents.z),
            center + orientation * new Vector3(-halfExtents.x, halfExtents.y, halfExtents.z)
        };
    }

    private static void DrawBox(Vector3[] corners, Color color, float duration)
    {
        for (int i = 0; i < 4; i++)
        {
            int next = (i + 1) % 4;
            Debug.DrawLine(corners[i], corners[next], color, duration);
            Debug.DrawLine(corners[i + 4], corners[next + 4], color, duration);
            Debug.DrawLine(corners[i], corners[i + 4], color, duration);
        }
    }
}
