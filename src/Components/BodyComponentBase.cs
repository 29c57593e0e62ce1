/*
 * Inherits everything from HeaderComponentBase and adds no members of its own.
 */
namespace TorbeLia.Components;

public class BodyComponentBase : HeaderComponentBase
{
}
