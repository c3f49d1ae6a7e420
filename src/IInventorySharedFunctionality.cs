/*
 * CreateInventory returns a List<object> built from a typed list; PopulateInventoryUIElements
 * fills one InventoryItem at an index.
 */
using System.Collections.Generic;

public interface IInventorySharedFunctionality
{
    List<object> CreateInventory<T>(List<T> objectList);
    void PopulateInventoryUIElements(InventoryItem inventoryItem, object item, int inventoryIndex);
}
