using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps every habitat, the habitats tracked by observation towers and the genome hunting modules.
/// On a fixed tick each genome hunting module works on its catch, and the tracked list follows the
/// habitats' tracking flags. A capture is announced to listeners.
/// </summary>
public class WildlifeAcquisitionManager : MonoBehaviour
{
    [Header("Habitats")]
    public List<Habitat> allHabitats = new List<Habitat>();
    public ObservableCollection<Habitat> trackedHabitats = new ObservableCollection<Habitat>();

    [Header("Genome Hunting")]
    public List<GenomeHuntingModule> genomeHuntingModules = new List<GenomeHuntingModule>();
    [Tooltip("Seconds between two catch ticks of every genome hunting module.")]
    public float catchGenomeInterval = 1f;
    private WaitForSeconds catchGenomeDelay;

    public event EventHandler<AnimalInstance> CaptureNotification;

    private void Start()
    {
        catchGenomeDelay = new WaitForSeconds(catchGenomeInterval);
        StartCoroutine(UpdateWildlifeAcquisition());
    }

    private IEnumerator UpdateWildlifeAcquisition()
    {
        while (true)
        {
            yield return catchGenomeDelay;

            // A capture can make a module change its target, so the loop runs over a copy.
            List<GenomeHuntingModule> modules = new List<GenomeHuntingModule>(genomeHuntingModules);
            for (int i = 0; i < modules.Count; i++)
            {
                modules[i].CatchGenome();
            }

            UpdateTrackedHabitats();
        }
    }

    /// <summary>
    /// Adds habitats that an observation tower now tracks and removes those it no longer does.
    /// </summary>
    private void UpdateTrackedHabitats()
    {
        for (int i = 0; i < allHabitats.Count; i++)
        {
            bool isTracked = trackedHabitats.Contains(allHabitats[i]);

            if (allHabitats[i].trackedByObservationTower && !isTracked)
            {
                trackedHabitats.Add(allHabitats[i]);
            }
            else if (!allHabitats[i].trackedByObservationTower && isTracked)
            {
                trackedHabitats.Remove(allHabitats[i]);
            }
        }
    }

    /// <summary>
    /// Raises the fauna alert (its detail panel shows only before the species is first captured),
    /// marks the species captured and announces the capture through CaptureNotification.
    /// </summary>
    public void Capture(AnimalInstance animal)
    {
        SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(animal.animalDefinition, OutcomePanels.Fauna);
        animal.animalDefinition.SetHasBeenCaptured(true);

        CaptureNotification?.Invoke(this, animal);
    }

    /// <summary>
    /// Habitats placed in the biome, narrowed by the filter when one is given.
    /// </summary>
    public List<Habitat> GetAllHabitatsInBiome(Biome biome, Func<Habitat, bool> filter = null)
    {
        int biomeIndex = SceneReferenceController.SR.biomeController.generatedBiomes.IndexOf(biome);

        return allHabitats.Where(x => x.biomeIndex == biomeIndex && (filter == null || filter(x))).ToList();
    }
}
