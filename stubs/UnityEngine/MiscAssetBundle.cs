// Stand-in for UnityEngine.AssetBundle and AssetBundleCreateRequest (the bundle format cannot be read here, so no bundle is ever loaded).
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Object[] assets = new Object[0];

        public Object[] LoadAllAssets()
        {
            return (Object[])assets.Clone();
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
    }
}
