using UnityEngine;

/// <summary>
/// Shows only the child items whose context matches the requested menu and animates their
/// transitions every frame.
/// </summary>
public class ContextualMenuView : ViewBehaviour
{
    private ContextualItem[] _contextualItems;

    private ContextualItem _currentMenu;

    private void Awake()
    {
        // Grab all children with the contextualItem controller
        _contextualItems = GetComponentsInChildren<ContextualItem>();
    }

    protected override void Init()
    {
        _viewBus.OnSetContextualMenu.Subscribe(SetTransitionStates);
        _viewBus.OnSetContextualMenuImmediate.Subscribe(SetTransitionStatesImmediate);
    }

    private void SetTransitionStates(ContextualMenuType type)
    {
        // If we're trying to set the tree contextual menu while there's a big bad around we set the bigbad contextual menu
        if (type == ContextualMenuType.Tree && _worldModel.BigBads.Count > 0)
        {
            type = ContextualMenuType.BigBad;
        }
        // Else if we're not checking on one of the first-level menus switch to the world menu
        else if (type != ContextualMenuType.Constellation && type != ContextualMenuType.Ralratec)
        {
            type = ContextualMenuType.World;
        }

        for (var i = 0; i < _contextualItems.Length; i++)
        {
            var contextItem = _contextualItems[i];
            contextItem.Showing = (contextItem.ShowOnContext == type);
        }
    }

    private void SetTransitionStatesImmediate(ContextualMenuType type)
    {
        // If we're trying to set the tree contextual menu while there's a big bad around we set the bigbad contextual menu
        if (type == ContextualMenuType.Tree && _worldModel.BigBads.Count > 0)
        {
            type = ContextualMenuType.BigBad;
        }
        // Else if we're not checking on one of the first-level menus switch to the world menu
        else if (type != ContextualMenuType.Constellation && type != ContextualMenuType.Ralratec)
        {
            type = ContextualMenuType.World;
        }
        
        for (var i = 0; i < _contextualItems.Length; i++)
        {
            var contextItem = _contextualItems[i];
            contextItem.Showing = (contextItem.ShowOnContext == type);
        }

        // A large time step finishes every transition in this one call.
        UpdateMenuItems(100);
    }

    private void Update()
    {
        UpdateMenuItems(Time.deltaTime);
    }

    private void UpdateMenuItems(float deltaTime)
    {
        for (var i = 0; i < _contextualItems.Length; i++)
        {
            _contextualItems[i].UpdateTransition(deltaTime);
        }
    }

    /// <summary>
    /// Casts each ralratec-context item to RalratecContextualItem, so any other item type with that
    /// context would throw.
    /// </summary>
    private void SetRalratecMenu(RalratecActor actor)
    {
        for (var i = 0; i < _contextualItems.Length; i++)
        {
            if (_contextualItems[i].ShowOnContext == ContextualMenuType.Ralratec)
            {
                ((RalratecContextualItem)_contextualItems[i]).SetRalratecMenu(actor.Mood);
            }
        }
    }
}
