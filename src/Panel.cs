using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A node in a tree of menu screens: owns its direct child panels by GameObject name, switches
/// between them, keeps a back history, and reports in and out transitions through
/// TransitionComplete.
/// </summary>
public class Panel : MonoBehaviour
{
	public bool HasActiveSub
	{
		get
		{
			// True while a child panel is selected, even if that child is inactive or
			// mid-transition.
			return currentPanel != null ? true : false;
		}
		private set { }
	}

	public bool IsRunning { get; private set; } = false;
	public bool HasChildPanels
	{
		get
		{
			return _childPanels.Count > 0 ? true : false;
		}
		private set { }
	}
	public bool IsInitiated { get; protected set; } = false;

	//The panel to start with
	[SerializeField]
	protected Panel startPanel;

	//The out transition which is the longest
	PanelTransitionBase longestOutTransition;

	//The in transition which is the longest
	PanelTransitionBase longestInTransition;

	//childpanels
	protected Dictionary<string, Panel> _childPanels = new Dictionary<string, Panel>();

	//transition list (set when this panel or a sub panel transitions)
	List<PanelTransitionBase> panelTransitions = new List<PanelTransitionBase>();

	//history of transitions
	protected Stack<string> panelHistory = new Stack<string>();
	protected string dismissalPoint;

	//current panel name
	protected Panel currentPanel;
	/// <summary>
	/// Name passed to Activate; republished with this panel's name once the in transition finishes.
	/// </summary>
	string _previousPanel = string.Empty;

	// tracks if this panel is active or not
	bool _isActive = false;

	//can be used to add transition to another panel when this is completed
	protected UnityEvent _transitionComplete = new UnityEvent();

	//can be used to trigger transition to another panel when this is started
	public UnityEvent TransitionBegin = new UnityEvent();

	List<GameObject> subObjects = new List<GameObject>();
	List<GameObject> panelObjects = new List<GameObject>();

	bool waitingExitTransition = false;
	bool waitingInTransition = false;
	float waitStartTime;

	private string nextPanel = string.Empty;
	string initialPanelName = string.Empty;

	public Dictionary<string, Panel> GetChildPanels()
	{
		return _childPanels;
	}

	//the bloodline
	public UnityEvent TransitionComplete
	{
		get
		{
			return _transitionComplete;
		}
	}

	/// <summary>
	/// Initializes the panel (gets all child panels and adds them to a child panel Directory)
	/// sets the initiated value to true (places this panel within the ViewController tree so it can access children and parent correctly)
	/// </summary>
	/// <returns><c>true</c>, if panel was initiated , <c>false</c> otherwise.</returns>
	public virtual bool InitPanel()
	{
		// Only a warning: initialisation still goes on for a root panel.
		if (!gameObject.GetComponentInParent<Panel>())
			Debug.LogWarning(gameObject.name + " Doesn't have a parent panel, if there is no link to the Parent-bloodline to the panelview this won't work");
		//check for child panel
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);

			Panel childPanel = child.GetComponent<Panel>();

