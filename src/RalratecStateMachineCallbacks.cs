using UnityEngine;

/// <summary>
/// What the Ralratec's state machine actions may ask of the creature they run on: walking along
/// found paths, hiding the hunt reward, the tree and tracking queries, and the fruit on its ear.
/// RalratecActor implements it; the actions fetch it with GetComponent.
/// </summary>
public interface RalratecStateMachineCallbacks
{
    void TeleportToTree();

    void InterruptWalk();
    void StartFindingPathToOtherSide();
    void StartFindingRandomPath();
    bool GetNextWaypoint(out Vector3 outWaypoint);
    void StepInWaypointList();
    void OnPathFinished();
    bool CanWalkAway();

    Vector3 LastPositionInWaypoints();
    void HideReward(Vector3 position);
    void FailedHideSeekPath();
    void FoundHideSeekPath();

    float GetAngleToMoodTree();
    bool MyTreeIsUnderAttack();
    bool AnyTreeIsUnderAttack();
    float GetDistanceSquaredToTrackedObject();

    Animator GetAnimator();
    Camera GetMainCamera();

    void AddFruitOnEar(Mood fruitMood);
    void RemoveFruitFromEar();
}
