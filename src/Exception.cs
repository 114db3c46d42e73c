namespace Bralerio.AppServices.Exception
{
    /// <summary>
    /// The application's own exception: it carries the errors found for the caller, or wraps a
    /// system exception.
    /// </summary>
    public class Exception : System.Exception
    {
        public Exception(ErrorCollection errors) : base(string.Join("; ", errors))
        {
            Errors = errors;
        }

        public Exception(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public ErrorCollection Errors { get; }
    }
}
