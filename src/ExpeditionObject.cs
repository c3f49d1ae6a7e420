/*
 * Describes one expedition destination (a point of interest, a large resource deposit, a biome or
 * a habitat) and works out what a submarine crew needs to reach it. Once the destination type and
 * reference are set, Initialize copies the destination's type and category and derives the crew
 * requirement from the object's distance to the world centre. The assigned sub, success chance,
 * distance and travel time are recomputed on every read from managers reached through
 * SceneReferenceController.SR, with nothing cached. SaveData and LoadData convert the requirement
 * fields and destination references to a struct of ints and id strings and back.
 */
using System;
using System.Linq;
using UnityEngine;

public class ExpeditionObject : MonoBehaviour, ISaveable
{
    /// <summary>
    /// expeditionDestinationObjectType picks which destination reference Initialize and the key
    /// getters read; expeditionClass only affects the specialist chosen for a point of interest.
    /// </summary>
    [Header("Expedition Type")]
    public ExpeditionDestinationObjectType expeditionDestinationObjectType;
    public ExpeditionClass expeditionClass;

    [Header("Expedition Destination Object References.")]
    public PointOfInterest destinationPointOfInterest;
    public Resource destinationResource;
    public Habitat destinationHabitat;

    /// <summary>
    /// Set in code rather than the Inspector: LoadData resolves the GameObject by unique id and the
    /// Biome by list index.
    /// </summary>
    [HideInInspector]
    public GameObject destinationBiomeGameObject;
    [HideInInspector]
    public Biome destinationBiomeScriptableObject;

    #region Save/Load Structure
    /// <summary>
    /// Enums are stored as their int values, and each reference as a unique id string or a biome
    /// list index, with "-1" meaning none.
    /// </summary>
    [Serializable]
    public struct SaveEntityData
    {
        public bool specialistRequired;
        public int requiredCrewTotalAmmount;
        public int requiredCrewSpecialistType;
        public int resourceType;
        public int resourceCategory;
        public int pointOfInterestType;
        public int pointOfInterestCategorcy;
        public string destinationPointOfInterestUID;
        public int destinationBiomeIndex;
        public string destinationBiomeGamobjectIndex;
        public string destinationResourceUID;
        public string destinationHabitatUID;
    }
    #endregion

    #region Saturation Levels
    //Crew Requirement
    [HideInInspector]
    public int requiredCrewTotalAmmount;
    /// <summary>
    /// Set by CalculateCrewAmountAndType or restored by LoadData; in ChanceOfSuccess,
    /// specialistRequired adds one to the required crew total.
    /// </summary>
    [HideInInspector]
    public bool specialistRequired;
    [HideInInspector]
    public CrewSpecialistType requiredCrewSpecialistType;

    //Expedition Derelict Details.
    [HideInInspector]
    public ResourceType resourceType;
    [HideInInspector]
    public ResourceCategory resourceCategory;

    //Expedition POI Details.
    [HideInInspector]
    public PointOfInterestTypes pointOfInterestType;
    /// <summary>
    /// The resource pair is filled by Initialize only for large deposits, and this pair only for
    /// points of interest; a None type here stops a specialist being required.
    /// </summary>
    [HideInInspector]
    public PointOfInterestCategory pointOfInterestCategory;
    #endregion

    #region Expedition Running Values
    /// <summary>
    /// Scans the exploration subs in order and returns the first whose exploration module
    /// references this object, or null; each read repeats the scan.
    /// </summary>
    public ControllableUnit AssignedSub
    {
        get
        {
            //Check each submarine if the expedition is assigned.
            for (int i = 0; i < SceneReferenceController.SR.explorationManager.explorationSubs.Count; i++)
            {
                if (SceneReferenceController.SR.explorationManager.explorationSubs[i].explorationSubmarineModule.expeditionObjectReferance == this)
                {
                    //Return assigned sub.
                    return SceneReferenceController.SR.explorationManager.explorationSubs[i];
                }
            }

            //Otherwise return null.
            return null;
        }
    }

    public bool SubAssigned
    {
        get
        {
            //If the assigned sub is not null return true.
            return AssignedSub != null;
        }
    }

    /// <summary>
    /// Each 1024 / 5 = 204.8 units of distance from the world centre adds one difficulty level.
    /// </summary>
    private const int maxDistance = 1024;
    private const int maxDifficulty = 5;

