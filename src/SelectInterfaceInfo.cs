/*
 * Unity component that stores a focus transform plus a camera distance and angle.
 */
using UnityEngine;

public class SelectInterfaceInfo : MonoBehaviour {

    public Transform FocusTarget;
    public float CameraDistance;
    public float CameraAngle;
}
