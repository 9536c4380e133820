/*
 * Json.NET converter that reads a value declared as an interface, or a list of one, by trying
 * concrete types in order. ReadJson buffers the current object or array as text. ReadNestedJson
 * deserializes that text as each candidate in turn with a fresh JsonSerializer and keeps the first
 * result that does not throw. For an array it first tries a whole List of one candidate; if none
 * fits, it reads each item on its own, so a list may mix types. Writing just delegates to the
 * serializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarmeTo.Model.DataTransferObjects.Responses.Converter
{
    // http://stackoverflow.com/questions/8030538/how-to-implement-custom-jsonconverter-in-json-net-to-deserialize-a-list-of-base
    public class InterfaceConverter : JsonConverter
    {
        /// <summary>
        /// Candidate types in priority order; the first type that deserializes without throwing
        /// wins.
        /// </summary>
        private readonly List<Type> _types;

        public InterfaceConverter(params Type[] types)
        {
            _types = new List<Type>();
            _types.AddRange(types);
        }

        public InterfaceConverter(Type type1)
        {
            _types = new List<Type> {type1};
        }

        public InterfaceConverter(Type type1, Type type2) : this(type1)
        {
            _types.Add(type2);
        }

        public InterfaceConverter(Type type1, Type type2, Type type3) : this(type1, type2)
        {
            _types.Add(type3);
        }

        public InterfaceConverter(Type type1, Type type2, Type type3, Type type4) : this(type1, type2, type3)
        {
            _types.Add(type4);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    // Any token other than an object start or array start, such as null or a
                    // string, yields null.
                    return ReadNestedJson(JObject.Load(reader).ToString(), false, objectType);
                case JsonToken.StartArray:
                    return ReadNestedJson(JArray.Load(reader).ToString(), true, objectType);
            }

            return null;
        }

        private object ReadNestedJson(string json, bool isList, Type objectType)
        {
            object jsonObject = null;
            Exception error = null;
            foreach (var t in _types)
            {
                // Each attempt needs its own reader, because a failed attempt leaves the previous
                // reader partly consumed.
                var jsonReader = new JsonTextReader(new StringReader(json));
                var targetType = isList ? typeof(List<>).MakeGenericType(t) : t;
                var serializer = new JsonSerializer();

                try
                {
                    jsonObject = serializer.Deserialize(jsonReader, targetType);
                    break;
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }

            if (!isList)
            {
                // For a single object, the last error is rethrown only when every candidate
                // failed.
                return jsonObject == null && error != null ? throw error : jsonObject;
            }

            // if jsonObject is an array return the array
            var listObject = Activator.CreateInstance(objectType);
            // Example: for [image, html] no single List type fits, so jsonObject stays null and
            // each item is read on its own, giving an ImageAdvertisment and then an
            // HtmlAdvertisment, both added through the list's Add method.
            var methodAdd = objectType.GetMethod("Add");
            // a list of mixed types is read item by item
            var enumerable = jsonObject as System.Collections.IEnumerable ??
                JArray.Parse(json).Select(item => ReadNestedJson(item.ToString(), false, objectType));

            foreach (var item in enumerable)
            {
                methodAdd.Invoke(listObject, new[] {item});
            }

            return listObject;
        }

        /// <summary>
        /// Accepts every type; in this code the converter is applied through the JsonConverter
        /// attribute on Advertisement.Content.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }
    }
}
