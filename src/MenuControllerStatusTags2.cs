/*
 * A Unity component that calls UpdateTagPositions from its Update method, which Unity runs once
 * per frame while the component is enabled.
 */
using UnityEngine;

public class MenuControllerStatusTags2: MonoBehaviour
{
    public GameObject tagOrefab;
    public ObjectTag objectTag;
    public void Update()
    {
        UpdateTagPositions();
    }

    public void CreateTag()
    {
    }

    public void UpdateTagPositions()
    {
    }
}
