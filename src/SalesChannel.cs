/*
 * Reads and writes sales channel records through the shared DataLib: a sorted key list from a
 * view, one master row and its telephone table from stored procedures, and a transactional save
 * and delete. SaveMasterDetail begins one transaction and passes it down, so the address, the
 * channel record and each changed telephone row are written in that order and committed together,
 * or rolled back together if any step throws. A record with a null or zero ID is inserted under a
 * key from GetNewID, which reads the current maximum inside the same transaction. A record with an
 * ID is updated in place. Deletion removes telephones, then the address, then the channel, in one
 * transaction.
 */
using System.Linq;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared;
using System.Data;
using System.Data.OleDb;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;
using Bralerio.Shared.VMGold;
using System;
using Bralerio.AppServices.Exception;
using Exceptions = Bralerio.AppServices.Exception;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold
{
    /// <summary>
    /// Holds nothing but the DataLib it was built with, so a new instance can be created for each
    /// call, as SalesChannelMaster does.
    /// </summary>
    public class SalesChannel
    {
        /// <summary>
        /// Supplies connections, transactions and query execution for every method here.
        /// </summary>
        private DataLib dataLibrary = null;

        public SalesChannel(DataLib dataLib)
        {
            this.dataLibrary = dataLib;
        }


        /// <summary>
        /// Returns only the SaleChanID column of rows whose SystReco is not -1, ordered by the
        /// given column if one is named. orderByColumn must not be null, since Trim is called on
        /// it; an empty or whitespace-only value gives an unordered query.
        /// </summary>
        internal DataTable GetMasterKeyData(string orderByColumn)
        {
            DataTable masterKeyData = null;
            string query = "";
            string strOrderBy = "";

            try
            {
                // Wraps the trimmed name in square brackets and doubles any closing bracket inside
                // it, so Chan]Name becomes [Chan]]Name] and is read as one identifier.
                strOrderBy = (orderByColumn.Trim() != "") ? "[" + orderByColumn.Trim().Replace("]", "]]") + "]" : "";

                if (strOrderBy.Length > 0)
                {
                    query = "SELECT SaleChanID FROM vwSalesChannels WHERE SystReco <> -1 ORDER BY " + strOrderBy;
                    masterKeyData = this.dataLibrary.GetDataTable(query, CommandType.Text);
                }
                else
                {
                    query = "SELECT SaleChanID FROM vwSalesChannels WHERE SystReco <> -1";
                    masterKeyData = this.dataLibrary.GetDataTable(query, CommandType.Text);
                }
            }
            catch (OleDbException)
            {
                throw;
            }
            catch
            {
                throw;
            }

            return masterKeyData;
        }


        /// <summary>
        /// Fetches one channel row through spSalesChannelRow. When the procedure returns no rows, a
        /// new detached row with the result's columns is returned instead of null, so callers
        /// always get a row they can fill. A null ID converts to 0 before it is sent.
        /// </summary>
        internal DataRow GetMasterRow(Object salesChannelID)
        {
            DataTable table = null;
            DataRow salesChannelRow = null;

            try
            {
                table = this.dataLibrary.GetDataTable("EXECUTE spSalesChannelRow " + Convert.ToInt32(salesChannelID));

                salesChannelRow = table.Rows.Count >= 1 ? table.Rows[0] : table.NewRow();
            }
            catch (OleDbException)
            {
                throw;
            }
            catch
            {
                throw;
            }

            return salesChannelRow;
        }


        /// <summary>
        /// Builds a DataSet holding a single table with the channel's telephones, fetched by
        /// spSalesChannelTelephoneGet for the integer ID.
        /// </summary>
        internal DataSet GetDetailData(Object salesChannelID)
        {
            DataTable telephoneTable = null;
            DataSet salesChannelDetailData = null;

            try
            {
                salesChannelDetailData = new DataSet();

                telephoneTable = this.dataLibrary.GetDataTable("EXECUTE spSalesChannelTelephoneGet " + Convert.ToInt32(salesChannelID));
                // SaveMasterDetail looks the table up by this exact name, so a renamed table would
                // no longer be found when saving.
                telephoneTable.TableName = "telephoneTable";

                salesChannelDetailData.Tables.Add(telephoneTable);
            }
            catch (OleDbException)
            {
                throw;
            }
            catch
            {
                throw;
            }

            return salesChannelDetailData;
        }


        /// <summary>
        /// Saves the address, then the channel, then the telephone changes under one transaction,
        /// and returns true only after commit. Any failure rolls back and rethrows, so a call that
        /// returns has always returned true. salesChannelTelephoneData must contain a table named
        /// telephoneTable.
        /// </summary>
        internal bool SaveMasterDetail(DataRow salesChannelRow, DataSet salesChannelTelephoneData)
        {
            bool isSaveSuccessful = false;
            int addressID = 0;
            int salesChannelID = 0;

            string query = "";
            IDbDataParameter[] parameters = null;
            IDbTransaction trans = null;
            IDbConnection conn = null;
            bool error = false;

            try
            {
                // OLE DB passes parameters by position, so this order has to stay in line with the
                // parameter lists of spAddressSave and spAddressUpdate.
                parameters = new IDbDataParameter[11];

                parameters[0] = new OleDbParameter("@address1", OleDbType.VarChar, 25);
                parameters[1] = new OleDbParameter("@address2", OleDbType.VarChar, 25);
                parameters[2] = new OleDbParameter("@address3", OleDbType.VarChar, 25);
                parameters[3] = new OleDbParameter("@address4", OleDbType.VarChar, 25);
                parameters[4] = new OleDbParameter("@city", OleDbType.VarChar, 25);
                parameters[5] = new OleDbParameter("@stateID", OleDbType.Integer);
                parameters[6] = new OleDbParameter("@countryID", OleDbType.Integer);

                parameters[7] = new OleDbParameter("@stateDesc", OleDbType.VarChar, 25);
                parameters[8] = new OleDbParameter("@pinCode", OleDbType.VarChar, 10);
                parameters[9] = new OleDbParameter("@subAreaID", OleDbType.SmallInt);
                parameters[10] = new OleDbParameter("@addressID", OleDbType.Integer);

               
                // Every later write in this save, and every GetNewID read, runs on this
                // transaction.
                conn = dataLibrary.GetConnection();

                trans = conn.BeginTransaction();

                // A null or zero AddrID marks a new address: it gets the next UCAddrMast key and
                // is inserted. Otherwise the existing address is updated under its own ID. For
                // example, AddrID 0 with a current maximum of 41 gives addressID 42.
                if (salesChannelRow["AddrID"] == System.DBNull.Value || Convert.ToInt32(salesChannelRow["AddrID"]) == 0)
                {
                    query = "spAddressSave";

                    addressID = GetNewID(trans, "UCAddrMast", "AddrID");
                }
                else
                {
                    query = "spAddressUpdate";

                    addressID = Convert.ToInt32(salesChannelRow["AddrID"]);
                }

                parameters[0].Value = salesChannelRow["Addr1"];
                parameters[1].Value = salesChannelRow["Addr2"];
                parameters[2].Value = salesChannelRow["Addr3"];
                parameters[3].Value = salesChannelRow["Addr4"];
                parameters[4].Value = salesChannelRow["City"];
                parameters[5].Value = salesChannelRow["StatID"];

                // A missing or zero country ID is sent as a database null rather than as 0.
                if (salesChannelRow["CounID"] != DBNull.Value && Convert.ToInt32(salesChannelRow["CounID"]) != 0)
                {
                    parameters[6].Value = salesChannelRow["CounID"];
                }
                else
                {
                    parameters[6].Value = DBNull.Value;
                }
                parameters[7].Value = salesChannelRow["StatDesc"];
                parameters[8].Value = salesChannelRow["PinCode"];
                // No sub-area is stored for these addresses; it is sent as null on both insert and
                // update.
                parameters[9].Value = DBNull.Value;
                // The key is the last parameter for both procedures, whether it is new or
                // existing.
                parameters[10].Value = addressID;

                this.dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, query, parameters);

                // The collection indexer returns null for a missing table name, and the telephone
                // step then throws, which rolls back the whole save.
                DataTable telephoneData = salesChannelTelephoneData.Tables["telephoneTable"];

                // The channel is written after the address so that it can be stored with the
                // addressID just saved or created.
                salesChannelID = SaveSalesChannelDetails(addressID, salesChannelRow, trans);

                // Telephones are linked to the address through addressID, not to the channel.
                SaveSalesChannelTelephone(addressID, telephoneData, trans);
                
                // Reached only after all three writes have succeeded.
                trans.Commit();

                isSaveSuccessful = true;
            }
            catch (OleDbException)
            {
                error = true;
                throw;
            }
            catch
            {
                error = true;
                throw;
            }
            finally
            {
                // Rollback runs only when a catch block has set error, before the exception leaves
                // the method; a successful save just disposes the committed transaction.
                if ((error) && (trans != null))
                {
                    trans.Rollback();
                    trans.Dispose();
                }

                if ((!error) && (trans != null))
                {
                    trans.Dispose();
                }

                parameters = null;
            }

            return isSaveSuccessful;
        }

        /// <summary>
        /// Inserts or updates the channel master record inside the caller's transaction and returns
        /// its ID. A null or zero SaleChanID gets a new key from UCSaleChanMast via GetNewID; any
        /// other value is kept and updated.
        /// </summary>
        private int SaveSalesChannelDetails(int addressID, DataRow salesChannelRow, IDbTransaction trans)
        {
            string query = "";
            IDbDataParameter[] parameters = null;
            int channelID = 0;
            string validationMessage = "";
            
            try
            {
                // The key @SalesChannelID sits last, at index 24, for both spSalesChannelSave and
                // spSalesChannelUpdate; keep this order aligned with both procedures.
                parameters = new IDbDataParameter[25];
                ErrorCollection validationErrors = new ErrorCollection();

                if (salesChannelRow["SaleChanID"] == System.DBNull.Value || Convert.ToInt32(salesChannelRow["SaleChanID"]) == 0)
                {
                    query = "spSalesChannelSave";

                    channelID = GetNewID(trans, "UCSaleChanMast", "SaleChanID");
                }
                else
                {
                    query = "spSalesChannelUpdate";

                    channelID = Convert.ToInt32(salesChannelRow["SaleChanID"]);
                }

                parameters[0] = new OleDbParameter("@channelCode", OleDbType.Char, 15);
                parameters[1] = new OleDbParameter("@channelName", OleDbType.VarChar, 30);
                parameters[2] = new OleDbParameter("@channelShortName", OleDbType.VarChar, 15);
                parameters[3] = new OleDbParameter("@channelType", OleDbType.TinyInt);
                parameters[4] = new OleDbParameter("@branchID", OleDbType.Integer);
                parameters[5] = new OleDbParameter("@dsignationID", OleDbType.SmallInt);
                parameters[6] = new OleDbParameter("@dateOfAssociation", OleDbType.DBDate);
                parameters[7] = new OleDbParameter("@dateOfLeave", OleDbType.DBDate);
                parameters[8] = new OleDbParameter("@addressID", OleDbType.Integer);

                parameters[9] = new OleDbParameter("@dateOfBirth", OleDbType.DBDate);
                parameters[10] = new OleDbParameter("@dateOfMarriage", OleDbType.DBDate);
                parameters[11] = new OleDbParameter("@spouseName", OleDbType.VarChar, 30);
                parameters[12] = new OleDbParameter("@email", OleDbType.VarChar, 75);
                parameters[13] = new OleDbParameter("@arn", OleDbType.VarChar, 10);
                parameters[14] = new OleDbParameter("@pan", OleDbType.VarChar, 10);
                parameters[15] = new OleDbParameter("@bankName", OleDbType.VarChar, 50);
                parameters[16] = new OleDbParameter("@bankBranch", OleDbType.VarChar, 30);
                parameters[17] = new OleDbParameter("@bankAccountNo", OleDbType.VarChar, 20);
                parameters[18] = new OleDbParameter("@bankAccountType", OleDbType.Char, 10);
                parameters[19] = new OleDbParameter("@micr", OleDbType.VarChar,10);
                parameters[20] = new OleDbParameter("@isTDS", OleDbType.Boolean);
                parameters[21] = new OleDbParameter("@userID", OleDbType.Integer);
                parameters[22] = new OleDbParameter("@saleChannelGroupID", OleDbType.Integer);
                parameters[23] = new OleDbParameter("@tdsPerc", OleDbType.Decimal);

                parameters[24] = new OleDbParameter("@SalesChannelID", OleDbType.Integer);

                // Values are copied straight from the row, so DBNull dates or names reach the
                // procedure as database nulls. The row must have every column named here, or the
                // indexer throws and the save is rolled back.
                parameters[0].Value = salesChannelRow["ChanCode"];
                parameters[1].Value = salesChannelRow["ChanName"];
                parameters[2].Value = salesChannelRow["ChanShorName"];
                parameters[3].Value = salesChannelRow["ChanType"];
                parameters[4].Value = salesChannelRow["BranID"];
                parameters[5].Value = salesChannelRow["EmplDesiID"];
                parameters[6].Value = salesChannelRow["DateOfAsso"];
                parameters[7].Value = salesChannelRow["DateOfLeav"];
                parameters[8].Value = addressID;
                parameters[9].Value = salesChannelRow["DateOfBirt"];
                parameters[10].Value = salesChannelRow["MarrDate"];
                parameters[11].Value = salesChannelRow["SpouName"];
                parameters[12].Value = salesChannelRow["EmaiID"];
                parameters[13].Value = salesChannelRow["ARN"];
                parameters[14].Value = salesChannelRow["PAN"];
                parameters[15].Value = salesChannelRow["BankName"];
                parameters[16].Value = salesChannelRow["BankBran"];
                parameters[17].Value = salesChannelRow["BankAccoNumb"];
                parameters[18].Value = salesChannelRow["BankAccoType"];
                parameters[19].Value = salesChannelRow["MICRNumb"];
                parameters[20].Value = salesChannelRow["IsTDS"];
                // The ModiBy column supplies the @userID value.
                parameters[21].Value = salesChannelRow["ModiBy"];
                parameters[22].Value = salesChannelRow["SaleChanGrouID"];
                parameters[23].Value = salesChannelRow["TDSPerc"];

                parameters[24].Value = channelID;

                this.dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, query, parameters);

                if (validationMessage != "")
                {
                    validationErrors.Add(validationMessage);
                }

                if (validationErrors.Filter(ErrorTypes.Validation).Count > 0)
                {
                    throw new Exceptions.Exception(validationErrors);
                }

            }
            catch (Exceptions.Exception appEx)
            {
                throw appEx;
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
                parameters = null;
            }

            return channelID;
        }

        /// <summary>
        /// Applies each telephone row that is not Active according to its RowStatus: New rows are
        /// inserted and then mapped to the address, Modified rows are updated, and Deleted rows
        /// with a stored TeleID are removed. For example, rows marked New, Active and Deleted with
        /// TeleID 7 insert and map one telephone, skip one, and delete telephone 7.
        /// </summary>
        private void SaveSalesChannelTelephone(int addressID, DataTable telephoneData, IDbTransaction trans)
        {
            DataRow[] telephoneRows = null;
            int teleID = 0;

            try
            {
                // The filter compares RowStatus with the numeric value of RowStatus.Active, so the
                // column must hold the enum's numeric codes.
                telephoneRows = telephoneData.Select("RowStatus <> " + Convert.ToByte(RowStatus.Active));

                foreach (DataRow eachRow in telephoneRows)
                {
                    if (Convert.ToSByte(eachRow["RowStatus"]) == Convert.ToByte(RowStatus.New))
                    {
                        teleID = SaveTelephone(eachRow, trans);
                        SaveAddressTelephoneMappings(addressID, teleID, trans);
                    }

                    if (Convert.ToSByte(eachRow["RowStatus"]) == Convert.ToByte(RowStatus.Modified))
                    {
                        teleID = SaveTelephone(eachRow, trans);
                    }

                    if (Convert.ToSByte(eachRow["RowStatus"]) == Convert.ToByte(RowStatus.Deleted))
                    {
                        // A deleted row with a null or zero TeleID was never stored, so it is
                        // passed over with no database call.
                        if (eachRow["TeleID"] != DBNull.Value && Convert.ToInt32(eachRow["TeleID"]) != 0)
                        {
                            this.dataLibrary.ExecuteNonQuery(trans, CommandType.Text, "Execute spTelephoneDelete " + Convert.ToInt32(eachRow["TeleID"]) + "  ");
                        }
                    }
                }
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
        /// Inserts or updates one telephone row inside the caller's transaction and returns its ID.
        /// A null or zero TeleID gets the next UCTeleMast key; the caller needs that new ID to
        /// create the address mapping.
        /// </summary>
        private int SaveTelephone(DataRow eachRow, IDbTransaction trans)
        {
            string query = "";
            int teleID = 0;

            IDbDataParameter[] parameters = null;

            try
            {
                parameters = new IDbDataParameter[9];

                parameters[0] = new OleDbParameter("@countryID", OleDbType.SmallInt);
                parameters[1] = new OleDbParameter("@areaCode", OleDbType.VarChar, 6);
                parameters[2] = new OleDbParameter("@teleNo", OleDbType.VarChar, 15);
                parameters[3] = new OleDbParameter("@teleType", OleDbType.Char, 1);
                parameters[4] = new OleDbParameter("@extension", OleDbType.VarChar, 5);
                parameters[5] = new OleDbParameter("@isDefault", OleDbType.Boolean);
                parameters[6] = new OleDbParameter("@serviceProviderID", OleDbType.SmallInt);
                parameters[7] = new OleDbParameter("@remarks", OleDbType.VarChar, 50);
                parameters[8] = new OleDbParameter("@teleID", OleDbType.Integer);

                if (eachRow["TeleID"] == System.DBNull.Value || Convert.ToInt32(eachRow["TeleID"]) == 0)
                {
                    query = "spTelephoneSave";

                    teleID = GetNewID(trans, "UCTeleMast", "TeleID");
                }
                else
                {
                    query = "spTelephoneUpdate";

                    teleID = Convert.ToInt32(eachRow["TeleID"]);
                }

                parameters[0].Value = eachRow["CounID"];
                parameters[1].Value = eachRow["AreaCode"];
                parameters[2].Value = eachRow["TeleNo"];
                parameters[3].Value = eachRow["TeleType"];
                parameters[4].Value = eachRow["Extension"];
                parameters[5].Value = eachRow["IsDefault"];
                // Service provider and remarks are always sent as null.
                parameters[6].Value = DBNull.Value;
                parameters[7].Value = DBNull.Value;
                parameters[8].Value = teleID;

                this.dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, query, parameters);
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
                parameters = null;
            }

            return teleID;
        }

        /// <summary>
        /// Adds one UCAddrTeleMapp row that ties a telephone to the address under a fresh key. It
        /// is called only for New rows, so updating a telephone leaves its mapping unchanged.
        /// </summary>
        private void SaveAddressTelephoneMappings(int addressID, int teleID, IDbTransaction trans)
        {
            int addressTelephoneID = 0;
            string query = "";

            IDbDataParameter[] parameters = null;

            try
            {
                query = "spAddressTelephoneMappSave";

                parameters = new IDbDataParameter[3];

                parameters[0] = new OleDbParameter("@addTeleMappID", OleDbType.Integer);
                parameters[1] = new OleDbParameter("@teleID", OleDbType.Integer);
                parameters[2] = new OleDbParameter("@addressID", OleDbType.Integer);

                addressTelephoneID = GetNewID(trans, "UCAddrTeleMapp", "AddrTeleMappID");

                parameters[0].Value = addressTelephoneID;
                parameters[1].Value = teleID;
                parameters[2].Value = addressID;

                this.dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, query, parameters);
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
                parameters = null;
            }
        }

        /// <summary>
        /// Removes the channel's telephones, then its address, then the channel record in one
        /// transaction, committing only if all three succeed. An error rolls back and rethrows.
        /// </summary>
        internal bool DeleteMasterDetail(Object salesChannelID)
        {
            bool isDeleteSuccessful = false;

            string query = "";

            IDbTransaction trans = null;
            IDbConnection conn = null;
            bool error = false;

            try
            {
                // The ID is converted to an int once so each EXECUTE text gets a plain integer; a
                // null ID becomes 0.
                salesChannelID = Convert.ToInt32(salesChannelID);
               
                conn = dataLibrary.GetConnection();

                trans = conn.BeginTransaction();

                // Telephones and the address are removed before the channel record itself.
                query = "EXECUTE spSalesChannelTelephoneDelete " + salesChannelID;
                this.dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                query = "EXECUTE spSalesChannelAddressDelete " + salesChannelID;
                this.dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                query = "EXECUTE spSalesChannelDelete " + salesChannelID;
                this.dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                trans.Commit();

                isDeleteSuccessful = true;
            }
            catch (OleDbException)
            {
                error = true;
                throw;
            }
            catch (System.Exception)
            {
                error = true;
                throw;
            }
            finally
            {
                if ((error) && (trans != null))
                {
                    trans.Rollback();
                    trans.Dispose();
                }

                if ((!error) && (trans != null))
                {
                    trans.Dispose();
                }

                trans = null;
            }

            return isDeleteSuccessful;
        }

        /// <summary>
        /// Computes the next key as the column's maximum plus one, read through the given
        /// transaction. For example, existing keys 3, 8 and 5 give 9. An empty table makes the
        /// maximum NULL, and the result is 1.
        /// </summary>
        private int GetNewID(IDbTransaction idbTransaction, string tableName, string columName)
        {
            string query = "";
            int newID = 0;

            DataTable table = null;

            try
            {
                query = " Select Max(" + columName + ") + 1 as NewID From " + tableName;

                table = this.dataLibrary.GetDataTable(idbTransaction, query);

                // Rows.Count is checked before NewID is read; a NULL result falls through to 1.
                if ((table.Rows.Count > 0) && (!(table.Rows[0]["NewID"] == System.DBNull.Value)))
                {
                    newID = Convert.ToInt32(table.Rows[0]["NewID"]);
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
