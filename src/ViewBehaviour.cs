using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base for views that need the game context; Init runs once the injecter hands over the context.
/// </summary>
public abstract class ViewBehaviour : MonoBehaviour
{
    /// <summary>
    /// Injecter will call Init as soon as context is available
    /// </summary>
    /// <param name="context"></param>
    public virtual void SetContextAndInit(GameContext context)
    {
        _context = context;
        Init();
    }

    protected abstract void Init();
    
    /// <summary>
    /// For convenience, lets views access things readily from their children too
    /// </summary>
    protected GameContext _context;
    
    /// <summary>
    /// These shortcuts read from the context, so they must not be used before SetContextAndInit has
    /// run.
    /// </summary>
    protected    WorldModel _worldModel     => _context.WorldModel;
    protected HZPureInputBus _inputBus     => _context.InputBus;
    protected HZPureEventBus _eventBus     => _context.EventBus;
    /// <summary>
    /// The view bus comes from its singleton, not the context, so it is usable before injection.
    /// </summary>
    protected HZViewEventBus _viewBus      => HZViewEventBus.Instance;
    protected  ViewMapping   _viewMapping  => _context.ViewMapping;
    protected GameConstants _constants     => _context.Constants;
    protected    ViewAssets  _viewAssets   => _context.ViewAssets;


    protected DateTime Now => _worldModel.Now;

}
