/*
 * Four severity levels, Information through Error, valued 0 to 3 in declaration order.
 */
using BlazorStrap;
using Microsoft.AspNetCore.WebUtilities;

namespace TorbeLia.Services;


public enum ToastLevelEnum
{
    Information,
    Success,
    Warning,
    Error
}
