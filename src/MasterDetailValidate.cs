/*
 * For a given master kind, a switch picks the count query, the column holding the name or code,
 * the ID column and the message. The row's value in that column and its ID, with null turned into
 * 0, fill the query's two ? placeholders. The count the query returns decides the outcome. The
 * query runs through the shared DataLib with no transaction, and the class keeps no other state.
 */
#region "Using"
using System;
using System.Data;
using System.Data.OleDb;
using Bralerio.Shared.VMGold;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.Exception;
#endregion

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold
{
    /// <summary>
    /// Uniqueness rules that a master row must pass before it is saved.
    /// </summary>
    internal class MasterDetailValidate
    {
        private DataLib dataLibrary = null;

        internal MasterDetailValidate(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        /// <summary>
        /// Returns true when the row's key name is on no other row (its own ID left out);
        /// otherwise throws the application Exception with one database constraint error.
        /// </summary>
        internal bool CheckUniqueValidation(DataRow masterRow, DEMasterDetails masterDetail)
        {
            string query = "";
            string column = "";
            string idColumn = "";
            string message = "";
            // Two slots, filled name first and ID second, because OLE DB binds ? placeholders by
            // position.
            IDbDataParameter[] oDbParameters = new IDbDataParameter[2];

            switch (masterDetail)
            {
                case DEMasterDetails.Area:
                    query = "SELECT COUNT(*) FROM UCAreaMast WHERE AreaName = ? AND AreaID <> ?";
                    column = "AreaName";
                    idColumn = "AreaID";
                    message = "Duplicate Area Name.";
                    break;
                case DEMasterDetails.Bank:
                    query = "SELECT COUNT(*) FROM UCBankMast WHERE BankName = ? AND BankID <> ?";
                    column = "BankName";
                    idColumn = "BankID";
                    message = "Duplicate Bank Name.";
                    break;
                case DEMasterDetails.OrganizationBranch:
                    // The inner join lets only branches with a row in UCOrgaBranMapp take part, so
                    // an unmapped branch with the same name does not count as a duplicate.
                    query = "SELECT COUNT(*) FROM UCBranMast B INNER JOIN UCOrgaBranMapp M ON B.BranID = M.BranID WHERE B.BranName = ? AND B.BranID <> ?";
                    column = "BranName";
                    idColumn = "BranID";
                    message = "Duplicate Branch Name.";
                    break;
                case DEMasterDetails.SaleChannels:
                    query = "SELECT COUNT(*) FROM UCSaleChanMast WHERE ChanCode = ? AND SaleChanID <> ?";
                    column = "ChanCode";
                    idColumn = "SaleChanID";
                    message = "Duplicate Channel Code.";
                    break;
                case DEMasterDetails.CustomerGroup:
                    query = "SELECT COUNT(*) FROM UCGrouMast WHERE GrouCode = ? AND GrouID <> ?";
                    column = "GrouCode";
                    idColumn = "GrouID";
                    message = "Duplicate Group Code.";
                    break;
            }

            oDbParameters[0] = new OleDbParameter("@name", OleDbType.VarChar, 50);
            oDbParameters[0].Value = masterRow[column];
            oDbParameters[1] = new OleDbParameter("@id", OleDbType.Integer);
            // A new row's ID is DBNull and becomes 0. Saving area 3 again as Riverside runs
            // AreaName = Riverside AND AreaID <> 3, which counts 0 and passes. A new Riverside
            // runs AreaID <> 0 and counts the stored one.
            oDbParameters[1].Value = DBLibrary.IsNull(masterRow[idColumn], typeof(int));

            if (Convert.ToInt32(dataLibrary.ExecuteScalar(null, CommandType.Text, query, oDbParameters)) > 0)
            {
                ErrorCollection errors = new ErrorCollection();
                // Index 0 is fixed, the type is 1 and the field is the checked column, giving for
                // example 0~1~AreaName~Duplicate Area Name.
                errors.Add("0~" + (int)ErrorTypes.DatabaseConstraintErrors + "~" + column + "~" + message);
                throw new Bralerio.AppServices.Exception.Exception(errors);
            }
            return true;
        }
    }
}
