// Stand-in for the ZENVOTRA REST API: the in-memory store of JSON documents per entity.
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Primitives;

namespace ZenvotraApi;

/// <summary>Documents per entity, loaded from the {Entity}.json files (an array each, comments allowed); names are camelCase and matched case-insensitively.</summary>
public sealed class Store
{
    static readonly StringComparison IC = StringComparison.OrdinalIgnoreCase;
    internal static readonly JsonNodeOptions Opts = new() { PropertyNameCaseInsensitive = true };
    readonly Dictionary<string, List<JsonObject>> _docs = new(StringComparer.OrdinalIgnoreCase);
    public object Sync { get; } = new();

    public Store(string dataPath)
    {
        if (!Directory.Exists(dataPath)) return;
        foreach (var file in Directory.GetFiles(dataPath, "*.json"))
            if (Norm(JsonNode.Parse(File.ReadAllText(file), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip })) is JsonArray items)
                All(Path.GetFileNameWithoutExtension(file)).AddRange(items.OfType<JsonObject>().Select(o => (JsonObject)o.DeepClone()));
    }

    /// <summary>The live list of an entity's documents (created empty when unknown).</summary>
    public List<JsonObject> All(string entity) =>
        _docs.TryGetValue(entity, out var list) ? list : _docs[entity] = new List<JsonObject>();

    public JsonObject? Find(string entity, Func<JsonObject, bool> match) => All(entity).FirstOrDefault(match);

    /// <summary>Documents whose properties match the query: a parameter naming a property of the entity (or an alias:
    /// parameter → further property names, any of) must equal it; one naming none is ignored, or fails when strict,
    /// or is a "contains" term over string properties for search/searchTerm and when search is set.</summary>
    public IEnumerable<JsonObject> Match(string entity, IEnumerable<KeyValuePair<string, StringValues>> query,
        IReadOnlyDictionary<string, string[]>? aliases = null, bool strict = false, bool search = false)
    {
        var docs = All(entity);
        var known = docs.SelectMany(d => d.Select(p => p.Key)).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var tests = query.Select(q => (Props: new[] { q.Key }.Concat(aliases?.GetValueOrDefault(q.Key) ?? []).Where(known.Contains).ToList(),
            Values: q.Value, Search: search || q.Key.Equals("search", IC) || q.Key.Equals("searchTerm", IC))).ToList();
        return docs.Where(d => tests.All(t => t.Props.Count > 0 ? t.Props.Any(p => d.ContainsKey(p) && Equal(d[p], t.Values))
            : t.Search ? t.Values.All(v => string.IsNullOrEmpty(v) || d.Any(p => p.Value is JsonValue j && j.GetValueKind() == JsonValueKind.String && Text(j).Contains(v, IC)))
            : !strict)).ToList();
    }

    static bool Equal(JsonNode? n, StringValues values) =>
        n is JsonArray arr ? arr.Any(e => Equal(e, values)) : values.Any(v => Text(n).Equals(v ?? "", IC));

    /// <summary>Replace by key, or insert with a new key when the key is empty or missing. Returns the stored document.</summary>
    public JsonObject Upsert(string entity, JsonObject doc, string? keyName = null)
    {
        var list = All(entity);
        var key = keyName ?? KeyName(entity, doc);
        if (IsEmpty(doc[key]))
            doc[key] = key.EndsWith("Id", StringComparison.Ordinal)
                ? (JsonNode)(list.Select(d => long.TryParse(Text(d[key]), out var n) ? n : 0).DefaultIfEmpty(0).Max() + 1)
                : Guid.NewGuid().ToString();
        var i = list.FindIndex(d => Text(d[key]).Equals(Text(doc[key]), IC));
        if (i >= 0) list[i] = doc; else list.Add(doc);
        return doc;
    }

    public int Delete(string entity, Func<JsonObject, bool> match) => All(entity).RemoveAll(d => match(d));

    /// <summary>Key of entity E: {E}Guid, else {E}Id (on this document or a stored one), else the first *Guid property, else {E}Guid.</summary>
    public string KeyName(string entity, JsonObject doc)
    {
        var e = JsonNamingPolicy.CamelCase.ConvertName(entity);
        bool Has(string k) => doc.ContainsKey(k) || All(entity).Any(d => d.ContainsKey(k));
        return Has(e + "Guid") ? e + "Guid" : Has(e + "Id") ? e + "Id"
            : doc.Select(p => p.Key).FirstOrDefault(k => k.EndsWith("Guid", IC)) ?? e + "Guid";
    }

    public static bool IsEmpty(JsonNode? n) => Text(n) is "" or "0" || Guid.TryParse(Text(n), out var g) && g == Guid.Empty;

    /// <summary>Invariant text of a value: strings as they are, numbers and booleans as JSON, null as "".</summary>
    public static string Text(JsonNode? n) => n switch
    {
        null => "",
        JsonValue v when v.TryGetValue<string>(out var s) => s,
        JsonValue v => v.ToJsonString().Trim('"'),
        _ => n.ToJsonString(),
    };

    public static bool Eq(JsonObject? d, string prop, string? value) =>
        d is not null && d.ContainsKey(prop) && Text(d[prop]).Equals(value ?? "", IC);

    /// <summary>A copy with camelCase property names in case-insensitive objects.</summary>
    public static JsonNode? Norm(JsonNode? n) => n switch
    {
        JsonObject o => o.Aggregate(new JsonObject(Opts), (r, p) => { r[JsonNamingPolicy.CamelCase.ConvertName(p.Key)] = Norm(p.Value); return r; }),
        JsonArray a => new JsonArray(a.Select(Norm).ToArray()),
        _ => n?.DeepClone(),
    };
}