    /// <summary>
    /// Returns a whole-number percentage as a float, comparing filled roles on the assigned sub
    /// with the required count; it is 0 with no sub or no crew and is not capped at 100.
    /// </summary>
    public float ChanceOfSuccess
    {
        get
        {
            //Will this sub make it to the destination safety.
            //Calculation:
            // Calculate the crew members assigned to the sub.
            // Calculate the crew specialists assigned to the sub. 

            //Do we have a sub assigned
            if (!SubAssigned)
                return 0f;

            //Get assigned sub.
            ControllableUnit controllableUnit = AssignedSub;

            //Do we have at least one crew assigned to the submarine.
            if (controllableUnit.explorationSubmarineModule.submarineRoles.Where(x => x.crewMemberInRole != null).ToList().Count <= 0)
                return 0f;

            //Get the required total crew amount
            int totalCrewAmount = specialistRequired ? requiredCrewTotalAmmount + 1 : requiredCrewTotalAmmount;
            // A crew member in a specialist role whose type matches the required one counts twice.
            int totalCrewAmountAssigned = 0;

            //Get the total crew assigned.
            for (int i = 0; i < controllableUnit.explorationSubmarineModule.submarineRoles.Count; i++)
            {
                // Example: a required total of 4 plus a specialist gives 5; three filled roles,
                // one a specialist role held by a matching specialist, score 4, so RoundToInt(4 /
                // 5 * 100) = 80.
                if (controllableUnit.explorationSubmarineModule.submarineRoles[i].crewMemberInRole != null)
                {
                    totalCrewAmountAssigned++;

                    // A filled non-Generalist role scores a second point when its crew member
                    // matches requiredCrewSpecialistType, whether or not specialistRequired is
                    // set.
                    if (controllableUnit.explorationSubmarineModule.submarineRoles[i].specialistTypeRequired != CrewSpecialistType.Generalist)
                    {
                        if (controllableUnit.explorationSubmarineModule.submarineRoles[i].crewMemberInRole.crewSpecialistType == requiredCrewSpecialistType)
                        {
                            totalCrewAmountAssigned++;
                        }
                    }
                }
            }

            //Get difference and return as percent.
            return Mathf.RoundToInt(((float)totalCrewAmountAssigned / totalCrewAmount) * 100f);
        }
    }

    /// <summary>
    /// Distance over 1024, times 5, truncated toward zero and clamped to 1..5. Example: 600 units
    /// gives about 2.93, so 2; 100 units gives 0, raised to 1; 2000 units gives 9, lowered to 5.
    /// </summary>
    public int ExpeditionDifficulty
    {
        get
        {
            //Scale difficulty by the distance from the center of the world.
            return Mathf.Clamp((int)((DistanceFromCenter / maxDistance) * maxDifficulty), 1, maxDifficulty);
        }
    }

    public float DistanceToCover
    {
        get
        {
            //Get distance traveled from submarine command building.
            float distance = 0f;
            if (SubAssigned)
            {
                distance = Vector3.Distance(AssignedSub.homeBuildingModule.transform.position, transform.position);
            }
            else
            {
                distance = SceneReferenceController.SR.explorationManager.GetDistanceFromSubmarineCommand(transform.position);

                // A result of zero or less from the exploration manager falls back to the central
                // hub's position.
                if (distance <= 0f)
                {
                    distance = Vector3.Distance(SceneReferenceController.SR.buildingManager.centralHubModule.transform.position, transform.position);
                }
            }

            return distance;
        }
    }

    public float DistanceFromCenter
    {
        get
        {
            //Get distance from center
            return Vector3.Distance(SYLALIAUtilities.GetCenterOfWorld(), transform.position);
        }
    }

    public float TimeToCompleteDays
    {
        get
        {
            float sailSpeed = SceneReferenceController.SR.controllableUnitManager.yPositionMovementSpeed;

            // Doubles the distance for the round trip, divides by the movement speed and by 60 *
            // 24 = 1440, then rounds to one decimal by scaling by 10. Example: 1000 units at speed
            // 1 gives 2000 / 1440 ≈ 1.389, so 13.89 rounds to 14 and returns 1.4.
            return Mathf.Round((((DistanceToCover * 2) / sailSpeed) / (60 * 24)) * 10) / 10;
        }
    }

    /// <summary>
    /// Returns the matching reference's key, a fixed placeholder key when that reference is null,
    /// and an empty string for any other type; an unknown point of interest supplies its
    /// unknown-name key through GetName.
    /// </summary>
    public string ExpeditionNameKey
    {
        get
        {
            string titleKey = "";

            switch (expeditionDestinationObjectType)
            {
                case ExpeditionDestinationObjectType.PointOfInterest:

                    titleKey = destinationPointOfInterest != null ? destinationPointOfInterest.GetName() : "_POINTOFINTEREST";

                    break;

                case ExpeditionDestinationObjectType.LargeResouceDeposit:

                    titleKey = destinationResource != null ? destinationResource.objectName : "_ResourceHeaderText";

                    break;

                case ExpeditionDestinationObjectType.Biome:
                    titleKey = destinationBiomeScriptableObject != null ? destinationBiomeScriptableObject.biomeName : "_Biome";

                    break;

                case ExpeditionDestinationObjectType.Habitat:
                    
                    titleKey = destinationHabitat != null ? destinationHabitat.GetName() : "_HABITAT";
                    
                    break;
            }

            return titleKey;
        }
    }

