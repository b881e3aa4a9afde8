/*
 * After a two-second delay, each configured effect event is tied to the view bus channel with the
 * same name, so that publishing on that channel plays the effect at the first argument's
 * transform. The channel's runtime generic arguments pick, by reflection, the matching BridgeN
 * method, which is closed over those types and invoked to add the subscription.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;

using Selrivia.Events;

[RequireComponent(typeof(EffectDispatcher))]
public class EffectEventBridge : ViewBehaviour
{
    [SerializeField]
    private EffectDispatcher _effectDispatcher;

    [SerializeField]
    private EffectConfigs _effectEvents;

    protected override void Init()
    {
        // The bus channels are read only after the delay, not during Init.
        StartCoroutine(DelayedBridge(2));
    }

    private IEnumerator DelayedBridge(float delay)
    {
        yield return new WaitForSeconds(delay);

        BridgeEvents();
    }

    private void BridgeEvents()
    {
        var channels = _viewBus.Channels;
        
        foreach (EffectConfig effectEvent in _effectEvents.Events)
        {
            // A configured name that is not a key in Channels throws KeyNotFoundException here.
            var parms = channels[effectEvent.EventName].GetType().GetGenericArguments();
            // The method name is built from the argument count, for example two type arguments
            // select Bridge2.
            var bridgeMethod = typeof(EffectEventBridge).GetMethod("Bridge" + parms.Length, BindingFlags.Instance | BindingFlags.NonPublic);
            var genericBridgeMethod = bridgeMethod.MakeGenericMethod(parms);

            genericBridgeMethod.Invoke(this, new object[] { channels[effectEvent.EventName], effectEvent });
        }
    }

    private void Bridge1<T>(Channel<T> channel, EffectConfig effectEvent) where T : Component
    {
        channel.Subscribe((t) =>
        {
            _effectDispatcher.Trigger(effectEvent, t.transform);
        });
    }

    private void Bridge2<T,U>(Channel<T, U> channel, EffectConfig effectEvent) where T : Component
    {
        channel.Subscribe((t, u) =>
        {
            _effectDispatcher.Trigger(effectEvent, t.transform);
        });
    }
}
