/*
 * Checks the channel bus. Channel fields declared by a subclass are filled and listed in Channels
 * under their field names. Listeners run in the order they subscribed, and a publish made inside a
 * listener waits until the current delivery ends. Validation can refuse a payload, and a
 * listener's exception goes to Console.Error without stopping deliveries already queued.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selrivia.Events;
using Xunit;

namespace Game.Tests
{
    public class EventBusTests
    {
        /// <summary>
        /// The fields are never assigned here, yet the tests subscribe to them at once, relying on
        /// EventBus to fill each declared channel.
        /// </summary>
        private class TestBus : EventBus
        {
            public Channel<int> Numbers;
            public Channel Ping;
        }

        [Fact]
        public void PublishReachesListenersInOrderAndNestedPublishWaits()
        {
            var bus = new TestBus();
            var seen = new List<string>();
            bus.Numbers.Subscribe(n => seen.Add("a" + n));
            bus.Numbers.Subscribe(n =>
            {
                seen.Add("b" + n);
                if (n == 1)
                {
                    bus.Ping.Publish();
                    seen.Add("after-nested");
                }
            });
            bus.Ping.Subscribe(() => seen.Add("ping"));

            bus.Numbers.Publish(1);

            // "ping" lands after "after-nested" because the nested Ping publish returned before
            // its listener ran.
            Assert.Equal(new[] { "a1", "b1", "after-nested", "ping" }, seen);
            Assert.Same(bus.Numbers, bus.Channels["Numbers"]);
        }

        [Fact]
        public void PublishIfValidDeliversNothingWhenValidationFails()
        {
            var bus = new TestBus();
            var seen = new List<int>();
            bus.Numbers.Subscribe(seen.Add);
            bus.Numbers.ValidationFunction = n => n > 0;

            Assert.False(bus.Numbers.PublishIfValid(-3));
            Assert.True(bus.Numbers.PublishIfValid(4));

            Assert.Equal(new[] { 4 }, seen);
        }

        [Fact]
        public void ListenerExceptionIsLoggedAndQueueGoesOn()
        {
            var bus = new TestBus();
            var seen = new List<int>();
            bus.Numbers.Subscribe(n =>
            {
                if (n == 1)
                {
                    // Publishing 2 before throwing shows that a queued delivery outlives the
                    // failure: seen ends as [2] and 1 is never added.
                    bus.Numbers.Publish(2);
                    throw new InvalidOperationException("listener failed");
                }
                seen.Add(n);
            });

            var error = new StringWriter();
            var old = Console.Error;
            // Console.Error is swapped for a StringWriter to capture the logged message, and the
            // finally block puts the old writer back even if Publish throws.
            Console.SetError(error);
            try
            {
                bus.Numbers.Publish(1);
            }
            finally
            {
                Console.SetError(old);
            }

            Assert.Equal(new[] { 2 }, seen);
            Assert.Contains("listener failed", error.ToString());
        }
    }
}
