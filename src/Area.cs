/*
 * Reads and writes area master rows and their sub-area detail rows by running stored procedures
 * and SQL text through the shared DataLib. GetMasterRow and GetDetailData hand a row and a DataSet
 * to the caller, and SaveMasterDetail expects them back, finding the detail rows by the table name
 * subAreaTable. Saving opens one transaction, writes the master with spAreaSave or spAreaUpdate,
 * then passes that transaction to SaveSubArea so master and detail are committed or rolled back
 * together. New keys for both tables come from GetNewID inside that transaction, and
 * DeleteMasterDetail clears address links before removing sub-areas and then the area.
 */
#region "Using"
using System;
using System.Data;
using System.Data.OleDb;

using Bralerio.Shared.VMGold;
using Bralerio.Shared.DataAccess;
#endregion

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold
{
    internal class Area
    {
        /// <summary>
        /// Data access object supplied by the caller; every query and command in this class runs
        /// through it.
        /// </summary>
        private DataLib dataLibrary = null;

        internal Area(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        internal DataTable GetMasterKeyData(string orderByColumn)
        {
            DataTable DetailsTable = null;
            string orderByParam = "";
            try
            {
                // Wraps the sort column in single quotes and doubles any embedded quote, so Name
                // becomes 'Name' and a'b becomes 'a''b'; a blank or all-space value becomes '' and
                // is still passed to the procedure. A null orderByColumn throws at Trim.
                orderByParam = "'" + (orderByColumn.Trim() != "" ? orderByColumn.Replace("'", "''") : "") + "'";
                DetailsTable = dataLibrary.GetDataTable("EXECUTE spAreaGetKeyRows " + orderByParam);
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

        internal DataRow GetMasterRow(object areaID)
        {
            DataTable DetailsTable = null;
            DataRow dr = null;
            try
            {
                // Convert.ToInt32 turns a null areaID into 0 and throws for a value that is not
                // numeric, so only an integer reaches the procedure text.
                DetailsTable = dataLibrary.GetDataTable("EXECUTE spAreaGetRow " + Convert.ToInt32(areaID));
                // With no matching row, a detached row built from the same table's schema is
                // returned instead of null; its AreaID is DBNull unless the column has a default,
                // and SaveMasterDetail reads DBNull as a new area to insert.
                dr = DetailsTable.Rows.Count >= 1 ? DetailsTable.Rows[0] : DetailsTable.NewRow();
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

        internal DataSet GetDetailData(object areaID)
        {
            DataTable DetailsTable = null;
            DataSet subAreaData = null;
            try
            {
                subAreaData = new DataSet();
                DetailsTable = dataLibrary.GetDataTable("EXECUTE spSubAreaRows " + Convert.ToInt32(areaID));
                // SaveMasterDetail looks this table up by exactly this name, so the two must stay
                // in step.
                DetailsTable.TableName = "subAreaTable";
                subAreaData.Tables.Add(DetailsTable);
            }
            catch (OleDbException)
            {
                throw;
            }
            catch
            {
                throw;
            }
            return subAreaData;
        }

        internal bool SaveMasterDetail(DataRow areaRow, DataSet subAreaData)
        {
            bool isSucceeded = false;
            int areaID = 0;
            string Proccedure = "";
            IDbDataParameter[] oDbParameter = null;
            IDbTransaction Trans = null;
            IDbConnection oConnection = null;

            try
            {
                oDbParameter = new IDbDataParameter[4];
                Proccedure = "spAreaSave";
                oConnection = dataLibrary.GetConnection();
                Trans = oConnection.BeginTransaction();
                // A DBNull AreaID marks an area not yet stored: it gets a new key and the insert
                // procedure, otherwise the existing key goes to the update procedure.
                if (areaRow["AreaID"] == System.DBNull.Value)
                {
                    areaID = GetNewID(Trans, "UCAreaMast", "AreaID");
                    Proccedure = "spAreaSave";
                }
                else
                {
                    areaID = Convert.ToInt32(areaRow["AreaID"]);
                    Proccedure = "spAreaUpdate";
                }

                // OleDb binds parameters by position rather than by name, so both procedures
                // receive them in this order: name, short name, user, then key.
                oDbParameter[0] = new OleDbParameter("@areaName", OleDbType.VarChar, 25);
                oDbParameter[0].Value = areaRow["AreaName"];
                oDbParameter[1] = new OleDbParameter("@areaShortName", OleDbType.VarChar, 10);
                oDbParameter[1].Value = areaRow["AreaShorName"];

                oDbParameter[2] = new OleDbParameter("@userID", OleDbType.Integer);
                oDbParameter[2].Value = areaRow["ModiBy"];
                oDbParameter[3] = new OleDbParameter("@areaID", OleDbType.Integer);
                oDbParameter[3].Value = areaID;

                dataLibrary.ExecuteNonQuery(Trans, CommandType.StoredProcedure, Proccedure, oDbParameter);

                // A DataSet without a subAreaTable yields null here, which fails inside
                // SaveSubArea and so rolls back the master write as well.
                DataTable dtSubAreaData = subAreaData.Tables["subAreaTable"];
                SaveSubArea(areaID, dtSubAreaData, Trans);

                // Commit comes only after every sub-area statement has run; any exception before
                // it leaves isSucceeded false and reaches the rollback below.
                Trans.Commit();
                isSucceeded = true;
            }
            catch (OleDbException)
            {
                // Rolling back before rethrowing undoes the master insert or update along with any
                // sub-area changes, while the caller still receives the original exception.
                if (Trans != null)
                {
                    Trans.Rollback();
                }
                throw;
            }
            catch
            {
                if (Trans != null)
                {
                    Trans.Rollback();
                }
                throw;
            }
            finally
            {
                oDbParameter = null;
                if (Trans != null)
                {
                    Trans.Dispose();
                }
            }
            return isSucceeded;
        }

        /// <summary>
        /// Applies the changed rows of the sub-area table under the caller's transaction; it
        /// neither commits nor rolls back by itself.
        /// </summary>
        private void SaveSubArea(int areaID, DataTable subAreaData, IDbTransaction trans)
        {
            string proccedure = "spSubAreaSave";
            string query = "";
            IDbDataParameter[] oDbParameters = null;
            int subAreaID = 0;
            DataRow[] changedRow = null;

            try
            {
                oDbParameters = new IDbDataParameter[4];
                changedRow = subAreaData.Select("RowStatus <> " + Convert.ToByte(RowStatus.Host));

                // The parameter objects are built once and only their values change per row, so
                // the same array serves every statement in the loop.
                oDbParameters[0] = new OleDbParameter("@AreaID", OleDbType.Integer);
                oDbParameters[1] = new OleDbParameter("@subAreaName", OleDbType.VarChar, 25);
                oDbParameters[2] = new OleDbParameter("@subAreaShortName", OleDbType.VarChar, 10);
                oDbParameters[3] = new OleDbParameter("@subAreaID", OleDbType.Integer);


                foreach (DataRow dr in changedRow)
                {
                    if (Convert.ToSByte(dr["RowStatus"]) != Convert.ToByte(RowStatus.Deleted))
                    {
                        // A missing or zero SubAreaID means a new sub-area, which takes the next
                        // key from GetNewID, for example 6 when the highest stored SubAreaID is 5.
                        if (dr["SubAreaID"] == DBNull.Value || Convert.ToInt32(dr["SubAreaID"]) == 0)
                        {
                            subAreaID = GetNewID(trans, "UCSubAreaMast", "SubAreaID");
                            proccedure = "spSubAreaSave";
                        }
                        else
                        {
                            subAreaID = Convert.ToInt32(dr["SubAreaID"]);
                            proccedure = "spSubAreaUpdate";
                        }

                        oDbParameters[0].Value = areaID;
                        oDbParameters[1].Value = dr["SubAreaName"];
                        oDbParameters[2].Value = dr["SubAreaShorName"];
                        oDbParameters[3].Value = subAreaID;

                        dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, proccedure, oDbParameters);

                    }

                    else
                    {
                        // A deleted row with no stored key never reached the database, so nothing
                        // is run for it.
                        if (dr["SubAreaID"] != DBNull.Value && Convert.ToInt32(dr["SubAreaID"]) != 0)
                        {
                            // Addresses pointing at the sub-area are set to NULL first so the
                            // delete that follows leaves no address referring to a removed
                            // sub-area.
                            query = "UPDATE UCAddrMast SET SubAreaID = NULL WHERE SubAreaID =" + Convert.ToInt32(dr["SubAreaID"]);
                            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);
                            query = " DELETE FROM UCSubAreaMast" + " WHERE SubAreaID = " + Convert.ToInt32(dr["SubAreaID"]);
                            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);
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
            finally
            {
                oDbParameters = null;
            }
        }

        /// <summary>
        /// Removes an area in dependency order: unlink addresses from its sub-areas, delete the
        /// sub-areas, then delete the area row; each statement is a separate call with no
        /// transaction argument.
        /// </summary>
        internal bool DeleteMasterDetail(object areaID)
        {
            string query = "";
            bool isSucceeded = false;

            try
            {
                query = "UPDATE UCAddrMast SET SubAreaID = NULL WHERE SubAreaID IN (SELECT SubAreaID FROM UCSubAreaMast WHERE AreaID = " + Convert.ToInt32(areaID) + ")";
                dataLibrary.ExecuteNonQuery(CommandType.Text, query);
                query = " DELETE FROM UCSubAreaMast WHERE AreaID = " + Convert.ToInt32(areaID);
                dataLibrary.ExecuteNonQuery(CommandType.Text, query);
                query = " DELETE FROM UCAreaMast WHERE AreaID = " + Convert.ToInt32(areaID);
                dataLibrary.ExecuteNonQuery(CommandType.Text, query);
                isSucceeded = true;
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
        /// Returns one more than the highest value of columName in tableName, read inside the given
        /// transaction.
        /// </summary>
        private int GetNewID(IDbTransaction idbTransaction, string tableName, string columName)
        {
            string sqlQuery = "";
            int newID = 0;
            DataTable MaxIDtable = null;

            try
            {
                // IIF(IsNull(...)) makes an empty table yield 0 + 1 = 1; with a highest value of
                // 41 the result is 42.
                sqlQuery = " Select IIF(IsNull(Max(" + columName + ")),0,Max(" + columName + ")) + 1 as NewID From " + tableName;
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
