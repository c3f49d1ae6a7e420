using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>The crew's life around their buildings, run from the start through the Host as a
/// player's scripted input drives it: a patient healed in a hospital once a cafeteria feeds him;
/// crew housed in living quarters and given recreation in a mess hall.</summary>
[Collection("Engine")]
public class CrewLifeStartTests : StartTest
{
    /// <summary>The scenario panel's new game with that many crew, at four times the speed (the drone
    /// builds at its own pace above that, so the colony's food lasts through the building).</summary>
    SceneReferenceController NewGame(int crew)
    {
        Lines("press PersistantController.OnClickOpenCustomiseScenarioPanel", "press ScenarioManager.IncrementStartingCrew " + (crew - 12));
        host.Handle("press PersistantController.OnClickSaveScenarioSettingsAndStartNewGame");
        Assert.True(host.RunUntil(() => SceneReferenceController.SR != null && SceneReferenceController.SR.gameController.isGameLoopReady, 300));
        Lines("key Space", "key Equals", "key Equals");
        return SceneReferenceController.SR;
    }

    static bool Built(BuildingModule building)
    {
        return building.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete;
    }

    /// <summary>A building placed in the hub's light (48 units south of it at x 960, south-east at x 1250) and a
    /// tunnel drawn to it from the hub's side.</summary>
    BuildingModule PlaceJoined(SceneReferenceController sr, BuildingTypesEnum type, int x)
    {
        Lines("press BuildingSelectionBehaviour[buildingType=" + type + "].SetSpawnBuilding", "mouse " + x + " 400", "key Mouse0", "key Mouse1",
            "key T", "mouse 1000 640", "key Mouse0", "mouse " + x + " 420", "key Mouse0", "key Mouse1", "key Mouse1");
        return sr.buildingManager.buildingModules.Single(b => b.buildingType == type);
    }

    /// <summary>Once it is built, a power line from the hub to it.</summary>
    void Power(BuildingModule building, int x)
    {
        Assert.True(host.RunUntil(() => Built(building), 6000), building.buildingType + " was built");
        Lines("key P", "mouse 1000 600", "key Mouse0", "mouse " + x + " 420", "key Mouse0", "key Mouse1", "key Mouse1");
        Assert.Equal(building.RequiredPower, building.CurrentPower);
    }