			if (childPanel != null)
			{
				// Keys are GameObject names, so two child panels with the same name make Add
				// throw.
				_childPanels.Add(childPanel.gameObject.name, childPanel);
			}
			else
			{
				// Non-panel children are forced active so their transitions run along with this
				// panel.
				child.gameObject.SetActive(true);
			}
		}

		if (startPanel != null)
		{
			currentPanel = startPanel;
		}
		// Transitions must be collected before DeactivateImmediately, which also marks the panel
		// as initiated.
		InitializeTransitions();

		DeactivateImmediately();

		return HasChildPanels;
	}

	/// <summary>
	/// Initializes transitions
	/// </summary>
	protected void InitializeTransitions()
	{
		//Get own transitions
		panelTransitions = new List<PanelTransitionBase>(GetComponents<PanelTransitionBase>());

		//Distinct child objects (write into panelobject list all child panels - write to subobject list all other objects)
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.GetComponent<Panel>() == false)
			{
				subObjects.Add(child.gameObject);
			}
			else
			{
				panelObjects.Add(child.gameObject);
			}
		}

		//get the children of the gameobjects (only 1 generation)
		for (int i = subObjects.Count, index = 0; index < i; index++)
		{
			GetNonPanelChildren(subObjects[index]);
			i = subObjects.Count;
		}

		//add the panel objects to the transitions as well
		subObjects.AddRange(panelObjects);

		//add transitions from all distinctly added child objects
		AddTransitionsFromGameObjects();

		//find the longest transition
		SetLongestTransitions();
	}

	/// <summary>
	/// Extracts child objects (1 generation)
	/// </summary>
	void GetNonPanelChildren(GameObject parentObject)
	{
		for (int i = 0; i < parentObject.transform.childCount; i++)
		{
			Transform child = parentObject.transform.GetChild(i);
			if (child.GetComponent<Panel>() == false)
			{
				subObjects.Add(child.gameObject);
			}
			else
			{
				panelObjects.Add(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Adds all transitionBaseComponents to the list
	/// </summary>
	void AddTransitionsFromGameObjects()
	{
		foreach (GameObject child in subObjects)
		{
			panelTransitions.AddRange(new List<PanelTransitionBase>(child.GetComponents<PanelTransitionBase>()));
		}
	}

	/// <summary>
	/// Sets the longest transition in among the in-transitions
	/// is used when activating panel to wait for this panel to end transition
	/// is used to determine if the panel should receive an event when a transition ends (in or out)
	/// </summary>
	void SetLongestTransitions()
	{
		//temp variable to hold largest time value
		float maxDuration = 0;

		//find the longest out transition of the panel (currentpanel gameobject and all child gameobjects)
		foreach (PanelTransitionBase transition in panelTransitions)
		{
			// The maxDuration == 0 test picks the first transition even with zero duration, so
			// longestOutTransition is set whenever any transition exists.
			if (transition.OutDuration > maxDuration || maxDuration == 0)
			{
				maxDuration = transition.OutDuration;
				longestOutTransition = transition;
			}
		}

		//check if there is a child panel and if it is longer than the longest of this panel - if so use that instead
		if (currentPanel != null && currentPanel.longestOutTransition != null && maxDuration < currentPanel.longestOutTransition.OutDuration)
		{
			longestOutTransition = currentPanel.longestOutTransition;
		}

		//reset temp variable
		maxDuration = 0;

		//find the longest in transition of the panel (currentpanel gameobject and all child gameobjects)
		foreach (PanelTransitionBase transition in panelTransitions)
		{
			if (transition.InDuration > maxDuration || maxDuration == 0)
			{
				maxDuration = transition.InDuration;
				longestInTransition = transition;
			}
		}

		//check if there is a child panel and if it is longer than the longest of this panel - if so use that instead
		if (currentPanel != null && currentPanel.longestInTransition != null && maxDuration < currentPanel.longestInTransition.InDuration)
		{
			longestInTransition = currentPanel.longestInTransition;
		}
	}

	/// <summary>
	/// Activate this panel and its sub panels.
	/// </summary>
	/// <param name="previousPanel">Name of the panel the transition comes from.</param>
	public void Activate(string previousPanel)
	{
		//if this panel is already active and does not have an active sub panel return
		if (_isActive && !HasActiveSub) return;
		_isActive = true;

		// Recomputed here because currentPanel may have changed since the last call.
		SetLongestTransitions();

		_previousPanel = previousPanel;

		//store the panel where the transition comes from as a variable
		if (previousPanel != name)
		{
			//store that a transition has occurred
			TransitionBegin.Invoke();

			//activate the panelgameobject
			gameObject.SetActive(true);

			//if there is a new regime and it has an active sub panel - listen to that panel instead
			if (HasActiveSub)
			{
				// The event is captured so the handler can clear every listener on it, its own
				// included, once it fires.
				var sender = currentPanel.TransitionComplete;
				currentPanel.TransitionComplete.AddListener(() => OnTransitionComplete(sender));
				//activate the new regime
				currentPanel.Activate(_previousPanel);

				//activate the in transition for this active panel
				foreach (PanelTransitionBase transition in panelTransitions)
				{
					transition.PlayIn();
				}
			}
			else
			{
				//no sub panel exists
				waitStartTime = Time.time;
				waitingInTransition = true;
				if (longestInTransition != null)
				{
					var sender = longestInTransition.TransitionComplete;
					longestInTransition.TransitionComplete.AddListener(() => OnTransitionComplete(sender));
				}
				//activate the in transition for this active panel
				foreach (PanelTransitionBase transition in panelTransitions)
				{
					transition.PlayIn();
				}
			}
		}
	}

	/// <summary>
	/// Deactivate the current panel.
	/// </summary>
	public void Deactivate()
	{
		_isActive = false;

		SetLongestTransitions();

		//store that a transition has occurred
		TransitionBegin.Invoke();

		//if there is an active sub panel it should deactivate first
		if (HasActiveSub)
		{
			var sender = currentPanel.TransitionComplete;
			currentPanel.TransitionComplete.AddListener(() => OnExitTransitionComplete(sender));
			currentPanel.Deactivate();

			//activate the out transition for this active panel
			foreach (PanelTransitionBase transition in panelTransitions)
			{
				transition.PlayOut();
			}
		}
		else
		{

			// With no own transitions, or the longest one owned by the child, it completes at once
			// and the out transitions are not played.
			if (!panelTransitions.Contains(longestOutTransition))
			{
				OnExitTransitionComplete(null);
				return;
			}
			//If there is a transition to another panel wait for that to finish
			waitStartTime = Time.time;
			waitingExitTransition = true;
			if (longestOutTransition != null)
			{
				// A disabled transition never runs Update and would never complete, so exit
				// finishes right away.
				if (longestOutTransition.isActiveAndEnabled)
				{
					var sender = longestOutTransition.TransitionComplete;
					longestOutTransition.TransitionComplete.AddListener(() => OnExitTransitionComplete(sender));
				}
				else
				{
					OnExitTransitionComplete(null);
				}
			}
			else
			{
				OnExitTransitionComplete(null);
			}
			//activate the out transition for the panel without sub panels
			foreach (PanelTransitionBase transition in panelTransitions)
			{
				transition.PlayOut();
			}
		}
	}

	bool DeactivateImmediately()
	{
		gameObject.SetActive(false);
		IsInitiated = true;
		return true;
	}

	/// <summary>
	/// Sets the current child panel
	/// </summary>
	/// <param name="targetPanelName">Panel name.</param>
	public bool SetPanel(string targetPanelName, bool addCurrentPanelToHistory)
	{
		// Returns false on null, self, or the current child; reselecting the current child only
		// raises completion.
		if (targetPanelName == null)
		{
			return false;
		}
		if (targetPanelName == gameObject.name)
		{
			return false;
		}

		if (currentPanel != null && targetPanelName == currentPanel.name)
		{
			OnTransitionComplete(null);
			return false;
		}

		initialPanelName = (currentPanel != null) ? currentPanel.name : string.Empty;

		//Add current panel to history
		if (addCurrentPanelToHistory && currentPanel != null) if (initialPanelName != string.Empty) panelHistory.Push(initialPanelName);

		nextPanel = targetPanelName;
		IsRunning = true;
		// With no current child, or one not in the dictionary, the next panel is shown at once;
		// otherwise it waits for the current child to finish its exit.
		if (string.IsNullOrEmpty(initialPanelName) || !_childPanels.ContainsKey(initialPanelName))
		{
			TransitionToNextPanel();
		}
		else
		{
			_childPanels[initialPanelName]._transitionComplete.AddListener(TransitionToNextPanel);
			_childPanels[initialPanelName].Deactivate();
		}
		return true;
	}
	//Transition to the next Panel
	void TransitionToNextPanel()
	{
		if (string.IsNullOrEmpty(nextPanel))
		{
			return;
		}
		// Only logged; the dictionary lookup below then throws for the missing key.
		if (!_childPanels.ContainsKey(nextPanel))
		{
			Debug.LogError("Panel: Cannot transition - " + nextPanel + " is missing!");
		}

		if (!string.IsNullOrEmpty(initialPanelName) && _childPanels.ContainsKey(initialPanelName))
		{
			// Removed so a later exit of the same child does not start this transition again.
			_childPanels[initialPanelName]._transitionComplete.RemoveListener(TransitionToNextPanel);
		}

		currentPanel = _childPanels[nextPanel];
		currentPanel.gameObject.SetActive(true);

		SetLongestTransitions();

		currentPanel.Activate(initialPanelName);

		IsRunning = false;
	}

	/// <summary>
	/// Tries the deepest panel first, then this panel's history; false means nothing is left to go
	/// back to. Throws if no child is selected.
	/// </summary>
	public virtual bool GoBack()
	{
		if (currentPanel.HasActiveSub)
		{
			//if the subpanel is there's already at first layer - started from main menu no further up
			if (!currentPanel.GoBack()) //see if subpanel has sub panel and can go back
			{
				if (panelHistory.Count > 0)
				{
					//change the actual main menu panel to the previous one
					HZViewEventBus.Instance.OnChangePanel.PublishIfValid(panelHistory.Pop(), false);
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return true;
			}
		}
		else
		{

			//This is the top most panel
			if (panelHistory.Count > 0)
			{
				HZViewEventBus.Instance.OnChangePanel.PublishIfValid(panelHistory.Pop(), false);
				return true;
			}
			else
			{
				return false;
			}
		}
	}
	void OnTransitionComplete(UnityEvent sender)
	{
		//stop waiting for transition
		waitingExitTransition = false;
		waitingInTransition = false;

		//fire event to complete transition of this panel
		_transitionComplete.Invoke();
		//remove listener on the sender
		if (sender != null)
			sender.RemoveAllListeners();

		HZViewEventBus.Instance.OnPanelTransitionFinished.Publish(_previousPanel, name);
	}

	void OnExitTransitionComplete(UnityEvent sender)
	{
		//stop waiting for transition
		waitingExitTransition = false;
		waitingInTransition = false;

		//fire event to complete transition of this panel
		_transitionComplete.Invoke();

		//remove listener on the sender
		if (sender != null)
			sender.RemoveAllListeners();

		//deactivate the panel
		gameObject.SetActive(false);
	}

	void Update()
	{
		if (waitingExitTransition || waitingInTransition)
		{
			float transitionTime = 0;
			if (waitingExitTransition && longestOutTransition != null)
			{
				// Time.deltaTime adds one frame of slack; with no known transition the wait is 3
				// seconds.
				transitionTime = longestOutTransition.OutDuration + Time.deltaTime;
			}
			else if (waitingInTransition && longestInTransition != null)
			{
				transitionTime = longestInTransition.InDuration + Time.deltaTime;
			}
			else
			{
				transitionTime = 3f;
			}
			//if the transition time over 2 frames is over the value set - end transition
			if (waitStartTime + transitionTime * 2 < Time.time)
			{
				if (waitingExitTransition)
				{
					OnExitTransitionComplete(null);
				}
				else if (waitingInTransition)
				{
					OnTransitionComplete(null);
				}
			}
		}
	}
}
