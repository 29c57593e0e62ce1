/*
 * Declares async access to keyed storage, with raw string and JSON-typed get, set and remove calls
 * plus a bulk clear over a list of keys.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace TorbeLia.Services.Interfaces;

public interface ILocalStorageService
{
    Task<string> GetItem(string key);
    Task SetItem<T>(string key, T value);
    Task RemoveItem(string key);
    Task<T> GetJsonItem<T>(string key);
    Task SetJsonItem<T>(string key, T value);
    Task RemoveJsonItem(string key);
    Task ClearLastGame(List<string> keys);
}
