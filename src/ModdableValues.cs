/*
 * Four enums for production state, resource category, resource effect and recreation building
 * type, each counting from 0.
 */
using System;

[Serializable]
public enum BuildingProductionState { Active, Inactive }

public enum ResourceCategory { Resource, Fuel, Scrap }

public enum ResourceEffect { None, FoodConsumption, OxygenConsumption }

public enum RecreationBuildingTypes { Garden, PhysicalMaintenance, InebriationPavillion, MessHall}
