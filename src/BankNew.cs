/*
 * Reads and writes bank master rows and their branch rows, where each branch row is spread over an
 * address record, a branch record and a bank-to-branch mapping that holds the MICR number.
 * SaveMasterDetail opens one transaction and passes it down a chain: the bank is saved, then
 * SaveDetails writes each changed row's address, SaveBankBranchDetail writes the branch, and
 * SaveBankBranMapp with BankBranMappSave inserts or updates the mapping. Each step picks an insert
 * or update procedure from whether the row already has a key, and new keys come from GetNewID
 * inside the same transaction. Reads and the bank delete each run a single stored procedure.
 */
#region "Using"
using System;
using System.Data;
using Bralerio.Shared.VMGold;
using Bralerio.Shared.DataAccess;
using System.Data.OleDb;
using System.Data.SqlClient;

#endregion

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold
{
    internal class BankNew
    {
        /// <summary>
        /// Data access object supplied by the caller; all queries and commands here go through it.
        /// </summary>
        private DataLib dataLibrary = null;

        internal BankNew(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        internal DataTable GetMasterKeyData(string orderByColumn)
        {
            DataTable DetailsTable = null;
            string orderByParam = "";

            try
            {
                // Quotes the sort column for the procedure text, doubling embedded quotes: Name
                // becomes 'Name', a'b becomes 'a''b', and a blank value becomes ''. A null value
                // throws at Trim.
                orderByParam = "'" + (orderByColumn.Trim() != "" ? orderByColumn.Replace("'", "''") : "") + "'";
                DetailsTable = dataLibrary.GetDataTable("EXECUTE spBankMasterGetKeyRows " + orderByParam);
            }
            catch (SqlException)
            {
                throw;
            }
            catch (OleDbException)
            {
                throw;
            }
            catch
            {
                throw;
            }
            return DetailsTable;
        }
       
        internal DataRow GetMasterRow(object bankID)
        {
            DataTable DetailsTable = null;
            DataRow dr = null;
            try
            {

                DetailsTable = dataLibrary.GetDataTable("EXECUTE spBankGetRow " + Convert.ToInt32(bankID));
                // An empty result gives a detached row with the table's columns instead of null; a
                // DBNull BankID in it sends SaveMasterDetail down the insert path.
                dr = DetailsTable.Rows.Count >= 1 ? DetailsTable.Rows[0] : DetailsTable.NewRow();

            }
            catch (SqlException)
            {
                throw;
            }
            catch (OleDbException)
            {
                throw;
            }
            catch
            {
                throw;
            }
            return dr;
        }

        internal DataSet GetDetailData(object bankID)
        {
            DataTable DetailsTable = null;
            DataSet bankBranchData = new DataSet();

            try
            {
                DetailsTable = dataLibrary.GetDataTable("EXECUTE spBankBranchGet " + Convert.ToInt32(bankID));
                // SaveMasterDetail reads the branches back by this exact table name.
                DetailsTable.TableName = "bankBranchTable";
                bankBranchData.Tables.Add(DetailsTable);
            }
            catch (SqlException)
            {
                throw;
            }
            catch (OleDbException)
            {
                throw;
            }
            catch
            {
                throw;
            }
            return bankBranchData;
        }

        internal bool SaveMasterDetail(DataRow bankRow, DataSet bankBranchData)
        {
            bool isSucceeded = false;
            bool isExceptionOccured = false;
            int bankID = 0;
            int userID = 0;
            string proccedure = "";
            DataTable dtBankBranch = null;
            // Three parameters, in the order bank name, user, key; OleDb binds by position and
            // both bank procedures receive the same array.
            IDbDataParameter[] oDbParameter = new IDbDataParameter[3];
            IDbTransaction Trans = null;
            IDbConnection oConnection = null;
            try
            {
                oConnection = dataLibrary.GetConnection();
                Trans = oConnection.BeginTransaction();
                // A missing bankBranchTable makes this null and the next line throw, which rolls
                // back the transaction.
                dtBankBranch = bankBranchData.Tables["bankBranchTable"];
                // The user ID for the bank, every branch and every mapping comes from the first
                // branch row, whatever its RowStatus, so the table needs at least one row; an
                // empty table throws here before anything is written.
                userID = Convert.ToInt32(dtBankBranch.Rows[0]["UserID"]);
                // A DBNull BankID marks a new bank, which takes the next BankID, for example 13
                // after a highest stored value of 12; otherwise the stored key is updated.
                if (bankRow["BankID"] == System.DBNull.Value)
                {
                    bankID = GetNewID(Trans, "UCBankMast", "BankID");
                    proccedure = "spBankMasterSave";
                }
                else
                {
                    proccedure = "spBankMasterUpdate";
                    bankID = Convert.ToInt32(bankRow["BankID"]);
                }
                oDbParameter[0] = new OleDbParameter("@bankName", OleDbType.VarChar, 50);
                oDbParameter[0].Value = bankRow["BankName"];

                oDbParameter[1] = new OleDbParameter("@userID", OleDbType.Integer);
                oDbParameter[1].Value = userID;

                oDbParameter[2] = new OleDbParameter("@bankID", OleDbType.Integer);
                oDbParameter[2].Value = bankID;

                dataLibrary.ExecuteNonQuery(Trans, CommandType.StoredProcedure, proccedure, oDbParameter);

                // Branches are saved after the bank so they can use its final bankID, and inside
                // the same transaction so both are kept or undone together.
                SaveDetails(bankID, userID, dtBankBranch, Trans);


                Trans.Commit();
                isSucceeded = true;
                // The flag stays false only when Commit succeeded; every catch block sets it
                // before rethrowing.
                isExceptionOccured = false;
            }
            catch (SqlException)
            {
                isExceptionOccured = true;
                throw;
            }
            catch (OleDbException)
            {
                isExceptionOccured = true;
                throw;
            }
            catch
            {
                isExceptionOccured = true;
                throw;
            }
            finally
            {
                // Rollback happens here rather than in the catch blocks: after any exception the
                // flag is true, the transaction is undone and the caller still receives the
                // original exception.
                if (isExceptionOccured && Trans != null)
                {
                    Trans.Rollback();
                    Trans.Dispose();
                }
                oDbParameter = null;
                if (Trans != null)
                {
                    Trans.Dispose();
                }
            }
            return isSucceeded;
        }

        /// <summary>
        /// Writes every changed branch row under the caller's transaction: the address first, then
        /// the branch and mapping, so the branch can be stored with the address key.
        /// </summary>
        private void SaveDetails(int bankID, int userID, DataTable bankBranchTable, IDbTransaction trans)
        {
            int newAddrID = 0;
            string micrNumb = "";
            string branchName = "";
            string proccedure = "";
            IDbDataParameter[] oDbParameters = null;
            DataRow[] changedRow = null;

            try
            {
                proccedure = "spAddressSave";
                // Eleven parameters are built once; only their values change per row, and their
                // order is what both address procedures receive.
                oDbParameters = new IDbDataParameter[11];
                // Rows whose RowStatus is RowStatus.Host are left out; all other rows are saved or
                // deleted below.
                changedRow = bankBranchTable.Select("RowStatus <> " + Convert.ToByte(RowStatus.Host));
                oDbParameters[0] = new OleDbParameter("@address1", OleDbType.VarChar, 25);
                oDbParameters[1] = new OleDbParameter("@address2", OleDbType.VarChar, 25);
                oDbParameters[2] = new OleDbParameter("@address3", OleDbType.VarChar, 25);
                oDbParameters[3] = new OleDbParameter("@address4", OleDbType.VarChar, 25);
                oDbParameters[4] = new OleDbParameter("@city", OleDbType.VarChar, 25);
                oDbParameters[5] = new OleDbParameter("@stateID", OleDbType.Integer);
                oDbParameters[6] = new OleDbParameter("@countryID", OleDbType.Integer);
                oDbParameters[7] = new OleDbParameter("@stateDesc", OleDbType.VarChar, 25);
                oDbParameters[8] = new OleDbParameter("@pinCode", OleDbType.VarChar, 10);       
                oDbParameters[9] = new OleDbParameter("@subAreaID", OleDbType.SmallInt);       
                oDbParameters[10] = new OleDbParameter("@addressID", OleDbType.Integer);

                foreach (DataRow dr in changedRow)
                {
                    if (Convert.ToSByte(dr["RowStatus"]) != Convert.ToByte(RowStatus.Deleted))
                    {
                        oDbParameters[0].Value = dr["Address 1"];
                        oDbParameters[1].Value = dr["Address 2"];
                        oDbParameters[2].Value = dr["Address 3"];
                        oDbParameters[3].Value = dr["Address 4"];
                        oDbParameters[4].Value = dr["City"];
                        oDbParameters[5].Value = dr["StatID"];
                        // Country is always sent as 1 and sub-area as 0 for branch addresses; only
                        // the other fields come from the row.
                        oDbParameters[6].Value = 1;
                        oDbParameters[7].Value = dr["State"];
                        oDbParameters[8].Value = dr["Pin Code"];
                        oDbParameters[9].Value = 0;

                        // A missing or zero AddrID means a new address, keyed one past the current
                        // highest AddrID in UCAddrMast.
                        if (dr["AddrID"] == DBNull.Value || Convert.ToInt32(dr["AddrID"]) == 0)
                        {
                            newAddrID = GetNewID(trans, "UCAddrMast", "AddrID");
                            proccedure = "spAddressSave ";
                        }
                        else
                        {
                            newAddrID = Convert.ToInt32(dr["AddrID"]);
                            proccedure = "spAddressUpdate ";
                        }
                        oDbParameters[10].Value = newAddrID;
                        dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, proccedure, oDbParameters);

                        // MICR number and branch name are trimmed; ToString turns a DBNull cell
                        // into an empty string.
                        micrNumb = dr["MICR Number"].ToString().Trim();
                        branchName = dr["Branch Name"].ToString().Trim();
                        // BranID is passed as the raw cell so the callee can tell null, DBNull and
                        // zero apart from an existing branch key.
                        SaveBankBranchDetail(bankID, newAddrID, branchName, micrNumb, userID, dr["BranID"], trans);
                    }
                    else
                    {
                        // Deleted rows that were never stored are skipped; for stored ones the
                        // bank, branch and address keys go to spBankDetailDelete, and a DBNull
                        // BranID here throws at Convert.ToInt32.
                        if (dr["AddrID"] != DBNull.Value && Convert.ToInt32(dr["AddrID"]) != 0)
                        {
                            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, "EXECUTE spBankDetailDelete " + bankID + ", " + Convert.ToInt32(dr["BranID"]) + ", " + Convert.ToInt32(dr["AddrID"]));
                        }
                    }
                }
            }
            catch (SqlException)
            {
                throw;
            }
            catch (OleDbException)
            {
                throw;
            }
            catch
            {
                throw;
            }
            finally
            {
                oDbParameters = null;
            }
        }

        /// <summary>
        /// Inserts or updates one branch record pointing at addrID, then records its MICR number in
        /// the bank mapping.
        /// </summary>
        private void SaveBankBranchDetail(int bankID, int addrID, string branchName, string micrNumber, int userID, Object branID, IDbTransaction trans)
        {
            string proccedure = "";
            int branchID = 0;
            IDbDataParameter[] oDbParameters = null;

            try
            {

                proccedure = "spBranchSave";
                oDbParameters = new IDbDataParameter[7];

                oDbParameters[0] = new OleDbParameter("@bankBran", OleDbType.VarChar, 30);
                oDbParameters[1] = new OleDbParameter("addressID", OleDbType.Integer);
                oDbParameters[2] = new OleDbParameter("EmaiID", OleDbType.VarChar, 75);
                oDbParameters[3] = new OleDbParameter("@isDefa", OleDbType.Boolean);
                oDbParameters[4] = new OleDbParameter("@modiBy", OleDbType.Integer);
                oDbParameters[5] = new OleDbParameter("remarks", OleDbType.VarChar, 100);
                oDbParameters[6] = new OleDbParameter("branchID", OleDbType.Integer);

                // E-mail and remarks are always stored empty and the default flag as 0; only the
                // name, address key and user vary.
                oDbParameters[0].Value = branchName;
                oDbParameters[1].Value = addrID;
                oDbParameters[2].Value = "";
                oDbParameters[3].Value = 0;
                oDbParameters[4].Value = userID;
                oDbParameters[5].Value = "";

                // Null and DBNull are tested before Convert.ToInt32 because converting DBNull
                // throws; null, DBNull or 0 all mean a new branch.
                if (branID == null || branID == DBNull.Value || Convert.ToInt32(branID) == 0)
                {
                    branchID = GetNewID(trans, "UCBranMast", "BranID");
                    proccedure = "spBranchSave ";
                }
                else
                {
                    branchID = Convert.ToInt32(branID);
                    proccedure = "spBranchUpdate ";
                }

                oDbParameters[6].Value = branchID;
                dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, proccedure, oDbParameters);

                // The mapping needs the final branch key, so it is written only after the branch
                // row exists.
                SaveBankBranMapp(bankID, branchID, micrNumber, trans);

            }
            catch (SqlException)
            {
                throw;
            }
            catch (OleDbException)
            {
                throw;
            }
            catch
            {
                throw;
            }
            finally
            {
                oDbParameters = null;
            }
        }

        /// <summary>
        /// Converts both keys to int and hands them to BankBranMappSave, which takes the branch key
        /// first and the bank key second.
        /// </summary>
        private void SaveBankBranMapp(object bankID, object branID, string micrNumber, IDbTransaction trans)
        {
            try
            {
                BankBranMappSave(Convert.ToInt32(branID), Convert.ToInt32(bankID), micrNumber, trans);
            }
            catch (SqlException)
            {
                throw;
            }
            catch (OleDbException)
            {
                throw;
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Bank removal is one stored procedure call without the transaction argument; a null
        /// bankID converts to 0.
        /// </summary>
        internal bool DeleteMasterDetail(object bankID)
        {
            string query = "";
            bool isSucceeded = false;

            try
            {
                query = "EXECUTE spBankMasterDelete " + Convert.ToInt32(bankID);
                dataLibrary.ExecuteNonQuery(CommandType.Text, query);
                isSucceeded = true;
            }
            catch (SqlException)
            {
                throw;
            }
            catch (OleDbException)
            {
                throw;
            }
            catch
            {
                throw;
            }
            return isSucceeded;

        }

        /// <summary>
        /// Adds or updates the MICR number for one bank and branch pair, choosing the procedure by
        /// whether a mapping row already exists.
        /// </summary>
        private void BankBranMappSave(int branchID, int bankID, Object micrNumb, IDbTransaction trans)
        {
            string query = "";
            string proccedure = "";
            DataTable branMappData = null;
            string micrNumber = "";
            IDbDataParameter[] oDbParameters = null;
            try
            {
                micrNumber = micrNumb.ToString();
                query = "SELECT * FROM  UCBankBranMapp WHERE BankID = " + bankID + " AND BranID = " + branchID;
                // Reading with the caller's transaction means rows written earlier in the same
                // save are counted.
                branMappData = dataLibrary.GetDataTable(trans, query);
                // No existing pair row selects spBankBranMappSave; any existing row selects
                // spBankBranMappUpdate.
                if (branMappData.Rows.Count == 0)
                {
                    proccedure = "spBankBranMappSave";
                }
                else
                {
                    proccedure = "spBankBranMappUpdate";
                }
                oDbParameters = new IDbDataParameter[3];
                oDbParameters[0] = new OleDbParameter("@micrNumber", OleDbType.VarChar, 10);
                oDbParameters[1] = new OleDbParameter("@bankID", OleDbType.Integer);
                oDbParameters[2] = new OleDbParameter("@branchID", OleDbType.Integer);
                oDbParameters[0].Value = micrNumber;
                oDbParameters[1].Value = bankID;
                oDbParameters[2].Value = branchID;
                dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, proccedure, oDbParameters);
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Returns one more than the highest columName in tableName, read inside the given
        /// transaction.
        /// </summary>
        private int GetNewID(IDbTransaction idbTransaction, string tableName, string columName)
        {
            string sqlQuery = "";
            int newID = 0;
            DataTable MaxIDtable = null;

            try
            {
                // On an empty table Max is Null and Null + 1 stays Null, so the DBNull check below
                // returns 1; with a highest value of 7 the result is 8.
                sqlQuery = " Select Max(" + columName + ") + 1 as NewID From " + tableName;
                MaxIDtable = dataLibrary.GetDataTable(idbTransaction, sqlQuery);
                if (MaxIDtable.Rows.Count > 0 && MaxIDtable.Rows[0]["NewID"] != System.DBNull.Value)
                {
                    newID = Convert.ToInt32(MaxIDtable.Rows[0]["NewID"]);
                }
                else
                {
                    newID = 1;
                }
            }
            catch
            {
                throw;
            }
            return newID;
        }
    }
}
