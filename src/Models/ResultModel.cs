/*
 * Carries an operation's success flag and an optional message.
 */
namespace TorbeLia.Models
{
    public class ResultModel
    {
        public bool Success { get; set; }

        public string? Message { get; set; }
    }
}
