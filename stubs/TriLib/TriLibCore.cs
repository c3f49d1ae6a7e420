// Stand-in for TriLibCore (runtime model import): AssetLoaderContext, Samples.LoadModelFromFileSample (state only: no mesh is read).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TriLibCore
{
    public class AssetLoaderContext
    {
        public string Filename;
    }
}

namespace TriLibCore.Samples
{
    /// <summary>TriLib's sample component that loads a model picked from a file (only held as a field in src).</summary>
    public class LoadModelFromFileSample : MonoBehaviour
    {
    }
}