    public string ExpeditionDescriptionKey
    {
        get
        {
            string descriptionKey = "";

            switch (expeditionDestinationObjectType)
            {
                case ExpeditionDestinationObjectType.PointOfInterest:

                    descriptionKey = destinationPointOfInterest != null ? destinationPointOfInterest.GetDescription() : "_POINTOFINTEREST";

                    break;

                case ExpeditionDestinationObjectType.LargeResouceDeposit:
                    
                    descriptionKey = destinationResource != null ? destinationResource.objectDescription : "_ResourceHeaderText";
                    
                    break;

                case ExpeditionDestinationObjectType.Biome:
                    
                    descriptionKey = destinationBiomeScriptableObject != null ? destinationBiomeScriptableObject.biomeDescription : "_Biome";
                    
                    break;

                case ExpeditionDestinationObjectType.Habitat:
                    
                    descriptionKey = destinationHabitat != null ? destinationHabitat.objectDescription : "_HABITAT";
                    
                    break;
            }

            return descriptionKey;
        }
    }
    #endregion

    #region Expedition Controls
    /// <summary>
    /// The destination type, the matching reference and the final position must be set first, since
    /// the point of interest and deposit cases read their reference directly and difficulty comes
    /// from transform.position. Copying pointOfInterestType before CalculateCrewAmountAndType
    /// matters because that method tests it for None.
    /// </summary>
    public void Initialize()
    {
        //Calculate details from destination
        switch (expeditionDestinationObjectType)
        {
            case ExpeditionDestinationObjectType.PointOfInterest:
                //Setup point of interest values
                pointOfInterestType = destinationPointOfInterest.pointOfInterestType;
                pointOfInterestCategory = destinationPointOfInterest.pointOfInterestCategory;

                break;

            case ExpeditionDestinationObjectType.LargeResouceDeposit:

                //Setup resource deposit types.
                resourceType = destinationResource.resourceType;
                resourceCategory = destinationResource.resourceCategory;

                break;
        }

        //Calculate crew total and type.
        CalculateCrewAmountAndType();
    }

    /// <summary>
    /// The crew total equals difficulty. Only at difficulty 4 or 5 can a specialist be required: a
    /// point of interest whose type is not None gets one by expeditionClass, and a biome always
    /// gets a Scientist. This method never sets specialistRequired back to false.
    /// </summary>
    private void CalculateCrewAmountAndType()
    {
        //Set total crew values.
        requiredCrewTotalAmmount = ExpeditionDifficulty;

        //Calculate specialist type and if the specialist type is required.
        if (ExpeditionDifficulty >= 4)
        {
            switch (expeditionDestinationObjectType)
            {
                case ExpeditionDestinationObjectType.PointOfInterest:

                    //Check if the chosen expedition site is unknown, if so return.
                    if (pointOfInterestType == PointOfInterestTypes.None)
                        return;

                    //If so specialist is required.
                    specialistRequired = true;

                    // Ancient and Tech map to Engineer and Bio to Scientist; any other class
                    // leaves the type unchanged while specialistRequired stays true.
                    switch (expeditionClass)
                    {
                        case ExpeditionClass.Ancient:
                            //The type of specialist is based upon the class of expedition (Point Of Interest only).
                            requiredCrewSpecialistType = CrewSpecialistType.Engineer;
                            break;
                        case ExpeditionClass.Bio:
                            //The type of specialist is based upon the class of expedition (Point Of Interest only).
                            requiredCrewSpecialistType = CrewSpecialistType.Scientist;
                            break;
                        case ExpeditionClass.Tech:
                            //The type of specialist is based upon the class of expedition (Point Of Interest only).
                            requiredCrewSpecialistType = CrewSpecialistType.Engineer;
                            break;
                    }

                    break;
                case ExpeditionDestinationObjectType.Biome:

                    //If so specialist is required.
                    specialistRequired = true;
                    requiredCrewSpecialistType = CrewSpecialistType.Scientist;

                    break;
            }
        }
    }
    #endregion

