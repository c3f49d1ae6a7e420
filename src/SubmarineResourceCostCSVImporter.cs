using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization;

[ExecuteInEditMode]
public class SubmarineResourceCostCSVImporter : MonoBehaviour
{
    public ControllableUnitManager controllableUnitManager;

    //drag in your table in here, should be the same each time as on the demo link
    public TextAsset submarineResourceCost;
    public string TableId;
    public Sheet submarineCostSheet;
    
    public UnityEngine.Object SaveFolder;

    private const string UrlPattern = "https://docs.google.com/spreadsheets/d/{0}/export?format=csv&gid={1}";

    /// <summary>
    /// This field is not read by the import below.
    /// </summary>
    public int currentNumberOfLevels = 1;
    
    /// <summary>
    /// Builds one entry per SubmarineType, each a list of levels. The inner loop runs exactly once,
    /// so each type gets one level, read from row i+1: type 0 from row 1, type 1 from row 2.
    /// </summary>
    public void GenerateCSVResourceCost()
    {
        controllableUnitManager.submarineResourceCostList = new List<List<List<int>>>();
        controllableUnitManager.submarineResourceCostList.Clear();
        
        string[] submarineResourceRows = submarineResourceCost.text.Split(new[] {'\r'});

        int numberOfSubmarines = System.Enum.GetNames(typeof(SubmarineType)).Length;
        
        int startOfRows = 1;

        //current forloop handles our submarine types
        for (int i = 0; i < numberOfSubmarines; i++)
        {
            //cost list to be displayed in the UI
            List<List<int>> costListLevels = new List<List<int>>();

            startOfRows = i + 1;
            
            //this forloop is now looping through each level per submarine type
            for (int j = startOfRows; j < startOfRows + 1; j++)
            {
                // No try/catch here: a missing row or non-numeric cell throws and leaves the list
                // partly filled.
                string[] values = submarineResourceRows[j].Split(new[] {','});

                //cost list to be displayed in the UI
                List<int> costList = new List<int>();

                //starts at one so it doesn't stomp on our first value
                for (int k = 1; k < values.Length; k++)
                {
                    costList.Add(Int32.Parse(values[k]));
                }

                costListLevels.Add(costList);
            }

            controllableUnitManager.submarineResourceCostList.Add(costListLevels);
        }
            
        Debug.Log("<color=green>Submarine Resource Cost sheet re-generated</color>");
    }

    [ContextMenu("Open Building Cost Spreadsheet")]
    public void OpenSpreadSheet()
    {
        string link = "https://docs.google.com/spreadsheets/d/SUBMARINE_COST_SHEET_ID/edit#gid=0";
        Application.OpenURL(link);
    }
}
