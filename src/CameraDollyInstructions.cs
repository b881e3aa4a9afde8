/*
 * Immutable request for one camera dolly move, received by CameraDollyView's Zoom from the view
 * bus.
 */
using UnityEngine;

public struct CameraDollyInstructions
{
    /// <summary>
    /// A null targetRotation leaves the root's rotation alone; allowInteruption false makes the
    /// view ignore new requests and interruptions until this move ends.
    /// </summary>
    public readonly Quaternion? targetRotation;
    public readonly float duration;
    public readonly CameraZoomType cameraZoomType;
    public readonly bool allowInteruption;

    public CameraDollyInstructions(Quaternion? targetRotation, float duration, CameraZoomType cameraZoomType, bool allowInteruption) {
        this.targetRotation = targetRotation;
        this.duration = duration;
        this.cameraZoomType = cameraZoomType;
        this.allowInteruption = allowInteruption;
    }
}