    #region Save/Load
    /// <summary>
    /// Point of interest, resource, habitat and biome GameObject are saved as SavableEntity unique
    /// ids, or "-1" when unset. The biome is saved as its index in generatedBiomes, and IndexOf
    /// gives -1 for a biome missing from that list, which LoadData treats as no biome.
    /// </summary>
    public object SaveData()
    {
        //Setup save entity struct.
        string destinationPointOfInterestUID = "-1"; //Point of interest is only set if one is assigned.
        int destinationBiomeIndex = -1; //Biome is only set if one is assigned.
        string destinationBiomeGameobjectUID = "-1";
        string destinationResourceUID = "-1";
        string destinationHabitatUID = "-1";

        if (destinationPointOfInterest != null)
        {
            //Get poi UID.
            destinationPointOfInterestUID = destinationPointOfInterest.savableEntity.uniqueId;
        }

        if (destinationBiomeScriptableObject != null)
        {
            //Get biome index.
            destinationBiomeIndex = SceneReferenceController.SR.biomeController.generatedBiomes.IndexOf(destinationBiomeScriptableObject);
        }

        if (destinationResource != null)
        {
            //Get resource UID.
            destinationResourceUID = destinationResource.savableEntity.uniqueId;
        }

        if (destinationHabitat != null)
        {
            //Get habitat UID.
            destinationHabitatUID = destinationHabitat.GetComponent<SavableEntity>().uniqueId;
        }

        if (destinationBiomeGameObject != null)
        {
            destinationBiomeGameobjectUID = destinationBiomeGameObject.GetComponent<SavableEntity>().uniqueId;
        }

        return new SaveEntityData
        {
            requiredCrewTotalAmmount = requiredCrewTotalAmmount,
            specialistRequired = specialistRequired,
            requiredCrewSpecialistType = (int)requiredCrewSpecialistType,
            resourceCategory = (int)resourceCategory,
            resourceType = (int)resourceType,
            pointOfInterestType = (int)pointOfInterestType,
            pointOfInterestCategorcy = (int)pointOfInterestCategory,
            destinationPointOfInterestUID = destinationPointOfInterestUID,
            destinationBiomeIndex = destinationBiomeIndex,
            destinationResourceUID = destinationResourceUID,
            destinationHabitatUID = destinationHabitatUID,
            destinationBiomeGamobjectIndex = destinationBiomeGameobjectUID
    };
    }

    /// <summary>
    /// Casts stored ints back to enums, then resolves each id other than "-1" through the prefab
    /// manager, leaving that reference unchanged when the id is "-1". The biome index is used
    /// directly into generatedBiomes, so the list must hold the same biomes in the same order as
    /// when saved.
    /// </summary>
    public void LoadData(object saveObject)
    {
        SaveEntityData entityData = (SaveEntityData)saveObject;

        requiredCrewTotalAmmount = entityData.requiredCrewTotalAmmount;
        specialistRequired = entityData.specialistRequired;
        requiredCrewSpecialistType = (CrewSpecialistType)entityData.requiredCrewSpecialistType;
        resourceType = (ResourceType)entityData.resourceType;
        resourceCategory = (ResourceCategory)entityData.resourceCategory;
        pointOfInterestType = (PointOfInterestTypes)entityData.pointOfInterestType;
        pointOfInterestCategory = (PointOfInterestCategory)entityData.pointOfInterestCategorcy;

        //Set destination point of interest
        if (entityData.destinationPointOfInterestUID != "-1")
        {
            destinationPointOfInterest = SceneReferenceController.SR.prefabManager.GetUniquePointOfInterest(entityData.destinationPointOfInterestUID);
        }

        if (entityData.destinationBiomeIndex != -1)
        {
            //Set destination biome reference.
            destinationBiomeScriptableObject = SceneReferenceController.SR.biomeController.generatedBiomes[entityData.destinationBiomeIndex];
            // Moves this object onto the biome and points the biome's gameObjectReference back at
            // it, linking the two both ways.
            transform.position = destinationBiomeScriptableObject.Position;
            destinationBiomeScriptableObject.gameObjectReference = this.gameObject;
        }

        if (entityData.destinationResourceUID != "-1")
        {
            //Set destination resource.
            destinationResource = SceneReferenceController.SR.prefabManager.GetUniqueResource(entityData.destinationResourceUID);
        }

        if (entityData.destinationHabitatUID != "-1")
        {
            //Set destination habitat.
            destinationHabitat = SceneReferenceController.SR.prefabManager.GetUniqueHabitat(entityData.destinationHabitatUID);
        }

        // A null id, the default for a string field that was never written, is handled like "-1".
        if (entityData.destinationBiomeGamobjectIndex != null)
        {
            if (entityData.destinationBiomeGamobjectIndex != "-1")
            {
                //Set destination biome reference.
                destinationBiomeGameObject = SceneReferenceController.SR.prefabManager.GetUniqueGameObject(entityData.destinationBiomeGamobjectIndex);
            }
        }
    }
    #endregion
}
