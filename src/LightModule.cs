/*
 * Drives a building's spotlight, a main HDRP light plus a volumetric companion, from the
 * building's power state, and keeps terrain-grid lighting, area-light ranges, colour and shadow
 * quality in step with it. Start launches a half-second polling coroutine. Each tick resizes the
 * area of effect and calls SetLightRadiusSpotAngle. For buildings that need power, that call
 * starts the delayed LightOn sequence with flicker, or tears the light down through LightOff. For
 * other buildings it simply toggles the light objects with functionality. The flags isLightOn and
 * isLightEffectActivated are shared by the polling loop, the LightOn coroutine and LoadData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

/// <summary>
/// Serialisable MonoBehaviour that answers the save, mod and building-lifecycle callbacks for one
/// lit building.
/// </summary>
[Serializable]
public class LightModule : MonoBehaviour, ISaveable, IModdable, IBuildingFunctions
{

    #region Variables

    /// <summary>
    /// Exposed through GetModProperties; SetModdableValuesVariable copies areaOfEffectMultiplier
    /// into it, while SyncModdableValues reads an incoming copy into the live field instead.
    /// </summary>
    [SerializeField]
    private ModdableValues moddableValues;
    [Header("Light")]
    public LightSettingsSC lightSettingsSC;
    [SerializeField]
	private Light mainSpotLight;
	public LightFlickerEffect lightFlicker;
    [SerializeField]
    public HDAdditionalLightData currentLightHD;
    [SerializeField]
    public HDAdditionalLightData currentLightHDVolumetric;
    [SerializeField]
    private float areaOfEffectMultiplier = 2f;
    [SerializeField]
    private bool isLightEffectActivated = false;
    [SerializeField]
    private  BuildingModule buildingModule;
    /// <summary>
    /// For powered lights this only becomes true at the end of LightOn, about eight seconds after
    /// power arrives, and the power-off branch is gated on it.
    /// </summary>
    private bool isLightOn = false;
    /// <summary>
    /// Both waits are built once and reused on every yield instead of allocating a new
    /// WaitForSeconds each time.
    /// </summary>
    private WaitForSeconds checkLightDelay = new WaitForSeconds(0.5f);
    private WaitForSeconds turnOffFlickerDelay = new WaitForSeconds(4f);
    public List<Resource> resourcesInRange = new List<Resource>();
    public List<BuildingModule> buildingsInRange = new List<BuildingModule>();
    public List<Habitat> habitatsInRange = new List<Habitat>();
    private LightType currentLightType = LightType.Default;
    [Header("Light Audio")]
    [SerializeField]
    private AudioSource lightPowerOnAudioSource;
    [SerializeField]
    private AudioSource lightPowerOffAudioSource;
    [SerializeField]
    private bool updatingLight;
    private Coroutine updateLightRoutine;

    /// <summary>
    /// -1 matches no band index, so the first DistanceFromCameraCheck that finds a permitted band
    /// always applies it.
    /// </summary>
    private int currentShadowRes = -1;
    /// <summary>
    /// Ascending camera-distance limits; band index i maps to shadow resolution level (Length - 1 -
    /// i), so nearer bands get higher levels.
    /// </summary>
    private float[] distanceLimits = { 300, 400, 500, 600 };

    #endregion

    #region Built Ins

    /// <summary>
    /// Starts polling, picks the colour mode, lights the central hub's grid at once without waiting
    /// for power, and applies the user's shadow settings.
    /// </summary>
    public void Start()
	{
        ToggleLightUpdate(true);

        // UV mode takes precedence over emergency mode, and default biome colouring is used only
        // when neither is set.
        SetBiomeLightColor(SceneReferenceController.SR.threatManager.UVMode ? LightType.UV : SceneReferenceController.SR.resourceController.IsEmergencyMode ? LightType.Emergency : LightType.Default);

        if (buildingModule.buildingType == BuildingTypesEnum.CentralHub)
        {
            SceneReferenceController.SR.areaLightManager.CheckAllRanges();
            // The grid call is given placeableRange and placeableRange / 8, e.g. 80 and 10, the
            // same pair used by every other grid update here.
            SceneReferenceController.SR.terrainUtilities.terrainGridHandler.SetTerrainGridSquaresLight(transform.position, lightSettingsSC.lightSettings.placeableRange, lightSettingsSC.lightSettings.placeableRange/8f, true);
            currentLightHD.SetSpotAngle(lightSettingsSC.lightSettings.outerAngle, lightSettingsSC.lightSettings.innerAngle);
        }

        currentLightHD.EnableShadows(SceneReferenceController.SR.persistantController.settingsManager.settingsConfig.shadowToggle);
        currentLightHD.SetShadowResolutionLevel(SceneReferenceController.SR.persistantController.settingsManager.settingsConfig.shadowSetting);

        // The same settings integer is passed as the HD shadow level and cast to Unity's
        // LightShadowResolution enum, so the two scales are kept numerically aligned.
        mainSpotLight.shadowResolution = (UnityEngine.Rendering.LightShadowResolution)SceneReferenceController.SR.persistantController.settingsManager.settingsConfig.shadowSetting;
    }

    /// <summary>
    /// Any running loop is stopped before a new one starts, so at most one polling routine exists;
    /// passing false stops it and also ends the while condition.
    /// </summary>
    public void ToggleLightUpdate(bool toggle)
    {
        updatingLight = toggle;
        if (updateLightRoutine != null)
        {
            StopCoroutine(updateLightRoutine);
            updateLightRoutine = null;
        }
        if (updatingLight)
        {
            updateLightRoutine = StartCoroutine(UpdateLight());
        }
    }

    /// <summary>
    /// Between waits, SetLightRadiusSpotAngle runs once after the delay and again at the top of the
    /// next iteration, so the state is checked twice back to back every half second.
    /// </summary>
    public IEnumerator UpdateLight()
    {
        while (updatingLight)
        {
            SetLightRadiusSpotAngle();

            Vector3 range = new Vector3(lightSettingsSC.lightSettings.placeableRange * areaOfEffectMultiplier, lightSettingsSC.lightSettings.placeableRange * areaOfEffectMultiplier, lightSettingsSC.lightSettings.placeableRange * areaOfEffectMultiplier);
            buildingModule.UpdateAreaOfEffectSize(range);

            yield return checkLightDelay;

            SetLightRadiusSpotAngle();
        }
    }
    /// <summary>
    /// Pushes the new intensity through UpdateAllLightValues so the HD light data reflects it.
    /// </summary>
    public void SetLightIntensity(float intensity)
    {
        mainSpotLight.intensity = intensity;
        currentLightHD.UpdateAllLightValues();
    }
    /// <summary>
    /// Two regimes, chosen by requiresPower: powered lights animate on and off through coroutines,
    /// while the others follow FullyFunctional directly every tick.
    /// </summary>
    public void SetLightRadiusSpotAngle()
    {
        if (buildingModule.requiresPower)
        {
            if (buildingModule.FullyFunctional)
            {
                if(!isLightEffectActivated)
                {
                    isLightEffectActivated = true;
                    // The collider's height becomes 8 while lit and 4 when dark; x is reused for
                    // z, so both horizontal axes take the current x scale.
                    float scale = buildingModule.buildingVolumeCollider.transform.localScale.x;
                    buildingModule.buildingVolumeCollider.transform.localScale = new Vector3(scale, 8f, scale);
                    lightPowerOnAudioSource.Play();
                    buildingModule.childBuildingPrefab.animationController.SetBoolParam("On", true);
                    // Runs in the background, so this method returns while isLightOn is still
                    // false.
                    StartCoroutine(LightOn());
                }
            }
            else if(isLightOn)
            {
                // This branch runs only once isLightOn is true, meaning LightOn has finished; it
                // plays the off sound, softens the flicker and shuts the light off.
                isLightEffectActivated = false;
                buildingModule.childBuildingPrefab.animationController.SetBoolParam("On", false);
                float scale = buildingModule.buildingVolumeCollider.transform.localScale.x;
                buildingModule.buildingVolumeCollider.transform.localScale = new Vector3(scale, 4f, scale);
                lightPowerOffAudioSource.Play();
                LightFlickerOff();
                LightOff();
            }
        }
        else
        {
            if (buildingModule.FullyFunctional)
            {
                // Spot angle and active state are reapplied every tick, but grid and range updates
                // run only on the off-to-on transition guarded below.
                currentLightHD.SetSpotAngle(lightSettingsSC.lightSettings.outerAngle, lightSettingsSC.lightSettings.innerAngle);
                currentLightHDVolumetric.gameObject.SetActive(true);
                mainSpotLight.gameObject.SetActive(true);
                if (!isLightOn)
                {
                    SceneReferenceController.SR.areaLightManager.CheckAllRanges();
                    isLightOn = true;
                    SceneReferenceController.SR.terrainUtilities.terrainGridHandler.SetTerrainGridSquaresLight(transform.position, lightSettingsSC.lightSettings.placeableRange, lightSettingsSC.lightSettings.placeableRange / 8f, true);
                    // When a beacon lights up it destroys the other beacons listed in
                    // buildingsInRange.
                    if (buildingModule.buildingType == BuildingTypesEnum.Beacon)
                    {
                        RemoveInRangeFlares();
                    }
                }
            }
            else
            {
                currentLightHDVolumetric.gameObject.SetActive(false);
                mainSpotLight.gameObject.SetActive(false);
                if (isLightOn)
                {
                    SceneReferenceController.SR.areaLightManager.CheckAllRanges();
                    isLightOn = false;
                    SceneReferenceController.SR.terrainUtilities.terrainGridHandler.SetTerrainGridSquaresLight(transform.position, lightSettingsSC.lightSettings.placeableRange, lightSettingsSC.lightSettings.placeableRange / 8f, false);
                    // Own grid squares are cleared first, then SetAllLightGridAreasOn runs, the
                    // same order LightOff and OnDestroyBuilding use.
                    SceneReferenceController.SR.areaLightManager.SetAllLightGridAreasOn();
                }
            }
        }
    }

    /// <summary>
    /// Power-on sequence of about eight seconds: wait 4 s, start hard flicker and enable the light,
    /// apply angle, ranges, grid and colour, wait 4 s more, then soften the flicker and mark the
    /// light on.
    /// </summary>
    public IEnumerator LightOn()
    {
        yield return turnOffFlickerDelay;
        LightFlickerOn();
        mainSpotLight.gameObject.SetActive(true);

        currentLightHD.SetSpotAngle(lightSettingsSC.lightSettings.outerAngle, lightSettingsSC.lightSettings.innerAngle);
        currentLightHD.UpdateAllLightValues();
        SceneReferenceController.SR.areaLightManager.CheckAllRanges();
        SceneReferenceController.SR.terrainUtilities.terrainGridHandler.SetTerrainGridSquaresLight(transform.position, lightSettingsSC.lightSettings.placeableRange, lightSettingsSC.lightSettings.placeableRange / 8f, true);
        SetBiomeLightColor(SceneReferenceController.SR.threatManager.UVMode ? LightType.UV : SceneReferenceController.SR.resourceController.IsEmergencyMode ? LightType.Emergency : LightType.Default);
        yield return turnOffFlickerDelay;
        LightFlickerOff();
        
        isLightOn = true;
    }
    /// <summary>
    /// Immediate counterpart to LightOn, with no delay: ranges and grid are updated, the light
    /// object is hidden and isLightOn is cleared.
    /// </summary>
    public void LightOff()
    {
        SceneReferenceController.SR.areaLightManager.CheckAllRanges();
        SceneReferenceController.SR.terrainUtilities.terrainGridHandler.SetTerrainGridSquaresLight(transform.position, lightSettingsSC.lightSettings.placeableRange, lightSettingsSC.lightSettings.placeableRange / 8f, false);
        SceneReferenceController.SR.areaLightManager.SetAllLightGridAreasOn();
        mainSpotLight.gameObject.SetActive(false);
        isLightOn = false;
    }

    public void LightFlickerOn()
    {
        // Enabling the component with softFlicker false gives the hard flicker used during
        // power-up.
        lightFlicker.enabled = true;
        lightFlicker.softFlicker = false;
    }
    public void LightFlickerOff()
    {
        // Only switches to soft flicker and leaves the component enabled; UpdateAllLightValues
        // then refreshes the HD light.
        lightFlicker.softFlicker = true;
        currentLightHD.UpdateAllLightValues();
    }

    /// <summary>
    /// Disables the flicker component entirely, if one is assigned, and restores the configured
    /// maximum intensity.
    /// </summary>
    public void EmergencyModeExit()
    {
        if (lightFlicker != null)
        {
            lightFlicker.enabled = false;
        }
        SetLightIntensity(lightSettingsSC.lightSettings.maxIntensity);
    }

    #endregion

    #region Remove Flares

    /// <summary>
    /// Walks buildingsInRange by index, destroys every beacon entry and re-checks all ranges after
    /// each removal.
    /// </summary>
    private void RemoveInRangeFlares()
    {
        for (int i = 0; i < buildingsInRange.Count; i++)
        {
            if (buildingsInRange[i].buildingType == BuildingTypesEnum.Beacon)
            {
                SceneReferenceController.SR.buildingManager.DestroyBuilding(buildingsInRange[i]);
                SceneReferenceController.SR.areaLightManager.CheckAllRanges();
            }
        }
    }

    #endregion

    #region Lighting

    /// <summary>
    /// Beacons return before currentLightType is recorded, so their colour and stored light type
    /// are left alone.
    /// </summary>
    public void SetBiomeLightColor(LightType type)
    {
        if (buildingModule.buildingType == BuildingTypesEnum.Beacon)
        {
            return;
        }
        currentLightType = type;
        // A result of -1 means no generated biome was found, in which case the default biome's
        // cookie and colours are used.
        int nearestIndex = SceneReferenceController.SR.biomeController.GetNearestBiomeIndex(transform.position);
        switch (type)
        {
            case LightType.Default:
                if (nearestIndex != -1)
                {
                    Biome nearestBiome = SceneReferenceController.SR.biomeController.generatedBiomes[nearestIndex];
                    currentLightHD.SetCookie(nearestBiome.BiomeLightSettings.biomeLightSettings.cookie);
                    currentLightHD.SetColor(nearestBiome.BiomeLightSettings.biomeLightSettings.lightColor);
                    currentLightHDVolumetric.SetCookie(nearestBiome.BiomeLightSettings.biomeLightSettings.cookie);
                    currentLightHDVolumetric.SetColor(nearestBiome.BiomeLightSettings.biomeLightSettings.volumetricLightColor);
                }
                else
                {
                    currentLightHD.SetCookie(SceneReferenceController.SR.biomeController.defaultBiome.BiomeLightSettings.biomeLightSettings.cookie);
                    currentLightHD.SetColor(SceneReferenceController.SR.biomeController.defaultBiome.BiomeLightSettings.biomeLightSettings.lightColor);
                    currentLightHDVolumetric.SetCookie(SceneReferenceController.SR.biomeController.defaultBiome.BiomeLightSettings.biomeLightSettings.cookie);
                    currentLightHDVolumetric.SetColor(SceneReferenceController.SR.biomeController.defaultBiome.BiomeLightSettings.biomeLightSettings.volumetricLightColor);
                }
                break;
            // Emergency and UV modes both take the default biome's cookie whatever the nearest
            // biome is, and only the colour changes.
            case LightType.Emergency:
                currentLightHD.SetCookie(SceneReferenceController.SR.biomeController.defaultBiome.BiomeLightSettings.biomeLightSettings.cookie);
                currentLightHD.SetColor(SceneReferenceController.SR.areaLightManager.emergencyModeLightColor);
                currentLightHDVolumetric.SetCookie(SceneReferenceController.SR.biomeController.defaultBiome.BiomeLightSettings.biomeLightSettings.cookie);
                currentLightHDVolumetric.SetColor(SceneReferenceController.SR.areaLightManager.emergencyModeLightColor);
                break;
            case LightType.UV:
                currentLightHD.SetCookie(SceneReferenceController.SR.biomeController.defaultBiome.BiomeLightSettings.biomeLightSettings.cookie);
                currentLightHD.SetColor(SceneReferenceController.SR.threatManager.uvModeColour);
                currentLightHDVolumetric.SetCookie(SceneReferenceController.SR.biomeController.defaultBiome.BiomeLightSettings.biomeLightSettings.cookie);
                currentLightHDVolumetric.SetColor(SceneReferenceController.SR.threatManager.uvModeColour);
                break;
        }
    }

    /// <summary>
    /// Blends from the emergency colour (or the biome colour) to the UV colour (or the biome
    /// colour); e.g. in UV mode outside an emergency, amount 0.5 lands halfway between the biome
    /// colour and the UV colour. Color.Lerp clamps amount to 0–1.
    /// </summary>
    public void LerpUVColour(float amount)
    {
        Color color;
        int nearestIndex = SceneReferenceController.SR.biomeController.GetNearestBiomeIndex(transform.position);
        if (nearestIndex != -1)
        {
            Biome nearestBiome = SceneReferenceController.SR.biomeController.generatedBiomes[nearestIndex];
            color = Color.Lerp(
            SceneReferenceController.SR.resourceController.IsEmergencyMode ? SceneReferenceController.SR.areaLightManager.emergencyModeLightColor : nearestBiome.BiomeLightSettings.biomeLightSettings.lightColor,
            SceneReferenceController.SR.threatManager.UVMode ? SceneReferenceController.SR.threatManager.uvModeColour : nearestBiome.BiomeLightSettings.biomeLightSettings.lightColor,
            amount);
            currentLightHD.SetColor(color);
            currentLightHDVolumetric.SetColor(color);

        }
        else
        {
            color = Color.Lerp(
            SceneReferenceController.SR.resourceController.IsEmergencyMode ? SceneReferenceController.SR.areaLightManager.emergencyModeLightColor : SceneReferenceController.SR.biomeController.defaultBiome.BiomeLightSettings.biomeLightSettings.lightColor,
            SceneReferenceController.SR.threatManager.UVMode? SceneReferenceController.SR.threatManager.uvModeColour: SceneReferenceController.SR.biomeController.defaultBiome.BiomeLightSettings.biomeLightSettings.lightColor,
            amount);
            currentLightHD.SetColor(color);
            currentLightHDVolumetric.SetColor(color);
        }
    }

    #endregion

    #region Distance Shadows

    /// <summary>
    /// Finds the first band whose limit is at least the distance, e.g. 350 gives band 1 and level
    /// 2; beyond 600 no band matches and nothing changes.
    /// </summary>
    public void DistanceFromCameraCheck(float distance)
    {
        for (int i = 0; i < distanceLimits.Length; i++)
        {
            if (distance <= distanceLimits[i])
            {
                // A band is applied only if it differs from the current one and does not exceed
                // the user's shadowSetting; a disallowed band still ends the search, leaving the
                // previous level in place.
                if (i != currentShadowRes && i >= 0 && i <= SceneReferenceController.SR.persistantController.settingsManager.settingsConfig.shadowSetting)
                {
                    currentShadowRes = i;
                    currentLightHD.SetShadowResolutionLevel(distanceLimits.Length - 1 - i);
                    mainSpotLight.shadowResolution = (UnityEngine.Rendering.LightShadowResolution)(distanceLimits.Length - 1 - i);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Asks HDRP to render this light's shadow map on request.
    /// </summary>
    public void UpdateShadowMap()
    {
        currentLightHD.RequestShadowMapRendering();
    }

    #endregion

    #region Interface Methods

    /// <summary>
    /// Returns the serialised struct instance held in the field.
    /// </summary>
    public object GetModProperties()
    {
        return moddableValues;
    }

    public void SyncModdableValues(object values)
    {
        // The local shadows the field, so the incoming values update only the live multiplier and
        // leave the stored struct untouched.
        ModdableValues moddableValues = (ModdableValues)values;
        areaOfEffectMultiplier = moddableValues.areaOfEffectMultiplier;
    }

    public void SetModdableValuesVariable()
    {
        moddableValues.areaOfEffectMultiplier = areaOfEffectMultiplier;
    }
    #endregion

    #region Save/Load
    /// <summary>
    /// Serialised carrier for the values exposed to mods.
    /// </summary>
    [Serializable]
	public struct ModdableValues
	{
        public float maxIntensity;
        public float areaOfEffectMultiplier;
    }
    [Serializable]
    public struct SavableEntityData
    {
        public bool isLightEffectActivated;
        public float currentSetRadius;
        public bool isLightOn;
        public float mainSpotLightIntensity;
        public float currentLightHDIntensity;
        public float currentLightHDVolumetricIntensity;
        public LightType currentLightType;
    }

    /// <summary>
    /// Volumetric intensity is saved as -1 when no volumetric light is assigned; LoadData treats -1
    /// as "leave as is".
    /// </summary>
    public object SaveData()
	{
        float lightHDVolumetricIntensity = -1;
        if (currentLightHDVolumetric != null)
        {
            lightHDVolumetricIntensity = currentLightHDVolumetric.intensity;
        }
        return new SavableEntityData
        {
            isLightEffectActivated = isLightEffectActivated,
            isLightOn = isLightOn,
            mainSpotLightIntensity = mainSpotLight.intensity,
            currentLightHDIntensity = currentLightHD.intensity,
            currentLightHDVolumetricIntensity = lightHDVolumetricIntensity,
            currentLightType = currentLightType
        };
    }

	/// <summary>
	/// Registers the building as an area light first, then restores the lit state only when
	/// CurrentPower is at least RequiredPower. Unpowered central hubs return before the
	/// area-of-effect object is hidden.
	/// </summary>
	public void LoadData(object loadData)
	{
        SavableEntityData save = (SavableEntityData)loadData;
        currentLightType = save.currentLightType;
        SceneReferenceController.SR.areaLightManager.AddAreaLight(buildingModule);
        if (buildingModule.CurrentPower >= buildingModule.RequiredPower)
        {
            isLightEffectActivated = save.isLightEffectActivated;
            isLightOn = save.isLightOn;
            mainSpotLight.gameObject.SetActive(true);
            if (buildingModule.childBuildingPrefab.animationController != null)
            {
                buildingModule.childBuildingPrefab.animationController.SetBoolParam("On", true);
                buildingModule.childBuildingPrefab.animationController.PlayAnim("On");
            }

            // Saved intensities are restored before UpdateAllLightValues, so the HD light is
            // refreshed with them.
            mainSpotLight.intensity = save.mainSpotLightIntensity;
            currentLightHD.intensity = save.currentLightHDIntensity;
            currentLightHD.SetSpotAngle(buildingModule.lightModule.lightSettingsSC.lightSettings.outerAngle, buildingModule.lightModule.lightSettingsSC.lightSettings.innerAngle);
            currentLightHD.UpdateAllLightValues();
            LightFlickerOff();
            if (save.currentLightHDVolumetricIntensity != -1)
            {
                currentLightHDVolumetric.intensity = save.currentLightHDVolumetricIntensity;
            }

            // Reapplies the saved colour mode; for beacons this call does nothing.
            SetBiomeLightColor(currentLightType);
        }
        else
        {
            if (buildingModule.buildingType == BuildingTypesEnum.CentralHub)
            {
                return;
            }
            if (buildingModule.childBuildingPrefab.animationController != null)
            {
                buildingModule.childBuildingPrefab.animationController.SetBoolParam("On", false);
            }
        }
        UpdateLight();
        buildingModule.objectAreaOfEffect.SetActive(false);
    }

    #endregion

    #region IBuildingFunctions

    /// <summary>
    /// Pre-placement and its cancellation need no work from this module.
    /// </summary>
    public void OnPrePlacement()
    {
    }

    public void OnCancelPrePlacement()
    {
    }

    /// <summary>
    /// Picks the colour with the same UV, then emergency, then default precedence as Start.
    /// </summary>
    public void OnPlacementComplete()
    {
        if (buildingModule.buildingType != BuildingTypesEnum.Beacon)
        {
            SetBiomeLightColor(SceneReferenceController.SR.threatManager.UVMode ? LightType.UV : SceneReferenceController.SR.resourceController.IsEmergencyMode ? LightType.Emergency : LightType.Default);
        }
    }

    public void OnConstructionComplete()
    {
    }

    /// <summary>
    /// Beacons fall through here too; only the central hub is excluded. An undiscovered nearest
    /// biome starts the discovery cinematic on this component and is passed to CheckDiscoverBiome.
    /// </summary>
    public void OnFunctional()
    {
        int biomeIndex = SceneReferenceController.SR.biomeController.GetNearestBiomeIndex(transform.position);
        if (buildingModule.buildingType == BuildingTypesEnum.CentralHub)
        {
            return;
        }
        if (biomeIndex >= 0)
        {
            Biome b = SceneReferenceController.SR.biomeController.generatedBiomes[biomeIndex];
            if (!b.BiomeDiscovered)
            {
                StartCoroutine(SceneReferenceController.SR.cineMachineManager.BuildingConstructedCinematic(transform, new Vector3(-150f, 150f, -150f), 5.0f, "_BiomeDiscovered"));
                SceneReferenceController.SR.biomeController.CheckDiscoverBiome(b);
            }
        }
    }

    public void OnNonFunctional()
    {
    }

    public void OnSelect()
    {
    }


    public void OnDeselect()
    {
    }

    /// <summary>
    /// Clears this light's grid squares, then re-enables all light grid areas, the same pair of
    /// calls as LightOff.
    /// </summary>
    public void OnDestroyBuilding()
    {
        SceneReferenceController.SR.terrainUtilities.terrainGridHandler.SetTerrainGridSquaresLight(transform.position, lightSettingsSC.lightSettings.placeableRange, lightSettingsSC.lightSettings.placeableRange/8f, false);
        SceneReferenceController.SR.areaLightManager.SetAllLightGridAreasOn();
    }

    public void OnConnectionCompleteMale(BuildingModule buildingModule)
    {
    }

    public void OnConnectionCompleteFemale(BuildingModule buildingModule)
    {
    }

    /// <summary>
    /// Places no restriction: the response is valid with an empty message every time.
    /// </summary>
    public ValidityResponse OnValidityCheck()
    {
        return new ValidityResponse(true, "");
    }

    #endregion
}
