/*
 * A one-argument event channel. Publishing queues the argument and hands the channel to the shared
 * ChannelQueue, which calls InvokeNext to take one argument and pass it to every subscriber.
 * PublishIfValid first rejects null and then applies the optional validation function.
 */
using System;
using System.Collections.Generic;


namespace Selrivia.Events
{
    public class Channel<T> : IChannel
    {
        private Action<T> _listeners;
        /// <summary>
        /// Holds one entry per Publish, and InvokeNext removes them in the same FIFO order in which
        /// the ChannelQueue holds this channel.
        /// </summary>
        private Queue<T> _parmQueue1 = new Queue<T>();

        public string Name { get; set; }
        public EventBus Owner { get; set; }
        public ChannelQueue ChannelQueue { get; set; }
        public Func<T, bool> ValidationFunction;

        public void Publish(T parm1)
        {
            _parmQueue1.Enqueue(parm1);
            
            ChannelQueue.EnqueueForInvoke(this);
        }

        public bool PublishIfValid(T parm1)
        {
            if (IsValid(parm1))
            {
                Publish(parm1);

                return true;
            }

            return false;
        }

        public void PublishUntyped(params object[] untypedParameters)
        {
            // Only the first element is used; a value of another type makes the cast throw.
            Publish((T)untypedParameters[0]);

        }

        public void Subscribe(Action<T> listener)
        {
            _listeners += listener;
        }

        public void Unsubscribe(Action<T> listener)
        {
            _listeners -= listener;
        }

        public void InvokeNext()
        {
            // The argument is removed even when there are no listeners, so the queue stays in step
            // with the channel entries.
            var parm1 = _parmQueue1.Dequeue();

            if (_listeners != null)
            {
                _listeners(parm1);
            }
        }

        public bool IsValid(T parm1)
        {
            // Null fails before ValidationFunction is consulted, so that function never sees null.
            if (parm1 == null)
            {
                return false;
            }

            if (ValidationFunction != null)
            {
                return ValidationFunction(parm1);
            }

            return true;
        }
    }
}
