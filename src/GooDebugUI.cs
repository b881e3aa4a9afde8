/*
 * Debug IMGUI buttons that add fixed time spans to the world model's SkipAhead offset.
 */
using System;
using UnityEngine;

public class GooDebugUI : ViewBehaviour {
	[SerializeField] private bool _showSkipUI;

	public GooDebugUI() {
	}

	protected override void Init() {}

	private void OnGUI() {
		// Draws nothing until the view context has been set.
		if (_context == null)
		{
			return;
		}

		if ( _showSkipUI )
		{
			var skipTime = TimeSpan.Zero;
			if( GUILayout.Button("Skip ahead 10 sec") ) { skipTime = TimeSpan.FromSeconds(1*10); }
			if( GUILayout.Button("Skip ahead 1 min")  ) { skipTime = TimeSpan.FromMinutes(1);    }
			if( GUILayout.Button("Skip ahead 10 min") ) { skipTime = TimeSpan.FromMinutes(1*10); }
			if( GUILayout.Button("Skip ahead 1 hour") ) { skipTime = TimeSpan.FromHours(1);      }
            if( GUILayout.Button("Skip ahead 1 day") ) { skipTime = TimeSpan.FromHours(24);      }

            // A button returns true only on its click event, so most OnGUI passes add nothing. One
            // tap on "1 hour" adds 1:00:00 to SkipAhead.
            if (skipTime != TimeSpan.Zero)
			{
				_worldModel.SkipAhead = _worldModel.SkipAhead.Add(skipTime);
			}
		}
	}
}
