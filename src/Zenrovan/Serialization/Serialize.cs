/*
 * Stores an object graph under a PlayerPrefs key as JSON built from fields rather than properties.
 * Type names are written where the declared type differs, so Load can rebuild the concrete types.
 * The resolver takes every instance field up the base-type chain, forces each to be readable and
 * writable, and creates objects without running constructors or field initializers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace Zenrovan.Serialization
{
    /// <summary>
    /// Keeps an object graph as text in PlayerPrefs: the fields of each object with its type name,
    /// read back into objects made without running their constructors.
    /// </summary>
    public static class Serialize
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ContractResolver = new FieldResolver()
        };

        public static void Save(string key, object obj)
        {
            // Passing typeof(object) as the root type makes Auto typing write the root's type name
            // too, which Load needs because it deserializes to object.
            PlayerPrefs.SetString(key, JsonConvert.SerializeObject(obj, typeof(object), settings));
        }

        public static object Load(string key)
        {
            // A missing key reads as an empty string from PlayerPrefs.
            return JsonConvert.DeserializeObject(PlayerPrefs.GetString(key), settings);
        }

        private class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> fields = new List<MemberInfo>();
                // DeclaredOnly with this walk up the base types picks up private fields of base
                // classes, which a single GetFields call would skip.
                for (Type type = objectType; type != null; type = type.BaseType)
                {
                    fields.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                }
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                return contract;
            }
        }
    }
}
