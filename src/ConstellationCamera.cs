/*
 * Moves a camera along x either toward a target at constant Speed (linear or cubic ease-out) or
 * with a velocity that decays after a fling, clamped to bounds. Each frame it passes the x
 * movement to CameraManager.ApplyRotation, scaled by ParalaxModifier, so the globe turns with it.
 * Update runs whichever movement flag is set; SetTarget clears the velocity flag, and Init clears
 * both and caches the Camera.
 */
using UnityEngine;

public class ConstellationCamera : MonoBehaviour {

	public enum MovemenType
	{
		Lerp,
		EaseOut
	}

	public float Speed;
	public float ParalaxModifier;
	public float MaxSpeed;
	public float ConstDrag;

	private Camera mCamera;
	private Vector3 mTarget;
	private Vector3 mStart;
	
	/// <summary>
	/// mBounds.x is the minimum x and mBounds.width is used as the maximum x.
	/// </summary>
	private Rect mBounds;
	
	float mCurrentTime;
	float mTime;
	float mDrag;
	float mVelocity;

	MovemenType mType;

	bool mMoveToTarget;
	bool mMoveWithVelocity;

	void Update()
	{
	    if( mMoveToTarget )
        {
            MoveToTarget();
        }
        
        if( mMoveWithVelocity )
        {
            MoveWithVelocity();
        }
    }
    
	public Camera Camera
	{
		get { return mCamera; }
	}
	
	public Rect SetBounds
	{
		set{ mBounds = value; }
	}


	public bool SetMoveToTarget
	{
		set { mMoveToTarget = value; }
	}

	public bool SetMoveWithVelocity
	{
		set { mMoveWithVelocity = value; }
	}

    /// <summary>
    /// The Camera property stays null until Init has run.
    /// </summary>
    public void Init( Vector3 localPosition )
    {
		if( mCamera == null)
		{
			mCamera = (Camera) GetComponent( typeof( Camera ) );
		}

        // Stop any automatic movement.
        mMoveToTarget = false;
        mMoveWithVelocity = false;

        transform.localPosition = localPosition;
        
    }

    public void MoveTo( float x, float y, float z)
    {
        var v = new Vector3( x, y, z);
        
		MoveTo( v );
    }
    
    public void MoveTo( Vector3 position )
    {
        transform.position = position;
    }
    
    public void Rotate( Vector3 rotation )
    {
		// Yaw (y) becomes the horizontal drag delta, and scrolling at 500 amplifies small
		// movements.
		rotation = rotation * ParalaxModifier;

		CameraManager.Instance.ApplyRotation( new Vector2(rotation.y, rotation.x), new Vector3(500, 500) );

    }
    
	public void TranslateMove(float x, float y, float z)
	{
		var v = new Vector3( x, y, z);

		TranslateMove( v );

	}

	public void TranslateMove( Vector3 movement )
	{
		transform.Translate( movement );
	}
    
    /// <summary>
    /// Duration is distance divided by Speed, e.g. 10 units at Speed 5 gives 2 s; zero Speed is
    /// rejected before dividing.
    /// </summary>
    public void SetTarget( Vector3 target, MovemenType type)
    {
        
		if(Speed == 0)
        {
            Debug.LogWarning("Warning: Speed is 0, doing nothing");
            return;
        }

        mTarget = target;

        mStart = transform.position;
		float dist = (Vector3.Distance(mTarget, transform.position));
        
        mTime = dist / Speed;
        mCurrentTime = 0;
        
        mMoveToTarget = true;
        mMoveWithVelocity = false;

		mType = type;
      
    }
    
    /// <summary>
    /// Velocity is clamped to ±MaxSpeed and decays over |velocity|/ConstDrag seconds; e.g. rate 12,
    /// MaxSpeed 8 and ConstDrag 4 give 2 s. A zero rate gives zero time, so nothing starts.
    /// </summary>
    public void SetVelocity(float rate)
    {
        if(ConstDrag == 0)
        {
            Debug.Log("Warning: Const Drag is 0");
            return;
        }
    
        mVelocity = Mathf.Clamp(rate, -MaxSpeed, MaxSpeed);
        mTime = Mathf.Abs(mVelocity / ConstDrag);
    
        if(mTime == 0)
        {
            return;
        }
        
        mCurrentTime = 0;
        
        mMoveWithVelocity = true;
    }
    
    private void MoveWithVelocity()
    {
		// EaseOutCube(1, 0, p) works out to (1−p)³, so the speed factor falls from 1 to 0.125 at
		// halfway and 0 at the end. The speed is applied per frame, not per second.
		float t = EaseOutCube( 1, 0, (mCurrentTime/ mTime)  );
        
		if(t <= 0)
        {
            mMoveWithVelocity = false;
            return;
        }
        
        float speed = mVelocity * t;
        
        var position = transform.position;
        
        position.x += speed;

        // Reaching either bound pins the position and ends the fling.
        if (position.x <= mBounds.x)
        {
            position.x = mBounds.x;
            mMoveWithVelocity = false;
        }
        else if (position.x >= mBounds.width)
        {
            position.x = mBounds.width;
            mMoveWithVelocity = false;
        }
		
		transform.position = position;
		// Movement is divided by four times the aspect ratio before ApplyRotation scales it again
		// by screen size.
		this.Rotate(new Vector3(0, speed / (4f * Screen.width / Screen.height), 0));
        
        mCurrentTime += Time.deltaTime;
    }
    
    private void MoveToTarget()
    {
        if(mTime == 0)
        {
            Debug.LogWarning("Warning: Time is set to 0 will cause error");
            mMoveToTarget = false;
            return;
        }
         
		float t = mCurrentTime/ mTime;

        
		// Approximately catches accumulated float drift just below 1.
		if( Mathf.Approximately(t, 1) || t >= 1.0f)
        {
            transform.position = mTarget;
			mMoveToTarget = false;
            return;
        }

		var oldpos = transform.position;

        // On the first frame t is 0, so the position is unchanged and the rotation delta is zero.
        if( t != 0)
		{
			if( mType == MovemenType.Lerp )
			{
				transform.position = Vector3.Lerp(mStart, mTarget, t);
			}
			else if (mType == MovemenType.EaseOut)
			{
				transform.position = EaseOutCubic(mStart, mTarget, t);
			}
		}

		this.Rotate( new Vector3(0, ((transform.position.x - oldpos.x) / (4f * Screen.width / Screen.height)), 0) );

        mCurrentTime += Time.deltaTime;
    }

	/// <summary>
	/// Cubic ease-out: start + (end−start)·(1−(1−v)³); e.g. v 0.5 covers 0.875 of the way.
	/// </summary>
	private float EaseOutCube( float start, float end, float value )
	{
		value--;
		end -= start;
		return end * (value * value * value + 1) + start;
	}

	private Vector3 EaseOutCubic( Vector3 start, Vector3 end, float value )
	{
		value--;
		end -= start;
		return end * ( value * value * value +1) + start;
	}
}
