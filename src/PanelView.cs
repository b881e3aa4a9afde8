/*
 * Root panel that records each nested panel name against its parent panel and changes the visible
 * panel by building the chain from the target up to this root. OnChangePanel builds that chain as
 * a stack. If a panel in the current chain is missing from the new one and has a parent other than
 * the root, that panel is deactivated and the new chain is applied when its TransitionComplete
 * fires. Otherwise the chain is applied at once, each parent setting its child. Transition begin
 * and finish events gate change and dismissal requests through the bus's validation functions.
 * Going back uses the panel history or falls back to the start panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelView : Panel
{
    [SerializeField]
    private Panel _primaryGamePanel;


    /// <summary>
    /// Set when a begun transition matches the chain top and the requested target, and cleared when
    /// the matching finish arrives. While set, change and dismissal requests fail validation.
    /// </summary>
    private bool _currentlyTransitioning;
    /// <summary>
    /// Parent walk limit for building the path from a panel up to this root.
    /// </summary>
    private int _maxHierachyDepth = 5;
    /// <summary>
    /// Panel name to parent panel, with top-level children mapped to this root. Lookups are by name
    /// only, so names must differ across the whole tree.
    /// </summary>
    Dictionary<string, Panel> _panelHierachy = new Dictionary<string, Panel>();

    /// <summary>
    /// Chain of shown panels with this root on top. Peek gives the name sent as a transition's
    /// start.
    /// </summary>
    private Stack<Panel> currentPanelStack = new Stack<Panel>();
    /// <summary>
    /// Chain built by the latest change; MakeActivePanelsSetPanels pops it down to the target.
    /// </summary>
    private Stack<Panel> panelStack = new Stack<Panel>();

	/// <summary>
	/// Last requested target; ValidateOnChangePanel rejects a request for the same name.
	/// </summary>
	private string currentTargetPanel = string.Empty;
	private string _TransitionStart = string.Empty, _TransitionEnd = string.Empty;

    private void Awake()
    {
        this.InitPanel();
    }

    public override bool InitPanel()
    {
		HZViewEventBus.Instance.OnChangePanel.Subscribe(OnChangePanel);
		HZViewEventBus.Instance.OnGoToDismissalPointPanel.Subscribe(OnGoToDismissalPointPanel);
		HZViewEventBus.Instance.OnGoBackPanels.Subscribe(OnGoBackPanels);

		HZViewEventBus.Instance.OnPanelTransitionBegan.Subscribe(OnPanelTransitionBegan);
		HZViewEventBus.Instance.OnPanelTransitionFinished.Subscribe(OnPanelTransitionFinished);

		// Change and dismissal requests sent with PublishIfValid go through these checks first.
		HZViewEventBus.Instance.OnGoToDismissalPointPanel.ValidationFunction = ValidateOnDismissal;
		HZViewEventBus.Instance.OnChangePanel.ValidationFunction = ValidateOnChangePanel;


		//Some kind of debugging. see if the second item has the same name
        for (int p = 0; p < this.transform.childCount; p++)
        {
            Transform child = this.transform.GetChild(p);
            Panel panel = child.GetComponent<Panel>();
            
            if (panel != null)
            {
                if (_childPanels.ContainsKey(panel.name))
                {
                    Debug.LogWarning("Already got: " + panel.name + " in the child panel list; Renaming the second panel");
                    // The renamed duplicate is left out of _childPanels, so it cannot be reached
                    // by name from this root.
                    panel.gameObject.name = panel.name + "_1";
                }
                else
                {
                    _childPanels.Add(panel.gameObject.name, panel);
                }

            }
            else
            {
                // Children that are not panels are switched on.
                child.gameObject.SetActive(true);
            }
        }

		
        this.IsInitiated = true;
		
        // Walks the tree after this root is marked initiated; the walk calls InitPanel on any
        // panel not yet initiated.
        this.CreatePanelHierachy();
		
        // The root is pushed last so it sits on top, the same order OnChangePanel builds.
        currentPanelStack.Push(startPanel);
        currentPanelStack.Push(this);
		
		
        if (_childPanels.Count > 0 && startPanel != null)
        {
            this.SetPanel(startPanel.name, true);
        }
		
		InitializeTransitions ();
		
        return true;
    }

    /// <summary>
    /// Maps each direct child panel to this root, then recurses into it with CheckChildForPanels.
    /// </summary>
    private void CreatePanelHierachy()
    {
        for (int p = 0; p < this.transform.childCount; p++)
        {
            Transform child = this.transform.GetChild(p);
            Panel panel = child.GetComponent<Panel>();

			
            if (panel != null)
            {
				if (_panelHierachy.ContainsKey(panel.name))
				{
					Debug.Log("Already got a panel with that name: " + panel.name);
				}
				else
				{
					_panelHierachy.Add(panel.name, this);
				}
				
                this.CheckChildForPanels(panel);

            }
        }
    }
    /// <summary>
    /// Initializes the panel if needed, records each of its child panels under it, and recurses
    /// depth-first. An uninitialized panel whose InitPanel returns false adds no children.
    /// </summary>
    private void CheckChildForPanels(Panel parentPanel)
    {
        if (!parentPanel.IsInitiated)
        {
            if (parentPanel.InitPanel())
            {
                foreach (KeyValuePair<string, Panel> child in parentPanel.GetChildPanels())
                {
                    // A panel name already in the hierarchy keeps its first recorded parent.
                    if (!_panelHierachy.ContainsKey(child.Key))
                    {
                        _panelHierachy.Add(child.Key, parentPanel);
                    }
                    this.CheckChildForPanels(child.Value);
                }
            }
        }
        else if (parentPanel.HasChildPanels)
        {
            foreach (KeyValuePair<string, Panel> child in parentPanel.GetChildPanels())
            {
                if (!_panelHierachy.ContainsKey(child.Key))
                {
                    _panelHierachy.Add(child.Key, parentPanel);
                }
                this.CheckChildForPanels(child.Value);
            }
        }
    }
    #region Panel Methods

    private void OnChangePanel(string targetPanelName, bool savePanelInHistory)
    {

		currentTargetPanel = targetPanelName;
		// The began event carries the current chain top and the new target; OnPanelTransitionBegan
		// uses them to mark a transition as running.
		HZViewEventBus.Instance.OnPanelTransitionBegan.Publish(currentPanelStack.Peek().name, currentTargetPanel);
		
        Panel panel;
        Panel parent;

		string parentPanelName = String.Empty;

        // A fresh stack on each call. The deferred listener below reads panelStack when it fires.
        panelStack = new Stack<Panel>();

        if (_panelHierachy.TryGetValue(targetPanelName, out parent))
        {

            // The target must also be in its parent's child table; otherwise the chain is left
            // unchanged.
            if (parent.GetChildPanels().TryGetValue(targetPanelName, out panel))
            {
                panelStack.Push(panel);
            }
            else
            {
                return;
            }

            if (parentPanelName != this.name)
            {
                parentPanelName = panel.name;
                // Walks up through the parents for at most _maxHierachyDepth steps and stops once
                // the root is pushed. For target C under B under the root, this pushes C, B, then
                // the root on top.
                for (int i = _maxHierachyDepth; i > 0; i--)
                {
                    if (_panelHierachy.TryGetValue(parentPanelName, out parent))
                    {
                        panelStack.Push(parent);
                        parentPanelName = parent.name;
                        
						if (parent.name == this.gameObject.name)
                        {
                            break;
                        }
                    }
                }
            }

            // Keeps the root on top even if the walk ran out of steps.
            if (!panelStack.Contains(this))
            {
                panelStack.Push(this);
            }
            
            string nameOfPanelToCheck = string.Empty;

            // A list copied from a stack is ordered top first, so the loop from the end starts at
            // the deepest shown panel.
            List<Panel> currentStack = new List<Panel>(currentPanelStack);

            for (int i = currentStack.Count - 1; i >= 0; i--)
            {

                if (!panelStack.Contains(currentStack[i]))
                {
                    
                    nameOfPanelToCheck = currentStack[i].name;

                    if (_panelHierachy.TryGetValue(nameOfPanelToCheck, out parent) && parent != this)
                    {
                        // The new chain waits for this panel's transition to finish before it is
                        // applied.
                        currentStack[i].TransitionComplete.AddListener(() =>
                        {
                            this.MakeActivePanelsSetPanels(savePanelInHistory); //the look-up reference gets dropped during deactivation, so call it before
                        });

                        // The stored chain is switched to the new one before Deactivate starts.
                        currentPanelStack = panelStack;

                        currentStack[i].Deactivate();

                        return;
                    }
                }
            }

            // No panel needs to leave first, so the new chain is applied now.
            currentPanelStack = panelStack;
            this.MakeActivePanelsSetPanels(savePanelInHistory);
        }
        else
        {

            // An unknown target falls back to the start panel when the start panel is in the
            // hierarchy.
            Panel startPanel;
            if (_panelHierachy.TryGetValue(this.startPanel.name, out startPanel))
            {
                this.OnChangePanel(this.startPanel.name, savePanelInHistory);
            }
        }
    }

    /// <summary>
    /// Pops from the root down, each popped panel setting the next panel as current, until only the
    /// target remains. With root, B, C: the root sets B, then B sets C.
    /// </summary>
    private void MakeActivePanelsSetPanels(bool savePanelInHistory)
    {
        Panel previous = panelStack.Peek();

        while (panelStack.Count > 1)
        {
            previous = panelStack.Pop();
            previous.SetPanel(panelStack.Peek().name, savePanelInHistory);
        }
    }

    /// <summary>
    /// The current panel first tries to go back within itself. If it cannot, the last history entry
    /// is requested. With no history, the start panel is set directly and false is returned.
    /// </summary>
    public override bool GoBack()
    {
        if (currentPanel.HasActiveSub)
        {
            if (!currentPanel.GoBack())
            {
                if (panelHistory.Count > 0)
                {
					Debug.Log("Set panel: " + panelHistory.Peek());
                    // The entry is popped before PublishIfValid, so it is gone even if validation
                    // rejects the request.
                    HZViewEventBus.Instance.OnChangePanel.PublishIfValid(panelHistory.Pop(), false);

                    return true;
                }
                else
                {
					Debug.Log("Set panel start");
					// Recorded as the target, so ValidateOnChangePanel rejects a request for the
					// start panel while it is shown.
					currentTargetPanel = startPanel.name;
                    this.SetPanel(startPanel.name, false);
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
            if (!currentPanel.GoBack())
            {
                if (panelHistory.Count > 0)
                {
                    HZViewEventBus.Instance.OnChangePanel.PublishIfValid(panelHistory.Pop(), false);

                    return true;
                }
                else
                {

					currentTargetPanel = startPanel.name;
                    this.SetPanel(startPanel.name, false);
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
    }

	private void OnPanelTransitionBegan(string startPanel, string endPanel)
	{
		// Only a transition from the current chain top to the requested target counts; other began
		// events are ignored.
		if (startPanel == currentPanelStack.Peek().name && endPanel == currentTargetPanel)
		{
			_TransitionStart = startPanel;
			_TransitionEnd = endPanel;

			_currentlyTransitioning = true;
		}
	}

	private void OnPanelTransitionFinished(string startPanel, string endPanel)
	{
		// Only the finish that matches the recorded begin clears the flag.
		if (startPanel == _TransitionStart && endPanel == _TransitionEnd)
		{
			_currentlyTransitioning = false;
		}
	}

    private void OnGoBackPanels(int panelsToGoBack)
    {
        this.GoBack();
    }

    private bool ValidateOnDismissal()
    {
        if (_currentlyTransitioning)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns to the last history entry, or to the start panel when the history is empty.
    /// </summary>
    private void OnGoToDismissalPointPanel()
    {
        bool reloadPrimaryPanel = false;

        if (reloadPrimaryPanel && _primaryGamePanel != null)
        {
            HZViewEventBus.Instance.OnChangePanel.PublishIfValid(_primaryGamePanel.name, false);
        }

        if (panelHistory.Count > 0)
        {
			HZViewEventBus.Instance.OnChangePanel.PublishIfValid(panelHistory.Pop(), false);
        }
        else
        {
			HZViewEventBus.Instance.OnChangePanel.PublishIfValid(startPanel.name, false);
        }
    }

    private bool ValidatePanelIsInHierachy(string targetPanel)
    {
		if (_panelHierachy.ContainsKey(currentTargetPanel))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rejects a repeat of the current target or any request during a transition. Asking for the
    /// same panel twice in a row therefore changes panels once.
    /// </summary>
    private bool ValidateOnChangePanel(string targetPanelName, bool saveToHistory)
    {
		if ((currentTargetPanel == targetPanelName) || _currentlyTransitioning)
        {
            return false;
        }

        return true;
    }

    #endregion //Panel Methods
}
