/*
 * Turns a security Claim into a JSON object holding only its type and value, and builds a Claim
 * back from such an object, so the issuer and any other claim data are lost.
 */
using System.Security.Claims;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TorbeLia.Services
{
    public class ClaimJsonConverter : JsonConverter<Claim>
    {
        public override Claim Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using var document = JsonDocument.ParseValue(ref reader);
            // Property names match in any letter case, and a missing property yields an empty
            // string.
            string Get(string name) => document.RootElement.EnumerateObject()
                .FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase)).Value.ToString();
            return new Claim(Get("type"), Get("value"));
        }

        public override void Write(Utf8JsonWriter writer, Claim value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteString("type", value.Type);
            writer.WriteString("value", value.Value);
            writer.WriteEndObject();
        }
    }
}
