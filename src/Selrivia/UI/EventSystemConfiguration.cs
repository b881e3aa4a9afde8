/*
 * Sets the EventSystem's drag threshold once at Awake, from a physical distance of
 * dragThresholdFactor inches.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Selrivia.UI {

    [RequireComponent(typeof(EventSystem))]
    public class EventSystemConfiguration : MonoBehaviour {

        public float dragThresholdFactor = 0.1f;

        private void Awake() {
            // For example, 326 dpi × 0.1 = 32.6, which rounds to 33 px; a Screen.dpi of 0,
            // reported when unknown, gives a 0 px threshold.
            var eventSystem = GetComponent<EventSystem>();
            // Convert inches to pixels using device DPI
            eventSystem.pixelDragThreshold = Mathf.RoundToInt(Screen.dpi * dragThresholdFactor);
        }
    }
}
