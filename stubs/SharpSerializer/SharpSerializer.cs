// Stand-in for Polenter's SharpSerializer (SharpSerializer library): saves and loads an object graph to a file, with the work handed to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Polenter.Serialization
{
    /// <summary>A property (or public field) marked with it is neither saved nor loaded.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ExcludeFromSerializationAttribute : Attribute
    {
    }

    /// <summary>
    /// Saves a graph to a file and loads it back. What is kept of each object: its public instance
    /// properties that have a getter and a setter (the setter may be private; indexers are not
    /// kept), and its public writable fields; not members marked [ExcludeFromSerialization], nor
    /// members holding engine objects (UnityEngine.Object, or collections of them). Of an engine
    /// value type (UnityEngine namespace, e.g. Vector3) only read/write properties are kept, as
    /// its fields are not.
    /// Kept across a save and load: the concrete type behind an interface or base-class member,
    /// shared references and cycles (the same object comes back once), null members (left out, so
    /// a loaded object keeps what its constructor gave them), nullables, enums, arrays, lists,
    /// sets, dictionaries, DateTime with its Kind, TimeSpan. Objects are made through their
    /// parameterless constructor, public or not.
    /// The file is JSON text written whole (the binary flag changes nothing). One save or load runs
    /// at a time, so a background save cannot interleave with another.
    /// </summary>
    public class SharpSerializer
    {
        private static readonly object _lock = new object();

        private readonly JsonSerializer _serializer;

        public SharpSerializer(bool binary)
        {
            _serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = new PropertiesContractResolver(),
                TypeNameHandling = TypeNameHandling.Auto,
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
                PreserveReferencesHandling = PreserveReferencesHandling.All,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                NullValueHandling = NullValueHandling.Ignore,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
                DateParseHandling = DateParseHandling.None,
                Formatting = Formatting.Indented
            });
        }

        /// <summary>Writes the whole graph to the file, replacing it.</summary>
        public void Serialize(object data, string filename)
        {
            lock (_lock)
            {
                StringWriter text = new StringWriter();
                using (JsonTextWriter writer = new JsonTextWriter(text))
                {
                    // Declared as object, so the root's own type is written too.
                    _serializer.Serialize(writer, data, typeof(object));
                }
                File.WriteAllText(filename, text.ToString());
            }
        }

        /// <summary>Reads back the graph saved in the file; an empty or cut-off file throws.</summary>
        public object Deserialize(string filename)
        {
            lock (_lock)
            {
                using (StreamReader file = File.OpenText(filename))
                using (JsonTextReader reader = new JsonTextReader(file))
                {
                    return _serializer.Deserialize(reader, typeof(object)) ?? throw new InvalidDataException("No saved graph in " + filename);
                }
            }
        }

        private class PropertiesContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                HashSet<string> names = new HashSet<string>();
                foreach (PropertyInfo found in objectType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // A private setter declared in a base class shows only on the declaring type's property.
                    PropertyInfo property = found.DeclaringType == objectType ? found
                        : found.DeclaringType.GetProperty(found.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) ?? found;
                    if (property.GetIndexParameters().Length == 0 && property.GetGetMethod() != null
                        && property.GetSetMethod(true) != null && Kept(property, property.PropertyType)
                        && names.Add(property.Name))
                    {
                        members.Add(property);
                    }
                }
                if (objectType.Namespace == null || !objectType.Namespace.StartsWith("UnityEngine"))
                {
                    foreach (FieldInfo field in objectType.GetFields(BindingFlags.Public | BindingFlags.Instance))
                    {
                        if (!field.IsInitOnly && Kept(field, field.FieldType) && names.Add(field.Name))
                        {
                            members.Add(field);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            /// <summary>Arrays are written as plain lists: Json.NET cannot share an array by reference on load.</summary>
            protected override JsonArrayContract CreateArrayContract(Type objectType)
            {
                JsonArrayContract contract = base.CreateArrayContract(objectType);
                if (objectType.IsArray)
                {
                    contract.IsReference = false;
                }
                return contract;
            }

            private static bool Kept(MemberInfo member, Type type)
            {
                return !member.IsDefined(typeof(ExcludeFromSerializationAttribute), true) && !HoldsEngineObjects(type);
            }

            private static bool HoldsEngineObjects(Type type)
            {
                if (typeof(UnityEngine.Object).IsAssignableFrom(type))
                {
                    return true;
                }
                if (type.IsArray)
                {
                    return HoldsEngineObjects(type.GetElementType());
                }
                if (type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type))
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (HoldsEngineObjects(argument))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
    }
}
