/*
 * Shows one collection as a ring of 3D points with connector lines and a dressed character in the
 * middle, and drives its motion and unlock flow. Init stores collaborators, subscribes to drag
 * events, builds points in mInfo.collection order so mPoints[i] matches collection[i], and hides
 * the containers. While ActiveRalratec is true, drags turn points, character and camera together,
 * a release starts a decaying spin, and idle orbit resumes afterward. EffectToTreasure runs the
 * unlock sequence, ending with the outfit reveal once every point is unlocked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fabric;

public class ConstellationView : MonoBehaviour
{
	public ConstellationPoint ConstellationPointPrefab;
	public RalratecActorLite RalratecPrefab;
	public GameObject LineConnectorPrefab;
	public GameObject ShootingStarEffect;
	public GameObject UnlockOutfitEffect;
	public Material ConnectorMaterial;
	public Sprite DefaultSprite;

	public Transform PointContainer;
	public Transform RalratecContainer;
	/// <summary>
	/// Idle orbit speed in degrees per second, applied to the points only while mOrbit is set.
	/// </summary>
	public float RotationSpeed;

	/// <summary>
	/// Upper bound, in either direction, on the release spin rate mInertiaRate.
	/// </summary>
	public float InertiaMaxSpeed;
	/// <summary>
	/// Decay rate of the spin; the spin lasts |mInertiaRate / ConstDragRate| seconds.
	/// </summary>
	public float ConstDragRate;
	/// <summary>
	/// Scales the opposite camera turn that accompanies each drag or inertial rotation.
	/// </summary>
	public float CameraRotationModifier;
	/// <summary>
	/// Set by AddOutfitInfo or UnlockOutfit; once it is true, IsOutfitUnlocked returns false.
	/// </summary>
	private bool mOutfitUnlocked;

	private WorldModel mWorldModel;
	private ConstellationCamera mCamera;
	private ViewAssets mViewAssets;
	private CollectionConstellation mInfo;
	private List<ConstellationPoint> mPoints;
	private RalratecActorLite mRalratec;
	private HZPureEventBus eventBus;
	/// <summary>
	/// Collection code of the treasure that EffectToTreasure unlocks, matched against each entry's
	/// GetZapparCode.
	/// </summary>
	private string mTreasureToUnlock;

	/// <summary>
	/// Last drag delta and its realtime timestamp, recorded by RotateRalratec and read on release
	/// to estimate swipe speed.
	/// </summary>
	private float mLastDeltaX;
	private float mLastTime;

	private bool mOrbit;
	private bool mRotateRalratec;
	private bool mActiveRalratec;
	/// <summary>
	/// Spin state: starting degrees per frame, elapsed seconds and total duration.
	/// </summary>
	private float mInertiaRate;
	private float mCurrentTime;
	private float mTime;
	/// <summary>
	/// Depth computed by SetZPosition; Update applies it on the following frame before recomputing
	/// it.
	/// </summary>
	private float targetZPosition;

	void Update()
	{
		// Nothing runs until Init has supplied a camera.
		if (mCamera == null)
		{
			return;
		}

		float z = gameObject.transform.localPosition.z;
		z = targetZPosition;

		// Depth is updated even while inactive; only orbit and spin wait for ActiveRalratec.
		Vector3 tmp = gameObject.transform.localPosition;
		tmp.z = z;
		gameObject.transform.localPosition = tmp;
		SetZPosition();

		if (!mActiveRalratec)
		{
			return;
		}

		if (mOrbit && mPoints != null && mPoints.Count > 0)
		{
			PointContainer.RotateAround(transform.position, PointContainer.transform.up, RotationSpeed * Time.deltaTime);
		}

		// The spin shrinks linearly from mInertiaRate to 0 over mTime seconds. Example: rate 2 and
		// mTime 0.5 give 2° on the first frame and about 1° at 0.25 s; at 0.5 s tlerp reaches 0,
		// the spin stops and orbit resumes.
		if (mRotateRalratec)
		{
			// A zero rate gives mTime 0, and this path stops the spin without turning orbit back
			// on.
			if (mTime <= 0f)
			{
				Debug.LogWarning("Warning: Time is 0");
				mRotateRalratec = false;
				return;
			}

			float tlerp = 1 - (mCurrentTime/mTime);
			if (tlerp <= 0f)
			{
				mRotateRalratec = false;
				mOrbit = true;
				return;
			}

			// Degrees for this frame, not scaled by deltaTime.
			float rot = mInertiaRate * tlerp;

			Vector3 euler = RalratecContainer.rotation.eulerAngles;
			euler.y += rot;

			// The camera turns the opposite way, scaled by CameraRotationModifier, as in
			// RotateRalratec.
			mCamera.Rotate(new Vector3(0f, -rot * CameraRotationModifier, 0f));
			RalratecContainer.rotation = Quaternion.Euler(euler);
			PointContainer.RotateAround(transform.position, PointContainer.transform.up, rot);
			mCurrentTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Maps the signed screen offset to a depth. The offset is clamped to ±half the screen width
	/// and normalized to 0..1, then z = 2 - 2·sin(π·t). Example with width 1000: offset 0 gives t
	/// 0.5 and z 0; offset ±500 or beyond gives z 2, so views near the center come forward.
	/// </summary>
	void SetZPosition()
	{
		float leftEdge = -(float)Screen.width / 2f;
		float rightEdge = (float)Screen.width / 2f;
		float inMax = rightEdge - leftEdge;

		float distFromCenter = DistanceFromCenter;
		float outMin = 0f;
		float outMax = 1f;
		float outRange = outMax - outMin;

		if (distFromCenter < leftEdge)
			distFromCenter = leftEdge;
		else if (distFromCenter > rightEdge)
			distFromCenter = rightEdge;

		float adjust = (distFromCenter - leftEdge) * outRange / inMax + outMin;
		targetZPosition = 2f - (Mathf.Sin(adjust * Mathf.PI) * 2f);
	}

	/// <summary>
	/// Pixels from screen center to the view's projected x, positive when the view lies left of
	/// center; needs mCamera, so it is only valid after Init.
	/// </summary>
	public float DistanceFromCenter
	{
		get
		{
			float constellationCenter = (float)Screen.width / 2f;

			Vector3 r = mCamera.Camera.WorldToScreenPoint(transform.position);
			float r2 = constellationCenter - r.x;

			return r2;
		}
	}

	public void Init(ConstellationCamera cCamera, CollectionConstellation info, string treasureUnlock, WorldModel worldModel, HZPureEventBus eventBus, ViewAssets viewAssets)
	{
		this.eventBus = eventBus;
		mCamera = cCamera;
		mWorldModel = worldModel;
		mViewAssets = viewAssets;
		mInfo = info;
		mTreasureToUnlock = treasureUnlock;
		mRalratec = null;

		mPoints = new List<ConstellationPoint>();

		// Remove unsubscribes these same three handlers.
		if (eventBus != null)
		{
			eventBus.OnRalratecPressDown.Subscribe(RalratecPressDown);
			eventBus.OnRotateRalratec.Subscribe(RotateRalratec);
			eventBus.OnRalratecPressRelease.Subscribe(RalratecPressReleased);
		}

		// Points must exist before the treasure lookup below; the containers start hidden until
		// ShowConstellation(true).
		CreateConstellation();

		ShowConstellation(false);

		ConstellationPoint point = GetPointFromTreasureID(mTreasureToUnlock);

		// Turns the ring by the target point's GetAngleFromCenter plus a random offset, so it
		// starts away from the front.
		if (point != null)
			PointContainer.RotateAround(transform.position, PointContainer.transform.up, point.GetAngleFromCenter() + UnityEngine.Random.Range(100f, 80f));
	}

	private float GetPointRotation(ConstellationPoint point)
	{
		return 0f;
	}

	public Mood Mood
	{
		get { return mInfo.mood; }
	}

	public CollectionConstellation Info
	{
		get { return mInfo; }
	}

	/// <summary>
	/// Gates the input handlers and the orbit and spin in Update, and pauses the actor when false;
	/// it needs the actor that Init creates.
	/// </summary>
	public bool ActiveRalratec
	{
		get { return mActiveRalratec; }
		set
		{
			mActiveRalratec = value;

			mRalratec.Pause(!value);
		}
	}

	/// <summary>
	/// Drops the handlers added in Init, stops this view's coroutines (including a pending
	/// UnlockPoint) and halts motion.
	/// </summary>
	public void Remove()
	{
		if (eventBus != null)
		{
			eventBus.OnRalratecPressDown.Unsubscribe(RalratecPressDown);
			eventBus.OnRotateRalratec.Unsubscribe(RotateRalratec);
			eventBus.OnRalratecPressRelease.Unsubscribe(RalratecPressReleased);
		}

		StopAllCoroutines();

		mRotateRalratec = false;
		mOrbit = false;
	}

	public void ShowConstellation(bool show)
	{
		PointContainer.gameObject.SetActive(show);
		RalratecContainer.gameObject.SetActive(show);
	}

	public void Orbit(bool orbit)
	{
		mOrbit = orbit;
	}

	/// <summary>
	/// Throws if index is outside mPoints.
	/// </summary>
	public ConstellationPoint GetPointAtIndex(int index)
	{
		return mPoints[index];
	}

	/// <summary>
	/// Returns the point at the first collection index whose code equals mTreasureToUnlock, or
	/// null; relies on mPoints sharing collection order.
	/// </summary>
	ConstellationPoint GetPointFromTreasureID(string treasureID)
	{
		for (int i = 0; i < mInfo.collection.Length; ++i)
		{
			if (mInfo.collection[i].GetZapparCode() == mTreasureToUnlock)
			{
				return GetPointAtIndex(i);
			}
		}

		return null;
	}

	int GetPointIndex(ConstellationPoint point)
	{
		return mPoints.IndexOf(point);
	}

	public void EffectToTreasure()
	{
		// Does nothing without a target code.
		if (string.IsNullOrEmpty(mTreasureToUnlock))
		{
			return;
		}

		ConstellationPoint deluxePoint = GetPointFromTreasureID(mTreasureToUnlock);

		GameObject star = GameObject.Instantiate(ShootingStarEffect) as GameObject;
		star.name = "ShootingStar";
		star.transform.SetParent(this.transform, false);
		star.transform.position = deluxePoint.transform.position;

		SFXManager.Instance.Play("TreasureUnlockShootingStar", "TreasureUnlock", 0.5f);
		SFXManager.Instance.Play("TreasureUnlockShootingStarHit", "TreasureUnlock", 3f);

		// The point unlocks after 4 s, and the star is destroyed after 6 s.
		StartCoroutine(UnlockPoint(4f, deluxePoint));
		StartCoroutine(DestroyObject(6f, star));
	}

	/*CONSTALLATION CREATION*/
	private void CreateConstellation()
	{
		// Points come first: IsOutfitUnlocked inside CreateWearable reads their flags, and
		// mOutfitUnlocked must be set before CreateRalratec dresses the actor.
		BuildPoints();
		GameObject wearable = CreateWearable();
		CreateRalratec(wearable);

		if (IsOutfitUnlocked())
        {
			UnlockOutfit();
        }
	}

	/// <summary>
	/// Links each point to the one before it, then closes the ring from the last point back to the
	/// first. With 2 points the single chain line already joins them, so the closing line needs at
	/// least 3. SetConnection goes on the earlier point, or on the last point for the closing line,
	/// matching CheckLinkedConnectons.
	/// </summary>
	private void BuildPoints()
	{
		int numPoints = mInfo.collection.Length;

		for (int i = 0; i < numPoints; ++i)
		{
			ConstellationPoint point = CreatePoint(i);
            
			if (i > 0)
			{
				ConstellationPoint prevPoint = mPoints[i - 1];
                GameObject line = CreateLineBetween(prevPoint, point);
                prevPoint.SetConnection(point.transform, line);
			}
		}

		if (numPoints > 2)
        {
            ConstellationPoint firstPoint = mPoints[0];
            ConstellationPoint endPoint = mPoints[numPoints - 1];
            
			GameObject line = CreateLineBetween(firstPoint, endPoint);
			endPoint.SetConnection(firstPoint.transform, line);
        }
	}

	private ConstellationPoint CreatePoint(int index)
	{
		ConstellationPoint point = GameObject.Instantiate(ConstellationPointPrefab) as ConstellationPoint;
		point.name = "Point_" + index.ToString();
		point.transform.SetParent(PointContainer, false);


		string zappar = mInfo.collection[index].GetZapparCode();

		Sprite image = null;
		// A missing code and a missing sprite both fall back to DefaultSprite; only a missing code
		// is logged.
		if (string.IsNullOrEmpty(zappar))
		{
			Debug.LogWarning("Treasure ID is null for " + mInfo.model.name + " Index: " + index);
			image = DefaultSprite;
		}
		else if (!mViewAssets.TreasureSprites.TryGetValue(zappar, out image))
		{
			image = DefaultSprite;
		}

		// Unlocked comes from mWorldModel, while scanned below is read through
		// GameContext.Instance.
		bool unlocked = mWorldModel.TreasureInventory.CollectedTreasureIds.Contains(zappar);
        int numPoints = mInfo.collection.Length;
        // At least 3 slots, so 2 points sit 120° apart rather than directly opposite.
        if(numPoints < 3)
        {
            numPoints = 3;
        }

        // Places the point on a circle of radius 0.9 in the local XZ plane. Example with 4 points:
        // index 1 gives progress 0.25 and radians π/2, so x 0.9 and z 0.
        float radius = 0.9f;
        float progress = (float)index / (float)numPoints;
        float radians = Mathf.PI * progress * 2.0f;
      
        float x = Mathf.Sin(radians) * radius;
        // Random height up to 0.25, negated on even indices so the ring zigzags.
        float y = UnityEngine.Random.Range(0f, 0.25f);
        if (index % 2 == 0)
            y *= -1f;

        float z = Mathf.Cos(radians) * radius;

        Vector3 localPosition = new Vector3(x, y, z);
       
        bool scanned = GameContext.Instance.WorldModel.TreasureInventory.ScannedTreasureIds.Contains(Info.collection[index].GetZapparCode());

		point.Init(image, localPosition, PointContainer.position, unlocked, scanned);
		point.SetConnectionDotColor(MoodColors.GetColor(Mood));
        
		mPoints.Add(point);
		return point;
	}

	private GameObject CreateLineBetween(ConstellationPoint point1, ConstellationPoint point2)
	{
		GameObject line = null;

		// Each line gets its own material copy so its tint can differ from other lines.
		Material mat = GameObject.Instantiate(ConnectorMaterial) as Material;
	
		// Brighter only when both ends are unlocked.
		float alpha = 0.4f;
		if (!point1.Unlocked || !point2.Unlocked)
		{
			alpha = 0.1f;
		}

		Color color = MoodColors.GetColor(mInfo.mood);
		color.a = alpha;
		mat.SetColor("_TintColor", color);

		line = GameObject.Instantiate(LineConnectorPrefab) as GameObject;
		line.name = point1.name + "_Connection_" + point2.name;
		line.transform.SetParent(PointContainer, false);
		line.GetComponentInChildren<Renderer>().material = mat;

		// Uses world positions, so both points must already be placed; the line sits at their
		// midpoint, is stretched on z to their distance and faces point2.
		Vector3 diff = point2.transform.position - point1.transform.position;
		line.transform.position = point1.transform.position + (diff * 0.5f);

		Vector3 scale = line.transform.localScale;
		scale.z = diff.magnitude;
		line.transform.localScale = scale;
		line.transform.LookAt(point2.transform);

		return line;
	}

	GameObject CreateWearable()
	{
		// The model is returned unchanged; only the completion state is recorded.
		GameObject wearable = mInfo.model;

		bool outfitUnlocked = IsOutfitUnlocked();
		AddOutfitInfo(outfitUnlocked);

		return wearable;
	}

	void CreateRalratec(GameObject wearable)
	{
		Mood mood = mInfo.mood;

		RalratecActorLite actor = GameObject.Instantiate(RalratecPrefab) as RalratecActorLite;
		actor.transform.SetParent(RalratecContainer, false);

		// The actor gets a fresh model for the collection's mood, is dressed with the wearable,
		// and shows the outfit according to mOutfitUnlocked.
		actor.RalratecModel = new RalratecModel(mood, null);
		actor.SetMood(mood);
		actor.PlayIdleAnimation();
		actor.CreateOutfit(wearable);
		actor.SetOutfit(mOutfitUnlocked);

		mRalratec = actor;
	}

    //INPUT
    public void RalratecPressDown()
	{
		if (!mActiveRalratec)
		{
			return;
		}

		// A press cancels orbit and any spin so the drag controls rotation directly.
		mOrbit = false;
		mRotateRalratec = false;
	}

	/// <summary>
	/// Applies one drag step: the points orbit the view's position, the actor turns about world up
	/// by the same degrees and the camera turns the opposite way; delta and time are kept for the
	/// release.
	/// </summary>
	public void RotateRalratec(float i_rotation, float deltaX)
	{
		if (!mActiveRalratec)
		{
			return;
		}

		mLastDeltaX = deltaX;
		mLastTime = Time.realtimeSinceStartup;

		PointContainer.RotateAround(transform.position, PointContainer.transform.up, i_rotation);
		RalratecContainer.Rotate(new Vector3(0f, i_rotation, 0f), Space.World);
		mCamera.Rotate(new Vector3(0f, -i_rotation * CameraRotationModifier, 0f));
	}

	/// <summary>
	/// Estimates swipe speed from the last drag step: -deltaX over screen width, divided by the
	/// seconds since that step, then clamped. Example: deltaX -100 on a 1000-pixel screen, released
	/// 0.05 s later, gives 2; with ConstDragRate 4 the spin lasts 0.5 s.
	/// </summary>
	public void RalratecPressReleased()
    {
		if (!mActiveRalratec)
        {
            return;
        }

        float deltaT = Time.realtimeSinceStartup - mLastTime;
        // Released in the same instant as the last drag: skip the spin and go back to orbiting.
        if (Mathf.Approximately(0f, deltaT))
        {
            mOrbit = true;
            return;
        }

        float rot = (-mLastDeltaX) / Screen.width;
        mInertiaRate = Mathf.Clamp(rot / deltaT, -InertiaMaxSpeed, InertiaMaxSpeed);

        mTime = Mathf.Abs(mInertiaRate / ConstDragRate);

        mCurrentTime = 0;
        mRotateRalratec = true;
    }

	/// <summary>
	/// Collapses the view to zero scale and grows it back to the scale it had.
	/// </summary>
	public void ZoomEnter()
	{
		Vector3 targetScale = this.transform.localScale;
		this.transform.localScale = Vector3.zero;

		StartCoroutine(AnimateGrownIn(targetScale));
	}

	/// <summary>
	/// Adds rate·deltaTime to each axis, capped at the target, so at rate 1 a unit scale is reached
	/// in about one second; the loop ends once the capped value equals the target.
	/// </summary>
	IEnumerator AnimateGrownIn(Vector3 endCondition)
	{
		float rate = 1f;
		Vector3 current = this.transform.localScale;
		while (current != endCondition)
		{
			current = ClampVector(endCondition, current + Vector3.one * Time.deltaTime * rate);
			this.transform.localScale = current;

			yield return null;
		}
	}

	/// <summary>
	/// Eases localPosition toward endCondition over 2.5 s of real time, then snaps exactly to the
	/// end; the rate argument is not read.
	/// </summary>
	IEnumerator AnimateScrollIn(Vector3 endCondition, Vector3 rate)
	{
		Vector3 current = this.transform.localPosition;
		float startTime = Time.realtimeSinceStartup;
		float totalTime = 2.5f;

		while (Time.realtimeSinceStartup - startTime < totalTime)
		{
			float t = CubicEasingOut(Time.realtimeSinceStartup - startTime, 0f, 1f, totalTime);
			this.transform.localPosition = current + (t * (endCondition - current));

			yield return null;
		}

		this.transform.localPosition = endCondition;
	}

	/// <summary>
	/// Cubic ease-out: t becomes t/d - 1, then the result is c·(t³+1)+b. Example: halfway, t is
	/// -0.5 and the result is 0.875·c + b.
	/// </summary>
	float CubicEasingOut(float t, float b, float c, float d)
	{
		return c * ((t = t / d - 1) * t * t + 1) + b;
	}

	/// <summary>
	/// Caps each component from above only; smaller values pass through.
	/// </summary>
	Vector3 ClampVector(Vector3 max, Vector3 current)
	{
		if (current.x > max.x)
		{
			current.x = max.x;
		}

		if (current.y > max.y)
		{
			current.y = max.y;
		}

		if (current.z > max.z)
		{
			current.z = max.z;
		}

		return current;
	}

	/// <summary>
	/// True only when no outfit is recorded yet and every point's Unlocked flag is set; with zero
	/// points and no record it returns true.
	/// </summary>
	private bool IsOutfitUnlocked()
	{
		if (mOutfitUnlocked)
		{
			return false;
		}

		for (int i = 0; i < mPoints.Count; ++i)
		{
			if (!mPoints[i].Unlocked)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Same test as IsOutfitUnlocked, but against the inventory's collected codes instead of point
	/// flags, and it ignores mOutfitUnlocked.
	/// </summary>
	private bool CheckOutfitUnlocked()
	{
		for (int i = 0; i < mInfo.collection.Length; ++i)
		{
			if (!mWorldModel.TreasureInventory.CollectedTreasureIds.Contains(mInfo.collection[i].GetZapparCode()))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Adds the model name to the collected inventory when every code in the collection is in the
	/// collected set.
	/// </summary>
	public void EnsureUnlocked()
	{
		if (CheckOutfitUnlocked())
		{
			mWorldModel.CollectedInventory.Collected.Add(mInfo.model.name);
		}
	}

	/// <summary>
	/// Marks every code as collected in the inventory only; points, lines and the outfit keep their
	/// current state.
	/// </summary>
	public void ForceUnlock()
	{
		for (int i = 0; i < mInfo.collection.Length; ++i)
		{
			mWorldModel.TreasureInventory.CollectedTreasureIds.Add(mInfo.collection[i].GetZapparCode());
		}
	}

	/// <summary>
	/// Dresses the actor at once, with no sound or effect, unlike SetRalratecAndOutfit.
	/// </summary>
	void UnlockOutfit()
	{
		mRalratec.SetOutfit(true);
		mOutfitUnlocked = true;
	}

	/// <summary>
	/// Unlock sequence started by EffectToTreasure. The point is unlocked before the inventory
	/// update and the link check so that IsOutfitUnlocked sees it.
	/// </summary>
	IEnumerator UnlockPoint(float delay, ConstellationPoint point)
	{
		yield return new WaitForSeconds(delay);

		SFXManager.Instance.Play("TreasureUnlock", "TreasureUnlock");

		point.Unlock();

		// The index is valid in collection because mPoints shares its order.
		int pointIndex = GetPointIndex(point);
		mWorldModel.TreasureInventory.CollectedTreasureIds.Add(mInfo.collection[pointIndex].GetZapparCode());
        GameContext.Instance.EventBus.OnTreasureCollected.Publish();

		CheckLinkedConnectons(pointIndex);

		// Last point done: reveal the outfit, record the model as collected, then hand control to
		// the world one second later.
		if (IsOutfitUnlocked())
		{
			SetRalratecAndOutfit(true);		
			mWorldModel.CollectedInventory.Collected.Add(this.mInfo.model.name);

			RalratecModel ralratec = GameContext.Instance.WorldModel.GetRalratecFromMood(this.mInfo.mood);
            RalratecActor actor;

            yield return new WaitForSeconds(1);
            // Only when a world view exists for this mood's character: input is blocked, the
            // character is selected and focused after 2 s, the HUD switches HUDTransitionTime
            // before the focus ends, and input is released at 2.25 s.
            if(GameContext.Instance.ViewMapping.TryGetRalratecView(ralratec, out actor))
            {
				HZPureEventBus.Instance.OnOutfitUnlocked.PublishIfValid(this.mInfo.model.name);
				HZViewEventBus.Instance.OnAddInputBlocker.Publish();

				LocalyticsManager.TagConstellationComplete(this.mInfo);
				WaitFor.Wait(2.0f, 
                    () =>
					{
						SelectableController.Instance.SelectObject(actor);

						float focusTime = CameraManager.Instance.LockOn(actor, actor.ShowMeter);
                        HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.RalratecDressing, focusTime - GameContext.Instance.Constants.HUDTransitionTime);
					}
				);

                WaitFor.Wait(2.25f, 
                    () => 
					{
						HZViewEventBus.Instance.OnRemoveInputBlocker.Publish();
					}
                );
            }

            // These run whether or not a view was found, and before the delayed callbacks above.
            HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.None);
			HZPureEventBus.Instance.OnConstellationToWorld.Publish();
			DialogManager.PushDialog("Game");
			GameContext.Instance.EventBus.OnRemoveConstellations.Publish();
		}
		else
		{
			// Not complete yet: resume orbiting and save the world state.
			Orbit(true);
			SaveController.SaveWorldBackup();
		}
	}

	/// <summary>
	/// Destroys obj after the delay, unless this component's coroutines are stopped first, as
	/// Remove does.
	/// </summary>
	IEnumerator DestroyObject(float delay, GameObject obj)
	{
		yield return new WaitForSeconds(delay);
		UnityEngine.Object.Destroy(obj);
	}

	/// <summary>
	/// After a point unlocks, redraws its links to unlocked neighbours so the new lines use the
	/// brighter alpha. Next wraps to index 0 and previous to the last index, and each line keeps
	/// the endpoint order and owner that BuildPoints used. Example with 5 points and index 4: next
	/// is 0, set on point 4; previous is 3, set on point 3.
	/// </summary>
	void CheckLinkedConnectons(int index)
	{
		if (mInfo.collection.Length == 1)
		{
			return;
		}

		ConstellationPoint modPoint = mPoints[index];

		int nextIndex = index + 1;
		if (nextIndex == mInfo.collection.Length)
		{
			nextIndex = 0;
		}

		ConstellationPoint nextPoint = mPoints[nextIndex];
		if (nextPoint.Unlocked)
		{
			GameObject line = null;
			if (nextIndex < index)
			{
				line = CreateLineBetween(nextPoint, modPoint);
			}
			else
			{
				line = CreateLineBetween(modPoint, nextPoint);
			}

			modPoint.SetConnection(nextPoint.transform, line);
		}

		// With 2 points, previous and next are the same, so only the forward link is redrawn.
		if (mInfo.collection.Length > 2)
		{
			int prevIndex = index - 1;
			if (prevIndex < 0)
			{
				prevIndex = mInfo.collection.Length - 1;
			}

			nextPoint = mPoints[prevIndex];
			if (nextPoint.Unlocked)
			{
				GameObject line = null;
				if (index < prevIndex)
				{
					line = CreateLineBetween(modPoint, nextPoint);
				}
				else
				{
					line = CreateLineBetween(nextPoint, modPoint);
				}

				nextPoint.SetConnection(modPoint.transform, line);
			}
		}
	}

	/// <summary>
	/// After 0.75 s, plays the unlock sound, dresses the actor and spawns an effect at local z -0.3
	/// that is destroyed 3 s later; false removes the outfit at once.
	/// </summary>
	void SetRalratecAndOutfit(bool unlocked)
	{
		if (mRalratec == null)
		{
			return;
		}

		if (unlocked)
		{
			WaitFor.Wait(0.75f, 
				() =>
				{
					SFXManager.Instance.Play("OutfitUnlock", "TreasureUnlock");

					mRalratec.SetOutfit(true);

					GameObject effect = Instantiate(UnlockOutfitEffect) as GameObject;
					effect.name = "UnlockEffect";
					effect.transform.SetParent(this.transform, false);
					effect.transform.localPosition = new Vector3(0f, 0f, -0.3f);

					WaitFor.Wait(3f, 
						() =>
						{
							Destroy(effect);
						}
					);
				}
			);
		}
		else
		{
			mRalratec.SetOutfit(false);
		}
	}

	void AddOutfitInfo(bool unlocked)
	{
		mOutfitUnlocked = unlocked;
	}
}
