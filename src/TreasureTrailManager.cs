using UnityEngine;

public class TreasureTrailManager : MonoBehaviour {

	public TreasureTrail[] trails;

	//HACK: for the 2D to 3D, this might change next game. you need to know how to translate from the game camera to 
	//the foreground camera
	public Camera fgCamera;
	public Camera gameCamera;

	/// <summary>
	/// The last instance to wake becomes the target of the static calls.
	/// </summary>
	private static TreasureTrailManager i;
	private AudioSource audioSource;
	
	void Awake(){
		trails = GetComponentsInChildren<TreasureTrail>();
		audioSource = GetComponent<AudioSource>();
		i = this;
	}
	
	void Demo(){
		BeginFrom(new Vector3(-0.3f, 3.5f, -3.7f));
	}
	
	public static void BeginFrom(Vector3 origin){
		// The static calls do nothing when no manager exists.
		if(!i){
			return;
		}
		
		i.TravelToButtonFrom(origin);
	}
	
	public static void AbortBeginFrom(){
		if(!i){
			return;
		}
		
		i.Abort();
	}
	
	private void TravelToButtonFrom(Vector3 origin){
		//we cheat the depth here becasue the trails are perpendicular to the foreground camera
		//if this shits, just use a single depth plane

		Vector3 viewportPoint = gameCamera.WorldToViewportPoint(origin);
		Vector3 translatedPosition = fgCamera.ViewportToWorldPoint(viewportPoint);

		audioSource.Play();
		foreach(TreasureTrail t in trails){
			t.TravelFrom(translatedPosition);
		}
	}
	
	private void Abort(){
		foreach(TreasureTrail t in trails){
			t.Abort();
		}
	}
}
