/*
 * Creatable asset storing one field-of-view value, one position vector and one rotation vector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New CameraPositionValues", menuName = "Hanazuki/CameraPositionValues")]
public class CameraPositionValues : ScriptableObject {

    public float fov;
    public Vector3 Position;
    public Vector3 Rotation;

}
