/*
 * Holds an AIDestinationSetter reference; Start and Update do nothing.
 */
using UnityEngine;
using Pathfinding;

public class ObjectMovement : MonoBehaviour
{
    public AIDestinationSetter currentAIDestinationSetter;

    void Start()
    {
    }

    void Update()
    {
    }
}
