/*
 * Lays out one ConstellationMap per constellation in a grid and drives the constellation camera
 * from touch events. Init subscribes to touch, drag and release on the event bus, creates the
 * nodes mood by mood, and stores their position bounds, which it also hands to the camera. Touch,
 * drag and release run as a sequence: touch stops camera motion, each drag moves the camera within
 * the clamped x range and records that step, and release turns the last step into a velocity.
 * Remove undoes the subscriptions and resets the dolly yaw and the camera speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConstellationMapView : MonoBehaviour
{

    public ConstellationMap ConstellationMapNodePrefab;
    public float SpaceBetween;
    public float MovementModifier;
    public float InertiaModifer;
    public float ConstDrag;
    public int NumberOfRows;

    private WorldModel mWorld;
    private HZPureEventBus mEventBus;
    private ConstellationCamera mCamera;
    private List<ConstellationMap> mConstellationMapList;
    private Rect mClampPositionValues;

    private float mLastTime;
    private float mLastDeltaX;
    private bool mDragged;

    public void Init(WorldModel world, HZPureEventBus eventBus, ConstellationCamera camera)
    {
        // Scales drag distance by aspect ratio, so on a 1920x1080 screen the modifier grows by
        // about 1.78. The multiplication applies again on every call to Init.
        MovementModifier *= (float)Screen.width / (float)Screen.height;
        ViewAssets assets = GameContext.Instance.ViewAssets;

        mWorld = world;
        mCamera = camera;
        mEventBus = eventBus;
        eventBus.OnConstellationScreenTouch.Subscribe(ScreenTouch);
        eventBus.OnConstellationScreenDrag.Subscribe(ScreenDrag);
        eventBus.OnConstellationScreenRelease.Subscribe(OnDragRelease);

        int currentColumn = 0;
        int currentRow = 0;
        mConstellationMapList = new List<ConstellationMap>();

        // Columns per row come from the total count; for example, 25 constellations with 5 rows
        // gives 5 columns.
        int columns = Mathf.CeilToInt((float)assets.ConstellationCount() / (float)NumberOfRows);

        float xOffsetGoal = 0.35f;
        float zOffsetGoal = 0.15f;

        // Moods 0 to 9 are cast from ints, and nodes are created mood by mood, so list order
        // groups constellations by mood.
        for (int i = 0; i < 10; i++)
        {
            Mood mood = (Mood)i;
            List<CollectionConstellation> list = assets.ConstellationsFromMood(mood);
            foreach (CollectionConstellation info in list)
            {
                ConstellationMap node = Instantiate(ConstellationMapNodePrefab) as ConstellationMap;
                node.name = "Constellation_" + info.name;
                node.transform.SetParent(transform, false);
                // Every node sits at SpaceBetween times its column, and each row is placed
                // SpaceBetween lower than the one before it.
                node.transform.localPosition = new Vector3(currentColumn * SpaceBetween, xOffsetGoal - currentRow * SpaceBetween, zOffsetGoal);
                float xAngle = -90f;
                node.transform.localEulerAngles = new Vector3(xAngle, 0f, 0f);
                // A constellation counts as unlocked when its name is in the collected inventory.
                node.Init(info, mWorld.CollectedInventory.Collected.Contains(info.name));
                mConstellationMapList.Add(node);

                // The y and z offsets flip sign after every node, so neighbours zig-zag by 0.7 in
                // y and 0.3 in z.
                xOffsetGoal *= -1f;
                zOffsetGoal *= -1f;

                currentColumn = currentColumn + 1;
                if (currentColumn >= columns)
                {
                    currentColumn = 0;
                    ++currentRow;
                }
            }
        }

        // Bounds are read from world positions after every node is placed, so they include the
        // parent's transform.
        mClampPositionValues = GetMinMaxValues();
        mCamera.SetBounds = mClampPositionValues;
    }

    public void Remove()
    {
        mEventBus.OnConstellationScreenTouch.Unsubscribe(ScreenTouch);
        mEventBus.OnConstellationScreenDrag.Unsubscribe(ScreenDrag);
        mEventBus.OnConstellationScreenRelease.Unsubscribe(OnDragRelease);

        CameraDollyView dollyView = CameraDollyView.Instance;
        if (dollyView != null)
        {
            // Resets the dolly's yaw, which ScreenDrag may have changed through camera rotation.
            Vector3 angle = dollyView.PinchMoverParentTrans.localEulerAngles;
            angle.y = 0f;
            dollyView.PinchMoverParentTrans.localEulerAngles = angle;
        }
        mCamera.Speed = 15f;
    }

    public ConstellationMap GetConstellationMap(string id)
    {
        // Linear search by Info.name; returns the first match, or null when none matches.
        foreach (ConstellationMap node in mConstellationMapList)
        {
            if (node.Info.name == id)
            {
                return node;
            }
        }
        return null;
    }

    /// <summary>
    /// Because of creation order, this returns the first constellation of that mood as created in
    /// Init.
    /// </summary>
    public ConstellationMap GetFirstConstellationInMood(Mood mood)
    {
        for (int i = 0; i < mConstellationMapList.Count; i++)
        {
            ConstellationMap map = mConstellationMapList[i];
            if (mConstellationMapList[i].Mood == mood)
            {
                return map;
            }
        }
        return null;
    }

    public ConstellationMap GetNearestConstellation(float cameraX)
    {
        ConstellationMap nearest = null;
        // Mathf.Abs turns -999 into a starting threshold of 999, so only nodes within 999 units in
        // x can be picked. Returns null for an empty list.
        float distance = -999f;
        for (int i = 0; i < mConstellationMapList.Count; i++)
        {
            ConstellationMap map = mConstellationMapList[i];
            float dist = Mathf.Abs(map.transform.position.x - cameraX);
            if (Mathf.Abs(distance) > dist)
            {
                nearest = map;
                distance = dist;
            }
        }

        return nearest;
    }

    public Vector3 GetRandomPoint()
    {
        ConstellationMap map = mConstellationMapList[Random.Range(0, mConstellationMapList.Count)];
        return map.GetRandomPoint();
    }

    /// <summary>
    /// Unlike GetNearestConstellation, this compares full 3D distance; with no nodes it returns
    /// Vector3.zero.
    /// </summary>
    public Vector3 ClosestConstellationCenter(Vector3 current)
    {
        Vector3 result = Vector3.zero;
        float dist = float.MaxValue;
        for (int i = 0; i < mConstellationMapList.Count; i++)
        {
            float newDist = Vector3.Distance(current, mConstellationMapList[i].transform.position);
            if (newDist < dist)
            {
                dist = newDist;
                result = mConstellationMapList[i].transform.position;
            }
        }
        return result;
    }

    public ConstellationMap GetConstellationAtIndex(int index)
    {
        return mConstellationMapList[index];
    }

    /// <summary>
    /// Holds the minimum x and y in x and y and the maximum x and y in width and height, not true
    /// sizes. The Rect starts at zero, so the minimums are never above 0 and the maximums never
    /// below 0.
    /// </summary>
    public Rect GetMinMaxValues()
    {
        Rect result;
        result = new Rect();

        for (int i = 0; i < mConstellationMapList.Count; i++)
        {
            Vector3 pos = mConstellationMapList[i].transform.position;

            if (pos.x < result.x)
            {
                result.x = pos.x;
            }

            if (pos.x > result.width)
            {
                result.width = pos.x;
            }

            if (pos.y < result.y)
            {
                result.y = pos.y;
            }

            if (pos.y > result.height)
            {
                result.height = pos.y;
            }
        }

        return result;
    }

    #region Events

    private void ScreenTouch(Vector2 pos)
    {
        mCamera.SetMoveToTarget = false;
        mCamera.SetMoveWithVelocity = false;
        // Clearing the flag means a tap with no drag produces no fling on release.
        mDragged = false;
    }

    private void ScreenDrag(Vector2 pos)
    {
        // Negated so the camera moves opposite to the finger. For example, with a modifier of 10,
        // a 192-pixel drag on a 1920-wide screen moves the camera -1 unit in x.
        pos *= -1f;
        Vector3 movement = new Vector3(pos.x / Screen.width * MovementModifier, pos.y/ Screen.height * MovementModifier, 0f); 
        movement += mCamera.transform.position;

        bool rotateY = true;
        // At either x bound the camera is pinned and rotation is skipped, so the view does not
        // turn while stuck at an edge.
        if (movement.x < mClampPositionValues.x)
        {
            movement.x = mClampPositionValues.x;
            rotateY = false;
        }
        else if (movement.x > mClampPositionValues.width)
        {
            movement.x = mClampPositionValues.width;
            rotateY = false;
        }
        // Restoring the camera's own y discards the vertical part of the drag.
        movement.y = mCamera.transform.position.y;
        mCamera.MoveTo(movement);
        if (rotateY)
        {
            mCamera.Rotate(new Vector3(0f, pos.x / Screen.width, 0f));
        }
        // The last step and its time are kept for OnDragRelease to turn into a fling.
        mLastDeltaX = pos.x;
        mLastTime = Time.realtimeSinceStartup;
        mDragged = true;
    }

    private void OnDragRelease(Vector2 pos)
    {
        if (!mDragged)
        {
            return;
        }

        float deltaT = Time.realtimeSinceStartup - mLastTime;
        // Guards the division below, so a release at the same instant as the last drag does
        // nothing.
        if (Mathf.Approximately(deltaT, 0f))
        {
            return;
        }

        // For example, a last step of -96 on a 1920-wide screen with a modifier of 10 gives
        // -0.005; over 0.05 seconds that becomes -0.1, which is passed to SetVelocity.
        float velocity = (mLastDeltaX / Screen.width) / MovementModifier;
        float accel = velocity / deltaT;

        mCamera.SetVelocity(accel);
    }
    #endregion
}
