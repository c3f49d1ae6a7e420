using UnityEngine;
using Assets.SimpleLocalization;

/// <summary>
/// Edit-mode holder for animal and genome import references. No import logic lives here.
/// </summary>
[ExecuteInEditMode]
public class AnimalAndGenomeCSVImporter : MonoBehaviour
{
    public WildlifeManager wildlifeManager;
    public TerrainGenerator3 terrainGenerator;
    
    //defined in the inspector
    [SerializeField] private AnimalDefinition animalDefinitionScript;

    //drag in your table in here, should be the same each time as on the demo link
    public TextAsset animalAndGenomeSheet;
    public string TableId;
    public Sheet animalGenomeSheet;
    public UnityEngine.Object SaveFolder;

    /// <summary>
    /// {0} is the table id and {1} the sheet gid. The export format is tab-separated.
    /// </summary>
    private const string UrlPattern = "https://docs.google.com/spreadsheets/d/{0}/export?format=tsv&gid={1}";
    
    //set this to the folder you are saving new animal definitions to in the project view
    [SerializeReference]
    private UnityEngine.Object AnimalDefinitionFolder;
}
