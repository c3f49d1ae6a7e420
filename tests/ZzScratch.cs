using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ZzScratch : IDisposable
{
    readonly Host host = new Host(new HostOptions());
    public void Dispose() { EngineHost.Reset(); }
    [Fact]
    public void Look()
    {
        host.Start();
        host.RunUntil(() => Host.ButtonNames().Contains("NewGame"), 300);
        host.Handle("click NewGame");
        host.RunUntil(() => SceneReferenceController.SR != null && SceneReferenceController.SR.gameController.isGameLoopReady, 300);
        var sr = SceneReferenceController.SR;
        Vector3 hub = sr.buildingManager.centralHubModule.transform.position;
        Console.WriteLine("SCR hub " + hub);
        foreach (var b in sr.biomeController.generatedBiomes) Console.WriteLine("SCR biome " + b.name + " " + b.biomeType + " c=" + b.bounds.center + " ext=" + b.bounds.extents + " species=" + b.animalSpecies.Count);
        foreach (var h in sr.wildlifeAcquisitionManager.allHabitats) Console.WriteLine("SCR habitat " + h.name + " " + h.transform.position + " d=" + Vector3.Distance(new Vector3(h.transform.position.x, hub.y, h.transform.position.z), hub) + " pop=" + string.Join(",", h.habitants.Select(x => x.Population)));
        foreach (var d in sr.wildlifeManager.wildlifeSCManager.animalDefinitions) Console.WriteLine("SCR species " + d.name + " " + d.weightedDistribution + " " + d.animalRarity);
    }
}
