/*
 * Each frame, shows frames per second from Unity's smoothed delta time, rounded.
 */
using TMPro;
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    public TextMeshProUGUI fpsText;

    private void Update()
    {
        float fps = 1 / Time.smoothDeltaTime;
        fpsText.text = fps.ToString("F0");
    }
}
