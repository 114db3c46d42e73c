/*
 * Master-detail data contract: one master row and its detail set by ID, sorted master keys,
 * validation, save and delete.
 */
using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold
{
    public interface IDEMasterDetailDAL
    {
        bool ValidateMasterDetail(DataRow masterDetail);
        DataSet GetDetailData(object masterID);
        DataRow GetMasterRow(object masterID);
        bool SaveMasterDetail(DataRow masterRow, DataSet detailData);
        DataTable GetMasterKeyData(string sortColumn);
        bool DeleteMasterDetail(object masterID);
    }
}
