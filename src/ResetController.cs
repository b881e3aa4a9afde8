/*
 * Keeps daily state in a lazily created static singleton: spawn counts, per-mood reward and
 * readiness flags, and the two moods picked for hide and seek. All of it sits in a Model that Init
 * can swap in. Once UTC time passes the stored reset moment, Init or CheckReset clears counters
 * and flags and picks a new mood pair. It publishes each mood's selection and moves the reset to
 * the next 03:00 UTC.
 */
using System;

using UnityEngine;

public class ResetController
{
	private static ResetController _instance;
	private Model _model;

	private ResetController ()
	{
		_model = new Model ();
		// One day before the next 03:00 UTC always lies in the past, so the first CheckReset on a
		// fresh model triggers a reset.
		_model._nextReset = Next3AM();
		_model._nextReset = _model._nextReset.AddDays (-1);
	}

	//
	// Public
	//

	public ResetController Instance { get { Create (); return _instance; } }

	public static void Init(Model model)
	{
		Create ();
		
		// The passed model replaces the constructor's one; a reset runs only if its stored moment
		// has passed, but the selection is published either way.
		_instance._model = model;

		DateTime timeNow = DateTime.Now.ToUniversalTime();
		if (timeNow > _instance._model._nextReset) 
		{
			ResetTimers();
			_instance._model._nextReset = Next3AM();
			
			Debug.Log("Next Reset @ " + _instance._model._nextReset.ToString());
		}

		SendSelectRalratecEvent ();
	}

	public static void ResetTriggers()
	{
		Create ();
		
		// Resets regardless of the stored reset time and stores the model on WorldModel.
		ResetTimers();
		_instance._model._nextReset = Next3AM();
		
		GameContext.Instance.WorldModel.ResetControllerModel = _instance._model;
		Debug.Log("Triggers Reset - Next Timed @ " + _instance._model._nextReset.ToString());
	}

	public static void CheckReset()
	{
		Create ();
		
		DateTime timeNow = DateTime.Now.ToUniversalTime();
		if (timeNow > _instance._model._nextReset) 
		{
			ResetTimers();
			_instance._model._nextReset = Next3AM();

			Debug.Log("Next Reset @ " + _instance._model._nextReset.ToString());

			SendSelectRalratecEvent ();
			GameContext.Instance.WorldModel.ResetControllerModel = _instance._model;
		}
	}

	public static Model GetModel()
	{
		Create ();
		
		return _instance._model;
	}

	//LD + BB
	public static int LDSpawns { get { Create (); return _instance._model._LDspawns; } set { if(_instance == null) return; _instance._model._LDspawns = value; } }
	public static int BBSpawns { get { Create (); return _instance._model._BBspawns; } set { if(_instance == null) return; _instance._model._BBspawns = value; } }
	
	//Trees
	public static bool TreeDailyReward(Mood mood) { Create (); if(_instance._model._TreeDailyRewards == null) _instance._model._TreeDailyRewards = new bool[9]; return _instance._model._TreeDailyRewards[(int)mood]; }
	public static void TreeDailyReward(bool value, Mood mood) { if(_instance == null || _instance._model._TreeDailyRewards == null) return; _instance._model._TreeDailyRewards[(int)mood] = value; }
	
	//Hemkas
	public static bool RalratecDailyReward(Mood mood) { Create (); if(_instance._model._RalratecDailyRewards == null) return false; return _instance._model._RalratecDailyRewards[(int)mood]; }
	public static void RalratecDailyReward(bool value, Mood mood) { Create (); if(_instance._model._RalratecDailyRewards == null) _instance._model._RalratecDailyRewards = new bool[9]; _instance._model._RalratecDailyRewards[(int)mood] = value; }
	
	public static bool RalratecSelectedForHunt(Mood mood)
	{
		if(mood == _instance._model._selectedHemkas[0])
			return true;

		if(mood == _instance._model._selectedHemkas[1])
			return true;
		
		return false;
	}

	/// <summary>
	/// Returns false until RalratecReady has stored a value, without creating the instance.
	/// </summary>
	public static bool RalratecIsReady (Mood mood) { if(_instance == null || _instance._model._RalratecReady == null) return false; return _instance._model._RalratecReady[(int)mood]; }
	public static void RalratecReady (bool value, Mood mood) { Create (); if(_instance._model._RalratecReady == null) _instance._model._RalratecReady = new bool[9]; _instance._model._RalratecReady[(int)mood] = value; }

