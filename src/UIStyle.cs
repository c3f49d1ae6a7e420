using Pathfinding.RVO;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

/// <summary>
/// File that contains all the colours and sprites used in the UI.
/// This is stored as a Scriptable object.
/// </summary>
[CreateAssetMenu(fileName = "UIStyle", menuName = "ScriptableObjects/UIStyle", order = 1)]
public class UIStyle : ScriptableObject
{
    //Colours used in the UI.
    [SerializeField]
    List<Color> Colours;

    //Sprites used in the UI.
    [SerializeField]
    List<Sprite> Sprites;

    public static UIStyle Instance { get; private set; }

    private void Awake()
    {
        SingletonCheck();
    }

    /// <summary>
    /// Simple check to make sure there is only one instance of this script.
    /// </summary>
    void SingletonCheck()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
        }
        else
        {
            Instance = this;
        }
    }

    public Sprite GetSprite(UISprites sprite)
    {
        return Sprites[(int)sprite];
    }


    public Color GetColour(UIColours colour)
    {
        return Colours[(int)colour];
    }

    public int GetColourCount()
    {
        return Colours.Count;
    }

    /// <summary>
    /// Returns related colour for a building module.
    /// </summary>
    /// <param name="module">BuildingModule to get colour for.</param>
    public Color GetRelatedBuildingColour(BuildingModule module)
    {
        Color colour = Color.black;
        if (module.buildingType == BuildingTypesEnum.CentralHub)
        {
            colour = GetColour(UIColours.Turquoise);
        }
        else if (module.habitationModule != null)
        {
            colour = GetColour(UIColours.Green);
        }
        else if (module.powerGeneratorModule)
        {
            colour = GetColour(UIColours.PowerYellow);
        }
        else if (module.oxygenGeneratorModule)
        {
            colour = GetColour(UIColours.Blue);
        }
        else if (module.buildingType == BuildingTypesEnum.CloningLab)
        {
            colour = GetColour(UIColours.Turquoise);
        }
        else if (module.researchModule)
        {
            colour = GetColour(UIColours.Turquoise);
        }
        else if (module.buildingType == BuildingTypesEnum.VehicleManufacturing)
        {
            colour = GetColour(UIColours.Purple);
        }
        else if (module.sonarModule)
        {
            colour = GetColour(UIColours.Purple);
        }
        else if (module.sonarTowerModule)
        {
            colour = GetColour(UIColours.Purple);
        }
        else if (module.stockpileModule != null)
        {
            if (module.stockpileModule.stockpileType == StockpileTypeEnum.Food)
            {
                colour = GetColour(UIColours.Green);
            }
            else if (module.stockpileModule.stockpileType == StockpileTypeEnum.BuildingMaterial)
            {
                colour = GetColour(UIColours.ResourceOrange);
            }
            else if (module.stockpileModule.stockpileType == StockpileTypeEnum.Fuel)
            {
                colour = GetColour(UIColours.FuelOrange);
            }
            else
            {
                colour = GetColour(UIColours.DAFFEA);
            }
        }
        else if (module.productionModule != null)
        {
            if (module.productionModule.resource == ResourceType.Coal)
            {
                colour = GetColour(UIColours.FuelOrange);
            }
            else if (module.productionModule.resource == ResourceType.Concrete)
            {
                colour = GetColour(UIColours.ResourceOrange);
            }
            else if (module.productionModule.resource == ResourceType.Steel)
            {
                colour = GetColour(UIColours.ResourceOrange);
            }
            else if (module.productionModule.resource == ResourceType.LowQualityFood
                || module.productionModule.resource == ResourceType.HighQualityFood)
            {
                colour = GetColour(UIColours.Green);
            }
            else
            {
                colour = GetColour(UIColours.DAFFEA);
            }
        }
        else if (module.buildingType == BuildingTypesEnum.ConnectingTunnel
            || module.buildingType == BuildingTypesEnum.Elevator
            || module.buildingType == BuildingTypesEnum.Junction)
        {
            colour = GetColour(UIColours.Blue);
        }
        else if (module.buildingType == BuildingTypesEnum.SubmarineCommand)
        {
            colour = GetColour(UIColours.Purple);
        }
        else if (module.buildingType == BuildingTypesEnum.MiningRelay)
        {
            colour = GetColour(UIColours.ResourceOrange);
        }
        else if (module.buildingType == BuildingTypesEnum.GenomeHunter
            || module.buildingType == BuildingTypesEnum.AdvancedFaunaTrap)
        {
            colour = GetColour(UIColours.Pink);
        }
        else if (module.buildingType == BuildingTypesEnum.ObservationTower)
        {
            colour = GetColour(UIColours.Green);
        }
        else if (module.buildingType == BuildingTypesEnum.OilDrill)
        {
            colour = GetColour(UIColours.ResourceOrange);
        }
        else if (module.buildingType == BuildingTypesEnum.OilWell)
        {
            colour = GetColour(UIColours.ResourceOrange);
        }
        else if (module.powerGridModule != null)
        {
            colour = GetColour(UIColours.PowerYellow);
        }
        else if (module.medicalBayModule != null)
        {
            colour = GetColour(UIColours.Green);
        }
        else if (module.stabiliserModule != null)
        {
            colour = GetColour(UIColours.Pink);
        }
        else
        {
            colour = GetColour(UIColours.Turquoise);
        }
        return colour;
    }

    /// <summary>
    /// Gets colour for crew specialist type.
    /// </summary>
    /// <param name="specialistType">Specialist type to get colour from.</param>
    public Color GetCrewSpecialistColour(CrewSpecialistType specialistType)
    {
        Color colour;
        switch (specialistType)
        {
            case CrewSpecialistType.Generalist: colour = GetColour(UIColours.DAFFEA); break;
            case CrewSpecialistType.Scientist: colour = GetColour(UIColours.Turquoise); break;
            case CrewSpecialistType.Engineer: colour = GetColour(UIColours.Blue); break;
            case CrewSpecialistType.Explorer: colour = GetColour(UIColours.Purple); break;
            default: colour = GetColour(UIColours.DAFFEA); break;
        }
        return colour;
    }

    /// <summary>
    /// Gets sprite for crew specialist type.
    /// </summary>
    /// <param name="specialistType"> Specialist type to get the sprite from.</param>
    public Sprite GetSpecialistSprite(CrewSpecialistType specialistType)
    {
        Sprite icon;
        switch (specialistType)
        {
            case CrewSpecialistType.Generalist: icon = GetSprite(UISprites.Generalist); break;
            case CrewSpecialistType.Scientist: icon = GetSprite(UISprites.Scientist); break;
            case CrewSpecialistType.Engineer: icon = GetSprite(UISprites.Engineer); break;
            case CrewSpecialistType.Explorer: icon = GetSprite(UISprites.Explorer); break;
            default: icon = GetSprite(UISprites.Generalist); break;
        }
        return icon;
    }
    /// <summary>
    /// Returns a related sprite for resource type.
    /// </summary>
    /// <param name="resourceType">ResourceType to retrieve the icon of.</param>
    public Sprite GetResourceSprite(ResourceType resourceType)
    {
        Sprite icon;
        switch (resourceType)
        {
            case ResourceType.Steel: icon = GetSprite(UISprites.Steel); break;
            case ResourceType.Concrete: icon = GetSprite(UISprites.Concrete); break;
            case ResourceType.QuartzGlass: icon = GetSprite(UISprites.Glass); break;
            case ResourceType.Iron: icon = GetSprite(UISprites.Iron); break;
            case ResourceType.Aluminium: icon = GetSprite(UISprites.Aluminum); break;
            case ResourceType.Copper: icon = GetSprite(UISprites.Copper); break;
            case ResourceType.Lead: icon = GetSprite(UISprites.Lead); break;
            case ResourceType.Coal: icon = GetSprite(UISprites.Coal); break;
            case ResourceType.Oil: icon = GetSprite(UISprites.Oil); break;
            default: icon = GetSprite(UISprites.Resource); break;
        }
        return icon;
    }

    public Color FadeColour(UIColours colour)
    {
        Color orgColour = GetColour(colour);
        return new Color(orgColour.r, orgColour.g, orgColour.b, orgColour.a / 5);
    }

    public Sprite GetRaritySprite(AnimalRarity rarity)
    {
        Sprite icon;
        switch (rarity)
        {
            case AnimalRarity.Abundant: icon = GetSprite(UISprites.Abundant); break;
            case AnimalRarity.Common: icon = GetSprite(UISprites.Common); break;
            case AnimalRarity.Uncommon: icon = GetSprite(UISprites.Uncommon); break;
            case AnimalRarity.Rare: icon = GetSprite(UISprites.Rare); break;
            default: icon = GetSprite(UISprites.Abundant); break;
        }
        return icon;
    }
    public Color GetRarityColour(AnimalRarity rarity, bool isBackground = false)
    {
        Color colour;
        if (isBackground)
        {
            switch (rarity)
            {
                case AnimalRarity.Abundant: colour = GetColour(UIColours.DarkGreen); break;
                case AnimalRarity.Common: colour = GetColour(UIColours.DarkFuelOrange); break;
                case AnimalRarity.Uncommon: colour = GetColour(UIColours.DarkResourceOrange); break;
                case AnimalRarity.Rare: colour = GetColour(UIColours.DarkRed); break;
                default: colour = GetColour(UIColours.DarkGreen); break;
            }
        }
        else
        {
            switch (rarity)
            {
                case AnimalRarity.Abundant: colour = GetColour(UIColours.Green); break;
                case AnimalRarity.Common: colour = GetColour(UIColours.FuelOrange); break;
                case AnimalRarity.Uncommon: colour = GetColour(UIColours.ResourceOrange); break;
                case AnimalRarity.Rare: colour = GetColour(UIColours.Red); break;
                default: colour = GetColour(UIColours.Green); break;
            }
        }
        return colour;
    }

    [ContextMenu("Set Dirty")]
    public void SetUIStyleDirty()
    {
#if UNITY_EDITOR
        EditorUtility.SetDirty(this);
#endif
    }

}
