/*
 * Shows the HUD's navigation items as a staggered column and highlights the one matching the
 * current HUD mode. The hide-and-seek item appears only when the selected pet's mood is ready.
 * Readiness is checked on each open, each refresh and each OnHideAndSeekReady event; the component
 * subscribes to that event on first open and unsubscribes on destroy.
 */
using UnityEngine;

public class VerticalNavagation : HudElement
{
    public NavigationItem[] _items;

    HeadsUpDisplay.Mode mMode;
    bool mShowing;
    bool mInitialized;

    void OnDestroy()
    {
        if(GameContext.Instance != null && GameContext.Instance.EventBus != null)
            GameContext.Instance.EventBus.OnHideAndSeekReady.Unsubscribe(OnHideSeekReady);
    }

    public void EnsureInitialized()
    {
        if(!mInitialized)
        {
            GameContext.Instance.EventBus.OnHideAndSeekReady.Subscribe(OnHideSeekReady);
            mInitialized = true;
        }
    }

    protected override bool OnModeChange( HeadsUpDisplay.Mode mode, bool showing)
	{
        // The same visibility with the same mode does nothing. The same visibility with a new mode
        // only refreshes the highlights when shown; when hidden, it falls through and closes
        // again.
        if(mShowing == showing)
        {
            if(mMode == mode)
                return showing;
            else
            {
                mMode = mode;
                if(mShowing)
                {
                    Refresh();
                    return showing;
                }
            }
        }
        mMode = mode;
        mShowing = showing;
        
         if(showing)
            Open();
        else
            Close();
 
        return showing;


	}

    private void Open()
    {
        EnsureInitialized();
        // Items slide in 0.1 s apart by array index, so index 3 opens after 0.3 s. Every item is
        // force-closed first so each open starts hidden.
        for(int index = 0; index < _items.Length; index++)
        {
            NavigationItem ni = _items[index];
            ni.Close(false);
			if(ni.TargetMode == HeadsUpDisplay.Mode.HideSeek)
			{
				if(IsHideSeekReady)
	            	ni.Open(index * 0.1f);
			}
			else
           		ni.Open(index * 0.1f);
        }
        Refresh();
    }

    private void Close()
    {
        for (int index = 0; index < _items.Length; index++)
        {
            _items[index].Close(false);
        }
    }

    private void Refresh()
    {
       for(int index = 0; index < _items.Length; index++)
        {
            NavigationItem ni = _items[index];
            ni.SetSelected(ni.TargetMode == mMode);
			if(ni.TargetMode == HeadsUpDisplay.Mode.HideSeek && IsHideSeekReady)
            	ni.Open(0);
        }
    }

    private void OnHideSeekReady()
    {
        SFXManager.Instance.Play("TreasureHuntEnabled", "TreasureHunt");
        if(mShowing)
            Refresh();
    }

    private bool IsHideSeekReady 
    {
		get
		{
			// Evaluating this runs ResetController.CheckReset and needs a selected RalratecActor,
			// since it reads that actor's Mood.
			ResetController.CheckReset();
	        Mood mood = SelectableController.Instance.GetSelected<RalratecActor>().Mood;
			return ResetController.RalratecIsReady(mood);
		}
	}
}
