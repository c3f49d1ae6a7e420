// Stand-in for UnityEngine.InputSystem components and namespaces named by src: PlayerInput, UI.InputSystemUIInputModule, Interactions.HoldInteraction, the HID namespace (named only in a using directive).
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] private UI.InputSystemUIInputModule m_UIInputModule;

        public UI.InputSystemUIInputModule uiInputModule
        {
            get { return m_UIInputModule; }
            set { m_UIInputModule = value; }
        }
    }
}

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : BaseInputModule
    {
    }
}

namespace UnityEngine.InputSystem.Interactions
{
    /// <summary>"Hold(duration=..., pressPoint=...)": started on press, performed once held for the
    /// duration (advanced by InputSystem.Update), canceled on release.</summary>
    public class HoldInteraction
    {
        public float duration = 0.4f;
        public float pressPoint = 0.5f;

        internal static HoldInteraction Parse(string interactions)
        {
            if (string.IsNullOrEmpty(interactions))
            {
                return null;
            }
            string durationText = InputValues.ParameterOf(interactions, "Hold", "duration");
            if (durationText == null)
            {
                return null;
            }
            HoldInteraction hold = new HoldInteraction();
            hold.duration = InputValues.ParseFloat(durationText, hold.duration);
            hold.pressPoint = InputValues.ParseFloat(InputValues.ParameterOf(interactions, "Hold", "pressPoint"), hold.pressPoint);
            return hold;
        }
    }
}

namespace UnityEngine.InputSystem.HID
{
    internal static class NamespaceAnchor
    {
    }
}
