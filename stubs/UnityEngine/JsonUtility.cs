// Stand-in for UnityEngine.JsonUtility.ToJson/FromJson: public and [SerializeField] fields as Unity serialises them, written by Newtonsoft.Json; object references as {"instanceID":n}.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            NullValueHandling = NullValueHandling.Include
        };

        public static string ToJson(object obj)
        {
            if (obj == null)
                return string.Empty;
            // Unlike Unity, which throws an ArgumentException for engine objects other than
            // MonoBehaviour and ScriptableObject, this stub serialises any object it is given.
            return JsonConvert.SerializeObject(obj, Formatting.None, s_Settings);
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
                return default(T);
            // Unity throws an ArgumentException when T is abstract or derives from
            // UnityEngine.Object, while this stub passes every type straight to Newtonsoft.Json.
            return JsonConvert.DeserializeObject<T>(json, s_Settings);
        }

        sealed class UnityFieldResolver : DefaultContractResolver
        {
            static readonly ObjectReferenceConverter s_ReferenceConverter = new ObjectReferenceConverter();

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<Type> chain = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                    && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                List<MemberInfo> members = new List<MemberInfo>();
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (Cloner.IsUnitySerializedField(f))
                            members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                contract.MemberSerialization = MemberSerialization.Fields;
                return contract;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                List<JsonProperty> properties = new List<JsonProperty>();
                foreach (MemberInfo member in GetSerializableMembers(type))
                {
                    JsonProperty property = CreateProperty(member, memberSerialization);
                    property.Readable = true;
                    property.Writable = true;
                    property.Ignored = false;
                    Type fieldType = ((FieldInfo)member).FieldType;
                    if (typeof(Object).IsAssignableFrom(fieldType))
                        property.Converter = s_ReferenceConverter;
                    else if (ElementType(fieldType) != null && typeof(Object).IsAssignableFrom(ElementType(fieldType)))
                        property.ItemConverter = s_ReferenceConverter;
                    properties.Add(property);
                }
                return properties;
            }

            static Type ElementType(Type t)
            {
                if (t.IsArray)
                    return t.GetElementType();
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    return t.GetGenericArguments()[0];
                return null;
            }
        }

        sealed class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override bool CanRead
            {
                get { return false; }
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                Object reference = value as Object;
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(reference == null ? 0 : reference.GetInstanceID());
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
