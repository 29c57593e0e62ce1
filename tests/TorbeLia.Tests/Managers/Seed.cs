// Puts documents of an entity that no manager call stores (read models, lookups) into the in-process stand-in's store.
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using ZenvotraApi;

namespace TorbeLia.Tests.Managers;

/// <summary>
/// Seeded documents become JsonObjects through System.Text.Json and Store.Norm, the same path the
/// store's own rows take.
/// </summary>
static class Seed
{
    public static void Put(this TestApp app, string entity, params object[] docs)
    {
        var store = app.Api.Services.GetRequiredService<Store>();
        // The list is appended under store.Sync so no other holder of that lock sees it
        // half-filled.
        lock (store.Sync)
            store.All(entity).AddRange(docs.Select(d => (JsonObject)Store.Norm(JsonSerializer.SerializeToNode(d))!));
    }
}
