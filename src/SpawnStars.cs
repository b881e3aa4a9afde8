using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class SpawnStars : MonoBehaviour {
    public Camera theCamera;
    public Transform star;

    private Transform container;

    /// <summary>
    /// Reuses an existing Stars child so stars are not scattered across several containers.
    /// </summary>
    private void Awake() {
        container = transform.Find("Stars");
        if ( container == null ) {
            var co = new GameObject( "Stars" );
            container = co.transform;
            container.SetParent( transform );
        }
    }
	// create 100 stars around the sphere at distances between 1 and 3
	// times the radius of the sphere around him. they face the given camera
	void Start
	() {
	    for ( int i = 0; i < 100; ++i ) {
            // Distance is 30 to 90 units from the world origin, since pos is a world position and
            // not relative to this object.
            var pos = Random.onUnitSphere * 30 * Random.Range( 1f, 3f );
            var ins = Instantiate( star, pos, Quaternion.identity );
	        ins.localScale *= Random.Range( .7f, 1f );

            ins.SetParent( container );
            // The star prefab must have a FaceCamera component, or this throws.
            ins.GetComponent<FaceCamera>().theCamera = theCamera;
	    }
	}
}
