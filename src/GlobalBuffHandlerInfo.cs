/*
 * Serializable set of global modifiers: multipliers for harvesting, quarrying, resources, food and
 * water consumption, happiness, health, walking and apprentice training, plus building speed, an
 * infection chance and area, and a per-resource multiplier list. The constructor copies every
 * value it is given into the matching field.
 */
using System.Collections.Generic;

[System.Serializable]
public class GlobalBuffHandlerInfo
{
    public float harvestAmountMultiplyer;
    public float harvestSpeedMultiplyer;
    public float quarrySpeedMultiplier;
    public float quarryAmountMultiplyer;
    public float resourceMultiplyer;
    /// <summary>
    /// The empty-list initializer is always replaced in the constructor, so the field ends up
    /// holding whatever list was passed, null included.
    /// </summary>
    public List<float> individualResourceMultiplyer = new List<float>();
    public float foodConsumptionMultiplyer;
    public float waterConsumptionMultiplyer;
    public float happinessMultiplyer;
    public float maxHealthMultiplyer;
    public float healthRestorationMultiplyer;
    public float walkSpeedMultiplyer;
    public float apprenticeTrainingSpeedBuff;
    public float buildingSpeed;
    public float chanceOfInfection;
    public float areaOfInfection;

    /// <summary>
    /// The argument order differs from the field order: the per-resource list comes last. Callers
    /// must also pass harvest amount before harvest speed, but quarry speed before quarry amount.
    /// </summary>
    public GlobalBuffHandlerInfo(float pHarvestAmountMultiplyer, float pharvestSpeedMultiplyer, float pQuarrySpeedMultiplier, float pQuarryAmountMultiplyer, float pResourceMultiplyer, float pFoodConsumptionMultiplyer,
        float pWaterConsumptionMultiplyer, float pHappinessMultiplyer, float pMaxHealthMultiplyer,
        float pHealthRestorationMultiplyer, float pWalkSpeedMultiplyer, float pApprenticeTrainingSpeedBuff, float pBuildingSpeed, float pChanceOfInfection, float pAreaOfInfection, List<float> pIndividualResourceMultiplyer)
    {
        this.harvestAmountMultiplyer = pHarvestAmountMultiplyer;
        this.harvestSpeedMultiplyer = pharvestSpeedMultiplyer;
        this.quarrySpeedMultiplier = pQuarrySpeedMultiplier;
        this.quarryAmountMultiplyer = pQuarryAmountMultiplyer;
        this.resourceMultiplyer = pResourceMultiplyer;
        this.foodConsumptionMultiplyer = pFoodConsumptionMultiplyer;
        this.waterConsumptionMultiplyer = pWaterConsumptionMultiplyer;
        this.happinessMultiplyer = pHappinessMultiplyer;
        this.maxHealthMultiplyer = pMaxHealthMultiplyer;
        this.healthRestorationMultiplyer = pHealthRestorationMultiplyer;
        this.walkSpeedMultiplyer = pWalkSpeedMultiplyer;
        this.apprenticeTrainingSpeedBuff = pApprenticeTrainingSpeedBuff;
        this.buildingSpeed = pBuildingSpeed;
        this.chanceOfInfection = pChanceOfInfection;
        this.areaOfInfection = pAreaOfInfection;
        this.individualResourceMultiplyer = pIndividualResourceMultiplyer;
    }



}
