// Stand-in for UnityEngine.UIElements: only named in a using directive by src; VisualElement keeps the namespace present.
namespace UnityEngine.UIElements
{
    public class VisualElement
    {
    }
}
