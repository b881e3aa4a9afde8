/*
 * Controls one star sprite. Init sets its sprite, position and locked or unlocked look, Unlock
 * later switches it to the unlocked look, and LateUpdate resets its world rotation every frame. A
 * point can own one connection object, set by SetConnection and stretched toward the other point
 * by UpdateConnectionLine.
 */
using UnityEngine;

public class ConstellationPoint : MonoBehaviour
{
    public GameObject EffectObject;
    public ParticleSystem ScanEffect;
    public Vector3 OrbitAxis;
    public float RotationSpeed;
    public SpriteRenderer ConnectionDot;

    private SpriteRenderer mSpriteRenderer;
    private GameObject mConnection;
    private Transform mOtherPoint;
    private Vector3 mConnectionScale;
    private Vector3 mConnectionDirection;
    private Vector3 mCenter;
    private bool mUnlocked;
    private bool mScanned;

    public bool Unlocked
    {
        get { return mUnlocked; }
    }

    void LateUpdate()
    {
        //sprite always facing camera
        transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
    }

    public void Init(Sprite sprite, Vector3 position, Vector3 center, bool unlocked, bool scanned)
    {
        mSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
        mSpriteRenderer.sprite = sprite;
        Color color = mSpriteRenderer.color;
        transform.localPosition = position;

        mUnlocked = unlocked;
        mConnectionScale = Vector3.one;
        mCenter = center;
        mScanned = scanned;

        // Locked points get alpha 0.6 and _Saturation 0.6; reading .material gives this renderer
        // its own material instance.
        if (!mUnlocked)
        {
            color.a = 0.6f;
            mSpriteRenderer.material.SetFloat("_Saturation", 0.6f);
        }
        else
        {
            color.a = 1f;
            mSpriteRenderer.material.SetFloat("_Saturation", 1f);
        }

        mSpriteRenderer.color = color;

        // The effect object is shown only for unlocked points.
        EffectObject.SetActive(mUnlocked);
    }

    public float GetAngleFromCenter()
    {
        // Angle of the local x/z position around the origin in degrees; for example, (0, 0, 1)
        // gives 90.
        float angle = Mathf.Atan2(transform.localPosition.z, transform.localPosition.x);
        return angle * Mathf.Rad2Deg;
    }

    public void SetConnectionDotColor(Color color)
    {
        ConnectionDot.color = color;
    }

    public void SetConnection(Transform other, GameObject conneciton)
    {
        mOtherPoint = other;
        // The point owns its connection object, so any previous one is destroyed before the new
        // one is stored.
        if (mConnection != null)
        {
            Destroy(mConnection);
            mConnection = null;
        }
        mConnection = conneciton;
    }

    public void Unlock()
    {
        // Fetches the renderer here too, so Unlock also works if Init has not run.
        if (mSpriteRenderer == null)
        {
            mSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }

        mUnlocked = true;
        Color rgba = mSpriteRenderer.color;
        rgba.a = 1f;
        mSpriteRenderer.color = rgba;

        mSpriteRenderer.material.SetFloat("_Saturation", 1f);

        // Points already scanned also have their ScanEffect turned on.
        if (mScanned)
        {
            ScanEffect.gameObject.SetActive(true);
            EffectObject.SetActive(false);
        }

        EffectObject.SetActive(mUnlocked);
    }

    public void UpdateConnectionLine()
    {
        if (mOtherPoint == null)
        {
            return;
        }
        // For example, with this point at (4,0,0) and the other at the origin, the line is centred
        // at (2,0,0) and its z scale is 4. LookAt then aims its z axis at this point, so an object
        // one unit long in z spans the gap.
        mConnectionDirection = transform.position - mOtherPoint.transform.position;
        mConnection.transform.position = transform.position - (mConnectionDirection * 0.5f);
        mConnectionScale.z = mConnectionDirection.magnitude; 
        mConnection.transform.localScale = mConnectionScale;
        mConnection.transform.LookAt(transform);
    }
}
