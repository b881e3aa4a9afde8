/*
 * Runs channel invocations one at a time, in publish order. The caller whose enqueue finds the
 * queue empty drains it; publishes made by listeners during that drain are appended and run
 * afterwards instead of nesting. An exception from a listener is logged, and draining goes on.
 * OnEmptied fires after each full drain.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Selrivia.Events
{
    public class ChannelQueue
    {
        private Queue<IChannel> _channelFiringQueue = new Queue<IChannel>();

        public event Action OnEmptied;

        public void EnqueueForInvoke(IChannel channel)
        {
            _channelFiringQueue.Enqueue(channel);

            // A count above one means a drain loop further up the call stack will reach this
            // channel, so this call returns at once.
            if (_channelFiringQueue.Count > 1)
            {
                return;
            }

            while (_channelFiringQueue.Count > 0)
            {
                IChannel nextChannelInvoke = _channelFiringQueue.Peek();

                try
                {
                    nextChannelInvoke.InvokeNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }

                // The channel is removed only after it has run, so the count stays at one or more
                // while its listeners publish.
                _channelFiringQueue.Dequeue();
            }

            if (OnEmptied != null)
            {
                OnEmptied();
            }
        }
    }
}
