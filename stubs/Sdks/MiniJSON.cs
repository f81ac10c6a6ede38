// Stand-in for Facebook.MiniJSON (the JSON reader that ships with the Facebook Unity SDK). A plain stand-in
// written from the caller in src (Functions.GetJsonDeserializedData), not recalled from the SDK's source:
// Newtonsoft's JToken underneath, turned into plain values: objects -> Dictionary<string, object>,
// arrays -> List<object>, integers -> long (double when too large), reals -> double, strings, bools and null.
// Invalid JSON gives null; whatever follows the first value is not read.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                // Dates and decimals stay as written: strings and doubles.
                using JsonTextReader reader = new JsonTextReader(new StringReader(json))
                {
                    DateParseHandling = DateParseHandling.None,
                    FloatParseHandling = FloatParseHandling.Double
                };
                JToken token = JToken.ReadFrom(reader);
                return ToPlain(token);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> members = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        members[property.Name] = ToPlain(property.Value);
                    }
                    return members;
                case JTokenType.Array:
                    List<object> items = new List<object>();
                    foreach (JToken item in token)
                    {
                        items.Add(ToPlain(item));
                    }
                    return items;
                case JTokenType.Integer:
                    object value = ((JValue)token).Value;
                    return value is long ? value : double.Parse(token.ToString(), CultureInfo.InvariantCulture);
                case JTokenType.Float:
                    return (double)token;
                case JTokenType.String:
                    return (string)token;
                case JTokenType.Boolean:
                    return (bool)token;
                default:
                    return null;
            }
        }
    }
}
