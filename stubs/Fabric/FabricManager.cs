// Stand-in for Fabric's FabricManager (Fabric audio middleware): the object holding the Fabric audio components.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
    /// <summary>The scene's FabricManager, or one made on first use; its Fabric components are those on it and its children.</summary>
    public class FabricManager : MonoBehaviour
    {
        private static FabricManager _instance;

        public static FabricManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<FabricManager>();
                    if (_instance == null)
                    {
                        _instance = new GameObject("FabricManager").AddComponent<FabricManager>();
                    }
                }
                return _instance;
            }
        }

        /// <summary>The AudioComponents and SwitchComponents under this manager, active or not.</summary>
        public Component[] GetComponents()
        {
            List<Component> components = new List<Component>();
            components.AddRange(GetComponentsInChildren<AudioComponent>(true));
            components.AddRange(GetComponentsInChildren<SwitchComponent>(true));
            return components.ToArray();
        }
    }

    /// <summary>A Fabric sound; the music controller finds them among a switch's children.</summary>
    public class AudioComponent : MonoBehaviour
    {
    }

    /// <summary>Plays one of its children at a time; remembers which.</summary>
    public class SwitchComponent : MonoBehaviour
    {
        /// <summary>The child last chosen with Play.</summary>
        public GameObject Selected;

        public void Play(GameObject child)
        {
            Selected = child;
        }
    }
}
