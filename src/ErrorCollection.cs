/*
 * Holds error strings and narrows them by type. Filter keeps each entry whose second ~-separated
 * field equals the type's number, as "0~1~AreaName~..." does for DatabaseConstraintErrors.
 */
using System.Collections.Generic;

namespace Bralerio.AppServices.Exception
{
    /// <summary>
    /// Error entries of the form "index~type~field~message".
    /// </summary>
    public class ErrorCollection : List<string>
    {
        public ErrorCollection Filter(ErrorTypes errorType)
        {
            ErrorCollection found = new ErrorCollection();
            found.AddRange(FindAll(entry => entry.Split('~')[1] == ((int)errorType).ToString()));
            return found;
        }
    }
}
