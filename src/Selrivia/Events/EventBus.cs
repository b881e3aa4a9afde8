/*
 * Gives each bus subclass a name-to-channel map built by reflection over its public fields of
 * channel types. Fields left null are filled with new instances, and every channel takes its
 * field's name, this bus as owner and the one static ChannelQueue. Because that queue is static,
 * all buses share one firing order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

namespace Selrivia.Events
{
    public class EventBus
    {
        public static ChannelQueue ChannelQueue = new ChannelQueue();

        public Dictionary<string, IChannel> Channels { get; private set; }   

        public EventBus()
        {
            Channels = new Dictionary<string, IChannel>();

            // GetFields with no flags returns only public fields, so private channel fields are
            // never registered.
            var fields = GetType().GetFields();

            foreach (var field in fields)
            {
                if (typeof(IChannel).IsAssignableFrom(field.FieldType))
                {
                    var channel = field.GetValue(this) as IChannel;

                    if (channel == null)
                    {
                        // A channel type must have a parameterless constructor for this to work.
                        channel = Activator.CreateInstance(field.FieldType) as IChannel;

                        field.SetValue(this, channel);
                    }

                    channel.Name = field.Name;
                    channel.Owner = this;
                    channel.ChannelQueue = EventBus.ChannelQueue;
                    
                    // The key is the field name, which is what lookups by event name elsewhere
                    // must match.
                    Channels.Add(channel.Name, channel);
                }
            }
        }
    }
}
