/*
 * Carries an error result as a status code, a status description and a message; the parameterless
 * constructor leaves the code 0 and both texts empty.
 */
namespace ApiTools.ApiResponses;

public class ApiError
{
    public ApiError() { }

    public ApiError(int statusCode, string statusDescription, string message)
    {
        StatusCode = statusCode;
        StatusDescription = statusDescription;
        Message = message;
    }

    public int StatusCode { get; set; }
    public string StatusDescription { get; set; } = "";
    public string Message { get; set; } = "";
}
