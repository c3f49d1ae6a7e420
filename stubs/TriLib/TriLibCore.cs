// Stand-in for TriLibCore (runtime model import): AssetLoader, AssetLoaderOptions, AssetLoaderContext, IContextualizedError, Samples.LoadModelFromFileSample (state only: no mesh is read).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TriLibCore
{
    public class AssetLoaderOptions : ScriptableObject
    {
        public bool ImportMeshes = true;
        public bool ImportMaterials = true;
        public bool ImportTextures = true;
        public bool ImportCameras;
        public bool ImportLights;
        public bool AddAssetUnloader = true;
        public float ScaleFactor = 1f;
    }

    public class AssetLoaderContext
    {
        public string Filename;
        public string FileExtension;
        public string BasePath;
        public Stream Stream;
        public AssetLoaderOptions Options;
        public GameObject RootGameObject;
        public GameObject WrapperGameObject;
        public object CustomData;
        public readonly Dictionary<GameObject, GameObject> GameObjects = new Dictionary<GameObject, GameObject>();
        public bool Completed;
    }

    public interface IContextualizedError
    {
        object GetContext();
        Exception GetInnerException();
    }

    public class ContextualizedError<T> : Exception, IContextualizedError
    {
        private readonly T context;

        public ContextualizedError(Exception innerException, T context) : base(innerException.Message, innerException)
        {
            this.context = context;
        }

        public object GetContext()
        {
            return context;
        }

        public Exception GetInnerException()
        {
            return InnerException;
        }
    }

    public static class AssetLoader
    {
        public static AssetLoaderOptions CreateDefaultLoaderOptions(bool generateAssets = false)
        {
            return ScriptableObject.CreateInstance<AssetLoaderOptions>();
        }

        /// <summary>
        /// Makes an empty root GameObject named after the file (under wrapperGameObject) and
        /// reports it loaded; a missing file is reported through onError.
        /// </summary>
        public static AssetLoaderContext LoadModelFromFile(string path, Action<AssetLoaderContext> onLoad = null, Action<AssetLoaderContext> onMaterialsLoad = null, Action<AssetLoaderContext, float> onProgress = null, Action<IContextualizedError> onError = null, GameObject wrapperGameObject = null, AssetLoaderOptions assetLoaderOptions = null, object customContextData = null, bool haltTask = false, Action<AssetLoaderContext> onPreLoad = null, bool isZipFile = false)
        {
            var context = new AssetLoaderContext
            {
                Filename = path,
                FileExtension = Path.GetExtension(path),
                BasePath = Path.GetDirectoryName(path),
                Options = assetLoaderOptions != null ? assetLoaderOptions : CreateDefaultLoaderOptions(),
                WrapperGameObject = wrapperGameObject,
                CustomData = customContextData,
            };
            if (!File.Exists(path))
            {
                onError?.Invoke(new ContextualizedError<AssetLoaderContext>(new FileNotFoundException("File not found", path), context));
                return context;
            }
            onPreLoad?.Invoke(context);
            var root = new GameObject(Path.GetFileNameWithoutExtension(path));
            if (wrapperGameObject != null)
            {
                root.transform.SetParent(wrapperGameObject.transform, false);
            }
            context.RootGameObject = root;
            context.GameObjects[root] = root;
            onProgress?.Invoke(context, 1f);
            onLoad?.Invoke(context);
            onMaterialsLoad?.Invoke(context);
            context.Completed = true;
            return context;
        }
    }
}

namespace TriLibCore.Samples
{
    /// <summary>TriLib's sample component that loads a model picked from a file (only held as a field in src).</summary>
    public class LoadModelFromFileSample : MonoBehaviour
    {
    }
}
