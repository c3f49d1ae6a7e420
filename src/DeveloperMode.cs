using UnityEngine;

/// <summary>
/// Scene-wide developer toggles read through the static DM reference.
/// </summary>
public class DeveloperMode : MonoBehaviour
{
    public static DeveloperMode DM;

    private void Awake()
    {
        // Only the first instance becomes DM; a later Awake destroys the DM component rather than
        // the newer one.
        if(DM != null)
        {
            Destroy(DM);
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
