/// <summary>
/// Species genome values whose effective potency and mutation apply the cloning upgrades for the
/// genome's specialist type.
/// </summary>
[System.Serializable]
public struct GenomeData
{
    public CrewSpecialistType genomeSpecialistType;
    public float genomePotency;
    public int numberOfuses;
    public int mutation;

    public float GenomePotency
    {
        get
        {
            // Adds the upgrade and truncates toward zero; for example, 2.5 plus 1 gives 3.
            return (int)(genomePotency + SceneReferenceController.SR.upgradeController.cloningPotencyUpgrades[(int)genomeSpecialistType]);
        }
    }

    public int Mutation
    {
        get
        {
            return (int)(mutation - SceneReferenceController.SR.upgradeController.cloningMutationUpgrades[(int)genomeSpecialistType]);
        }
    }
}
