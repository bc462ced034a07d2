/*
 * Error payload with one message, empty rather than null when not set.
 */
namespace FoodApp.Shared.Exceptions
{
    public class ErrorResponseDto
    {
        public string Message { get; set; } = "";
    }
}
