using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization;

[ExecuteInEditMode]
public class BuildingResourceCostCSVImporter : MonoBehaviour
{
    public BuildingManager buildingManager;

    //drag in your table in here, should be the same each time as on the demo link
    public TextAsset buildingResourceCost;
    public string TableId;
    public Sheet buildingCostSheet;
    
    public UnityEngine.Object SaveFolder;

    private const string UrlPattern = "https://docs.google.com/spreadsheets/d/{0}/export?format=csv&gid={1}";
    
    /// <summary>
    /// Rebuilds the cost list with one entry per BuildingTypesEnum value in enum order. Sheet row 1
    /// maps to enum value 0, row 2 to value 1, and so on.
    /// </summary>
    public void GenerateCSVResourceCost()
    {
        buildingManager.buildingCostList = new List<List<int>>();
        buildingManager.buildingCostList.Clear();
        
        // Rows are split on '\r' only, so with CRLF line endings each later row keeps a leading
        // '\n'.
        string[] buildingResourceRows = buildingResourceCost.text.Split(new[] {'\r'});

        int numberOfBuildings = System.Enum.GetNames(typeof(BuildingTypesEnum)).Length;
        
        //takes second row and works up to number of buildings
        for (int i = 1; i < numberOfBuildings + 1; i++)
        {
            //cost list to be displayed in the UI
            List<int> costList = new List<int>();

            try
            {
                string[] values = buildingResourceRows[i].Split(new[] {','});

                //starts at one so it doesn't stomp on our first value
                for (int j = 1; j < values.Length; j++)
                {
                    costList.Add(Int32.Parse(values[j]));
                }
            }
            catch
            {
                Debug.LogError("Error Generating Building Resource Costs, data does not exist. Index: " + i);
            }

            buildingManager.buildingCostList.Add(costList);
        }
            
        Debug.Log("<color=green>Building Resource Cost sheet re-generated</color>");
    }

    [ContextMenu("Open Building Cost Spreadsheet")]
    public void OpenSpreadSheet()
    {
        string link = "https://docs.google.com/spreadsheets/d/BUILDING_COST_SHEET_ID/edit#gid=0";
        Application.OpenURL(link);
    }
}
