/*
 * A serializable save record for one placed building. It holds the building's save ID, type,
 * placement vectors, oxygen, integrity, power and stack origin, and the constructor copies each
 * argument into its field.
 */
using UnityEngine;

[System.Serializable]

public class BuildingInfo
{
    public string uniqueSaveID;
    public BuildingTypesEnum buildingType;
    public SerializableVector3 position;
    public SerializableVector3 currentBuildingObjectPosition;
    public SerializableVector3 rotation;
    public float currentOxygen;
    public int integrity;
    public float buildingPower;
    public string stackOriginBuildingUniqueSaveID = "-1"; //used only to build plazas onto stacked modules

    /// <summary>
    /// Takes plain Vector3 values and stores them in SerializableVector3 fields through an implicit
    /// conversion, so callers never build the serializable form themselves. The last argument
    /// always replaces the "-1" default.
    /// </summary>
    public BuildingInfo(string pUniqueSaveID, BuildingTypesEnum pBuildingTypesEnum, Vector3 pPosition, Vector3 pCurrentBuildingObjectPosition, Vector3 pRotation, float pCurrentOxygen, int pIntegrity, float pBuildingPower, string pStackOriginBuildingUniqueSaveID)
    {
        uniqueSaveID = pUniqueSaveID;
        buildingType = pBuildingTypesEnum;
        position = pPosition;
        currentBuildingObjectPosition = pCurrentBuildingObjectPosition;
        rotation = pRotation;
        currentOxygen = pCurrentOxygen;
        integrity = pIntegrity;
        buildingPower = pBuildingPower;
        stackOriginBuildingUniqueSaveID = pStackOriginBuildingUniqueSaveID;
    }
}