	//
	// Private
	//
	private static void Create()
	{
		if (_instance == null)
			_instance = new ResetController ();
	}

	private static DateTime Next3AM()
	{
		DateTime timeNow = DateTime.Now.ToUniversalTime();
		
		
		// Today's 03:00 UTC, or tomorrow's if that has passed. At 01:30 UTC this gives 03:00 the
		// same day, and at 05:00 UTC it gives 03:00 the next day.
		DateTime resetTime = new DateTime (timeNow.Year, timeNow.Month, timeNow.Day, 3, 0, 0, DateTimeKind.Utc).ToUniversalTime ();
		if (resetTime < timeNow)
			resetTime = resetTime.AddDays (1).ToUniversalTime ();
		
		return resetTime;
	}

	private static void ResetTimers()
	{
		_instance._model._BBspawns = 0;
		_instance._model._LDspawns = 0;

		ResetTreeDailyRewards ();
		SelectHemkas ();
		ResetRalratecMeters ();
		ResetRalratecReady ();

		SendSelectRalratecEvent ();

		_instance._model._MoodChangeDailyReward = false;
	}

	private static void ResetTreeDailyRewards()
	{
		if (_instance == null || _instance._model._TreeDailyRewards == null)
			return;
		
		for (int i = 0; i < _instance._model._TreeDailyRewards.Length; i++) 
		{
			_instance._model._TreeDailyRewards [i] = false;
			// Clears the matching garden tree's flag too, so MoodGardens needs an entry at every
			// index of the array.
			GameContext.Instance.WorldModel.MoodGardens[i].Tree.DailyReward = false;
		}
	}

	private static void SelectHemkas()
	{
		WorldModel world = GameContext.Instance.WorldModel;

		// Unlocked trees so it grows
		Mood[] treeMoods = world.UnlockedTreeMoods ();
		Mood m0 = Mood.Other;
		// The first mood comes from the unlocked tree moods, falling back to FunnySunbeam when
		// there are none.
		if (treeMoods == null || treeMoods.Length == 0) 
		{
			m0 = Mood.FunnySunbeam;
		} 
		else 
		{
			m0 = treeMoods [UnityEngine.Random.Range (0, treeMoods.Length)];
		}
		
		Mood[] newHemkas = new Mood[2];
		newHemkas [0] = m0;
		
		// Redraws from the values 0 to 8 until it differs from the first, so the pair is always
		// distinct.
		do 
		{
			newHemkas [1] = (Mood)UnityEngine.Random.Range(0, 9);
		} while(newHemkas [0] == newHemkas [1]);
		
		_instance._model._selectedHemkas = newHemkas;
	}

	private static void SendSelectRalratecEvent()
	{
		HZPureEventBus bus = HZPureEventBus.Instance;
		if (bus == null)
			return;
		
		Debug.Log ("Selected hemkas - " + _instance._model._selectedHemkas [0].ToString () + " " + _instance._model._selectedHemkas [1].ToString ());
		
		for(int i = 0; i < 9; i++)
		{
			var mood = (Mood)i;
			// Each of the nine moods is published with true only when it is one of the two
			// selected.
			var selected = mood == _instance._model._selectedHemkas[0] | mood == _instance._model._selectedHemkas[1];
			bus.OnRalratecSetHideSeek.PublishIfValid(mood, selected);
		}
	}

	private static void ResetRalratecMeters()
	{
		if(_instance._model._RalratecDailyRewards == null)
			return;
		
		for(int i = 0; i < _instance._model._RalratecDailyRewards.Length; i++)
			_instance._model._RalratecDailyRewards[i] = false;
	}

	private static void ResetRalratecReady()
	{
		if (_instance == null || _instance._model._RalratecReady == null)
			return;
		
		for(int i = 0; i < _instance._model._RalratecReady.Length; i++)
		{
			_instance._model._RalratecReady[i] = false;
		}
	}
	
	//
	// Model
	//
	public class Model
	{
		public Model()
		{
		}

		// Timer
		public DateTime _nextReset { get; set; }

		// Spawn limits
		public int _LDspawns { get; set; }
		public int _BBspawns { get; set; }

		// Tree rewards
		public bool[] _TreeDailyRewards { get; set; }

		// Meter rewards
		public bool[] _RalratecDailyRewards { get; set; }
		public bool[] _RalratecReady { get; set; }
		public bool _MoodChangeDailyReward { get; set; }

		// Hide and Seek
		public Mood[] _selectedHemkas { get; set; }
	}
}
