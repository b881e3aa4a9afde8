/*
 * Gives derived controllers shared game services, each read from one context supplied at
 * construction.
 */
using System;

public abstract class PureController {
    protected GameContext _context;

    public PureController(GameContext context) {
        _context = context;
    }

    /// <summary>
    /// Each access reads through _context, so nothing is cached and reassigning it takes effect
    /// immediately.
    /// </summary>
    protected WorldModel _worldModel { get { return _context.WorldModel; } }
    protected HZPureInputBus _inputBus { get { return _context.InputBus; } }
    protected HZPureEventBus _eventBus { get { return _context.EventBus; } }
    protected HZTimedEventBus _timedEventBus { get { return _context.TimedEventBus; } }
    protected Scheduler _scheduler { get { return _context.Scheduler; } }
    protected GameConstants _constants { get { return _context.Constants; } }
    protected ViewAssets _viewAssets { get { return _context.ViewAssets; } }

    /// <summary>
    /// Time comes from the world model, not the system clock.
    /// </summary>
    protected DateTime Now { get { return _worldModel.Now; } }
}
