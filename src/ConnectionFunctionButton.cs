/*
 * Swaps two slot objects so that after each call exactly one shows: the connection slot after
 * CreateConnection, the empty slot after CloseConnection.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectionFunctionButton : MonoBehaviour
{
    public GameObject connectionSlot;
    public GameObject emptySlot;

    public void CreateConnection()
    {
        connectionSlot.SetActive(true);
        emptySlot.SetActive(false);
    }

    public void CloseConnection()
    {
        connectionSlot.SetActive(false);
        emptySlot.SetActive(true);
    }
}
