/*
 * Creatable asset holding seven animation curves, three for position axes, three for rotation axes
 * and one for field of view, with no code here that evaluates them.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New CameraPositionSettings", menuName = "Hanazuki/CameraPositionSettings")]
public class CameraPositionSettings : ScriptableObject {

    public AnimationCurve xPositionCurve;
    public AnimationCurve yPositionCurve;
    public AnimationCurve zPositionCurve;
    public AnimationCurve xRotationCurve;
    public AnimationCurve yRotationCurve;
    public AnimationCurve zRotationCurve;
    public AnimationCurve fovCurve;

}
