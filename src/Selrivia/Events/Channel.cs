using System;

namespace Selrivia.Events
{
    /// <summary>
    /// An argument-free event channel. Publish only hands the channel to the shared ChannelQueue,
    /// and InvokeNext calls every subscriber. There is no argument to test for null, so IsValid
    /// depends only on the optional validation function and is true when none is set.
    /// </summary>
    public class Channel : IChannel
    {
        private Action _listeners;

        public string Name { get; set; }
        public EventBus Owner { get; set; }
        public ChannelQueue ChannelQueue { get; set; }

        public Func<bool> ValidationFunction;

        public void Publish()
        {
            // There is no per-event data to store, so each enqueue simply leads to one call of the
            // listeners.
            ChannelQueue.EnqueueForInvoke(this);
        }

        public bool PublishIfValid()
        {
            if (IsValid())
            {
                Publish();

                return true;
            }

            return false;
        }

        public void PublishUntyped(params object[] untypedParameters)
        {
            // The untyped arguments are ignored.
            Publish();
        }

        public void Subscribe(Action listener)
        {
            _listeners += listener;
        }

        public void Unsubscribe(Action listener)
        {
            _listeners -= listener;
        }

        public void InvokeNext()
        {
            if (_listeners != null)
            {
                _listeners();
            }
        }

        public bool IsValid()
        {
            if (ValidationFunction != null)
            {
                return ValidationFunction();
            }

            return true;
        }
    }
}
