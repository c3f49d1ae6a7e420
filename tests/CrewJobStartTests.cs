using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Object = UnityEngine.Object;

/// <summary>The crew jobs that need buildings, run from the start through the Host as a player's
/// scripted input drives them: assignment, housing, recreation and hospital; cloning.</summary>
[Collection("Engine")]
public class CrewJobStartTests : IDisposable
{
    readonly Host host = new Host(new HostOptions());
    readonly ITestOutputHelper output;
    string exceptions = string.Empty;

    public CrewJobStartTests(ITestOutputHelper output)
    {
        this.output = output;
        string dataPath = Path.Combine(Path.GetTempPath(), "crew-job-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Application.logMessageReceived += OnLog;
        host.Start();
        Assert.True(host.RunUntil(() => Host.ButtonNames().Contains("NewGame"), 300), "the main menu came up");
    }

    void OnLog(string message, string stack, LogType type)
    {
        if (type == LogType.Exception)
        {
            exceptions += message + "\n";
        }
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        EngineHost.Reset();
    }

    /// <summary>Each line as the start takes it, 30 frames apart.</summary>
    void Lines(params string[] lines)
    {
        foreach (string line in lines)
        {
            host.Handle(line);
            for (int i = 0; i < 30; i++)
            {
                host.StepFrame();
            }
        }
    }

    /// <summary>The scenario panel's new game with that many crew.</summary>
    SceneReferenceController NewGame(int crew)
    {
        Lines("press PersistantController.OnClickOpenCustomiseScenarioPanel", "press ScenarioManager.IncrementStartingCrew " + (crew - 12));
        host.Handle("press PersistantController.OnClickSaveScenarioSettingsAndStartNewGame");
        Assert.True(host.RunUntil(() => SceneReferenceController.SR != null && SceneReferenceController.SR.gameController.isGameLoopReady, 300));
        Lines("key Space");
        return SceneReferenceController.SR;
    }

    void Dump(SceneReferenceController sr, string stage)
    {
        output.WriteLine("== " + stage + " t=" + Time.time);
        foreach (BuildingModule b in sr.buildingManager.buildingModules)
        {
            output.WriteLine(b.buildingType + " stage=" + b.BuildingStage + " ff=" + b.FullyFunctional + " power=" + b.CurrentPower + "/" + b.RequiredPower + " o2=" + b.CurrentOxygen + "/" + b.RequiredOxygen
                + " roles=" + string.Join(",", b.buildingRoles.Select(r => r.roleType + ":" + (r.crewMemberInRole == null ? "-" : r.crewMemberInRole.crewFirstName)))
                + " sec=" + (b.secondaryBuildingRoles == null ? "null" : string.Join(",", b.secondaryBuildingRoles.Select(r => r.roleType + ":" + (r.crewMemberInRole == null ? "-" : r.crewMemberInRole.crewFirstName))))
                + " tunnels=" + b.tunnelConnections.Count(c => c.occupied) + " grid=" + (b.powerGridRef == null ? "null" : b.powerGridRef.GetHashCode().ToString()) + " eff=" + b.buildingEfficiencyScore + " gen=" + b.powerGeneratorModule?.PowerOutput + " o2grid=" + (b.oxygenGridRef == null ? "null" : b.oxygenGridRef.GetHashCode().ToString()));
        }
        foreach (Crew c in sr.crewManager.allCrew)
        {
            output.WriteLine(c.crewFirstName + " work=" + c.workplaceBuildingModule?.buildingType + " home=" + c.livingQuartersBuildingModule?.buildingType + " at=" + c.currentBuildingModule?.buildingType
                + " state=" + c.iCurrentState?.GetType().Name + " health=" + c.vitalValues[CrewManager.HEALTH].currentValue + " patient=" + c.isPatient + " inc=" + c.IsCrewMemberIncapacitated + " pos=" + c.crewObject?.transform.position);
        }
        output.WriteLine("grids=" + sr.powerGridManager.allPowerGrids.Count + " " + string.Join(";", sr.powerGridManager.allPowerGrids.Select(g => g.GetHashCode() + ":" + g.totalGridPowerOutput + ":" + string.Join(",", g.buildingModules.Select(b => b.buildingType)))));
        output.WriteLine(exceptions);
    }

    [Fact]
    public void CrewAreAssignedToABuiltHospitalByHandWalkThereAndAPatientIsHealed()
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
        Dump(sr, "arrived");

        // Its panel: the worker removed by hand goes back to the hub's holding area; the crew
        // list's first crew member takes the job and walks there.
        Lines("mouse 980 460", "key Mouse0", "click RemoveCrew0");
        Dump(sr, "removed");
        Assert.Null(job.crewMemberInRole);
        Assert.Null(worker.workplaceBuildingModule);
        Assert.Equal(RoleType.HoldingArea, worker.crewHoldingRole.roleType);
        Lines("click AddCrew0", "click AssignCrewRow");
        Dump(sr, "added");
        Assert.NotNull(job.crewMemberInRole);
        Assert.Same(hospital, job.crewMemberInRole.workplaceBuildingModule);
        Assert.True(host.RunUntil(arrived, 3000), "the new worker arrived");

        // Low-quality food wears health down; under the threshold a crew member is incapacitated,
        // given a bed and treated back to full health.
        Assert.True(host.RunUntil(() => sr.crewManager.allCrew.Any(c => c.isPatient), 6000), "a crew member became a patient");
        Crew patient = sr.crewManager.allCrew.Single(c => c.isPatient);
        Dump(sr, "patient");
        Assert.Contains(hospital.secondaryBuildingRoles, r => r.crewMemberInRole == patient);
        Assert.True(host.RunUntil(() => !patient.isPatient, 3000), "the patient was discharged");
        Dump(sr, "healed");
        Assert.Contains(patient, sr.crewManager.allCrew);
        Assert.False(patient.IsCrewMemberIncapacitated);
        Assert.Equal(100f, patient.vitalValues[CrewManager.HEALTH].currentValue);
        Assert.Equal(3, sr.crewManager.allCrew.Count);
        Assert.Equal(string.Empty, exceptions);
    }
}