    [Fact]
    public void AStarvingCrewMemberBecomesAPatientAndIsHealedOnceTheCafeteriaFeedsHim()
    {
        // Four crew; a hospital south of the hub and a cafeteria south-east of it, each joined to the
        // hub by a tunnel and, once built, by a power line; three crew take their jobs. The engine's
        // seed, as a player's new game would draw it, decides the crew's hunger, so who starves first.
        UnityEngine.Random.InitState(17);
        SceneReferenceController sr = NewGame(4);
        BuildingModule hospital = PlaceJoined(sr, BuildingTypesEnum.Hospital, 960);
        BuildingModule cafeteria = PlaceJoined(sr, BuildingTypesEnum.Cafeteria, 1250);
        Power(hospital, 960);
        Power(cafeteria, 1250);
        Assert.True(host.RunUntil(() => cafeteria.FullyFunctional && hospital.FullyFunctional, 6000), "both are staffed");

        // The cafeteria's panel stops its food, and the starting food runs out: a starving crew
        // member falls under 30 health and is given a bed.
        Lines("mouse 1270 460", "key Mouse0", "press MenuControllerManufacturing.OnClickStopProduction");
        Assert.Equal(ProductionModuleState.Paused, cafeteria.productionModule.currentState);
        Lines("key 9+0");
        Assert.True(host.RunUntil(() => sr.crewManager.allCrew.Any(c => c.isPatient), 9000), "a crew member became a patient");
        Crew patient = sr.crewManager.allCrew.First(c => c.isPatient);
        Assert.True(patient.IsCrewMemberIncapacitated);
        Assert.Contains(hospital.secondaryBuildingRoles, r => r.crewMemberInRole == patient);
        Assert.Contains(patient, hospital.medicalBayModule.patientsInHospital);

        // Its food started again at once: fed, the patient is treated back to full health and
        // discharged.
        host.Handle("press MenuControllerManufacturing.OnClickStartProduction");
        Assert.True(host.RunUntil(() => !patient.isPatient && !patient.IsCrewMemberIncapacitated, 3000), "the patient was discharged");
        Assert.Equal(100, patient.vitalValues[CrewManager.HEALTH].currentValue);
        Assert.Null(patient.crewPatientRole);
        Assert.Empty(hospital.medicalBayModule.patientsInHospital.Where(c => c == patient));
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void CrewLiveInLivingQuartersTakeRecreationInAMessHallAndAResidentIsNotRemoved()
    {
        // Three crew; a mess hall south-east of the hub and living quarters south of it, each joined
        // to the hub by a tunnel and, once built, by a power line.
        SceneReferenceController sr = NewGame(3);
        BuildingModule messHall = PlaceJoined(sr, BuildingTypesEnum.MessHall, 1250);
        BuildingModule quarters = PlaceJoined(sr, BuildingTypesEnum.LivingQuarters, 960);
        Power(messHall, 1250);
        // The mess hall's reach takes in the hub: two of the crew held there take its two places.
        Assert.True(host.RunUntil(() => messHall.allRecreationCrew.Count == 2, 3000), "the mess hall filled");
        Power(quarters, 960);
        Assert.True(host.RunUntil(() => quarters.allResidentialCrew.Count == 3, 3000), "the crew moved in");
        Crew[] crew = sr.crewManager.allCrew.ToArray();
        Assert.All(crew, c => Assert.Same(quarters, c.crewResidentialRole.buildingModule));
        Assert.Equal(2, crew.Count(c => c.crewRecreationRole != null && c.crewRecreationRole.buildingModule == messHall));

        // Once the high-quality food is eaten: each of two days at home takes 2 off each crew
        // member's sleeplessness, and the low-quality food each eats harms only the one without a
        // place in the mess hall.
        Lines("key 9+0");
        Assert.True(host.RunUntil(() => sr.resourceController.allResources[(int)ResourceType.HighQualityFood] == 0, 3000), "the high-quality food was eaten");
        float[] insomnia = crew.Select(c => c.InsomniaHealthAffector).ToArray();
        float[] food = crew.Select(c => c.LowQualityFoodHealthAffector).ToArray();
        float[] hunger = crew.Select(c => c.vitalValues[CrewManager.HUNGER].currentValue).ToArray();
        bool[] ate = new bool[crew.Length];
        int day = sr.dayCycleController.CurrentNumberedDay;
        Assert.True(host.RunUntil(() =>
        {
            for (int i = 0; i < crew.Length; i++)
            {
                ate[i] |= crew[i].vitalValues[CrewManager.HUNGER].currentValue > hunger[i];
                hunger[i] = crew[i].vitalValues[CrewManager.HUNGER].currentValue;
            }
            return ate.All(a => a) && sr.dayCycleController.CurrentNumberedDay >= day + 2;
        }, 3000), "each ate and two days passed");
        for (int i = 0; i < crew.Length; i++)
        {
            Assert.Equal(insomnia[i] - 2 * (sr.dayCycleController.CurrentNumberedDay - day), crew[i].InsomniaHealthAffector);
            Assert.Equal(crew[i].crewRecreationRole == null, crew[i].LowQualityFoodHealthAffector > food[i]);
        }

        // Its panel: a resident removed from his home is refused, with its alert.
        Lines("mouse 980 460", "key Mouse0", "click RemoveCrew0");
        Crew resident = quarters.buildingRoles[0].crewMemberInRole;
        Assert.Same(quarters, resident.crewResidentialRole.buildingModule);
        Assert.Equal(3, quarters.allResidentialCrew.Count);
        Assert.Contains(Assets.SimpleLocalization.LocalizationManager.Localize("_AlertCannotRemoveText", resident.crewFirstName, resident.crewLastName), Alerts());
        Assert.Equal(string.Empty, exceptions);
    }
}
