/*
 * Holds developer toggle flags on a single static instance, DM, which the first instance to wake
 * claims.
 */
using UnityEngine;

public class DeveloperMode : MonoBehaviour
{
    public static DeveloperMode DM;

    private void Awake()
    {
        // Only the first instance becomes DM; a later one destroys itself.
        if(DM != null)
        {
            // Destroy(this) removes only this component, leaving its GameObject in the scene.
            Destroy(this);
        }
        else
        {
            DM = this;
        }
    }

    public bool isDevMode;
    public bool startGameplayEventSystemAtGameStart;
    public bool skipIntro;
    public bool instantBuildMode;
    public bool godMode;
    public bool placeInDarkness;
    public bool buildingsRequireCrewPowerOxygen;
    public bool tutorialActive;
    public bool loadDeveloperSaves;
}
