/*
 * Drives the colony's visual overlays: each toggle stores an active flag, raises a matching
 * EventHandler<bool> event, and then repaints building meshes, tunnels, resource deposits,
 * habitats or crew with lens materials, putting the defaults back when switched off. Oxygen, power
 * and mining-relay views refresh in coroutine loops every lensUpdateSeconds of real time, while
 * recreation and habitat views reschedule themselves with Invoke every 3 seconds. Every coroutine
 * lens calls StopAllCoroutines before it starts, so turning one on ends the refresh loop of any
 * other coroutine lens on this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Michsky.UI.Dark;
using Pathfinding;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class LensController : MonoBehaviour {
	public enum Lenses {
		o2,
		power,
		resource,
		allLenses,
		fuel,
		biome,
		crew,
		airQuality,
		recreation,
		habitat
	}

	/// <summary>
	/// Scene managers assigned in the Inspector; most other lookups go through
	/// SceneReferenceController.SR instead.
	/// </summary>
	[SerializeField] private BuildingManager buildingManager;
	[SerializeField] private ObjectPlacement objectPlacement;

	[SerializeField] private ResourceManager resourceManager;

	[SerializeField] private ControllableUnitManager controllableUnitManager;

	/// <summary>
	/// Public on/off flags, one per lens; the Toggle and Set methods read them to decide whether to
	/// apply lens materials or restore defaults.
	/// </summary>
	public bool o2LensActive = false;

	public bool powerLensActive = false;

	public bool resourceLensActive = false;

	public bool fuelLensActive = false;

	public bool biomeLensActive = false;

	public bool crewLensActive = false;
	/// <summary>
	/// Separate from crewLensActive so the crew of one selected building can be shown without
	/// turning on the lens for all crew.
	/// </summary>
	public bool crewLensForBuildingActive = false;

	/// <summary>
	/// Set true by the lit-resource and lit-habitat highlight passes and false by their matching
	/// deactivate passes, so it tracks whether snap-target highlights are currently shown.
	/// </summary>
	public bool snapableObjectLensActive = false;

	public bool airQualityLensActive = false;

	public bool recreationLensActive = false;

	public bool habitatLensActive = false;

	/// <summary>
	/// Interval for the oxygen, power and mining-relay refresh loops; it is awaited with
	/// WaitForSecondsRealtime, so the lenses keep refreshing when Time.timeScale is zero.
	/// </summary>
	public float lensUpdateSeconds = 2.5f;

	[ColorUsage(true, true)]
	public Color o2MaterialOxygenGen;

	[Header("Oxygen Lens Materials")]
	public Material o2OkMaterial;

	public Material o2GeneratorMaterial;

	public Material o2WarningMaterial;

	public Material o2CriticalMaterial;

	[Header("Power Lens Materials")]
	public Material powerOkMaterial;

	public Material powerGeneratorMaterial;

	public Material powerWarningMaterial;

	public Material powerCriticalMaterial;

	[Header("Resource Lens Materials")]
	public Material fuelDepositMaterial;

	public Material resourceDepositMaterial;

	public Material depositBeingGatheredMaterial;

	/// <summary>
	/// Resource type, cast to int, that gets depositBeingGatheredMaterial in the fuel and resource
	/// lenses; -1 means none is selected and is what both toggles reset it to.
	/// </summary>
	public int selectedResourceIndex;

	[Header("Air Quality Lens Materials")]
	public Material unsafeZoneMaterial;

	public Material dangerousZoneMaterial;

	[Header("Oxygen Lens Materials")]
	public Material recreationBuildingMaterial;

	public Material hasRecreationMaterial;

	public Material noRecreationMaterial;

	public Material NARecreationMaterial;

	[Header("Crew materials")]
	public Material[] crewBaseMaterials = new Material[2];

	[Header("Crew Lens materials")]
	public Material[] crewLensMaterials = new Material[2];

	[Header("Tunnels & Tunnel Markers")]
	public SimpleObjectPooler lensObjectPooler;

	public Material tunnelMetalMat;
	public Material tunnelGlassMat;

	public Material tcMarkerDefault;

	public Material tcMarkerValid;

	public Material tcMarkerInvalid;

	/// <summary>
	/// Guards ToggleTunnelValidPlacementLens against a second activation spawning a duplicate set
	/// of markers.
	/// </summary>
	private bool tunnelValidNodeLensActive;

	[HideInInspector]

	//Layers
	public int HIGHLIGHT_ON_LAYER = 19;

	[HideInInspector]
	public int HIGHLIGHT_OFF_LAYER;

	[HideInInspector]
	public int HIGHLIGHT_ON_NAVMESH_LAYER = 20;

	[HideInInspector]
	public int DEFAULT_NAVMESH_LAYER = 14;

	public OctagonConnectionTypes tunnelOctagonConnectionType;
	public OctagonConnectionTypes powerLineOctagonConnectionType;

	/// <summary>
	/// Each lens event is raised with sender this and the new on/off state as its argument.
	/// </summary>
	public event EventHandler<bool> O2LensEventHandler;
	public event EventHandler<bool> PowerLensEventHandler;
	public event EventHandler<bool> ResourceLensEventHandler;

	public event EventHandler<bool> CrewLensEventHandler;

	public event EventHandler<bool> FuelLensEventHandler;
	public event EventHandler<bool> AirQualityEventHandler;

	public event EventHandler<bool> RecreationLensEventHandler;

	public event EventHandler<bool> HabitatLensEventHandler;

	/// <summary>
	/// Runs the crew-lens off path once at startup so crew lens renderers begin hidden, except crew
	/// whose lens is locked on or locked off.
	/// </summary>
	private void Start() {
		ToggleCrewLens(false);
	}

	/// <summary>
	/// Enables or disables the fuel view: clears any selected resource, repaints fuel deposits, and
	/// starts or stops the mining-relay repaint loop, which stops any other coroutine lens first.
	/// </summary>
	public void ToggleFuelLens(bool enabled) {
		fuelLensActive = enabled;
		FuelLensEventHandler?.Invoke(this, enabled);

		selectedResourceIndex = -1;
		SetFuelLens();

		ToggleMiningRelayLens(enabled);
	}

	/// <summary>
	/// resourceType defaults to -1, which keeps the current selectedResourceIndex; any other value
	/// replaces it before the repaint.
	/// </summary>
	public void SetFuelLens(int resourceType = -1) {
		if (resourceType != -1) {
			selectedResourceIndex = resourceType;
		}

		// First pass hides the lens object of every deposit that is not lit, so only lit deposits
		// can show below.
		List<Resource> litResources =
			resourceManager.resourceList.Where(x => x.resourceLensGameObject != null && !x.Lit).ToList();
		for (int ii = 0; ii < litResources.Count; ii++) {
			litResources[ii].resourceLensGameObject.SetActive(false);
		}

		ObservableCollection<Resource> fuelResources = resourceManager.GetLitResources();
		for (int ii = 0; ii < fuelResources.Count; ii++) {
			// Only fuel deposits are handled here; other categories in the lit list keep their
			// current lens state.
			if (fuelResources[ii].resourceCategory != ResourceCategory.Fuel) {
				continue;
			}

			MeshRenderer rend = fuelResources[ii].resourceLensRenderer;
			if (rend != null && fuelResources[ii].resourceLensGameObject != null) {
				// The selected type wins over the category material; for example, with
				// selectedResourceIndex 3, a fuel deposit whose type casts to 3 gets
				// depositBeingGatheredMaterial and the others get fuelDepositMaterial.
				if ((int)fuelResources[ii].resourceType == selectedResourceIndex) {
					rend.material = depositBeingGatheredMaterial;
				} else if (fuelResources[ii].resourceCategory == ResourceCategory.Fuel) {
					rend.material = fuelDepositMaterial;
				}

				// Material is set either way, but the object is only shown when fuelLensActive is
				// true, so this same pass also hides lit fuel deposits when the lens is off.
				fuelResources[ii].resourceLensGameObject.SetActive(fuelLensActive);
			}
		}

		// Called after the deposit loop so whatever highlight the clicked mining relay applies is
		// not overwritten by this pass.
		if (SceneReferenceController.SR.clickController.clickedBuildingModule != null && SceneReferenceController.SR
			    .clickController.clickedBuildingModule.miningRelayModule != null) {
			SceneReferenceController.SR.clickController.clickedBuildingModule.miningRelayModule
				.ActivateResourceHighlight();
		}
	}

	/// <summary>
	/// Both branches stop every coroutine on this component; on enable a new repeating refresh
	/// starts, on disable every building and tunnel is repainted once with the lens off to restore
	/// defaults.
	/// </summary>
	public void ToggleOxygenLens(bool enabled) {
		o2LensActive = enabled;
		O2LensEventHandler?.Invoke(this, enabled);

		if (o2LensActive) {
			StopAllCoroutines();
			StartCoroutine(RepeatUpdateOxygenLensAllVisuals());
		} else {
			StopAllCoroutines();
			UpdateOxygenLensBuildingVisuals(buildingManager.buildingModules.ToList(), false);
			UpdateOxygenLensTunnelVisuals(buildingManager.tunnels, false);
		}
	}

	/// <summary>
	/// Replaces whatever loop is running with one that highlights only the buildings and tunnels on
	/// the oxygen grid with this UID.
	/// </summary>
	public void SetOxygenGridLens(string oxygenGridUID) {
		StopAllCoroutines();
		StartCoroutine(RepeatUpdateOxygenLensGridVisuals(oxygenGridUID));
	}

	IEnumerator RepeatUpdateOxygenLensAllVisuals() {
		while (true) {
			// Only buildings that need oxygen, plus elevators, junctions and the central hub, are
			// repainted; the list is rebuilt every cycle so new buildings are picked up.
			List<BuildingModule> buildingsToUpdate = buildingManager.buildingModules.Where(x =>
				x.requiresOxygen || x.buildingType == BuildingTypesEnum.Elevator || x.buildingType == BuildingTypesEnum.Junction ||
				x.buildingType == BuildingTypesEnum.CentralHub).ToList();

			UpdateOxygenLensBuildingVisuals(buildingsToUpdate, true);
			UpdateOxygenLensTunnelVisuals(buildingManager.tunnels, true);

			yield return new WaitForSecondsRealtime(lensUpdateSeconds);
		}
	}

	IEnumerator RepeatUpdateOxygenLensGridVisuals(string oxygenGridUID) {
		while (true) {
			// The grid is looked up again every cycle by UID, so a grid that is merged or removed
			// is noticed within one interval.
			OxygenGrid selectedOxGrid = SceneReferenceController.SR.oxygenGridManager.allOxygenGrids
				.FirstOrDefault(x => x.OxygenGridUID == oxygenGridUID);
			if (selectedOxGrid != null) {
				List<BuildingModule> buildingsOnGrid = selectedOxGrid.BuildingModules
					.Where(x => x != null && !(x.buildingType == BuildingTypesEnum.ConnectingTunnel)).ToList();
				List<TunnelModule> tunnelsOnGrid = selectedOxGrid.TunnelModules
					.Where(x => x != null && x.buildingModule.buildingType == BuildingTypesEnum.ConnectingTunnel)
					.ToList();

				//Have "highlight off" update all buildings that are not on the grid
				List<BuildingModule> buildingsNotOnGrid = buildingManager.buildingModules
					.Where(x => buildingsOnGrid.All(x2 => x2 != x)).ToList();
				// Membership is checked by reference with All, so the cost is buildings times grid
				// size. For example, with 10 buildings and 3 on the grid, 7 are reset.
				List<TunnelModule> tunnelsNotOnGrid =
					buildingManager.tunnels.Where(x => tunnelsOnGrid.All(x2 => x2 != x)).ToList();

				// Off-grid items are reset before on-grid items are painted, so anything in both
				// lists ends up highlighted.
				UpdateOxygenLensBuildingVisuals(buildingsNotOnGrid, false);
				UpdateOxygenLensTunnelVisuals(tunnelsNotOnGrid, false);

				UpdateOxygenLensBuildingVisuals(buildingsOnGrid, true);
				UpdateOxygenLensTunnelVisuals(tunnelsOnGrid, true);
			} else {
				// Fallback when the grid no longer exists: switches to the whole-colony oxygen
				// lens, which stops this loop and starts the all-buildings one.
				ToggleOxygenLens(true);
			}

			yield return new WaitForSecondsRealtime(lensUpdateSeconds);
		}
	}

	/// <summary>
	/// Walks the list backwards so null entries can be removed with RemoveAt without skipping the
	/// next item; this changes the caller's list, which the callers shown here build with ToList.
	/// </summary>
	private void UpdateOxygenLensBuildingVisuals(List<BuildingModule> buildingsToUpdate, bool lensEnabled) {
		for (int ii = buildingsToUpdate.Count - 1; ii >= 0; ii--) {
			try {
				if (buildingsToUpdate[ii] != null) {
					if (lensEnabled) {
						// A building counts as supplied at half its requirement; for example,
						// RequiredOxygen 10 means CurrentOxygen 5 passes and 4.9 gets
						// o2WarningMaterial.
						if (buildingsToUpdate[ii].CurrentOxygen >= buildingsToUpdate[ii].RequiredOxygen / 2f) {
							for (int jj = 0; jj < buildingsToUpdate[ii].childBuildingPrefab.exteriorMeshes.Length; jj++) {
								// Computed inside the mesh loop, so it is recalculated once per
								// exterior mesh with the same result.
								OxygenManager.AirQualityThresholds airQualityThreshold =
									SceneReferenceController.SR.oxygenManager.CalculateAirQualityThreshold(buildingsToUpdate[ii]
										.CurrentAirQuality);
								// Oxygen generators get the generator material whatever their air
								// quality; other buildings are coloured by their air-quality band.
								if (buildingsToUpdate[ii].oxygenGeneratorModule) {
									//Highlight O2 GENERATOR BUILDINGS
									buildingsToUpdate[ii].childBuildingPrefab.exteriorMeshes[jj].material =
										o2GeneratorMaterial;
									buildingsToUpdate[ii].SetAdditionalTunnelsMaterial(o2GeneratorMaterial);
								} else if (airQualityThreshold == OxygenManager.AirQualityThresholds.Safe) {
									buildingsToUpdate[ii].childBuildingPrefab.exteriorMeshes[jj].material = o2OkMaterial;
									buildingsToUpdate[ii].SetAdditionalTunnelsMaterial(o2OkMaterial);
								} else if (airQualityThreshold == OxygenManager.AirQualityThresholds.Unsafe) {
									buildingsToUpdate[ii].childBuildingPrefab.exteriorMeshes[jj].material =
										unsafeZoneMaterial;
									buildingsToUpdate[ii].SetAdditionalTunnelsMaterial(unsafeZoneMaterial);
								} else if (airQualityThreshold == OxygenManager.AirQualityThresholds.Dangerous) {
									buildingsToUpdate[ii].childBuildingPrefab.exteriorMeshes[jj].material =
										dangerousZoneMaterial;
									buildingsToUpdate[ii].SetAdditionalTunnelsMaterial(dangerousZoneMaterial);
								}

								// Flags that lens materials replaced the building's own,
								// apparently for ResetBuildingMaterial to act on later.
								buildingsToUpdate[ii].originalMaterialChanged = true;
							}
						} else {
							for (int jj = 0; jj < buildingsToUpdate[ii].childBuildingPrefab.exteriorMeshes.Length; jj++) {
								// Only this warning branch skips null meshes; the supplied branch
								// above assigns to every entry.
								if (buildingsToUpdate[ii].childBuildingPrefab.exteriorMeshes[jj] != null) {
									buildingsToUpdate[ii].childBuildingPrefab.exteriorMeshes[jj].material = o2WarningMaterial;
									buildingsToUpdate[ii].SetAdditionalTunnelsMaterial(o2WarningMaterial);
									buildingsToUpdate[ii].originalMaterialChanged = true;
								}
							}
						}
					} else {
						// Lens off: the building returns to its own materials and its extra tunnel
						// pieces to plain glass.
						buildingsToUpdate[ii].ResetBuildingMaterial();
						buildingsToUpdate[ii].SetAdditionalTunnelsMaterial(tunnelGlassMat);
					}
				} else {
					buildingsToUpdate.RemoveAt(ii);
				}
			} catch (Exception e) {
				Debug.LogError(e.StackTrace);
				if (buildingsToUpdate[ii] != null) {
					Debug.LogError(buildingsToUpdate[ii]);
				} else {
					Debug.LogError("buildingsToUpdate[i] is null");
				}

				throw;
			}
		}
	}

	private void UpdateOxygenLensTunnelVisuals(List<TunnelModule> tunnelsToUpdate, bool lensEnabled) {
		for (int ii = 0; ii < tunnelsToUpdate.Count; ii++) {
			if (lensEnabled) {
				// Unlike buildings, a tunnel needs its full RequiredOxygen to count as supplied;
				// below that it shows o2WarningMaterial.
				if (tunnelsToUpdate[ii].buildingModule.CurrentOxygen >= tunnelsToUpdate[ii].buildingModule.RequiredOxygen) {
					OxygenManager.AirQualityThresholds airQualityThreshold =
						SceneReferenceController.SR.oxygenManager.CalculateAirQualityThreshold(tunnelsToUpdate[ii]
							.buildingModule
							.CurrentAirQuality);
					// Air-quality bands map to the same materials used for buildings; a band not
					// listed here leaves the tunnel material unchanged.
					if (airQualityThreshold == OxygenManager.AirQualityThresholds.Safe) {
						tunnelsToUpdate[ii].SetMaterial(o2OkMaterial);
					} else if (airQualityThreshold == OxygenManager.AirQualityThresholds.Unsafe) {
						tunnelsToUpdate[ii].SetMaterial(unsafeZoneMaterial);
					} else if (airQualityThreshold == OxygenManager.AirQualityThresholds.Dangerous) {
						tunnelsToUpdate[ii].SetMaterial(dangerousZoneMaterial);
					}
				} else {
					tunnelsToUpdate[ii].SetMaterial(o2WarningMaterial);
				}
			} else {
				tunnelsToUpdate[ii].SetMaterial(tunnelGlassMat);
			}
		}
	}

	/// <summary>
	/// Besides repainting buildings, the toggle sets the "_PowerGridActive" float on the terrain
	/// grid material (1 or 0), shows or hides power lines, and switches the placement terrain grid
	/// to match the lens state.
	/// </summary>
	public void TogglePowerLens(bool enabled) {
		powerLensActive = enabled;
		PowerLensEventHandler?.Invoke(this, enabled);
		if (powerLensActive) {
			SceneReferenceController.SR.terrainUtilities.terrainGridHandler.SetGridMaterialFloat("_PowerGridActive", 1f);
			SceneReferenceController.SR.powerManager.PowerLinesOn();
			StopAllCoroutines();
			StartCoroutine(RepeatUpdatePowerLensAllVisuals());
		} else {
			SceneReferenceController.SR.terrainUtilities.terrainGridHandler.SetGridMaterialFloat("_PowerGridActive", 0f);
			SceneReferenceController.SR.powerManager.PowerLinesOff();
			StopAllCoroutines();
			UpdatePowerLensBuildingVisuals(buildingManager.buildingModules.ToList(), false);
		}

		SceneReferenceController.SR.objectPlacement.SetTerrainGrid(powerLensActive);
	}

	/// <summary>
	/// Replaces any running lens loop with one that shows only the lines and buildings of the power
	/// grid with this UID.
	/// </summary>
	public void SetPowerGridLens(string powerGridUID) {
		StopAllCoroutines();
		StartCoroutine(RepeatUpdatePowerLensGridVisuals(powerGridUID));
	}

	IEnumerator RepeatUpdatePowerLensAllVisuals() {
		while (true) {
			// Repaints buildings that draw power, buildings with a generator, and the central hub;
			// the list is rebuilt each cycle.
			List<BuildingModule> buildingsToUpdate = buildingManager.buildingModules.Where(x =>
				x.requiresPower || x.powerGeneratorModule != null || x.buildingType == BuildingTypesEnum.CentralHub).ToList();
			UpdatePowerLensBuildingVisuals(buildingsToUpdate, true);
			yield return new WaitForSecondsRealtime(lensUpdateSeconds);
		}
	}

	IEnumerator RepeatUpdatePowerLensGridVisuals(string powerGridUID) {
		while (true) {
			PowerGrid selectedPowGrid = SceneReferenceController.SR.powerGridManager.allPowerGrids
				.FirstOrDefault(x => x.powerGridUID == powerGridUID);
			if (selectedPowGrid != null) {
				// All lines are hidden first and only the selected grid's lines are shown again,
				// once every cycle.
				SceneReferenceController.SR.powerManager.PowerLinesOff();
				SceneReferenceController.SR.powerManager.PowerLinesOn(selectedPowGrid);
				List<BuildingModule> buildingsOnGrid = selectedPowGrid.buildingModules
					.Where(x => x != null && !(x.buildingType == BuildingTypesEnum.ConnectingTunnel)).ToList();

				//Have "highlight off" update all buildings that are not on the grid
				List<BuildingModule> buildingsNotOnGrid = buildingManager.buildingModules
					.Where(x => buildingsOnGrid.All(x2 => x2 != x))
					.ToList();

				UpdatePowerLensBuildingVisuals(buildingsNotOnGrid, false);
				UpdatePowerLensBuildingVisuals(buildingsOnGrid, true);
			} else {
				// Grid no longer found: falls back to the whole-colony power lens, which stops
				// this loop.
				TogglePowerLens(true);
			}

			yield return new WaitForSecondsRealtime(lensUpdateSeconds);
		}
	}

	/// <summary>
	/// Same backward walk and null pruning as the oxygen version; a building is supplied only when
	/// CurrentPower reaches RequiredPower in full, otherwise powerWarningMaterial is used.
	/// </summary>
	private void UpdatePowerLensBuildingVisuals(List<BuildingModule> buildingsToUpdate, bool lensEnabled) {
		for (int ii = buildingsToUpdate.Count - 1; ii >= 0; ii--) {
			if (buildingsToUpdate[ii] != null) {
				if (lensEnabled) {
					if (buildingsToUpdate[ii].CurrentPower >= buildingsToUpdate[ii].RequiredPower) {
						for (int jj = 0; jj < buildingsToUpdate[ii].childBuildingPrefab.exteriorMeshes.Length; jj++) {
							if (buildingsToUpdate[ii].powerGeneratorModule) {
								//Highlight POWER GENERATOR BUILDINGS
								buildingsToUpdate[ii].childBuildingPrefab.exteriorMeshes[jj].material =
									powerGeneratorMaterial;
							} else {
								buildingsToUpdate[ii].childBuildingPrefab.exteriorMeshes[jj].material = powerOkMaterial;
							}

							buildingsToUpdate[ii].originalMaterialChanged = true;
						}
					} else {
						for (int jj = 0; jj < buildingsToUpdate[ii].childBuildingPrefab.exteriorMeshes.Length; jj++) {
							if (buildingsToUpdate[ii].childBuildingPrefab.exteriorMeshes[jj] != null) {
								buildingsToUpdate[ii].childBuildingPrefab.exteriorMeshes[jj].material = powerWarningMaterial;
								buildingsToUpdate[ii].originalMaterialChanged = true;
							}
						}
					}
				} else {
					buildingsToUpdate[ii].ResetBuildingMaterial();
				}
			} else {
				buildingsToUpdate.RemoveAt(ii);
			}
		}
	}

	/// <summary>
	/// Applies the crew lens to all crew before raising the event.
	/// </summary>
	public void ToggleCrewLens(bool enabled) {
		crewLensActive = enabled;
		SetCrewLens();
		CrewLensEventHandler?.Invoke(this, enabled);
	}

	public void ToggleCrewLensBuilding(bool enabled, BuildingModule buildingModule) {
		crewLensForBuildingActive = enabled;
		SetCrewLensForBuilding(buildingModule);
	}

	/// <summary>
	/// isCrewLensLockedOff makes a crew member ignore this lens entirely; isCrewLensLockedOn keeps
	/// them visible when the lens turns off.
	/// </summary>
	public void SetCrewLens() {
		for (int ii = 0; ii < SceneReferenceController.SR.crewManager.allCrew.Count; ii++) {
			ObjectToPool op = null;
			try {
				op = SceneReferenceController.SR.crewManager.allCrew[ii].crewObject;
				if (!op.crewClickableObject.isCrewLensLockedOff) {
					if (crewLensActive) {
						op.crewClickableObject.skinnedMeshRenderer.enabled = true;
						op.crewClickableObject.skinnedMeshRenderer.sharedMaterials = crewLensMaterials;
						op.crewClickableObject.isCrewLensActive = true;
					} else if (!op.crewClickableObject.isCrewLensLockedOn) {
						op.crewClickableObject.skinnedMeshRenderer.enabled = false;
						op.crewClickableObject.isCrewLensActive = false;
					}
				}
			} catch (Exception e) {
				Debug.LogError("CrewObject is Null: SetCrewLens: " + e);
			}
		}
	}

	/// <summary>
	/// Shows or hides one crew member's lens and sets the locked-on flag to match, so later global
	/// crew-lens toggles leave that member as set here.
	/// </summary>
	public void SetCrewLensIndividual(Crew crew, bool active) {
		ObjectToPool op = null;
		try {
			op = crew.crewObject;
			if (active) {
				op.crewClickableObject.skinnedMeshRenderer.enabled = true;
				op.crewClickableObject.skinnedMeshRenderer.sharedMaterials = crewLensMaterials;
				op.crewClickableObject.isCrewLensActive = true;
				op.crewClickableObject.isCrewLensLockedOn = true;
			} else {
				op.crewClickableObject.skinnedMeshRenderer.enabled = false;
				op.crewClickableObject.isCrewLensActive = false;
				op.crewClickableObject.isCrewLensLockedOn = false;
			}
		} catch (Exception e) {
			Debug.LogError("CrewObject is Null: SetCrewLensIndividual: " + e);
		}
	}

	public void SetCrewLensForBuilding(BuildingModule buildingModule) {
		// A selected building keeps its crew shown until it is deselected.
		if ((bool)buildingModule && (crewLensForBuildingActive || !buildingModule.lockObjectHighlight)) {
			List<Crew> crewList;
			// Habitation buildings list their residents; any other building lists its workers.
			if (buildingModule.habitationModule != null) {
				crewList = buildingModule.allResidentialCrew.ToList();
			} else {
				crewList = buildingModule.allWorkplaceCrew.ToList();
			}

			for (int ii = 0; ii < crewList.Count; ii++) {
				ObjectToPool op = null;
				// Crew missing from the manager's list are only logged; processing goes on for
				// them.
				if (!SceneReferenceController.SR.crewManager.allCrew.Contains(crewList[ii])) {
					Debug.LogError(crewList[ii].crewFirstName + crewList[ii].crewLastName +
					               " does not exist in crewmanager.allcrew");
				}

				try {
					op = crewList[ii].crewObject;
					if (!op.crewClickableObject.isCrewLensLockedOff) {
						if (crewLensForBuildingActive) {
							op.crewClickableObject.skinnedMeshRenderer.enabled = true;
							op.crewClickableObject.skinnedMeshRenderer.sharedMaterials = crewLensMaterials;
							op.crewClickableObject.isCrewLensActive = true;
						} else if (!op.crewClickableObject.isCrewLensLockedOn) {
							op.crewClickableObject.skinnedMeshRenderer.enabled = false;
							op.crewClickableObject.isCrewLensActive = false;

							// After hiding one member it re-applies the global crew lens, so crew
							// that the global lens should show are visible again; this runs once
							// per hidden member.
							SetCrewLens();
						}
					}

				} catch (Exception e) {
					Debug.LogError("CrewObject is Null: SetCrewLensForBuilding: " + e);
				}
			}
		}
	}

	public void ToggleBiomeLens() {
		biomeLensActive = !biomeLensActive;
		ToggleBiomeLens(biomeLensActive);
	}

	public void ToggleBiomeLens(bool enabled) {
		resourceLensActive = enabled;
	}

	/// <summary>
	/// Same flow as ToggleFuelLens, but SetResourceLens covers both resource and fuel deposits.
	/// </summary>
	public void ToggleResourceLens(bool enabled) {
		resourceLensActive = enabled;
		ResourceLensEventHandler?.Invoke(this, enabled);

		selectedResourceIndex = -1;
		SetResourceLens();

		ToggleMiningRelayLens(enabled);
	}

	/// <summary>
	/// Same two passes as SetFuelLens, hiding unlit deposits and then painting and showing lit
	/// ones, but every lit category is painted: the selected type first, then resource, then fuel.
	/// </summary>
	public void SetResourceLens(int resourceType = -1) {
		if (resourceType != -1) {
			selectedResourceIndex = resourceType;
		}

		List<Resource> litResources =
			resourceManager.resourceList.Where(x => x.resourceLensGameObject != null && !x.Lit).ToList();
		for (int ii = 0; ii < litResources.Count; ii++) {
			litResources[ii].resourceLensGameObject.SetActive(false);
		}

		ObservableCollection<Resource> litResourcesList = resourceManager.GetLitResources();
		for (int ii = 0; ii < litResourcesList.Count; ii++) {
			MeshRenderer rend = litResourcesList[ii].resourceLensRenderer;
			if (rend != null && litResourcesList[ii].resourceLensGameObject != null) {
				if ((int)litResourcesList[ii].resourceType == selectedResourceIndex) {
					rend.material = depositBeingGatheredMaterial;
				} else if (litResourcesList[ii].resourceCategory == ResourceCategory.Resource) {
					rend.material = resourceDepositMaterial;
				} else if (litResourcesList[ii].resourceCategory == ResourceCategory.Fuel) {
					rend.material = fuelDepositMaterial;
				}

				litResourcesList[ii].resourceLensGameObject.SetActive(resourceLensActive);
			}
		}

		if (SceneReferenceController.SR.clickController.clickedBuildingModule != null && SceneReferenceController.SR
			    .clickController.clickedBuildingModule.miningRelayModule != null) {
			SceneReferenceController.SR.clickController.clickedBuildingModule.miningRelayModule
				.ActivateResourceHighlight();
		}
	}

	/// <summary>
	/// Shows only large deposits of the requested types that are not being extracted, are flagged
	/// Lit and sit at a position the area light manager reports as lit; all others in that set are
	/// hidden.
	/// </summary>
	private void SetLitLargeResourceHighlights(List<ResourceType> resourceTypesToHighlight) {
		List<Resource> largeResources = resourceManager.resourceList
			.Where(x => x.isLargeResourceDeposit && !x.beingExtracted && resourceTypesToHighlight.Contains(x.resourceType))
			.ToList();

		for (int ii = 0; ii < largeResources.Count; ii++) {
			if (largeResources[ii].Lit && largeResources[ii].resourceLensGameObject &&
			    SceneReferenceController.SR.areaLightManager.IsLitPosition(largeResources[ii].gameObject.transform
				    .position)) {
				MeshRenderer rend = largeResources[ii].resourceLensRenderer;
				largeResources[ii].resourceLensGameObject.SetActive(true);

				if (largeResources[ii].resourceCategory == ResourceCategory.Fuel) {
					// Materials are read through the scene-wide lens controller reference rather
					// than this instance's fields.
					rend.material = SceneReferenceController.SR.lensController.fuelDepositMaterial;
				} else if (largeResources[ii].resourceCategory == ResourceCategory.Resource) {
					rend.material = SceneReferenceController.SR.lensController.resourceDepositMaterial;
				}
			} else {
				if (largeResources[ii].resourceLensGameObject) {
					largeResources[ii].resourceLensGameObject.SetActive(false);
				}
			}
		}

		snapableObjectLensActive = true;
	}

	/// <summary>
	/// Hides the lens object of every large deposit, whatever its type or extraction state.
	/// </summary>
	private void DeactivateAllLargeResourceHighlights() {
		List<Resource> largeResources = resourceManager.resourceList.Where(x => x.isLargeResourceDeposit).ToList();
		for (int ii = 0; ii < largeResources.Count; ii++) {
			MeshRenderer rend = largeResources[ii].resourceLensRenderer;
			if (largeResources[ii].resourceLensGameObject) {
				largeResources[ii].resourceLensGameObject.SetActive(false);
			}
		}

		snapableObjectLensActive = false;
	}

	/// <summary>
	/// Flips the current state and runs the normal toggle with the result.
	/// </summary>
	public void ToggleRecreationLens() {
		recreationLensActive = !recreationLensActive;
		ToggleRecreationLens(recreationLensActive);
	}

	public void ToggleRecreationLens(bool enabled) {
		recreationLensActive = enabled;
		RecreationLensEventHandler?.Invoke(this, enabled);
		SetRecreationLens();
	}

	/// <summary>
	/// While active it schedules itself again in 3 seconds through Invoke by method name, so
	/// renaming the method breaks the repeat; turning off cancels any pending call.
	/// </summary>
	public void SetRecreationLens() {
		if (recreationLensActive) {
			Invoke("SetRecreationLens", 3f);
		} else {
			CancelInvoke("SetRecreationLens");
		}

		SceneReferenceController.SR.menuController.menuControllerLenses.UpdateRecreationLensUI();

		ObservableCollection<BuildingModule> buildings = SceneReferenceController.SR.buildingManager.buildingModules;
		for (int ii = 0; ii < buildings.Count; ii++) {
			if (recreationLensActive) {
				//Highlight recreation buildings
				if (buildings[ii].recreationalModule) {
					for (int jj = 0; jj < buildings[ii].childBuildingPrefab.exteriorMeshes.Length; jj++) {
						buildings[ii].childBuildingPrefab.exteriorMeshes[jj].material = recreationBuildingMaterial;
						buildings[ii].originalMaterialChanged = true;
					}
				}
				//Highlight buildings in range of a recreation building
				else if (buildings[ii].recreationBuildingInRange) {
					for (int jj = 0; jj < buildings[ii].childBuildingPrefab.exteriorMeshes.Length; jj++) {
						buildings[ii].childBuildingPrefab.exteriorMeshes[jj].material = hasRecreationMaterial;
						buildings[ii].originalMaterialChanged = true;
					}
				}
				//highlight buildings that aren't habitats and not in range of recreation buildings
				else if (!buildings[ii].habitationModule && !buildings[ii].recreationBuildingInRange &&
				         buildings[ii].buildingRoles.Count > 0) // building role count is a lazy check to see if constructed
				{
					for (int jj = 0; jj < buildings[ii].childBuildingPrefab.exteriorMeshes.Length; jj++) {
						buildings[ii].childBuildingPrefab.exteriorMeshes[jj].material = noRecreationMaterial;
						buildings[ii].originalMaterialChanged = true;
					}
				} else {
					//Greyscale the HABITATION BUILDINGS
					for (int jj = 0; jj < buildings[ii].childBuildingPrefab.exteriorMeshes.Length; jj++) {
						buildings[ii].childBuildingPrefab.exteriorMeshes[jj].material = NARecreationMaterial;
						buildings[ii].originalMaterialChanged = true;
					}
				}
			}
			//If recreation Lens Disabled
			else {
				// Lens off restores each building's own materials.
				buildings[ii].ResetBuildingMaterial();
			}
		}

		// Tunnels never show recreation coverage; they are greyed while the lens is on and set
		// back to glass when it is off.
		for (int ii = 0; ii < buildingManager.tunnels.Count; ii++) {
			if (recreationLensActive) {
				buildingManager.tunnels[ii].SetMaterial(NARecreationMaterial);
			} else {
				buildingManager.tunnels[ii].SetMaterial(tunnelGlassMat);
			}
		}
	}

	public void ToggleHabitatLens() {
		habitatLensActive = !habitatLensActive;
		ToggleHabitatLens(habitatLensActive);
	}

	public void ToggleHabitatLens(bool enabled) {
		habitatLensActive = enabled;
		HabitatLensEventHandler?.Invoke(this, enabled);
		SetHabitatLens();
	}

	/// <summary>
	/// Refreshes itself every 3 seconds through Invoke, the same way SetRecreationLens does; each
	/// cycle walks every generated biome and repaints the habitats it contains.
	/// </summary>
	public void SetHabitatLens() {
		if (habitatLensActive) {
			Invoke("SetHabitatLens", 3f);
		} else {
			CancelInvoke("SetHabitatLens");
		}

		SceneReferenceController.SR.menuController.menuControllerLenses.UpdateHabitatLensUI();

		List<Biome> biomes = SceneReferenceController.SR.biomeController.generatedBiomes;
		for (int ii = 0; ii < biomes.Count; ii++) {
			//Get all habitats
			List<Habitat> habitats =
				SceneReferenceController.SR.wildlifeAcquisitionManager.GetAllHabitatsInBiome(biomes[ii], null);

			if (habitatLensActive) {
				for (int jj = 0; jj < habitats.Count; jj++) {
					//If discovered or lit
					if (habitats[jj].Discovered || habitats[jj].Lit) {
						//Set material to either highlight or depleted. Show highlight.
						if (habitats[jj].cannotProduceSamples || habitats[jj].habitants[0].Population < 1) {
							habitats[jj].habitatLensRenderer.material = habitats[jj].depletedMat;
							habitats[jj].lockObjectHighlight = true;
							habitats[jj].habitatLensGameObject.SetActive(true);
						} else {
							habitats[jj].habitatLensRenderer.material = habitats[jj].highlightMat;
							habitats[jj].lockObjectHighlight = true;
							habitats[jj].habitatLensGameObject.SetActive(true);

							// A rarity status tag, keyed by rarityTagIndex as a string, is shown
							// only while no building is snapped to the habitat and removed once
							// one is.
							if (!habitats[jj].hasSnappedBuilding) {
								habitats[jj].AddStatusTag(TagType.Building,
									habitats[jj].rarityTagIndex.ToString(), 14,
									(SubTagTypes)habitats[jj].rarityTagIndex, habitats[jj].gameObject, habitats[jj].transform.position);
							} else {
								habitats[jj].RemoveObjectStatusTag(habitats[jj].rarityTagIndex.ToString());
							}
						}
					}
				}
			} else {
				for (int jj = 0; jj < habitats.Count; jj++) {
					if (habitats[jj].Discovered || habitats[jj].Lit) {
						// Unlocks the highlight, restores the default material, hides the lens
						// object and removes the rarity tag added above.
						habitats[jj].lockObjectHighlight = false;
						//Set material back to default and hide highlight
						habitats[jj].habitatLensRenderer.material = habitats[jj].defaultMat;
						habitats[jj].habitatLensGameObject.SetActive(false);

						habitats[jj].RemoveObjectStatusTag(habitats[jj].rarityTagIndex.ToString());
					}
				}
			}
		}
	}

	/// <summary>
	/// A repeat call with active true while already on returns early so pooled markers are not
	/// spawned twice; a call with false always runs the clean-up.
	/// </summary>
	public void ToggleTunnelValidPlacementLens(bool active, OctagonConnectionTypes octagonConnectionType) {
		if (tunnelValidNodeLensActive && active) {
			return;
		} else {
			this.tunnelValidNodeLensActive = active;
		}

		List<BuildingModule> buildingsThatCanConnect = buildingManager.buildingModules.Where(x => x.canConnectTunnels)
			.ToList();

		if (tunnelValidNodeLensActive) {
			if (octagonConnectionType == OctagonConnectionTypes.Tunnel) {
				foreach (BuildingModule tcPoint in buildingManager.tunnelConnectionPointModules) {
					tcPoint.tunnelConnectionModule.Highlight(true);
				}
			}

			for (int ii = 0; ii < buildingsThatCanConnect.Count; ii++) {
				BuildingModule currentBuilding = buildingsThatCanConnect[ii];
				for (int jj = 0; jj < currentBuilding.tunnelConnections.Count; jj++) {
					if (!currentBuilding.tunnelConnections[jj].occupied && !currentBuilding.tunnelConnections[jj].blocked) {
						// Marker position is the footprint collider position plus the connection's
						// offset, facing the connection's direction vector.
						Vector3 newPos = currentBuilding.buildingFootprintCollider.transform.position +
						                 currentBuilding.tunnelConnections[jj].pos;
						Quaternion newRot = Quaternion.LookRotation(currentBuilding.tunnelConnections[jj].dirVector,
							Vector3.up);
						GameObject tcMarkerObj = lensObjectPooler.GetPooledObject("TCMarker", newPos, newRot);
						// Keeps the marker's renderer on the connection so ResetAllTCMarkers can
						// recolour it later.
						currentBuilding.tunnelConnections[jj].TCMarkerRef =
							tcMarkerObj.GetComponentInChildren<MeshRenderer>();
					}
				}
			}
		} else {
			// Returns all pooled markers, then sets default material on any renderer still
			// referenced, because the references are kept and not cleared.
			lensObjectPooler.ResetAllPooledObjects();

			for (int ii = 0; ii < buildingManager.buildingModules.Count; ii++) {
				BuildingModule currentBuilding = buildingManager.buildingModules[ii];
				if (currentBuilding.canConnectTunnels) {
					for (int jj = 0; jj < currentBuilding.tunnelConnections.Count; jj++) {
						if (currentBuilding.tunnelConnections[jj].TCMarkerRef) {
							currentBuilding.tunnelConnections[jj].TCMarkerRef.material = tcMarkerDefault;
						}
					}
				}
			}

			if (octagonConnectionType == OctagonConnectionTypes.Tunnel) {
				foreach (BuildingModule tcPoint in buildingManager.tunnelConnectionPointModules) {
					tcPoint.tunnelConnectionModule.Highlight(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Marks markers as invalid when their height differs from currentHeight, within SYLALIAUtilities'
	/// error margin.
	/// </summary>
	public void ResetAllTCMarkers(float currentHeight) {
		List<BuildingModule> buildingModules = buildingManager.buildingModules.Where(x => x.canConnectTunnels).ToList();
		for (int ii = 0; ii < buildingModules.Count; ii++) {
			if (buildingModules[ii].buildingType == BuildingTypesEnum.Elevator) // Get the elevator
			{
				for (int jj = 0; jj < buildingModules[ii].tunnelConnections.Count; jj++) {
					// Elevators are tested per connection, using the footprint height plus that
					// connection's own height offset; for example, footprint y 0 with offset 5
					// matches currentHeight 5, while offset 10 is marked invalid.
					if (!SYLALIAUtilities.EqualsWithErrorMargin(
						    buildingModules[ii].buildingFootprintCollider.transform.position.y +
						    buildingModules[ii].tunnelConnections[jj].pos.y, currentHeight)) {
						if (buildingModules[ii].tunnelConnections[jj].TCMarkerRef) {
							buildingModules[ii].tunnelConnections[jj].TCMarkerRef.material = tcMarkerInvalid;
						}
					} else {
						if (buildingModules[ii].tunnelConnections[jj].TCMarkerRef) {
							buildingModules[ii].tunnelConnections[jj].TCMarkerRef.material = tcMarkerDefault;
						}
					}
				}
			} else {
				// Other buildings are tested once using the building's own height, and every
				// connection gets the same result.
				if (!SYLALIAUtilities.EqualsWithErrorMargin(buildingModules[ii].transform.position.y, currentHeight)) {
					for (int jj = 0; jj < buildingModules[ii].tunnelConnections.Count; jj++) {
						if (buildingModules[ii].tunnelConnections[jj].TCMarkerRef) {
							buildingModules[ii].tunnelConnections[jj].TCMarkerRef.material = tcMarkerInvalid;
						}
					}
				} else {
					for (int jj = 0; jj < buildingModules[ii].tunnelConnections.Count; jj++) {
						if (buildingModules[ii].tunnelConnections[jj].TCMarkerRef) {
							buildingModules[ii].tunnelConnections[jj].TCMarkerRef.material = tcMarkerDefault;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Trench whose snap points SetTrenchSnapPoints shows or hides; it is not checked for null
	/// before use.
	/// </summary>
	public ClickableObject trench;

	/// <summary>
	/// Habitat counterpart to SetLitLargeResourceHighlights: habitats that are flagged Lit and at a
	/// lit position are shown with the depleted or highlight material, and all others are hidden.
	/// </summary>
	private void SetLitHabitatHighlights() {
		for (int ii = 0; ii < SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats.Count; ii++) {
			if (SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[ii].Lit&& SceneReferenceController.SR.areaLightManager.IsLitPosition(SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[ii].gameObject.transform.position)) {
				MeshRenderer highlightRenderer = SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[ii].habitatLensRenderer;
				if (SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[ii].habitatLensGameObject) {
					SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[ii].habitatLensGameObject.SetActive(true);

					if (SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[ii].cannotProduceSamples) {
						highlightRenderer.material = SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[ii].depletedMat;
					} else {
						highlightRenderer.material = SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[ii].highlightMat;
					}
				}

			} else {
				if (SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[ii].habitatLensGameObject) {
					SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[ii].habitatLensGameObject.SetActive(false);
				}
			}
		}
		snapableObjectLensActive = true;
	}

	private void DeactivateAllHabitatHighlights() {
		for (int ii = 0; ii < SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats.Count; ii++) {
			if (SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[ii].habitatLensGameObject) {
				SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[ii].habitatLensGameObject.SetActive(false);
			}
		}

		snapableObjectLensActive = false;
	}

	/// <summary>
	/// Always stops every coroutine first, so enabling either deposit lens also ends any oxygen or
	/// power refresh loop; disabling repaints relays once with their own materials.
	/// </summary>
	private void ToggleMiningRelayLens(bool enabled) {
		StopAllCoroutines();

		if (enabled) {
			StartCoroutine(RepeatUpdateMiningRelayVisuals(enabled));
		} else {
			List<BuildingModule> buildingModulesToUpdate = SceneReferenceController.SR.buildingManager.buildingModules
				.Where(x => x.miningRelayModule != null).ToList();
			UpdateMiningRelayVisuals(buildingModulesToUpdate, enabled);
		}
	}

	/// <summary>
	/// The enabled argument is passed to every cycle unchanged, so this loop only ever applies the
	/// highlight.
	/// </summary>
	private IEnumerator RepeatUpdateMiningRelayVisuals(bool enabled) {
		while (true) {
			List<BuildingModule> buildingModulesToUpdate = SceneReferenceController.SR.buildingManager.buildingModules
				.Where(x => x.miningRelayModule != null).ToList();
			UpdateMiningRelayVisuals(buildingModulesToUpdate, enabled);
			yield return new WaitForSecondsRealtime(lensUpdateSeconds);
		}
	}

	/// <summary>
	/// Every mining relay gets depositBeingGatheredMaterial while the lens is on; null entries are
	/// pruned from the list, walking backwards.
	/// </summary>
	private void UpdateMiningRelayVisuals(List<BuildingModule> miningRelaysToUpdate, bool lensEnabled) {
		for (int ii = miningRelaysToUpdate.Count - 1; ii >= 0; ii--) {
			if (miningRelaysToUpdate[ii] != null) {
				if (lensEnabled) {
					for (int jj = 0; jj < miningRelaysToUpdate[ii].childBuildingPrefab.exteriorMeshes.Length; jj++) {
						miningRelaysToUpdate[ii].childBuildingPrefab.exteriorMeshes[jj].material =
							depositBeingGatheredMaterial;
						miningRelaysToUpdate[ii].originalMaterialChanged = true;
					}
				} else {
					miningRelaysToUpdate[ii].ResetBuildingMaterial();
				}
			} else {
				miningRelaysToUpdate.RemoveAt(ii);
			}
		}
	}

	public void SetTrenchSnapPoints(bool isOn) {
		try {
			// The loop runs to snapPoints.Length but indexes snapPointsObjects, so both arrays
			// need the same length; a null trench or other error is caught and logged.
			for (int ii = 0; ii < trench.snapPoints.Length; ii++) {
				if (!trench.snapPointsObjects[ii].cachedSaveData.Occupied) {
					trench.snapPointsObjects[ii].visibleMesh.enabled = isOn;

				} else {
					// Occupied snap points stay hidden whether the lens is on or off.
					trench.snapPointsObjects[ii].visibleMesh.enabled = false;
				}
			}
		} catch (Exception e) {
			Debug.LogError("LensController.SetTrenchSnapPoints: Trench reference is null\n\t" + e);
		}
	}

	/// <summary>
	/// Chooses what to highlight from the building type being placed or selected: extractors show
	/// large deposits of the resources they mine, farms, traps and similar buildings show habitats,
	/// and the trench extractor shows trench snap points.
	/// </summary>
	public void SetBuildingsSnapObjectHighlight(BuildingModule buildingModule, bool enableHighlight = true) {
		if (enableHighlight) {
			// Enabling a snap highlight first turns off the resource lens through the menu, so its
			// deposit colours do not mix with the snap highlights.
			SceneReferenceController.SR.menuController.menuControllerLenses.ToggleResourceLens(false);
		}

		if (buildingModule.buildingType == BuildingTypesEnum.DrillExtractor ||
		    buildingModule.buildingType == BuildingTypesEnum.BlastExtractor ||
		    buildingModule.buildingType == BuildingTypesEnum.ImpactExtractor ||
		    buildingModule.buildingType == BuildingTypesEnum.CoalExtractor) {
			if (!enableHighlight) {
				DeactivateAllLargeResourceHighlights();
			} else {
				SetLitLargeResourceHighlights(buildingModule.productionModule.resourcesToMine);
			}
		} else if (buildingModule.buildingType == BuildingTypesEnum.GenomeHunter ||
		           buildingModule.buildingType == BuildingTypesEnum.BasicHighQualityFarm ||
		           buildingModule.buildingType == BuildingTypesEnum.AdvancedHighQualityFarm ||
		           buildingModule.buildingType == BuildingTypesEnum.BasicHighQualityFarm ||
		           buildingModule.buildingType == BuildingTypesEnum.BiomassGenerator ||
		           buildingModule.buildingType == BuildingTypesEnum.AdvancedFaunaTrap) {
			if (!enableHighlight) {
				DeactivateAllHabitatHighlights();
			} else {
				SetLitHabitatHighlights();
			}
		} else if (buildingModule.buildingType == BuildingTypesEnum.TrenchExtractor) {
			SetTrenchSnapPoints(enableHighlight);
		}
	}
}
