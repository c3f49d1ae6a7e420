/*
 * Path-drawing contract: start at a point, update, react to building hits, then complete,
 * partially complete or cancel, with validation and key input along the way.
 */
using System;
using UnityEngine;

public interface IPathBuilder
{
    Transform PathStartTransform { get; }
    Transform PathEndTransform { get; }
    Vector3[] NodePositions { get; set; }

    void StartPath(Vector3 startPos);
    /// <summary>
    /// The callback defaults to null, so callers may omit it.
    /// </summary>
    void UpdatePath(Action callback = null);
    void OnBuildingHit(BuildingModule building);
    void CompletePath(object pathTarget);
    void CancelPath(Action callback = null);
    bool Validate(bool displayErrorMessage, bool currentPathValid, BuildingModule connectionOriginBuilding);
    void KeyPress(KeyCode key);
    void PartialComplete();
}
