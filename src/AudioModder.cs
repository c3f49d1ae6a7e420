/*
 * Downloads an MP3 clip from url when the component starts and plays it on modAudioSource. The
 * request runs inside a coroutine, so the game keeps running while the clip loads.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class AudioModder : MonoBehaviour
{
    public AudioSource modAudioSource;
    public string url;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(GetAudioClip());
    }

    IEnumerator GetAudioClip()
    {
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG))
        {
            yield return www.SendWebRequest();

            if (www.result == UnityWebRequest.Result.ConnectionError)
            {
                Debug.Log(www.error);
            }
            else
            {
                AudioClip myClip = DownloadHandlerAudioClip.GetContent(www);
                // The clip is named after its source url.
                myClip.name = url;                
                modAudioSource.clip = myClip;
                modAudioSource.Play();
            }
        }
    }
    
}
