/*
 * Holds shake events and a de-duplicated list of known event names.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShakeEvents : ScriptableObject {
	[SerializeField]
	private ShakeEvent[] _events;

	public ShakeEvent[] Events
	{
		get
		{
			return _events;
		}
	}

	[HideInInspector]
	public List< string > EventNames;

	public ShakeEvents()
	{
		// Seeds a placeholder name so it comes before every name AddEvents appends.
		EventNames = new List< string >();
		EventNames.Add( "-- Missing Event --" );
	}

	public void AddEvents( List< string > eventNames )
	{
		// Skips names already present, so each name appears once, in first-seen order.
		foreach ( string name in eventNames ) {
			if ( !EventNames.Contains( name ) ) {
				EventNames.Add( name );
			}
		}
	}
}
