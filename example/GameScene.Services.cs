using UnityEngine;

namespace Example
{
    public static partial class GameScene
    {
        static void BuildServices()
        {
        }
    }
}
