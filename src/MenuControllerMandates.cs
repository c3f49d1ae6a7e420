/*
 * Shows or hides the single assigned mandates panel through two public methods; Start does
 * nothing.
 */
using UnityEngine;

public class MenuControllerMandates : MonoBehaviour
{
    public GameObject mandatesPanel;
    public void Start()
    {

    }

    public void OpenMandatesPanel()
    {
        mandatesPanel.SetActive(true);
    }

    public void CloseMandatesPanel()
    {
        mandatesPanel.SetActive(false);
    }
}
