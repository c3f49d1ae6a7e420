/*
 * Declares the list of building types and a serializable record that ties a building's GameObject
 * to its module, tech-tree item, sprites and function items. Building types take implicit values
 * from their position, starting at None = 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// There are only two states, and Locked is 0, so it is the default value.
/// </summary>
public enum BuildingSelectionUIState { Locked, Unlocked }

/// <summary>
/// Values follow position: None is 0, Crew 1, LivingQuarters 3 and ConnectingTunnel 5. Unity
/// serializes enum fields as integers, so inserting a member anywhere but the end renumbers every
/// later type in existing serialized data.
/// </summary>
public enum BuildingTypesEnum 
{ None,
    Crew, Unused1,
    LivingQuarters, FaunaCaptureRateModuleAttachment, ConnectingTunnel,
    Cafeteria, IncandescentLight, HydroThermalGenerator, NuclearGenerator,
    OilRefinery, FuelBurningGenerator, TidalGenerator, Submarine,
    AncientShrine, MiningDrone, ShipWreck, NavalMine,
    ResourceDeposit, CentralHub, FoodStockpile, LowQualityFarm,
    OxygenGenerator, VehicleManufacturing, TowerFoundation, BlastFurnace,
    AlloyFurnace, CircuitMaker, SonarTower, CloningLab,
    BasicResearchLab, DroneHub, Composter, ElevatorShaft,
    DestroyedCentralHub, SteamGenerator, DrillExtractor, HalogenLight,
    AdvancedSteamGenerator, AdvancedOxygenGenerator, ModernLivingQuarters, AdvancedLowQualityFarm,
    SubmarineCommand, PowerLine, GardenDome, Beacon,
    PowerEfficiencyModuleAttachment, DepartmentOfInsight, Hospital, OceanicResearchLab,
    StandardResearchLab, ModdableBuildingPrefab, Docks, WaterPurifier,
    GenomeHunter, MiningRelay, OilGenerator, OilDrill,
    ObservationTower, OilWell, MultiplierResearchAttachmentModule, TierResearchModule,
    ImpactExtractor, CoalExtractor, BlastExtractor, PowerGrid,
    BasicHighQualityFarm, ExtractorEfficencyAttachmentModule, AdvancedResearchMultiplierAttachmentModule, AdvancedResearchLab,
    RatePerDayAttachmentModule, Elevator, AdvancedHighQualityFarm, Junction, MiniHub,
    MessHall, InebriationPavillion, PhysicalMaintenanceCentre, SonarBeacon, 
    BiomassGenerator, FuelStockpile, BuildingMaterialStockpile, TrenchExtractor,
    MarineStabiliser, IronResearchModule, CoalResearchModule, BasicAirPurifier,
    AdvancedFaunaTrap, ConcreteExtractor
}


/// <summary>
/// Copying this struct copies only the reference to buildingFunctionItems, so copies share one
/// list; excludeFromBuildingList defaults to false.
/// </summary>
[Serializable]
public struct BuildingPrefab 
{
    public GameObject gameObject;
    public TechTreeItem techTreeItem;
    public bool excludeFromBuildingList;
    public BuildingModule buildingModule;
    public Sprite buildingSelectionSprite;
    public Sprite buildingIcon;
    public List<BuildingFunctionItem> buildingFunctionItems;
}
