/*
 * The number stored as an ErrorCollection entry's second field.
 */
namespace Bralerio.AppServices.Exception
{
    public enum ErrorTypes
    {
        Validation = 0, DatabaseConstraintErrors = 1
    }
}
