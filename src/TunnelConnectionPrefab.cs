using UnityEngine;

/// <summary>
/// The junction piece a tunnel places at each of its corners. It is a building of its own (so other
/// tunnels and buildings can join it) and points back to the tunnel it belongs to.
/// </summary>
public class TunnelConnectionPrefab : MonoBehaviour
{
    public TunnelModule parentTunnelModule;
    public BuildingModule tunnelConnectionBuildingModule;

    [Tooltip("Shown while the tunnel connection lens is on.")]
    [SerializeField]
    private GameObject highlightObject;

    /// <summary>
    /// Marks the piece as a place a new tunnel can start from (tunnel lens).
    /// </summary>
    public void Highlight(bool on)
    {
        if (highlightObject != null)
        {
            highlightObject.SetActive(on);
        }
    }

    /// <summary>
    /// Outlines the piece while a tunnel being placed snaps to it.
    /// </summary>
    public void SelectionHighlight(bool on)
    {
        if (tunnelConnectionBuildingModule == null || tunnelConnectionBuildingModule.childBuildingPrefab == null)
        {
            return;
        }

        MeshRenderer[] meshes = tunnelConnectionBuildingModule.childBuildingPrefab.exteriorMeshes;
        for (int i = 0; i < meshes.Length; i++)
        {
            if (meshes[i] != null)
            {
                meshes[i].gameObject.layer = on ? ClickableObject.HIGHLIGHT_ON_DEFAULT_LAYER : ClickableObject.HIGHLIGHT_OFF_TUNNEL_VISIBLE_LAYER;
            }
        }
    }
}
