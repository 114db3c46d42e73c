/*
 * Adds a lookup read that takes named DBParameters and returns a DataSet.
 */
using System.Data;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold
{
    public interface IDEMasterDetailDALExtended
    {
        DataSet GetLookUpViewData(DBParameters parameters);
    }
}
