using System;
using System.Collections.Generic;

namespace Selrivia.Events
{
    /// <summary>
    /// A three-argument event channel. Each Publish pushes its arguments onto three parallel queues
    /// and hands the channel to the shared ChannelQueue, which calls InvokeNext to pop one value
    /// from each queue and deliver the triple to subscribers. PublishIfValid publishes only when
    /// none of the three arguments is null and the optional validation function, if set, returns
    /// true.
    /// </summary>
    public class Channel<T, U, V> : IChannel
    {
        private Action<T, U, V> _listeners;
        /// <summary>
        /// Kept in lockstep: every Publish adds to all three queues, and every InvokeNext removes
        /// from all three.
        /// </summary>
        private Queue<T> _parmQueue1 = new Queue<T>();
        private Queue<U> _parmQueue2 = new Queue<U>();
        private Queue<V> _parmQueue3 = new Queue<V>();

        public string Name { get; set; }
        public EventBus Owner { get; set; }
        public ChannelQueue ChannelQueue { get; set; }
        public Func<T, U, V, bool> ValidationFunction;

        public void Publish(T parm1, U parm2, V parm3)
        {
            _parmQueue1.Enqueue(parm1);
            _parmQueue2.Enqueue(parm2);
            _parmQueue3.Enqueue(parm3);

            ChannelQueue.EnqueueForInvoke(this);
        }

        public bool PublishIfValid(T parm1, U parm2, V parm3)
        {
            if (IsValid(parm1, parm2, parm3))
            {
                Publish(parm1, parm2, parm3);

                return true;
            }

            return false;
        }

        public void PublishUntyped(params object[] untypedParameters)
        {
            // The array must hold at least three values whose types match T, U and V, or the casts
            // throw.
            Publish((T)untypedParameters[0], (U)untypedParameters[1], (V)untypedParameters[2]);
        }

        public void Subscribe(Action<T, U, V> listener)
        {
            _listeners += listener;
        }

        public void Unsubscribe(Action<T, U, V> listener)
        {
            _listeners -= listener;
        }

        public void InvokeNext()
        {

            // The values are taken even with no subscribers, so the three queues stay aligned with
            // the ChannelQueue entries.
            var parm1 = _parmQueue1.Dequeue();
            var parm2 = _parmQueue2.Dequeue();
            var parm3 = _parmQueue3.Dequeue();

            if (_listeners != null)
            {
                _listeners(parm1, parm2, parm3);
            }
        }


        public bool IsValid(T parm1, U parm2, V parm3)
        {
            // The null checks run in argument order, and the validation function is reached only
            // when all three values are non-null.
            if (parm1 == null)
            {
                return false;
            }

            if (parm2 == null)
            {
                return false;
            }

            if (parm3 == null)
            {
                return false;
            }

            if (ValidationFunction != null)
            {
                return ValidationFunction(parm1, parm2, parm3);
            }

            return true;
        }
    }
}
