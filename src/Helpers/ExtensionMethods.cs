/*
 * Reads typed values from the current page's query string and registers manager classes for
 * dependency injection. AddManagers scans an assembly for concrete classes whose names end in
 * Manager and registers each as a scoped service keyed by its own type.
 */
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using TorbeLia.Managers;
using TorbeLia.Models;
using ZenvotraTools;

namespace TorbeLia.Helpers;

public static class ExtensionMethods
{
    /// <summary>
    /// TryToGetQueryString with type safety.  You can check a single value from NavigationManager.  This works with strings, Guid, ints, and decimals.
    /// </summary>
    /// <param name="navManager"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static bool TryGetQueryString<T>(this NavigationManager navManager, string key, out T value)
    {
    // ToAbsoluteUri turns the current address into a Uri, so its Query part (leading question mark
    // included) can be handed to ParseQuery.
    var uri = navManager.ToAbsoluteUri(navManager.Uri);
    
    if (QueryHelpers.ParseQuery(uri.Query).TryGetValue(key, out var valueFromQueryString))
    {
        // Only string, Guid, int and decimal are matched. Any other T, or a value that fails to
        // parse, falls through to the default-and-false path below, so '?id=abc' read as int gives
        // 0 and false.
        if (typeof(T) == typeof(string))
        {
            value = (T)(object)valueFromQueryString.ToString();
            return true;
        }
        else if (typeof(T) == typeof(Guid) && Guid.TryParse(valueFromQueryString, out var guidValue))
        {
            value = (T)(object)guidValue;
            return true;
        }
        else if (typeof(T) == typeof(int) && int.TryParse(valueFromQueryString, out var intValue))
        {
            value = (T)(object)intValue;
            return true;
        }
        else if (typeof(T) == typeof(decimal) && decimal.TryParse(valueFromQueryString, out var decimalValue))
        {
            value = (T)(object)decimalValue;
            return true;
        }
    }

    value = default;
    return false;
    }
    
    public static IServiceCollection AddManagers(this IServiceCollection services, Assembly assembly)
    {
    new DummyManager().InitializeManagers();
    var types = GetAllImplementations(typeof(ManagerBase), assembly);

    RegisterServicesFromAssemblyScoped(services, types);
    return services;
    }

    private static List<Type> GetAllImplementations(Type baseType, Assembly assembly)
    {
    return assembly.GetTypes()
        .Where(type => type.IsClass && !type.IsAbstract && type.Name.EndsWith("Manager")).ToList();
    }

    private static void RegisterServicesFromAssemblyScoped(IServiceCollection services, List<Type> types)
    {
    // Each type is both the service and the implementation, so consumers inject the concrete
    // manager class and get one instance per scope.
    foreach (var item in types) services.AddScoped(item, item);
    }
}
