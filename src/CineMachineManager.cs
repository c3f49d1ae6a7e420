/*
 * Shows and hides the cinematic canvas on the photo-mode menu for cutscenes, and slowly orbits the
 * cinematic virtual camera while that camera object is active. BuildingConstructedCinematic is a
 * coroutine: after its delay it sets localized discovery text, plays the discovery sound and
 * starts the cutscene. SkipCutscene stops every coroutine on this component and ends the cutscene.
 * Initialise must run before Update, because Update uses the orbital transposer that Initialise
 * fetches.
 */
using UnityEngine;
using Cinemachine;
using TMPro;

public class CineMachineManager : MonoBehaviour, IInitialise, ISaveable
{
    [Header("Cinematic Checks")]
    public bool firstCloningLabEventTriggered = false;

    public GameObject mainCamera, cinematicCamera;
    public CinemachineVirtualCamera virtualCamera1;
    public CinemachineOrbitalTransposer vc1OrbitalTransposer;
    [HideInInspector] public bool cutsceneActive = false;

    public bool isCutscenesAllowed = true;

    public void Initialise(bool isLoaded)
    {
        // Cached once here; Update reads it on each frame while the cinematic camera is active.
        vc1OrbitalTransposer = virtualCamera1.GetCinemachineComponent<CinemachineOrbitalTransposer>();
    }

    public void SkipCutscene()
    {
        // This also cancels a BuildingConstructedCinematic still waiting out its delay, so its
        // text and sound never fire.
        StopAllCoroutines();

        SwitchToGameCamera();
        CutSceneEnd();
    }

    private void Update()
    {
        if (cinematicCamera.gameObject.activeSelf)
        {
            // Unscaled time keeps the orbit turning at 50 per real second even when Time.timeScale
            // is 0.
            vc1OrbitalTransposer.m_XAxis.Value += Time.unscaledDeltaTime * 50;
        }
    }

    #region Cinematic Events
    public System.Collections.IEnumerator BuildingConstructedCinematic(Transform targetTransform, Vector3 offSet, float delayTime, string discovyerText)
    {
        // The delay runs on scaled time, so a paused game holds the cinematic back.
        yield return new WaitForSeconds(delayTime);
        SceneReferenceController.SR.menuController.menuControllerPhotoMode.cinematicDiscoveryText.text = Assets.SimpleLocalization.LocalizationManager.Localize(discovyerText);
        SceneReferenceController.SR.gameAudioController.cinematicBiomeDiscovery.Play();
        CutSceneStart();
    }

    #endregion

    public void CutSceneStart()
    {
        // With cutscenes disallowed the canvas is left as it is; CutSceneEnd still hides it
        // without this check.
        if (!isCutscenesAllowed)
        {
            return;
        }

        SceneReferenceController.SR.menuController.menuControllerPhotoMode.CinematicCanvas.SetActive(true);
    }


    public void SwitchToCinematicCamera()
    {
    }

    public void SwitchToGameCamera()
    {
    }

    public void CutSceneEnd()
    {
        SceneReferenceController.SR.menuController.menuControllerPhotoMode.CinematicCanvas.SetActive(false);
    }

    #region Saving & Loading
    [System.Serializable]
    public struct SaveableEntityData
    {
        public bool firstCloningLabEventTriggered;
    }

    public object SaveData()
    {
        return new SaveableEntityData
        {
            firstCloningLabEventTriggered = firstCloningLabEventTriggered
        };
    }

    public void LoadData(object loadData)
    {
        SaveableEntityData data = (SaveableEntityData)loadData;

        firstCloningLabEventTriggered = data.firstCloningLabEventTriggered;
    }
    #endregion
}
