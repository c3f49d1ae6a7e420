using UnityEngine;

/// <summary>
/// Flickers a light's intensity while enabled (emergency mode). Hard flicker jumps between random
/// intensities; soft flicker drifts on Perlin noise back towards the base intensity, which is how
/// a light settles when its flicker is being turned off.
/// </summary>
public class LightFlickerEffect : MonoBehaviour
{
    [SerializeField]
    private Light flickerLight;

    [Tooltip("Intensity the flicker moves around; read from the light when left at 0.")]
    [SerializeField]
    private float baseIntensity;

    [SerializeField]
    private float minIntensity = 0f;

    [SerializeField]
    private float maxIntensity = 1f;

    [Tooltip("Flicker steps per second.")]
    [SerializeField]
    private float flickerSpeed = 10f;

    [Tooltip("How far soft flicker strays from the base intensity, as a fraction of it.")]
    [SerializeField]
    private float softFlickerStrength = 0.1f;

    public bool softFlicker;

    private float flickerTimer;
    private float noiseSeed;

    private void Awake()
    {
        if (flickerLight == null)
        {
            flickerLight = GetComponent<Light>();
        }

        if (baseIntensity == 0f && flickerLight != null)
        {
            baseIntensity = flickerLight.intensity;
        }

        noiseSeed = Random.Range(0f, 1000f);
    }

    private void OnDisable()
    {
        // Leaves the light at its base intensity rather than wherever the last step left it.
        if (flickerLight != null)
        {
            flickerLight.intensity = baseIntensity;
        }
    }

    private void Update()
    {
        if (flickerLight == null)
        {
            return;
        }

        if (softFlicker)
        {
            float noise = Mathf.PerlinNoise(noiseSeed, Time.time * flickerSpeed * 0.1f) - 0.5f;
            flickerLight.intensity = baseIntensity + (noise * 2f * softFlickerStrength * baseIntensity);
            return;
        }

        flickerTimer += Time.deltaTime;
        if (flickerTimer >= 1f / flickerSpeed)
        {
            flickerTimer = 0f;
            flickerLight.intensity = Random.Range(minIntensity, maxIntensity);
        }
    }
}
