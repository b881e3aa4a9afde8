using UnityEngine;

namespace Example
{
    public static partial class GameScene
    {
        /// <summary>
        /// The devices' scene objects: the camera scanner (ZapcodeManager with its
        /// ZapparScanController), the ScanningManager that indexes the scannables, and the
        /// BraceletManager whose treasure changes go to the BraceletMoodSelector.
        /// </summary>
        static void BuildDevices()
        {
            new GameObject("Zappar").AddComponent<ZapparScanController>();

            new GameObject("ScanningManager").AddComponent<ScanningManager>();

            GameObject bracelet = new GameObject("Bracelet");
            BraceletManager braceletManager = bracelet.AddComponent<BraceletManager>();
            BraceletMoodSelector moodSelector = bracelet.AddComponent<BraceletMoodSelector>();
            moodSelector.moodBurstAnimator = bracelet.AddComponent<Animator>();
            if (braceletManager.onTreasureChanged == null)
            {
                braceletManager.onTreasureChanged = new BraceletManager.TreasureChangedEvent();
            }
            braceletManager.onTreasureChanged.AddListener(moodSelector.HandleTreasureAttached);
        }
    }
}
