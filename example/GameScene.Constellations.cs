using UnityEngine;

namespace Example
{
    public static partial class GameScene
    {
        /// <summary>
        /// The ConstellationManager with its views' prefabs and the ConstellationCamera under it.
        /// </summary>
        static void BuildConstellations()
        {
            GameObject manager = Object.Instantiate(Resources.Load<GameObject>("Prefabs/ConstellationManager"));
            manager.name = "ConstellationManager";
        }
    }
}
