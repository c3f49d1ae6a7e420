using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the moddable values of the building chosen in the mod editor: a header row per module,
/// then one row per value with an input field. An edited value is converted to the field's type
/// and handed to the row's callback, which writes it into the mod asset.
/// </summary>
public class ModSceneInventory : MonoBehaviour, IInventorySharedFunctionality
{
    public InventoryBase inventoryBase;

    public List<System.Object> CreateInventory<T>(List<T> objectList)
    {
        for (int i = 0; i < objectList.Count; i++)
        {
            if (inventoryBase.queuedSlots.Count > i)
            {
                InventoryItem queuedItem = inventoryBase.GetInventoryItem(i);
                PopulateInventoryUIElements(queuedItem, objectList[i], i);
            }
            else
            {
                InventoryItem newItem = inventoryBase.CreateInventorySlot(objectList[i]);
                PopulateInventoryUIElements(newItem, objectList[i], i);
            }
        }

        return inventoryBase.listOfInventoryItems;
    }

    /// <summary>
    /// Text 0 takes the property name; game object 0 holds the value's input field and is hidden
    /// on header rows.
    /// </summary>
    public void PopulateInventoryUIElements(InventoryItem inventoryItem, System.Object item, int inventoryIndex)
    {
        ModProp modProp = (ModProp)item;

        inventoryItem.textItems[0].text = modProp.propertyName;
        inventoryItem.gameObjects[0].SetActive(!modProp.header);

        if (modProp.header)
        {
            return;
        }

        InputField valueInputField = inventoryItem.gameObjects[0].GetComponent<InputField>();

        // Slots are reused, so the previous row's listener is removed before the value is shown.
        valueInputField.onEndEdit.RemoveAllListeners();
        valueInputField.text = Convert.ToString(modProp.propertyValue, CultureInfo.InvariantCulture);
        valueInputField.onEndEdit.AddListener(text =>
        {
            modProp.callback.Invoke(ConvertValue(text, modProp.fieldType));
        });
    }

    /// <summary>
    /// Enums are read by member name, everything else with the invariant culture (a point as the
    /// decimal separator).
    /// </summary>
    object ConvertValue(string text, Type fieldType)
    {
        if (fieldType.IsEnum)
        {
            return Enum.Parse(fieldType, text, true);
        }

        return Convert.ChangeType(text, fieldType, CultureInfo.InvariantCulture);
    }
}
