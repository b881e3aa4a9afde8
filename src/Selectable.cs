using UnityEngine;

/// <summary>
/// Something in the world the player can select: the camera locks on its focus target at its own
/// distance and angle, and it is told when it gains or loses the selection.
/// </summary>
public interface Selectable
{
    Transform FocusTarget { get; }
    float CameraDistance { get; }
    float CameraAngle { get; }

    void MarkAsSelected();
    void MarkAsNotSelected();
}
