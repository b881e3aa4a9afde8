using System;
using System.Collections.Generic;

namespace Selrivia.Events
{
    /// <summary>
    /// A two-argument event channel. Publish pushes each argument onto its own queue and hands the
    /// channel to the shared ChannelQueue; InvokeNext later pops one value from each queue and
    /// passes the pair to subscribers. PublishIfValid rejects a null in either position and then
    /// applies the optional validation function to both values.
    /// </summary>
    public class Channel<T, U> : IChannel
    {
        private Action<T, U> _listeners;
        /// <summary>
        /// The two queues grow and shrink together, one entry each per Publish, so the same index
        /// in both belongs to the same call.
        /// </summary>
        private Queue<T> _parmQueue1 = new Queue<T>();
        private Queue<U> _parmQueue2 = new Queue<U>();

        public string Name { get; set; }
        public EventBus Owner { get; set; }
        public ChannelQueue ChannelQueue { get; set; }
        public Func<T, U, bool> ValidationFunction;
        
        public void Publish(T parm1, U parm2)
        {

            _parmQueue1.Enqueue(parm1);
            _parmQueue2.Enqueue(parm2);

            ChannelQueue.EnqueueForInvoke(this);
        }

        public bool PublishIfValid(T parm1, U parm2)
        {
            if (IsValid(parm1, parm2))
            {
                Publish(parm1, parm2);

                return true;
            }

            return false;
        }

        public void PublishUntyped(params object[] untypedParameters)
        {
            // Needs at least two elements, cast to T and U in that order; extra elements are
            // ignored.
            Publish((T)untypedParameters[0], (U)untypedParameters[1]);
        }

        public void Subscribe(Action<T, U> listener)
        {
            _listeners += listener;
        }

        public void Unsubscribe(Action<T, U> listener)
        {
            _listeners -= listener;
        }

        public void InvokeNext()
        {
            // Both values are dequeued before the listener check, so an unheard event still leaves
            // the queues aligned.
            var parm1 = _parmQueue1.Dequeue();
            var parm2 = _parmQueue2.Dequeue();

            if (_listeners != null)
            {
                _listeners(parm1, parm2);
            }
        }

        public bool IsValid(T parm1, U parm2)
        {
            // Either argument being null is enough to refuse publishing.
            if (parm1 == null)
            {
                return false;
            }

            if (parm2 == null)
            {
                return false;
            }

            if (ValidationFunction != null)
            {
                return ValidationFunction(parm1, parm2);
            }

            return true;
        }
    }
}
