// Helper for the Unity engine stand-in: lets an object keep a table of values that a copy of the
// object (Instantiate) does not share once either side writes to it.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class OwnedTable
    {
        /// <summary>
        /// Returns the table for writing. When the table was made by another object (the one this
        /// object was copied from), it is copied first, so the two no longer share it.
        /// </summary>
        public static Dictionary<TKey, TValue> Writable<TKey, TValue>(object owner, ref Dictionary<TKey, TValue> table, ref int ownerId)
        {
            int id = RuntimeHelpers.GetHashCode(owner);
            if (table == null)
            {
                table = new Dictionary<TKey, TValue>();
                ownerId = id;
            }
            else if (ownerId != id)
            {
                table = new Dictionary<TKey, TValue>(table);
                ownerId = id;
            }
            return table;
        }
    }
}
