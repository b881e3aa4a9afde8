/*
 * Holds the status icon palette as an asset that can be created from the Assets menu, so the
 * colors are set in the editor rather than in code.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BraceletStatusIconColors", menuName = "Hanazuki/BraceletStatusIconColors", order = 1)]
public class BraceletStatusIconColors : ScriptableObject
{
    public Color blueToothOff;
    public Color blueToothOnAndIdle;
    /// <summary>
    /// Each numbered pair gives the two ends that BraceletStatusIcon pulses between.
    /// </summary>
    public Color blueToothScanning1;
    public Color blueToothScanning2;
    public Color blueToothConnecting1;
    public Color blueToothConnecting2;
    public Color blueToothRecentlyDisconnected1;
    public Color blueToothRecentlyDisconnected2;
    public Color blueToothConnected;
}
