// Stand-in for UnityEngine.UI.ToggleGroup (Unity engine): keeps at most one of its toggles on.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }

        // The toggle is already on, so the others may be switched off.
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in toggles.ToArray())
            {
                if (other != toggle) other.isOn = false;
            }
        }

        internal bool IsOnlyOn(Toggle toggle)
        {
            foreach (var other in toggles) if (other != toggle && other.isOn) return false;
            return true;
        }
    }
}
