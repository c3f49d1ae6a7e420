/*
 * Save and load entry points, plus the targeted RuntimePlatform.
 */
using UnityEngine;

public interface ISaveService
{
    RuntimePlatform GetTargetPlatform();
    void SaveGame();
    void LoadGame();
}
