// Stand-in for the Localytics analytics SDK (LocalyticsUnity): records tagged events and profile attributes in memory (and logs each tag), sends nothing.
using System.Collections.Generic;

namespace LocalyticsUnity
{
    public static class Localytics
    {
        public enum ProfileScope
        {
            Application,
            Organization
        }

        /// <summary>One tagged event.</summary>
        public class TaggedEvent
        {
            public string Name;
            public Dictionary<string, string> Attributes;
            public long CustomerValueIncrease;
        }

        /// <summary>Every event tagged so far, oldest first.</summary>
        public static readonly List<TaggedEvent> TaggedEvents = new List<TaggedEvent>();

        /// <summary>Profile attributes by name: the last value set (a long or a string).</summary>
        public static readonly Dictionary<string, object> ProfileAttributes = new Dictionary<string, object>();

        public static bool LoggingEnabled { get; set; }

        /// <summary>True once the app has registered for analytics events.</summary>
        public static bool RegisteredForAnalyticsEvents { get; private set; }

        public static void RegisterForAnalyticsEvents()
        {
            RegisteredForAnalyticsEvents = true;
        }

        /// <summary>Records the event with a copy of its attributes.</summary>
        public static void TagEvent(string eventName, Dictionary<string, string> attributes, long customerValueIncrease)
        {
            UnityEngine.Debug.Log("Localytics: " + eventName + (attributes == null ? "" : " " + string.Join(", ", attributes)));
            lock (TaggedEvents)
            {
                TaggedEvents.Add(new TaggedEvent
                {
                    Name = eventName,
                    Attributes = attributes == null ? null : new Dictionary<string, string>(attributes),
                    CustomerValueIncrease = customerValueIncrease
                });
            }
        }

        public static void SetProfileAttribute(string attributeName, long attributeValue, ProfileScope scope)
        {
            lock (ProfileAttributes)
            {
                ProfileAttributes[attributeName] = attributeValue;
            }
        }

        public static void SetProfileAttribute(string attributeName, string attributeValue, ProfileScope scope)
        {
            lock (ProfileAttributes)
            {
                ProfileAttributes[attributeName] = attributeValue;
            }
        }
    }
}
