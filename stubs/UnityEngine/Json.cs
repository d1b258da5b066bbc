// A stand-in for the Unity engine: JsonUtility over System.Text.Json. Public and [SerializeField] fields are
// written; an engine object is written as its instance id and read back as the live object with that id.
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => Fields(obj).ToJsonString();

        public static T FromJson<T>(string json)
        {
            var node = JsonNode.Parse(json).AsObject();
            var result = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            foreach (var field in Engine.Serialized(typeof(T)))
            {
                if (!node.TryGetPropertyValue(field.Name, out var value) || value == null) continue;
                field.SetValue(result, typeof(Object).IsAssignableFrom(field.FieldType)
                    ? Engine.Components.Cast<Object>().Concat(Engine.Objects)
                        .FirstOrDefault(o => o.GetInstanceID() == (int)value["instanceID"])
                    : value.Deserialize(field.FieldType));
            }

            return result;
        }

        private static JsonObject Fields(object obj)
        {
            var json = new JsonObject();
            foreach (var field in Engine.Serialized(obj.GetType())) json[field.Name] = Node(field.GetValue(obj));
            return json;
        }

        private static JsonNode Node(object value) =>
            value is Object o ? new JsonObject { ["instanceID"] = o.GetInstanceID() } : JsonSerializer.SerializeToNode(value);
    }
}
