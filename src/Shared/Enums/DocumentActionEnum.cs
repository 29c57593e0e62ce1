/*
 * Three document action choices (one document, several, or none), valued 0 to 2.
 */
namespace TorbeLia.Shared.Enums
{
    public enum DocumentActionEnum
    {
        SingleDoc,
        MultipleDoc,
        None
    }
}
