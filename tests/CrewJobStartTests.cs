using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The crew jobs that need buildings, run from the start through the Host as a player's
/// scripted input drives them: assignment, housing, recreation and hospital; cloning.</summary>
[Collection("Engine")]
public class CrewJobStartTests : StartTest
{
    /// <summary>The scenario panel's new game with that many crew.</summary>
    SceneReferenceController NewGame(int crew)
    {
        Lines("press PersistantController.OnClickOpenCustomiseScenarioPanel", "press ScenarioManager.IncrementStartingCrew " + (crew - 12));
        host.Handle("press PersistantController.OnClickSaveScenarioSettingsAndStartNewGame");
        Assert.True(host.RunUntil(() => SceneReferenceController.SR != null && SceneReferenceController.SR.gameController.isGameLoopReady, 300));
        Lines("key Space");
        return SceneReferenceController.SR;
    }

    [Fact]
    public void CrewAreAssignedToABuiltHospitalByHandAndWalkThere()
    {
        // Three crew; a hospital in the hub's light, a tunnel from the hub's side to it, the
        // developer speed; once it is built, a power line from the hub to it.
        SceneReferenceController sr = NewGame(3);
        Lines("press BuildingSelectionBehaviour[buildingType=Hospital].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1",
            "key T", "mouse 1000 640", "key Mouse0", "mouse 960 420", "key Mouse0", "key Mouse1", "key Mouse1", "key 9+0");
        BuildingModule hospital = sr.buildingManager.buildingModules.Single(b => b.buildingType == BuildingTypesEnum.Hospital);
        BuildingModule tunnel = sr.buildingManager.buildingModules.Single(b => b.buildingType == BuildingTypesEnum.ConnectingTunnel);
        Assert.True(host.RunUntil(() => hospital.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete, 6000), "the hospital was built");
        Lines("key P", "mouse 1000 640", "key Mouse0", "mouse 960 400", "key Mouse0", "key Mouse1", "key Mouse1");
        Assert.Equal(hospital.RequiredPower, hospital.CurrentPower);

        // The tunnel built, a crew member from the hub takes the hospital's job and walks there.
        Assert.True(host.RunUntil(() => tunnel.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete, 9000), "the tunnel was built");
        BuildingRole job = hospital.buildingRoles[0];
        Func<bool> arrived = () => job.crewMemberInRole != null && job.crewMemberInRole.currentBuildingModule == hospital && job.crewMemberInRole.iCurrentState != sr.crewManager.crewStateManager.crewMovingToBuilding;
        Assert.True(host.RunUntil(arrived, 3000), "the worker arrived");
        Crew worker = job.crewMemberInRole;

        // Its panel: the worker removed by hand goes back to the hub's holding area; the crew
        // list's first crew member takes the job and walks there.
        Lines("mouse 980 460", "key Mouse0", "click RemoveCrew0");
        Assert.Null(job.crewMemberInRole);
        Assert.Null(worker.workplaceBuildingModule);
        Assert.Equal(RoleType.HoldingArea, worker.crewHoldingRole.roleType);
        Lines("click AddCrew0", "click AssignCrewRow");
        Assert.NotNull(job.crewMemberInRole);
        Assert.Same(hospital, job.crewMemberInRole.workplaceBuildingModule);
        Assert.True(host.RunUntil(arrived, 3000), "the new worker arrived");
        Assert.Equal(string.Empty, exceptions);
    }

    [Fact]
    public void AStaffedCloningLabClonesCrewOfTheGenomesTypesAndABatchIsCancelled()
    {
        // A cloning lab in the hub's light, joined by a tunnel and, once built, a power line; the
        // one crew member works there.
        SceneReferenceController sr = NewGame(1);
        Assert.Equal(3, sr.cloningManager.capturedAnimalList.Count);
        Lines("press BuildingSelectionBehaviour[buildingType=CloningLab].SetSpawnBuilding", "mouse 960 400", "key Mouse0", "key Mouse1",
            "key T", "mouse 1000 640", "key Mouse0", "mouse 960 420", "key Mouse0", "key Mouse1", "key Mouse1", "key 9+0");
        BuildingModule lab = sr.buildingManager.buildingModules.Single(b => b.buildingType == BuildingTypesEnum.CloningLab);
        BuildingModule tunnel = sr.buildingManager.buildingModules.Single(b => b.buildingType == BuildingTypesEnum.ConnectingTunnel);
        Assert.True(host.RunUntil(() => lab.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete, 6000), "the lab was built");
        Lines("key P", "mouse 1000 640", "key Mouse0", "mouse 960 400", "key Mouse0", "key Mouse1", "key Mouse1");
        Assert.True(host.RunUntil(() => tunnel.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete, 9000), "the tunnel was built");
        Assert.True(host.RunUntil(() => lab.FullyFunctional, 3000), "the lab is staffed");

        // The cloning panel: no genomes in the sequence is refused; one genome's batch started and
        // cancelled; two more genomes' batch makes their clones.
        Lines("press MenuControllerFullscreenMenus.OpenFullScreenPanels 0", "press MenuControllerCloning.OnClickStartCloning");
        Assert.True(sr.menuController.menuControllerCloning.cloningLabPanel.activeInHierarchy);
        Assert.False(sr.cloningManager.creatingBatch);
        Lines("press GenomeHoverInfo.AddAnimal", "press MenuControllerCloning.OnClickStartCloning");
        Assert.True(sr.cloningManager.creatingBatch);
        Lines("press MenuControllerCloning.CancelCloning");
        Assert.False(sr.cloningManager.creatingBatch);
        Assert.Empty(sr.cloningManager.selectedGenomesList);

        // The scientist's genome (mutated by 25) and the engineer's: two clones, each of one of their
        // types, living 60 * (1 - 25 / 100) = 45 days.
        Lines("press GenomeHoverInfo.AddAnimal", "press GenomeHoverInfo.AddAnimal", "press MenuControllerCloning.OnClickStartCloning");
        Assert.Equal(new[] { CrewSpecialistType.Scientist, CrewSpecialistType.Engineer }, sr.cloningManager.selectedGenomesList.Select(g => g.genomeSpecialistType));
        Assert.True(host.RunUntil(() => sr.crewManager.allCrew.Count == 3, 6000), "two clones were made");
        Crew[] clones = sr.crewManager.allCrew.Skip(1).ToArray();
        Assert.All(clones, c => Assert.Contains(c.crewSpecialistType, new[] { CrewSpecialistType.Scientist, CrewSpecialistType.Engineer }));
        Assert.All(clones, c => Assert.True(c.hasLifespan));
        Assert.Equal(45, clones[1].crewLifespan);
        Assert.Equal(string.Empty, exceptions);
    }
}
