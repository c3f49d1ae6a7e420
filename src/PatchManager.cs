/*
 * Downloads an asset bundle from url as soon as the object wakes. Update polls the request every
 * frame and logs its progress and result. Once the request is done it clears isCheckingRequest, so
 * GetContent runs once; GetContent logs the outcome and, on success, loads every asset in the
 * bundle.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PatchManager : MonoBehaviour
{
    private AssetBundleCreateRequest bundleRequest;
    private UnityWebRequest request;

    private int latestPatchVersionNumber;
    /// <summary>
    /// Set when a request is sent and cleared when it finishes, so GetContent runs once per
    /// request.
    /// </summary>
    public bool isCheckingRequest;
    [Tooltip("Where the patch bundle is downloaded from.")]
    public string url;

    public void Awake()
    {
        SendRequest();
    }

    public void SendRequest()
    {
        // GetAssetBundle attaches a DownloadHandlerAssetBundle, which is what GetContent reads
        // from later.
        request = UnityWebRequestAssetBundle.GetAssetBundle(url);
        isCheckingRequest = true;
        // The returned operation is not kept; completion is detected by polling request.isDone in
        // Update.
        request.SendWebRequest();
    }

    /// <summary>
    /// Expects a finished request; each result value is tested separately.
    /// </summary>
    public void GetContent()
    {
        // Notify about errors
        if (request.result == UnityWebRequest.Result.ConnectionError)
            Debug.LogError("request.result == UnityWebRequest.Result.ConnectionError");
        if (request.result == UnityWebRequest.Result.DataProcessingError)
            Debug.LogError("request.result == UnityWebRequest.Result.DataProcessingError");
        if (request.result == UnityWebRequest.Result.InProgress)
            Debug.LogError("request.result == UnityWebRequest.Result.InProgress");
        if (request.result == UnityWebRequest.Result.ProtocolError)
            Debug.LogError("request.result == UnityWebRequest.Result.ProtocolError");
        // DownloadHandlerAssetBundle.GetContent returns the downloaded bundle, and LoadAllAssets
        // loads all of its assets synchronously on this frame.
        if (request.result == UnityWebRequest.Result.Success)
        {
            // Notify about sucessful download
            Debug.LogError("request.result == UnityWebRequest.Result.Success");

            // Get Assets
            var assets = DownloadHandlerAssetBundle.GetContent(request).LoadAllAssets();
            // Each asset is taken as a GameObject; any other asset type yields null instead of
            // throwing.
            foreach (var asset in assets)
            {
                var gameObj = asset as GameObject;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Updated Progress
        if (request != null)
            Debug.LogError("Request Progress: " + (request.downloadProgress * 100) + "%");
        // Notify about errors
        if (request.result == UnityWebRequest.Result.ConnectionError)
            Debug.LogError("request.result == UnityWebRequest.Result.ConnectionError");
        else if (request.result == UnityWebRequest.Result.DataProcessingError)
            Debug.LogError("request.result == UnityWebRequest.Result.DataProcessingError");
        else if (request.result == UnityWebRequest.Result.InProgress)
            Debug.LogError("request.result == UnityWebRequest.Result.InProgress");
        else if (request.result == UnityWebRequest.Result.ProtocolError)
            Debug.LogError("request.result == UnityWebRequest.Result.ProtocolError");
        else if (request.result == UnityWebRequest.Result.Success)
            Debug.LogError("request.result == UnityWebRequest.Result.Success");

        // Polling keeps everything on the main thread, where Unity object calls are allowed.
        if (isCheckingRequest)
        {
            // Check Result
            if (request.isDone)
            {
                isCheckingRequest = false;

                // Process Result
                GetContent();
            }
        }


    }

    /// <summary>
    /// Returns the constant 0, whatever has been downloaded.
    /// </summary>
    public int GetLatestVersionNumber()
    {
        return 0;
    }
}
