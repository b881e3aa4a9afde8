/*
 * Manages one creature's request hint. The constructor makes sure a request exists, and each
 * active Update shows the current request once a random cooldown in wall-clock minutes has passed
 * since the last show. ShowRequest lets ResetController roll the day over first. It skips sending
 * when the creature is not ready but its daily reward is set, and otherwise draws a weighted
 * request if none is pending. The request type and last show time live in RalratecLogicData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HintUIRalratecLogic : HintUILogic
{
	private RalratecLogicData _logicData;
	private float _happyness;
	private Mood _mood;

	/// <summary>
	/// A null ralratecLogic starts fresh with no request and the show timer set to now; a non-null one
	/// is kept by reference, so changes made here land in the caller's data.
	/// </summary>
	public HintUIRalratecLogic(HZViewEventBus viewBus, Mood mood, Transform anchor, float happyness, RalratecLogicData ralratecLogic) : base(viewBus, anchor)
	{
		if (ralratecLogic == null)
		{
			_logicData = new RalratecLogicData();
		}
		else
		{
			_logicData = ralratecLogic;
		}
		_mood = mood;
		_happyness = happyness;
		_cooldownRequest = UnityEngine.Random.Range(30, 240);
		
		if (_logicData._currentType == HintType.NONE )
			GetNewRequest();

		SetCoolDownTimer();
		// RemoveRequest runs on every OnRalratecNewRequest publication, clearing the pending
		// request so the next ShowRequest draws a new one.
		HZPureEventBus.Instance.OnRalratecNewRequest.Subscribe(RemoveRequest);
	}

	public HintType CurrentRequest { get { return _logicData._currentType; } }

	public void ShowFeedMeHint()
	{
		_logicData._currentType = HintType.FRUIT;
		SendSingleHintRequest (new SingleHintRequest(_hintAnchor, _logicData._currentType, _mood, 5f, 1, false));
	}

	public void RemoveRequest()
	{
		_logicData._currentType = HintType.NONE;
	}
	
	public bool FullFillRequest(HintType type)
	{
		// A NONE current request satisfies nothing, even when the caller also passes NONE.
		if (_logicData._currentType == HintType.NONE)
			return false;
		
		return (type == _logicData._currentType);
	}
	
	public void FullFilledRequest(HintType type)
	{
		// Hide also clears _active, so the timed Logic stays off until Active(true) is called; the
		// delayed ShowRequest still sends the newly drawn request.
		Hide ();
		_logicData._currentType = HintType.NONE;
		GetNewRequest();
		
		WaitFor.Wait(0.5f, ()=>
          {
			ShowRequest();
		});
	}

	public RalratecLogicData LogicData()
	{
		return _logicData;
	}

	public void UpdateHappyness(float amount)
	{
		_happyness = amount;
	}

	public void ShowHideSeekHint()
	{
		_logicData._currentType = HintType.HIDESEEK;
		_logicData._lastShowRequest = DateTime.Now.ToUniversalTime();
		SendSingleHintRequest (new SingleHintRequest(_hintAnchor, HintType.HIDESEEK, _mood, 5f, 1, false));
	}

	public void ShowHideSeekStart()
	{
		_logicData._lastShowRequest = DateTime.Now.ToUniversalTime();
		SendSingleHintRequest (new SingleHintRequest(_hintAnchor, HintType.HUNTSTART, _mood, 3f, 1, false));
	}

	//
	// Protected
	//

	protected override void Logic()
	{
		if (_logicData == null)
			return;

		DateTime timeNow = DateTime.Now.ToUniversalTime();
		// The cooldown is in minutes of UTC wall-clock time: with 4.5, a request last shown at
		// time T shows again once now passes T plus 4.5 minutes, and a fresh 3 to 10 value is
		// drawn.
		if(_logicData._lastShowRequest.AddMinutes (_cooldownRequest).ToUniversalTime() < timeNow)
		{
			SetCoolDownTimer();
			_logicData._lastShowRequest = timeNow;
			ShowRequest ();
		}
	}

	public override void Show ()
	{
		ShowRequest();
	}

	protected override void SetCoolDownTimer()
	{
		_cooldownRequest = UnityEngine.Random.Range(3f, 10f);
	}

	public void ShowRequest()
	{
		ResetController.CheckReset ();
		if (!ResetController.RalratecIsReady (_mood) && ResetController.RalratecDailyReward (_mood))
		{
			return;
		}

		if(!HaveRequest())
			GetNewRequest();

		SendSingleHintRequest (new SingleHintRequest(_hintAnchor, _logicData._currentType, _mood, 5f, 1, false));
	}

	private bool HaveRequest()
	{
		return (_logicData._currentType != HintType.NONE);
	}

	private void GetNewRequest()
	{
		GetRequest();
	}
	
	private void GetRequest()
	{
		WorldModel worldModel = GameContext.Instance.WorldModel;

		// Before onboarding no request is picked, and ShowRequest then sends a hint with type
		// NONE.
		if (!worldModel.HasBeenOnboarded)
		{
			_logicData._currentType = HintType.NONE;
			return;
		}

		int fruit = FruitWeight(worldModel.FruitInventory.FruitCount (_mood)); 
		int pet = 1;
		int audio = 0;
		int dress = DressWeight(worldModel);
		
		int totalWeight = fruit + pet + audio + dress;
		// Integer Range excludes its maximum, so the roll is 1 to totalWeight. Example: with fruit
		// 5, pet 1, audio 0 and dress 1, the total is 7. Rolls 1 to 5 pick FRUIT, 6 picks PET and
		// 7 picks DRESSUP. Audio weight 0 means AUDIO is never picked.
		int random = UnityEngine.Random.Range(1, totalWeight+1);

		_logicData._currentType = HintType.NONE;
		if(random <= fruit)
			_logicData._currentType = HintType.FRUIT;
		else if(random <= fruit + pet)
			_logicData._currentType = HintType.PET;
		 else if(random <= fruit + pet + audio)
			_logicData._currentType = HintType.AUDIO;
		 else if(random <= fruit + pet + audio + dress)
			_logicData._currentType = HintType.DRESSUP;
	}
	private int FruitWeight (int count)
	{
		// At 0.90 happiness or more fruit drops out; otherwise more fruit held for this mood
		// raises the weight from 3 up to 6.
		if (_happyness >= 0.90f)
			return 0;
		
		if (count >= 10)
			return 6;
		if (count >= 5)
			return 5;
		if (count >= 2)
			return 4;
		
		return 3;
	}
	
	private int DressWeight(WorldModel world)
	{
		OutfitInfo[] outfits = GameContext.Instance.ViewAssets.Collectibles.GetOutfitDictionary()[_mood];

		for (int i = 0; i < outfits.Length; i++)
		{
			// Any collected outfit for this mood, matched by prefab name, gives dress-up a weight
			// of 1.
			if (world.CollectedInventory.Collected.Contains(outfits[i].Prefab.name))
				return 1;
		}
		
		return 0;
	}

	// Data
	public class RalratecLogicData
	{
		public RalratecLogicData ()
		{
			_lastShowRequest = DateTime.Now.ToUniversalTime();
			_currentType = HintType.NONE;
		}

		public RalratecLogicData(RalratecLogicData data)
		{
			_lastShowRequest = data._lastShowRequest;
			_currentType = data._currentType;
		}

		public DateTime _lastShowRequest { get; set; }
		public HintType _currentType { get; set; }
	}
}
