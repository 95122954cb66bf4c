/*
 * Adapts a Newtonsoft.Json JsonSerializer to RestSharp's serializer and deserializer interfaces,
 * so request bodies are written and response bodies are read with the same injected settings.
 * Serialize writes an object into an in-memory string, and Deserialize parses the response's
 * Content string into T.
 */
using Newtonsoft.Json;
using RestSharp.Deserializers;
using RestSharp.Serializers;
using System.IO;

namespace SelmeDex
{
    /// <summary>
    /// Default JSON Serializer
    /// </summary>
    public class NewtonsoftJsonSerializer : ISerializer, IDeserializer
    {
        /// <summary>
        /// Used in both directions, so its settings govern null handling and naming on requests and
        /// responses alike.
        /// </summary>
        JsonSerializer serializer;

        public NewtonsoftJsonSerializer(JsonSerializer serializer)
        {
            this.serializer = serializer;
        }

        /// <summary>
        /// Always reports JSON; any value assigned to this property is discarded.
        /// </summary>
        public string ContentType
        {
            get { return "application/json"; }
            set { }
        }

        public string DateFormat { get; set; }

        public string Namespace { get; set; }

        public string RootElement { get; set; }

        public string Serialize(object obj)
        {
            using (var stringWriter = new StringWriter())
            using (var jsonTextWriter = new JsonTextWriter(stringWriter))
            {
                serializer.Serialize(jsonTextWriter, obj);

                return stringWriter.ToString();
            }
        }

        public T Deserialize<T>(RestSharp.IRestResponse response)
        {
            var content = response.Content;

            using (var stringReader = new StringReader(content))
            using (var jsonTextReader = new JsonTextReader(stringReader))
            {
                return serializer.Deserialize<T>(jsonTextReader);
            }
        }

        /// <summary>
        /// Default serializer
        /// </summary>
        public static NewtonsoftJsonSerializer Default
        {
            get
            {
                // Each read builds a new instance whose serializer omits null members, so a body
                // with a null field sends no key for that field.
                return new NewtonsoftJsonSerializer(new JsonSerializer
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
            }
        }


    }


}
