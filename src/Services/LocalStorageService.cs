/*
 * Reads and writes browser localStorage through JS interop, as raw values or as JSON. The JSON
 * uses camelCase names and a registered claim converter. Values written by SetJsonItem are read
 * back by GetJsonItem with the same options.
 */
using System.Text.Json;
using Microsoft.JSInterop;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.Services
{
    public class LocalStorageService : ILocalStorageService
    {
        private readonly IJSRuntime _jsRuntime;
        private readonly JsonSerializerOptions _jsonSerializerOptions;

        public LocalStorageService(IJSRuntime jsRuntime)
        {
            _jsRuntime = jsRuntime;
            _jsonSerializerOptions = new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase
            };
            _jsonSerializerOptions.Converters.Add(new ClaimJsonConverter());
        }
        
        public async Task<string> GetItem(string key)
        {
            // localStorage.getItem yields null for a missing key, so the result can be null
            // despite the return type.
            string? retVal = await _jsRuntime.InvokeAsync<string>("localStorage.getItem", key);
            return retVal;
        }
        public async Task RemoveItem(string key)
        {
            await _jsRuntime.InvokeVoidAsync("localStorage.removeItem", key);
        } 
        public async Task SetItem<T>(string key, T value)
        { 
            // The value is passed to JS without the JSON options above; SetJsonItem serializes it
            // first.
            await _jsRuntime.InvokeVoidAsync("localStorage.setItem", key, value);
        }
        public async Task<T> GetJsonItem<T>(string key)
        {
            var jsonString = await _jsRuntime.InvokeAsync<string>("localStorage.getItem", key);
            // A missing key or an empty string gives default(T). Malformed JSON throws a
            // JsonException from Deserialize.
            T? objvalue = !string.IsNullOrEmpty(jsonString) ? JsonSerializer.Deserialize<T>(jsonString, _jsonSerializerOptions) : default;            
            return objvalue;
        }

        public async Task RemoveJsonItem(string key)
        {
            await _jsRuntime.InvokeVoidAsync("localStorage.removeItem", key);
        }

        public async Task SetJsonItem<T>(string key, T value)
        {
            await _jsRuntime.InvokeVoidAsync("localStorage.setItem", key, JsonSerializer.Serialize(value, _jsonSerializerOptions));
        } 
        
        public async Task ClearLastGame(List<string> keys)
        {
            foreach (var key in keys)
            {
                // Removes keys one interop call at a time, in list order; an empty list does
                // nothing.
                await _jsRuntime.InvokeVoidAsync("localStorage.removeItem", key);
            }
        }

    }
}
