// Stand-in for UnityEngine.Resources (UnloadAsset) and TextAsset (text the host or a scene sets).
namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>Nothing is held natively, so there is nothing to free.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset()
            : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            m_Text = text ?? string.Empty;
        }

        public string text
        {
            get { return m_Text; }
        }
    }
}
