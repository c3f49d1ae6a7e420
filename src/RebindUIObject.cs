using TMPro;
using UnityEngine;

/// <summary>
/// One key binding row of the settings: shows the action's current binding and lets the player
/// rebind it through the RebindController or reset it to its default.
/// </summary>
public class RebindUIObject : MonoBehaviour
{
    [Header("Binding")]
    public string actionName;
    public int bindingIndex;
    [Tooltip("Mouse buttons are not accepted as the new binding.")]
    public bool excludeMouse;

    [Header("References")]
    public RebindController rebindController;
    public TextMeshProUGUI bindingText;

    private void OnEnable()
    {
        RebindController.rebindComplete += UpdateUI;
        RebindController.rebindCanceled += UpdateUI;
        RebindController.LoadBindingOverride(actionName);
        UpdateUI();
    }

    private void OnDisable()
    {
        RebindController.rebindComplete -= UpdateUI;
        RebindController.rebindCanceled -= UpdateUI;
    }

    /// <summary>
    /// Starts an interactive rebind; the text shows the prompt until the binding is done.
    /// </summary>
    public void DoRebind()
    {
        rebindController.StartRebind(actionName, bindingIndex, bindingText, excludeMouse);
    }

    public void ResetBinding()
    {
        rebindController.ResetBinding(actionName, bindingIndex);
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (bindingText != null)
        {
            bindingText.text = rebindController.GetBindingName(actionName, bindingIndex);
        }
    }
}
