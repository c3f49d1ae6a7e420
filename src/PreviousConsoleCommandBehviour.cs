/*
 * Holds a reference to a UI Text component and contains no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreviousConsoleCommandBehviour : MonoBehaviour
{

    public Text previousCommandText;


}
