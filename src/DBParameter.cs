/*
 * A name and value that DBParameters keeps, compared by value.
 */
namespace Bralerio.Shared
{
    public record DBParameter(string Name, object Value);
}
