/*
 * Makes sure a PersistantController exists when the menu scene loads, instantiating the prefab if
 * none is found, then runs a timed splash sequence that ends by setting up the menu UI.
 */
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class MainMenuSceneController : MonoBehaviour
{
    public GameObject persistantControllerObj; // Persistent data
    PersistantController persistantController;

    public Animator splashScreenAnimator;

    public void Awake()
    {
        persistantController = FindObjectOfType<PersistantController>();

        if (!persistantController)
        {
            persistantController = Instantiate(persistantControllerObj, transform.position, Quaternion.identity).GetComponent<PersistantController>();
        }

        // WaitForSeconds counts scaled time, so the splash coroutine below would stall if the
        // scale were left at zero.
        Time.timeScale = 1; // Fix for time scale issue

        StartCoroutine(StartAfterSeconds());
    }

    IEnumerator StartAfterSeconds()
    {
        yield return new WaitForSeconds(1);

        splashScreenAnimator.SetTrigger("Play");

        yield return new WaitForSeconds(0.4f);

        persistantController.menuControllerGameStart.SetGameUI(SceneManager.GetActiveScene().buildIndex);
    }
}
