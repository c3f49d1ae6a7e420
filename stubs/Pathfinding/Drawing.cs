// Stand-in for the A* Pathfinding Project's Pathfinding.Drawing (gizmo drawing): Draw and MonoBehaviourGizmos; nothing is drawn.
using UnityEngine;

namespace Pathfinding.Drawing
{
    public static class Draw
    {
        public static void WireCylinder(Vector3 bottom, Vector3 up, float height, float radius, Color color)
        {
        }

        public static void CircleXZ(Vector3 center, float radius, Color color)
        {
        }
    }

    public abstract class MonoBehaviourGizmos : MonoBehaviour
    {
        public virtual void DrawGizmos()
        {
        }
    }
}
