/*
 * Reads and saves customer groups (families) and their members through a shared DataLib, mixing
 * stored procedures, inline SQL and positional OLE DB parameters. GetMasterRow and GetDetailData
 * load one group's header row and a DataSet of six member-related tables. SaveMasterDetail writes
 * a header row and such a DataSet back inside one transaction, in this order: the group's
 * residential and office addresses, the group row and its fax and landline numbers, each member
 * through SaveGroupMember, and finally the bridge and service-setting rows. Members, addresses,
 * phones, festivals, bank accounts and text notes all share the caller's transaction, and every
 * new key comes from GetNewID as the table's maximum plus one. DeleteMasterDetail removes the
 * listed members, the group's addresses and the group itself in one transaction, and deletes the
 * members' document files only after the commit.
 */
namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold
{
  #region NameSpaces
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Data;
  using System.Data.OleDb;
  using System.Data.SqlClient;
  using Bralerio.Shared;
  using Bralerio.Shared.VMGold;
  using Bralerio.AppServices.Exception;
  using Bralerio.Shared.DataAccess;
  #endregion

  /// <summary>
  /// Holds no state besides the data library. The private save and delete helpers all take the
  /// caller's transaction and write inside it, which lets SaveMasterDetail and DeleteMasterDetail
  /// roll back a whole group when any step fails.
  /// </summary>
  internal class CustomerGroup
  {
    #region Constants
    /// <summary>
    /// Codes compared with a member row's CheckResAddr and CheckOffAddr columns in
    /// SaveGroupMemberData. GROUP points the member at the group's own address, GROUP_HEAD points
    /// it at the group head's address, and any other value gives the member an address of its own.
    /// </summary>
    private const int GROUP = 0;    
    private const int GROUP_HEAD = 1;
    private const int NONE = 2;
    #endregion

    #region Variables
    /// <summary>
    /// Every query, command, connection and transaction in the class comes from this library. It is
    /// set once in the constructor, and no method checks it for null.
    /// </summary>
    DataLib dataLibrary = null;
    #endregion

    #region Constructor    
    internal CustomerGroup(DataLib dataLib)
    {
      dataLibrary = dataLib;
    }
    #endregion

    #region Internal Functions
    #region GetMasterKeyData
    /// <summary>
    /// Returns the key rows of all groups from spCustomerGroupGetKeyRows. The sort column is passed
    /// as a quoted string literal inside the EXEC text rather than as a parameter. A null
    /// orderByColumn throws at Trim before any query runs.
    /// </summary>
    internal DataTable GetMasterKeyData(string orderByColumn)
    {      
      DataTable dataTable = null;
      string orderByParam = "";

      try
      {
        // Embedded single quotes are doubled so the value stays one literal, and a blank or
        // whitespace-only name becomes ''. For example, ab'c becomes 'ab''c'. A non-blank name is
        // not trimmed, so ' Name ' is passed as ' Name '.
        orderByParam = "'" + (orderByColumn.Trim() != "" ? orderByColumn.Replace("'", "''") : "") + "'";
        dataTable = dataLibrary.GetDataTable("EXEC " + " spCustomerGroupGetKeyRows " + orderByParam);
      }
      catch (SqlException)
      {
        // These catch blocks, here and throughout the class, rethrow with a bare throw, so the
        // caller receives the original exception and stack trace unchanged.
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

      return dataTable;
    }
    #endregion

    #region GetMasterRow
    /// <summary>
    /// Returns the group's header row. When the group does not exist, it returns a fresh row with
    /// the same columns instead, so a new group can be edited with the same schema as an existing
    /// one.
    /// </summary>
    internal DataRow GetMasterRow(object groupID)
    {      
      DataTable dataTable = null;
      DataRow dataRow = null;

      try
      {
        dataTable = GetMasterRowTable(groupID);
        // NewRow does not add the row to the table, so the returned row stays detached, and its
        // fields start at their column defaults.
        dataRow = dataTable.Rows.Count >= 1 ? dataTable.Rows[0] : dataTable.NewRow();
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

      return dataRow;
    }
    #endregion

    #region GetDetailData
    /// <summary>
    /// Builds the DataSet that SaveGroupMember later reads back. It has six tables, each filled by
    /// one stored procedure keyed on the group ID and named exactly as SaveGroupMember looks them
    /// up, so renaming a table here breaks the save path.
    /// </summary>
    internal DataSet GetDetailData(object groupID)
    {      
      DataSet dataSet = null;
      DataTable dataTable = null;
      string query = "";

      try
      {
        dataSet = new DataSet();

        // A null ID is treated as 0. A value that Convert.ToInt32 cannot convert throws before any
        // query runs, and the converted integer is what gets embedded in each EXECUTE text.
        if (groupID == null)
        {
          groupID = 0;
        }
        groupID = Convert.ToInt32(groupID);

        query = "EXECUTE spCustomerGroupMembersData " + groupID;
        dataTable = dataLibrary.GetDataTable(query, "GroupMembers");
        dataSet.Tables.Add(dataTable);

        query = "EXECUTE spCustomerResidentialContactData " + groupID;
        dataTable = dataLibrary.GetDataTable(query, "ResidentialContactData");
        dataSet.Tables.Add(dataTable);

        query = "EXECUTE spCustomerOfficeContactData " + groupID;
        dataTable = dataLibrary.GetDataTable(query, "OfficeContactData");
        dataSet.Tables.Add(dataTable);

        query = "EXECUTE spCustomerFestivalData " + groupID;
        dataTable = dataLibrary.GetDataTable(query, "FestivalData");
        dataSet.Tables.Add(dataTable);

        query = "EXECUTE spCustomerBankDetailData " + groupID;
        dataTable = dataLibrary.GetDataTable(query, "BankDetailData");
        dataSet.Tables.Add(dataTable);

        query = "EXECUTE spCustomerAdditionalInfoData " + groupID;
        dataTable = dataLibrary.GetDataTable(query, "AdditionalInfoData");
        dataSet.Tables.Add(dataTable);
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

      return dataSet;
    }
    #endregion

    #region SaveMasterDetail
    /// <summary>
    /// Saves a group header and its members in one transaction and returns true, or throws; every
    /// catch rethrows, so false is never returned. The address IDs are written into
    /// customerGroupRow before SaveGroupMember runs, because it reads them back from that row.
    /// groupMembersData must hold Resiaddress and Offiaddress tables with at least one row each,
    /// besides the six tables that GetDetailData builds.
    /// </summary>
    internal bool SaveMasterDetail(DataRow customerGroupRow, DataSet groupMembersData)
    {      
      bool status = false;
      bool errorFlag = false;

      int groupID = 0;

      string spName = "";
      string errorString = "";

      int elementIndex = 0;
      int errorType = 0;
      string errorField = "";

      string queryString = "";
      string groupCode = "";

      IDbDataParameter[] parameters = null;
      IDbDataParameter[] resAddressParameters = null;
      IDbDataParameter[] offAddressParameters = null;
      IDbTransaction trans = null;
      IDbConnection connection = null;
      DataTable dataTable = null;
      string query = "";
      ErrorCollection validationErrors = null;
      int resAddressID = 0;
      int offAddressID = 0;
      DataTable resAddrData = null;
      DataTable offAddrData = null;
      // Scratch table for one telephone at a time. Its columns match the names SaveTelephone
      // reads, so each fax or landline number can be passed to it as a DataRow array.
      DataTable dtPhone = new DataTable();

      try
      {
        connection = dataLibrary.GetConnection();

        // Every write below uses this transaction, and it is committed only after the group, its
        // phones, its members and the bridge rows have all been written.
        trans = connection.BeginTransaction();

        // Only row 0 of each address table is read. A missing table or an empty one makes the
        // indexing below throw, and that rolls everything back.
        resAddrData = groupMembersData.Tables["Resiaddress"];
        offAddrData = groupMembersData.Tables["Offiaddress"];

        dtPhone.Columns.Add("CounID");
        dtPhone.Columns.Add("AreaCode");
        dtPhone.Columns.Add("TeleNo");
        dtPhone.Columns.Add("TeleType");
        dtPhone.Columns.Add("Extension");
        dtPhone.Columns.Add("IsDefault", typeof(bool));
        dtPhone.Columns.Add("ServProvId");
        dtPhone.Columns.Add("Remarks");
        dtPhone.Columns.Add("TeleID");
        dtPhone.Columns.Add("RowStatus");

        // The stored ID is kept so that the empty-address branch below can delete the existing
        // record.
        resAddressID = Convert.ToInt32(DBLibrary.IsNull(customerGroupRow["ResiAddrID"], typeof(int)));
        resAddressParameters = new IDbDataParameter[11];
        resAddressParameters[0] = new OleDbParameter("@address1", OleDbType.VarChar, 40);
        resAddressParameters[0].Value = resAddrData.Rows[0]["addr1"].ToString();
        resAddressParameters[1] = new OleDbParameter("@address2", OleDbType.VarChar, 40);
        resAddressParameters[1].Value = resAddrData.Rows[0]["addr2"].ToString();
        resAddressParameters[2] = new OleDbParameter("@address3", OleDbType.VarChar, 40);
        resAddressParameters[2].Value = resAddrData.Rows[0]["addr3"].ToString();
        resAddressParameters[3] = new OleDbParameter("@address4", OleDbType.VarChar, 40);
        resAddressParameters[3].Value = resAddrData.Rows[0]["addr4"].ToString();
        resAddressParameters[4] = new OleDbParameter("@City", OleDbType.VarChar, 25);
        resAddressParameters[4].Value = resAddrData.Rows[0]["City"].ToString();
        resAddressParameters[5] = new OleDbParameter("@StateID", OleDbType.Integer);
        resAddressParameters[5].Value = resAddrData.Rows[0]["StatID"];
        resAddressParameters[6] = new OleDbParameter("@CountryID", OleDbType.Integer);
        resAddressParameters[6].Value = resAddrData.Rows[0]["CounID"];
        resAddressParameters[7] = new OleDbParameter("@StateDesc", OleDbType.VarChar, 25);
        resAddressParameters[7].Value = resAddrData.Rows[0]["StatDesc"].ToString();
        resAddressParameters[8] = new OleDbParameter("@PinCode", OleDbType.VarChar);
        resAddressParameters[8].Value = resAddrData.Rows[0]["PinCode"];
        resAddressParameters[9] = new OleDbParameter("@SubAreaID", OleDbType.Integer);
        resAddressParameters[9].Value = resAddrData.Rows[0]["SubAreaID"];
        resAddressParameters[10] = new OleDbParameter("@addressID", OleDbType.Integer);
        resAddressParameters[10].Value = resAddressID;

        // The residential address counts as cleared only when the home phone number and every
        // address field are empty and the state, country and sub-area IDs are 0. Because && stops
        // at the first false test, each integer conversion is reached only when every earlier test
        // held. At that point a DBNull makes Convert.ToInt32 throw, so those columns must hold
        // numbers.
        if (Convert.ToString(customerGroupRow["ResiNo"]) == "" &&
            Convert.ToString(resAddressParameters[0].Value) == "" &&
            Convert.ToString(resAddressParameters[1].Value) == "" &&
            Convert.ToString(resAddressParameters[2].Value) == "" &&
            Convert.ToString(resAddressParameters[3].Value) == "" &&
            Convert.ToString(resAddressParameters[4].Value) == "" &&
            Convert.ToInt32(resAddressParameters[5].Value) == 0 &&
            Convert.ToInt32(resAddressParameters[6].Value) == 0 &&
            Convert.ToString(resAddressParameters[7].Value) == "" &&
            Convert.ToString(resAddressParameters[8].Value) == "" &&
            Convert.ToInt32(resAddressParameters[9].Value) == 0)
        {
            // Clearing removes the address together with its mapped phones, then the home phone
            // stored under RestID. With resAddressID set to 0, the group row is later saved with
            // no residential address.
            DeleteAddress(resAddressID, trans);
            queryString = "Delete From UCAddrTeleMapp WHERE TeleID= " + Convert.ToInt32(DBLibrary.IsNull(customerGroupRow["RestID"], typeof(int)));
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, queryString);
            queryString = "Delete From UCTeleMast WHERE TeleID= " + Convert.ToInt32(DBLibrary.IsNull(customerGroupRow["RestID"], typeof(int)));
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, queryString);

            resAddressID = 0;
        }

        else
        {
            // A missing or 0 ID means a new address, which gets a fresh AddrID from GetNewID and
            // is inserted with spAddressSave. Otherwise the existing record is rewritten with
            // spAddressUpdate under its own ID.
            if (customerGroupRow["ResiAddrID"] == DBNull.Value || Convert.ToInt32(customerGroupRow["ResiAddrID"]) == 0)
            {
                spName = "spAddressSave";
                resAddressID = GetNewID(trans, "UCAddrMast", "AddrID");
            }

            else
            {
                spName = "spAddressUpdate";
                resAddressID = Convert.ToInt32(customerGroupRow["ResiAddrID"]);
            }

            // The ID parameter was filled earlier from the stored value. It is set again because a
            // new address receives the ID just allocated.
            resAddressParameters[10].Value = resAddressID;
            dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, spName, resAddressParameters);
        }
        // The office address follows the same clear, insert or update rules as the residential
        // one, reading row 0 of Offiaddress and the OffiAddrID column.
        offAddressID = Convert.ToInt32(DBLibrary.IsNull(customerGroupRow["OffiAddrID"], typeof(int)));
        offAddressParameters = new IDbDataParameter[11];
        offAddressParameters[0] = new OleDbParameter("@address1", OleDbType.VarChar, 40);
        offAddressParameters[0].Value = offAddrData.Rows[0]["addr1"].ToString();
        offAddressParameters[1] = new OleDbParameter("@address2", OleDbType.VarChar, 40);
        offAddressParameters[1].Value = offAddrData.Rows[0]["addr2"].ToString();
        offAddressParameters[2] = new OleDbParameter("@address3", OleDbType.VarChar, 40);
        offAddressParameters[2].Value = offAddrData.Rows[0]["addr3"].ToString();
        offAddressParameters[3] = new OleDbParameter("@address4", OleDbType.VarChar, 40);
        offAddressParameters[3].Value = offAddrData.Rows[0]["addr4"].ToString();
        offAddressParameters[4] = new OleDbParameter("@City", OleDbType.VarChar, 25);
        offAddressParameters[4].Value = offAddrData.Rows[0]["City"];
        offAddressParameters[5] = new OleDbParameter("@StateID", OleDbType.Integer);
        offAddressParameters[5].Value = offAddrData.Rows[0]["StatID"];
        offAddressParameters[6] = new OleDbParameter("@CountryID", OleDbType.Integer);
        offAddressParameters[6].Value = offAddrData.Rows[0]["CounID"];
        offAddressParameters[7] = new OleDbParameter("@StateDesc", OleDbType.VarChar, 25);
        offAddressParameters[7].Value = offAddrData.Rows[0]["StatDesc"].ToString();
        offAddressParameters[8] = new OleDbParameter("@PinCode", OleDbType.VarChar);
        offAddressParameters[8].Value = offAddrData.Rows[0]["PinCode"];
        offAddressParameters[9] = new OleDbParameter("@SubAreaID", OleDbType.Integer);
        offAddressParameters[9].Value = offAddrData.Rows[0]["SubAreaID"];
        offAddressParameters[10] = new OleDbParameter("@addressID", OleDbType.Integer);
        offAddressParameters[10].Value = offAddressID;

        // Here the fax number, the office phone number and every office address field must all be
        // empty before the office address and the office landline stored under OfftID are deleted.
        if (Convert.ToString(customerGroupRow["FaxNo"]) == "" &&
            Convert.ToString(customerGroupRow["OffiNo"]) == "" &&
            Convert.ToString(offAddressParameters[0].Value) == "" &&
            Convert.ToString(offAddressParameters[1].Value) == "" &&
            Convert.ToString(offAddressParameters[2].Value) == "" &&
            Convert.ToString(offAddressParameters[3].Value) == "" &&
            Convert.ToString(offAddressParameters[4].Value) == "" &&
            Convert.ToInt32(offAddressParameters[5].Value) == 0 &&
            Convert.ToInt32(offAddressParameters[6].Value) == 0 &&
            Convert.ToString(offAddressParameters[7].Value) == "" &&
            Convert.ToString(offAddressParameters[8].Value) == "" &&
            Convert.ToInt32(offAddressParameters[9].Value) == 0)
        {
            DeleteAddress(offAddressID, trans);
            queryString = "Delete From UCAddrTeleMapp WHERE TeleID= " + Convert.ToInt32(DBLibrary.IsNull(customerGroupRow["OfftID"], typeof(int)));
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, queryString);
            queryString = "Delete From UCTeleMast WHERE TeleID= " + Convert.ToInt32(DBLibrary.IsNull(customerGroupRow["OfftID"], typeof(int)));
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, queryString);

            offAddressID = 0;
        }

        else
        {
            if (customerGroupRow["OffiAddrID"] == DBNull.Value || Convert.ToInt32(customerGroupRow["OffiAddrID"]) == 0)
            {
                spName = "spAddressSave";
                offAddressID = GetNewID(trans, "UCAddrMast", "AddrID");
            }

            else
            {
                spName = "spAddressUpdate";
                offAddressID = Convert.ToInt32(customerGroupRow["OffiAddrID"]);
            }

            offAddressParameters[10].Value = offAddressID;
            dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, spName, offAddressParameters);
        }

        // The code is quote-doubled once and reused in the duplicate check and in the bridge-table
        // SQL, all of which embed it in single-quoted literals.
        groupCode = Convert.ToString(customerGroupRow["GrouCode"]).Replace("'", "''");
        if (customerGroupRow["GrouID"] == DBNull.Value || Convert.ToInt32(customerGroupRow["GrouID"]) == 0)
        {
          spName = "spCustomerGroupSave";
          groupID = GetNewID(trans, "UCGrouMast", "GrouID");
          // For a new group, any existing row with this code is a duplicate.
          query = "Select (GrouID) From UCGrouMast Where GrouCode = '" + groupCode + "'";
        }

        else
        {
          spName = "spCustomerGroupUpdate";
          groupID = Convert.ToInt32(customerGroupRow["GrouID"]);
          // For an existing group, its own row is excluded, so saving it unchanged is not a
          // duplicate. For example, code F01 on group 7 conflicts only with a different group that
          // also has F01.
          query = "Select (GrouID) From UCGrouMast Where GrouCode = '" + groupCode + "' And GrouID <> " + groupID;
        }
        // The check reads through the transaction, so the rows written earlier in this save are
        // visible to it.
        dataTable = dataLibrary.GetDataTable(trans, query);
        if (dataTable.Rows.Count > 0)
        {
          elementIndex = 0;
          errorType = (int)ErrorTypes.DatabaseConstraintErrors;
          errorField = "GroupCode";
          // The error travels as one tilde-separated string of element index, error type, field
          // name and message: here 0, the DatabaseConstraintErrors value, GroupCode and the
          // message text.
          errorString += elementIndex + "~" + errorType + "~" + errorField + "~" + "Duplicate Group Code.";
        }

        if ((errorString != ""))
        {
          validationErrors = new ErrorCollection();
          validationErrors.Add(errorString);
        }

        if (validationErrors != null)
        {
          // Only database-constraint errors abort the save. The thrown exception sets the error
          // flag in the catch below, and the finally block then rolls back the address writes
          // already made.
          if (validationErrors.Filter(ErrorTypes.DatabaseConstraintErrors).Count > 0)
          {
            throw new Bralerio.AppServices.Exception.Exception(validationErrors);
          }
        }

        // The group parameters are positional, so their order must match the stored procedure's
        // parameter list. The OLE DB provider binds by position, not by name.
        parameters = new IDbDataParameter[19];
        parameters[0] = new OleDbParameter("@GrouCode", OleDbType.VarChar, 6);
        parameters[0].Value = customerGroupRow["GrouCode"];
        parameters[1] = new OleDbParameter("@GrouName", OleDbType.VarChar, 25);
        parameters[1].Value = customerGroupRow["GrouName"];
        parameters[2] = new OleDbParameter("@RefeBy", OleDbType.VarChar, 50);
        parameters[2].Value = customerGroupRow["RefeBy"];
        parameters[3] = new OleDbParameter("@CateID", OleDbType.TinyInt);
        parameters[3].Value = customerGroupRow["CateID"];
        parameters[4] = new OleDbParameter("@RatiID", OleDbType.SmallInt);
        parameters[4].Value = customerGroupRow["RatiID"];
        parameters[5] = new OleDbParameter("@IsCorp", OleDbType.Boolean);
        parameters[5].Value = customerGroupRow["IsCorp"];
        parameters[6] = new OleDbParameter("@ResiAddrID", OleDbType.Integer);
        parameters[6].Value = resAddressID;
        // The final address IDs are written back into the caller's row; each may be 0 after a
        // clear, or newly allocated. SaveGroupMemberData reads the group's addresses from these
        // columns, and the caller's row then reflects the saved state.
        customerGroupRow["ResiAddrID"] = resAddressID;

        parameters[7] = new OleDbParameter("@OffiAddrID", OleDbType.Integer);
        parameters[7].Value = offAddressID;
        customerGroupRow["OffiAddrID"] = offAddressID;

        parameters[8] = new OleDbParameter("@CommAddrID", OleDbType.Integer);
        // A CommAddrID of 0 selects the residential address as the communication address, and any
        // other value selects the office one. The stored value acts as a choice flag, not as an
        // address ID, and a DBNull here makes Convert.ToInt32 throw.
        if (Convert.ToInt32(customerGroupRow["CommAddrID"]) == 0)
        {
            parameters[8].Value = resAddressID;
        }
        else
        {
            parameters[8].Value = offAddressID;
        }
        parameters[9] = new OleDbParameter("@Mobi1", OleDbType.VarChar, 25);
        parameters[9].Value = customerGroupRow["Mobi1"];
        parameters[10] = new OleDbParameter("@Mobi2", OleDbType.VarChar, 25);
        parameters[10].Value = customerGroupRow["Mobi2"];
        parameters[11] = new OleDbParameter("@SendSMSOnMobi1", OleDbType.Boolean);
        parameters[11].Value = customerGroupRow["SendSMSOnMobi1"];
        parameters[12] = new OleDbParameter("@SendSMSOnMobi2", OleDbType.Boolean);
        parameters[12].Value = customerGroupRow["SendSMSOnMobi2"];
        parameters[13] = new OleDbParameter("@EmaiTo", OleDbType.VarChar, 75);
        parameters[13].Value = customerGroupRow["EmaiTo"];
        parameters[14] = new OleDbParameter("@EmaiCC", OleDbType.VarChar, 75);
        parameters[14].Value = customerGroupRow["EmaiCC"];
        parameters[15] = new OleDbParameter("@Remarks", OleDbType.VarChar, 100);
        parameters[15].Value = customerGroupRow["Remarks"];
        parameters[16] = new OleDbParameter("@Salutation", OleDbType.VarChar, 4);
        parameters[16].Value = customerGroupRow["Salutation"];
        parameters[17] = new OleDbParameter("@ModiBy", OleDbType.Integer);
        parameters[17].Value = customerGroupRow["ModiBy"];
        parameters[18] = new OleDbParameter("@GrouID", OleDbType.Integer);
        parameters[18].Value = groupID;
        dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, spName, parameters);

        #region Added to Save family fax no 28/03/18
        // A non-empty fax number is saved as a single type F telephone linked to the office
        // address. An empty one deletes the phone stored under FaxID and its mapping.
        if (Convert.ToString(customerGroupRow["FaxNo"]) != "")
        {
            DataRow dr = dtPhone.NewRow();
            dr["CounID"] = null;
            dr["AreaCode"] = null;
            dr["TeleNo"] = customerGroupRow["FaxNo"];
            dr["TeleType"] = 'F';
            dr["Extension"] = null;
            dr["IsDefault"] = 1;
            dr["ServProvId"] = null;
            dr["Remarks"] = null;
            // FaxID comes from GetMasterRowTable as 0 when the group has no fax, which makes
            // SaveTelephone insert a new phone and map it to the address. A nonzero ID updates the
            // existing phone instead.
            dr["TeleID"] = customerGroupRow["FaxID"];
            // SaveTelephone only tells Delete apart from every other status, so Normal is enough
            // to make it save this row.
            dr["RowStatus"] = Convert.ToByte(RowStatus.Normal);
            dtPhone.Rows.Add(dr);
            //Save Office Fax
            SaveTelephone(dtPhone.Select("TeleNo <> ''"), false, offAddressID, trans);
            dr = null;
    }
    else
    {
            queryString = "Delete From UCAddrTeleMapp WHERE TeleID= " + Convert.ToInt32(DBLibrary.IsNull(customerGroupRow["FaxID"], typeof(int)));
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, queryString);
            queryString = "Delete From UCTeleMast WHERE TeleID= " + Convert.ToInt32(DBLibrary.IsNull(customerGroupRow["FaxID"], typeof(int)));
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, queryString);
    }
    #endregion
    #region Added to Save family residence no 28/03/18
    if (Convert.ToString(customerGroupRow["ResiNo"]) != "")
        {
            // The scratch table is emptied before each number, so the Select passes only the
            // current phone and not the one saved just before.
            dtPhone.Rows.Clear();
        
            DataRow dr = dtPhone.NewRow();
            dr["CounID"] = null;
            dr["AreaCode"] = null;
            dr["TeleNo"] = customerGroupRow["ResiNo"];
            dr["TeleType"] = 'L';
            dr["Extension"] = null;
            dr["IsDefault"] = 1;
            dr["ServProvId"] = null;
            dr["Remarks"] = null;
            // RestID is the phone that GetMasterRowTable joined to the residential address. A
            // DBNull or 0 there makes SaveTelephone insert a new phone and map it to resAddressID.
            dr["TeleID"] = customerGroupRow["RestID"];
            dr["RowStatus"] = Convert.ToByte(RowStatus.Normal);
            dtPhone.Rows.Add(dr);
            //Save Residential Landline
            SaveTelephone(dtPhone.Select("TeleNo <> ''"), true, resAddressID, trans);
            dr = null;
    }
    else
    {
            queryString = "Delete From UCAddrTeleMapp WHERE TeleID= " + Convert.ToInt32(DBLibrary.IsNull(customerGroupRow["RestID"], typeof(int)));
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, queryString);
            queryString = "Delete From UCTeleMast WHERE TeleID= " + Convert.ToInt32(DBLibrary.IsNull(customerGroupRow["RestID"], typeof(int)));
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, queryString);
    }
    #endregion
    #region Added to Save family office no 28/03/18
    if (Convert.ToString(customerGroupRow["OffiNo"]) != "")
        {
            dtPhone.Rows.Clear();

            DataRow dr = dtPhone.NewRow();
            dr["CounID"] = null;
            dr["AreaCode"] = null;
            dr["TeleNo"] = customerGroupRow["OffiNo"];
            dr["TeleType"] = 'L';
            dr["Extension"] = null;
            dr["IsDefault"] = 1;
            dr["ServProvId"] = null;
            dr["Remarks"] = null;
            // OfftID is the office landline found by GetMasterRowTable, or 0, in which case a new
            // phone is inserted and mapped to the office address.
            dr["TeleID"] = customerGroupRow["OfftID"];
            dr["RowStatus"] = Convert.ToByte(RowStatus.Normal);
            dtPhone.Rows.Add(dr);
            //Save Office Landline
            SaveTelephone(dtPhone.Select("TeleNo <> ''"), false, offAddressID, trans);
            dr = null;
    }
    else
    {
            queryString = "Delete From UCAddrTeleMapp WHERE TeleID= " + Convert.ToInt32(DBLibrary.IsNull(customerGroupRow["OfftID"], typeof(int)));
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, queryString);
            queryString = "Delete From UCTeleMast WHERE TeleID= " + Convert.ToInt32(DBLibrary.IsNull(customerGroupRow["OfftID"], typeof(int)));
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, queryString);
    }
    #endregion


    // Runs after the group row is saved, because SaveGroupMemberData reads the group's code back
    // from UCGrouMast by this groupID when it fills the member bridge rows.
    SaveGroupMember(groupID, groupMembersData, trans, customerGroupRow);
        // customerGroupRow["GrouID"] is never written in this method, so this test still tells a
        // new group from an existing one after the save. A new group gets a bridge row, plus a
        // service-settings row keyed by its code with fixed default flags. An existing group only
        // has its bridge row's code refreshed.
        if (customerGroupRow["GrouID"] == DBNull.Value || Convert.ToInt32(customerGroupRow["GrouID"]) == 0)
        {
            // For Brid Usage
            query = "Insert Into UCGrouMastBrid (GrouID ,FamilyCode) Values (" + groupID + ",'" + groupCode + "')";
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);
            //For Settings
            query = " Insert Into ULFamiServSett( FamilyCode,Birthday,WeddAnni,PremDue,PremGracPeriExpi,PremClosToLaps,SurvBeneInti,MatuInti,PersIntiTo,BusiIntiTo) Values('" + groupCode + "',1,1,1,1,1,1,1,0,0) ";
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);
        }
        else
        {
            // For Brid Usage
            query = "Update UCGrouMastBrid Set FamilyCode ='" + groupCode + "' Where GrouID =" + groupID;
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);
        }
        // Committing last keeps the group, addresses, phones, members and bridge rows
        // all-or-nothing.
        trans.Commit();
        errorFlag = false;
        status = true;
      }
      catch (SqlException)
      {
        errorFlag = true;
        throw;
      }
      catch (OleDbException)
      {
        errorFlag = true;
        throw;
      }
      catch
      {
        errorFlag = true;
        throw;
      }
      finally
      {
        parameters = null;
        resAddressParameters = null;
        offAddressParameters = null;
        // On failure the transaction is rolled back before the exception leaves the method, so the
        // caller is not left with a partly saved group.
        if (errorFlag)
        {
          if (trans != null)
          {
            trans.Rollback();
            trans.Dispose();
          }
        }
        if (trans != null)
        {
          trans.Dispose();
        }
      }
      return status;
    }
    #endregion

    #region SaveGroupMember
    /// <summary>
    /// Saves one batch of member rows with their addresses, phones, festivals, bank accounts and
    /// text notes. SaveGroupMember calls it twice, first with the head rows and then with the rest.
    /// The two ref IDs carry the head's final residential and office address IDs from the first
    /// call into the second, where GROUP_HEAD members are pointed at them. It returns true or
    /// throws, since every catch rethrows.
    /// </summary>
    private bool SaveGroupMemberData (int groupID, DataRow[] memberRows, ref int groupHeadResidentialAddrID, ref int groupHeadOfficeAddrID, DataTable residentialContactData, DataTable officeContactData, DataTable festivalData, DataTable bankData, DataTable additionalInfoData, IDbTransaction trans, DataRow customerGroupRow)
    {      
      IDbDataParameter[] parameters = null;

      string spName = "";
      string query = "";

      int addressID = 0;
      int memberRowIndex = 0;
      int customerCode = 0;
      bool result = false;
      DataRow[] residentialRows = null;
      DataRow[] officeRows = null;
      DataRow[] festivalDataRows = null;
      DataRow[] bankDataRows = null;
      DataRow[] addiotionalInfoDataRows = null;
      bool isGroupHead = false;
      bool isCorporate = false;
      bool newEntryFlag = false;
      int residentialAddressID = 0;
      int offiAddressID = 0;
      int groupResidentialAddrID = 0, groupOfficeAddrID = 0;
      try
      {
        // The group's own address IDs, as just written back by SaveMasterDetail, decide which
        // member addresses are shared and must not be deleted.
        groupResidentialAddrID = Convert.ToInt32(DBLibrary.IsNull(customerGroupRow["ResiAddrID"], typeof(int)));
        groupOfficeAddrID = Convert.ToInt32(DBLibrary.IsNull(customerGroupRow["OffiAddrID"], typeof(int)));
        // A batch of exactly one row flagged IsGroupHead is treated as the head. If that head's
        // status is Normal, only the family code in its two bridge rows is refreshed, and its
        // stored address IDs are handed back through the ref parameters; the member itself is not
        // saved again.
        if (memberRows.Length == 1 && Convert.ToInt32(memberRows[0]["IsGroupHead"]) == 1)
        {
          isGroupHead = true;

          if (Convert.ToInt32(memberRows[0]["RowStatus"]) == Convert.ToByte(RowStatus.Normal))
          {
            groupHeadResidentialAddrID = Convert.ToInt32(DBLibrary.IsNull(memberRows[0]["ResiAddrID"], typeof(int)));
            groupHeadOfficeAddrID = Convert.ToInt32(DBLibrary.IsNull(memberRows[0]["OffiAddrID"], typeof(int)));
            customerCode = Convert.ToInt32(memberRows[0]["membID"]);
            query = "Select GrouCode From UCGrouMast Where GrouId=" + groupID;
            // The code is read back inside the transaction, so a code saved earlier in this same
            // save is used. It is quote-doubled because it is embedded in a literal.
            string famCode = dataLibrary.ExecuteScalar(trans, CommandType.Text, query).ToString().Replace("'", "''");

            query = "Update UCGrouDetaBrid Set FamilyCode ='" + famCode + "' Where MembId=" + customerCode;
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

            query = "Update UCGrouDetaBridForMP Set FamiCode ='" + famCode + "' Where MembId=" + customerCode;
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);
            return true;
          }
        }

        // The 46 parameter objects are built once and reused for every member. They are
        // positional, so the array order must match spCustomerGroupDetailSave and
        // spCustomerGroupDetailUpdate.
        parameters = new IDbDataParameter[46];
        parameters[0] = new OleDbParameter("@grouID", OleDbType.Integer);
        parameters[1] = new OleDbParameter("@salutation", OleDbType.VarChar, 4);
        parameters[2] = new OleDbParameter("@firsName", OleDbType.VarChar, 25);
        parameters[3] = new OleDbParameter("@middName", OleDbType.VarChar, 25);
        parameters[4] = new OleDbParameter("@lastName", OleDbType.VarChar, 25);
        parameters[5] = new OleDbParameter("@shorName", OleDbType.VarChar, 21);
        parameters[6] = new OleDbParameter("@nickName", OleDbType.VarChar, 21);
        parameters[7] = new OleDbParameter("@howToAddr", OleDbType.VarChar, 20);
        parameters[8] = new OleDbParameter("@fullName", OleDbType.VarChar, 60);
        parameters[9] = new OleDbParameter("@gender", OleDbType.Char, 1);
        parameters[10] = new OleDbParameter("@birtDate", OleDbType.DBDate);
        parameters[11] = new OleDbParameter("@birtDateGree", OleDbType.DBDate);
        parameters[12] = new OleDbParameter("@marrDate", OleDbType.DBDate);
        parameters[13] = new OleDbParameter("@spouse", OleDbType.VarChar, 25);
        parameters[14] = new OleDbParameter("@isDead", OleDbType.Boolean);
        parameters[15] = new OleDbParameter("@deatDate", OleDbType.DBDate);
        parameters[16] = new OleDbParameter("@nationality", OleDbType.VarChar, 20);
        parameters[17] = new OleDbParameter("@reliCode", OleDbType.TinyInt);
        parameters[18] = new OleDbParameter("@relaCode", OleDbType.TinyInt);
        parameters[19] = new OleDbParameter("@langCode", OleDbType.TinyInt);
        parameters[20] = new OleDbParameter("@educCode", OleDbType.TinyInt);
        parameters[21] = new OleDbParameter("@education", OleDbType.VarChar, 25);
        parameters[22] = new OleDbParameter("@occuType", OleDbType.TinyInt);
        parameters[23] = new OleDbParameter("@occuCode", OleDbType.TinyInt);
        parameters[24] = new OleDbParameter("@occuOthe", OleDbType.VarChar, 40);
        parameters[25] = new OleDbParameter("@annuInco", OleDbType.Integer);
        parameters[26] = new OleDbParameter("@pan", OleDbType.VarChar, 20);
        parameters[27] = new OleDbParameter("@resiAddrID", OleDbType.Integer);
        parameters[28] = new OleDbParameter("@offiAddrID", OleDbType.Integer);
        parameters[29] = new OleDbParameter("@CommAddrID", OleDbType.Integer);
        parameters[30] = new OleDbParameter("@busiMobi", OleDbType.VarChar, 25);
        parameters[31] = new OleDbParameter("@persMobi", OleDbType.VarChar, 25);
        parameters[32] = new OleDbParameter("@persEmai", OleDbType.VarChar, 75);
        parameters[33] = new OleDbParameter("@busiEmai", OleDbType.VarChar, 75);
        parameters[34] = new OleDbParameter("@paName", OleDbType.VarChar, 30);
        parameters[35] = new OleDbParameter("@paMobi", OleDbType.VarChar, 25);
        parameters[36] = new OleDbParameter("@paEmai", OleDbType.VarChar, 75);
        parameters[37] = new OleDbParameter("@busiEmaiTo", OleDbType.TinyInt);
        parameters[38] = new OleDbParameter("@busiSMSTo", OleDbType.TinyInt);
        parameters[39] = new OleDbParameter("@franInveID", OleDbType.VarChar, 20);
        parameters[40] = new OleDbParameter("@isCorp", OleDbType.Boolean);
        parameters[41] = new OleDbParameter("@modiBy", OleDbType.Integer);
        parameters[42] = new OleDbParameter("@SendSMSOnPers", OleDbType.Boolean);
        parameters[43] = new OleDbParameter("@SendSMSOnBusi", OleDbType.Boolean);
        parameters[44] = new OleDbParameter("@membID", OleDbType.Integer);
        parameters[45] = new OleDbParameter("@MembInde", OleDbType.Integer);
       int persCode = 0;

        spName = "spCustomerGroupDetailSave";
        query = "spCustomerGroupDetailDelete ";

        foreach (DataRow memberRow in memberRows)
        {
          // Rows marked Delete are removed with their details in the else branch, and every other
          // status is saved.
          if (Convert.ToSByte(memberRow["RowStatus"]) != Convert.ToByte(RowStatus.Delete))
          {
            // Every parameter starts as DBNull for each member, so a field not assigned for this
            // row is not left with the previous member's value.
            foreach (IDataParameter parameter in parameters)
            {
              parameter.Value = DBNull.Value;
            }
            // MemberRowIndex ties this member to its rows in the contact, festival, bank and text
            // tables.
            memberRowIndex = Convert.ToInt32(memberRow["MemberRowIndex"]);

            // Only contact rows whose status is not Normal are passed on, so phones that were not
            // changed are not rewritten.
            residentialRows = residentialContactData.Select("RowStatus <> " + Convert.ToByte(RowStatus.Normal) + " AND MemberRowIndex = " + memberRowIndex);
            officeRows = officeContactData.Select("RowStatus <> " + Convert.ToByte(RowStatus.Normal) + " AND MemberRowIndex = " + memberRowIndex);

            isCorporate = Convert.ToBoolean(memberRow["IsCorp"]);
            // A corporate member keeps no residential address. Its own one is deleted unless it is
            // shared with the head or the group, and a residentialAddressID of 0 makes the
            // residential parameter DBNull below.
            if (isCorporate)
            {
              addressID = Convert.ToInt32(DBLibrary.IsNull(memberRow["ResiAddrID"], typeof (int)));
              if ((addressID != 0 && addressID != groupHeadResidentialAddrID) && addressID != groupResidentialAddrID)
              {
                DeleteAddress(addressID, trans);
              }
              residentialAddressID = 0;
            }

            // A corporate row skips the residential address block and the personal fields.
            if (!isCorporate)
            {
              residentialAddressID = Convert.ToInt32(DBLibrary.IsNull(memberRow["ResiAddrID"], typeof(int)));
              // GROUP: the member's own address is deleted if it has one that is not shared with
              // the head or the group, and the member then points at the group's residential
              // address. For example, with the member at 57, the group at 12 and the head at 30,
              // address 57 is deleted and ResiAddrID becomes 12.
              if (Convert.ToInt32(memberRow["CheckResAddr"]) == GROUP)
              {
                if (residentialAddressID != 0 && (residentialAddressID != groupHeadResidentialAddrID && residentialAddressID != groupResidentialAddrID))
                {
                  DeleteAddress(residentialAddressID, trans);
                }
                memberRow["ResiAddrID"] = residentialAddressID = groupResidentialAddrID;
              }
              else if (Convert.ToInt32(memberRow["CheckResAddr"]) == GROUP_HEAD)
              {
                if (residentialAddressID != 0 && (residentialAddressID != groupHeadResidentialAddrID && residentialAddressID != groupResidentialAddrID))
                {
                  DeleteAddress(residentialAddressID, trans);
                }
                // GROUP_HEAD follows the same rule but points the member at the head's residential
                // address, which in the second batch is the ID the head's batch passed back.
                memberRow["ResiAddrID"] = residentialAddressID = groupHeadResidentialAddrID;
              }
              else
              {
                // Own address: if the member still points at the group's address, or at the head's
                // address while not being the head, that shared record must not be overwritten.
                // The ID and the phones' TeleIDs are therefore cleared, so SaveAddress and
                // SaveTelephone insert new records. For example, a member at 12 with the group
                // also at 12 gets a new AddrID, and address 12 stays with the group.
                if (residentialAddressID != 0 && (residentialAddressID == groupResidentialAddrID || (residentialAddressID == groupHeadResidentialAddrID && !isGroupHead)))
                {
                  memberRow["ResiAddrID"] = DBNull.Value;
                  foreach (DataRow telephoneDetail in residentialRows)
                  {
                    telephoneDetail["TeleID"] = DBNull.Value;
                  }
                }
                residentialAddressID = SaveAddress(memberRow, true, trans);
                SaveTelephone(residentialRows, true, residentialAddressID, trans);
              }

              // Whatever address the head ends up with is passed back through the ref parameter,
              // so GROUP_HEAD members in the second batch share it.
              if (isGroupHead)
              {
                groupHeadResidentialAddrID = residentialAddressID;
              }
            }

            // The office address follows the same three cases for every member, corporate or not.
            offiAddressID = Convert.ToInt32(DBLibrary.IsNull(memberRow["OffiAddrID"], typeof(int)));
            if (Convert.ToInt32(memberRow["CheckOffAddr"]) == GROUP)
            {
              if (offiAddressID != 0 && (offiAddressID != groupHeadOfficeAddrID && offiAddressID != groupOfficeAddrID))
              {
                DeleteAddress(offiAddressID, trans);
              }
              memberRow ["OffiAddrID"] = offiAddressID = groupOfficeAddrID;
            }
            else if (Convert.ToInt32(memberRow["CheckOffAddr"]) == GROUP_HEAD)
            {
              if (offiAddressID != 0 && (offiAddressID != groupHeadOfficeAddrID && offiAddressID != groupOfficeAddrID))
              {
                DeleteAddress(offiAddressID, trans);
              }
              memberRow ["OffiAddrID"] = offiAddressID = groupHeadOfficeAddrID;
            }
            else
            {
              if (offiAddressID != 0 && (offiAddressID == groupOfficeAddrID || (offiAddressID == groupHeadOfficeAddrID && !isGroupHead)))
              {
                memberRow["OffiAddrID"] = DBNull.Value;
                foreach (DataRow telephoneDetail in officeRows)
                {
                  telephoneDetail["TeleID"] = DBNull.Value;
                }
              }
              offiAddressID = SaveAddress(memberRow, false, trans);
              SaveTelephone(officeRows, false, offiAddressID, trans);
            }

            if (isGroupHead)
            {
              groupHeadOfficeAddrID = offiAddressID;
            }

            // A missing or 0 membID marks a new member, which gets a fresh MembID and a per-group
            // index one above the group's current maximum. An existing member keeps its ID and is
            // updated.
            if (memberRow["membID"] == DBNull.Value || Convert.ToInt32(memberRow["membID"]) == 0)
            {
              newEntryFlag = true;
              spName = "spCustomerGroupDetailSave";
              customerCode = GetNewID(trans, "UCGrouDeta", "MembID");
              // MembInde is numbered within the group. With indexes 1, 2 and 4 present, the new
              // member gets 5, and the first member of a group gets 1 because Max over no rows is
              // null.
              persCode = Convert.ToInt32(dataLibrary.ExecuteScalar(trans, CommandType.Text, "Select iif(isnull(Max(MembInde) + 1),1,Max(MembInde) + 1)  From UCGrouDeta Where  GrouID =" + groupID));
            }
            else
            {
              spName = "spCustomerGroupDetailUpdate";
              customerCode = Convert.ToInt32(memberRow["membID"]);
            }

            parameters[0].Value = groupID;
            parameters[5].Value = memberRow["ShorName"];
            parameters[6].Value = memberRow["NickName"];
            parameters[7].Value = memberRow["HowToAddr"];
            parameters[8].Value = memberRow["FullName"];
            if (!isCorporate)
            {
              parameters[1].Value = memberRow["Salutation"];
              parameters[2].Value = memberRow["FirsName"];
              parameters[3].Value = memberRow["MiddName"];
              parameters[4].Value = memberRow["LastName"];
              parameters[9].Value = memberRow["Gender"];
              parameters[10].Value = memberRow["BirtDate"];
              parameters[11].Value = memberRow["BirtDateGree"];
              parameters[12].Value = memberRow["MarrDate"];
              parameters[13].Value = memberRow["Spouse"];
              parameters[14].Value = memberRow["IsDead"];
              parameters[15].Value = memberRow["DeatDate"];
              parameters[16].Value = memberRow["Nationality"];
              parameters[17].Value = memberRow["ReliCode"];
              parameters[18].Value = memberRow["RelaCode"];
              parameters[19].Value = memberRow["LangCode"];
              parameters[20].Value = memberRow["EducCode"];
              parameters[21].Value = memberRow["Education"];
              parameters[22].Value = memberRow["OccuType"];
              parameters[23].Value = memberRow["OccuCode"];
              parameters[24].Value = memberRow["OccuOthe"];
              parameters[25].Value = memberRow["AnnuInco"];
            }
            parameters[26].Value = memberRow["pan"];
            // Address IDs of 0 are stored as DBNull, so a member with no address holds no
            // reference at all rather than a reference to AddrID 0.
            if (residentialAddressID != 0)
            {
              parameters[27].Value = residentialAddressID;
            }
            else
            {
              parameters[27].Value = DBNull.Value;
            }

            if (offiAddressID != 0)
            {
              parameters[28].Value = offiAddressID;
            }
            else
            {
              parameters[28].Value = DBNull.Value;
            }
            // The communication address is the residential one only when IsResiAddrComm is true. A
            // false or missing flag selects the office address, which may be 0.
            if (Convert.ToBoolean(DBLibrary.IsNull(memberRow["IsResiAddrComm"], typeof(bool), false)))
            {
              parameters[29].Value = residentialAddressID;
            }
            else
            {
              parameters[29].Value = offiAddressID;
            }

            parameters[30].Value = memberRow["BusiMobi"]; parameters[33].Value = memberRow["BusiEmai"];
            parameters[31].Value = memberRow["PersMobi"]; parameters[32].Value = memberRow["PersEmai"];

            parameters[34].Value = memberRow["paName"];
            parameters[35].Value = memberRow["paMobi"];
            parameters[36].Value = memberRow["paEmai"];
            parameters[37].Value = memberRow["busiEmaiTo"];
            parameters[38].Value = memberRow["busiSMSTo"];
            parameters[39].Value = memberRow["franInveID"];
            parameters[40].Value = memberRow["isCorp"];
            parameters[41].Value = memberRow["ModiBy"];
            parameters[42].Value = memberRow["SendSMSOnPers"];
            parameters[43].Value = memberRow["SendSMSOnBusi"];
            parameters[44].Value = customerCode;
            parameters[45].Value = persCode;
            dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, spName, parameters);
            
            query = "Select GrouCode From UCGrouMast Where GrouId=" + groupID;
            // The family code is read back inside the transaction and quote-doubled, because it is
            // embedded in the bridge-table literals below.
            string famCode = dataLibrary.ExecuteScalar(trans, CommandType.Text, query).ToString().Replace("'", "''");
            // A new member (membID DBNull or 0, the same test as above) gets its RI and bridge
            // rows; an existing one only has its bridge rows updated.
            if (memberRow["membID"] == DBNull.Value || Convert.ToInt32(memberRow["membID"]) == 0)
            {
                query = "Insert into RI_UCGrouDeta(MembId) values(" + customerCode + ")";
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                //For Brid Usage
                query = "Insert into UCGrouDetaBrid(MembId,FamilyCode,PersCode) values(" + customerCode + ",'" + famCode + "'," + persCode + ")";
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                query = "Insert into UCGrouDetaBridForMP(MembId,FamiCode,PersCode) values(" + customerCode + ",'" + famCode + "'," + persCode + ")";
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);
            }
            else
            {
                //For Brid Usage
                query = "Update UCGrouDetaBrid Set FamilyCode ='" + famCode + "' Where MembId=" + customerCode;
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                query = "Update UCGrouDetaBridForMP Set FamiCode ='" + famCode + "' Where MembId=" + customerCode;
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);
            }
            // Writing the ID back into the caller's row makes a repeated save update this member
            // instead of inserting it again.
            memberRow["membID"] = customerCode;
            // A newly inserted head is recorded on the group through spCustomerGroupHeadUpdate
            // with its new member ID.
            if ((isGroupHead && newEntryFlag))
            {
              query = "Exec spCustomerGroupHeadUpdate " + customerCode + "," + groupID;
              dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);
            }

            // Festival, bank and text rows are selected by the member's row index and by a status
            // other than Normal. Each helper runs only when at least one such row exists, and each
            // receives the member ID set above.
            festivalDataRows = festivalData.Select("MemberRowIndex = " + memberRowIndex + " AND RowStatus <> " + Convert.ToByte(RowStatus.Normal));
            if (festivalDataRows.Length != 0)
            {
              SaveFestival(festivalDataRows, customerCode, trans);
            }

            bankDataRows = bankData.Select("MemberRowIndex = " + memberRowIndex + " AND RowStatus <> " + Convert.ToByte(RowStatus.Normal));
            if (bankDataRows.Length != 0)
            {
              SaveBankDetail(bankDataRows, customerCode, trans);
            }

            addiotionalInfoDataRows = additionalInfoData.Select("MemberRowIndex = " + memberRowIndex + " AND RowStatus <> " + Convert.ToByte(RowStatus.Normal));
            if (addiotionalInfoDataRows.Length != 0)
            {
              SaveAdditionalInfo(addiotionalInfoDataRows, customerCode, trans);
            }
          }
          else
          {
            // A deleted member is removed through DeleteCustomerGroupDetail, whose address
            // handling depends on the row's CheckResAddr and CheckOffAddr values. Its RI and
            // bridge rows are then deleted by MembID.
            DeleteCustomerGroupDetail(ref trans, memberRow);
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, "Delete From RI_UCGrouDeta Where MembId=" + Convert.ToInt32(memberRow["MembID"]));
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, "Delete From UCGrouDetaBrid Where MembId=" + Convert.ToInt32(memberRow["MembID"]));
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, "Delete From UCGrouDetaBridForMP Where MembId=" + Convert.ToInt32(memberRow["MembID"]));
          }
        }
        result = true;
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
        parameters = null;
      }

      return result;
    }

    /// <summary>
    /// Splits the members table into the head and the others and saves them in that order, so the
    /// head's address IDs are known before the members that share them are saved. The table lookups
    /// use the names that GetDetailData assigns, and a missing table makes the later Select calls
    /// throw.
    /// </summary>
    private void SaveGroupMember(int groupID, DataSet groupMemberData, IDbTransaction trans, DataRow customerGroupRow)
    {      
      DataTable memberTable = null;
      DataTable residentialContactData = null;
      DataTable officeContactData = null;
      DataTable festivalData = null;
      DataTable bankData = null;
      DataTable additonalInfoData = null;

      DataRow[] groupHeadRow = null;
      DataRow[] memberRows = null;

      int groupHeadResidentialAddrID = 0;
      int groupHeadOfficeAddrID = 0;

      try
      {

        memberTable = groupMemberData.Tables["GroupMembers"];
        residentialContactData = groupMemberData.Tables["ResidentialContactData"];
        officeContactData = groupMemberData.Tables["OfficeContactData"];
        festivalData = groupMemberData.Tables["FestivalData"];
        bankData = groupMemberData.Tables["BankDetailData"];
        additonalInfoData = groupMemberData.Tables["AdditionalInfoData"];

        groupHeadRow = memberTable.Select("IsGroupHead = true");
        // The second batch runs only when the head batch returns true. That call returns true or
        // throws, so the other members are saved whenever the head save succeeds.
        if (SaveGroupMemberData(groupID, groupHeadRow, ref groupHeadResidentialAddrID, ref groupHeadOfficeAddrID, residentialContactData, officeContactData, festivalData, bankData, additonalInfoData, trans, customerGroupRow))
        {
          memberRows = memberTable.Select("IsGroupHead = false  OR IsGroupHead IS NULL AND RowStatus <> " + Convert.ToByte(RowStatus.Normal));
          if (memberRows.Length != 0)
          {
            SaveGroupMemberData(groupID, memberRows, ref groupHeadResidentialAddrID, ref groupHeadOfficeAddrID, residentialContactData, officeContactData, festivalData, bankData, additonalInfoData, trans, customerGroupRow);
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
    }
    #endregion

    #region SaveAddress
    /// <summary>
    /// Writes a member's residential or office address from the matching Resi* or Offi* columns and
    /// returns its ID. That is a new ID from GetNewID when the row holds none or 0, and the
    /// existing ID otherwise. The ID is not written into the row; the caller passes the returned
    /// value on.
    /// </summary>
    private int SaveAddress(DataRow addressDetails, bool isResidential, IDbTransaction trans)
    {      
      IDbDataParameter[] parameters = null;
      string spName = "";
      int addressID = 0;

      try
      {
        parameters = new IDbDataParameter[11];
        parameters[0] = new OleDbParameter("@address1", OleDbType.VarChar, 40);
        parameters[0].Value = isResidential ? addressDetails["ResiAddr1"] : addressDetails["OffiAddr1"];
        parameters[1] = new OleDbParameter("@address2", OleDbType.VarChar, 40);
        parameters[1].Value = isResidential ? addressDetails["ResiAddr2"] : addressDetails["OffiAddr2"];
        parameters[2] = new OleDbParameter("@address3", OleDbType.VarChar, 40);
        parameters[2].Value = isResidential ? addressDetails["ResiAddr3"] : addressDetails["OffiAddr3"];
        parameters[3] = new OleDbParameter("@address4", OleDbType.VarChar, 40);
        parameters[3].Value = isResidential ? addressDetails["ResiAddr4"] : addressDetails["OffiAddr4"];
        parameters[4] = new OleDbParameter("@city", OleDbType.VarChar, 40);
        parameters[4].Value = isResidential ? addressDetails["ResiCity"] : addressDetails["OffiCity"];
        parameters[5] = new OleDbParameter("@stateID", OleDbType.TinyInt);
        parameters[5].Value = isResidential ? addressDetails["ResiStatID"] : addressDetails["OffiStatID"];
        parameters[6] = new OleDbParameter("@countryID", OleDbType.SmallInt);
        parameters[6].Value = isResidential ? addressDetails["ResiCounID"] : addressDetails["OffiCounID"];
        parameters[7] = new OleDbParameter("@stateDesc", OleDbType.VarChar, 25);
        parameters[7].Value = isResidential ? addressDetails["ResiStatOthers"] : addressDetails["OffiStatOthers"];
        parameters[8] = new OleDbParameter("@pinCode", OleDbType.VarChar, 10);
        parameters[8].Value = isResidential ? addressDetails["ResiPinCode"] : addressDetails["OffiPinCode"];
        parameters[9] = new OleDbParameter("@subAreaID", OleDbType.Integer);
        parameters[9].Value = isResidential ? addressDetails["ResiSubAreaID"] : addressDetails["OffiSubAreaID"];
        parameters[10] = new OleDbParameter("@addressID", OleDbType.Integer);
        parameters[10].Value = isResidential ? addressDetails["ResiAddrID"] : addressDetails["OffiAddrID"];
        // Convert.ToInt64 accepts any integer width, so both 0 and DBNull lead to an insert.
        if (parameters[10].Value == DBNull.Value || Convert.ToInt64(parameters[10].Value) == 0)
        {
          spName = "spAddressSave";
          addressID = GetNewID(trans, "UCAddrMast", "AddrID");
          parameters[10].Value = addressID;
        }
        else
        {
          spName = "spAddressUpdate";
          addressID = Convert.ToInt32(parameters[10].Value);
        }

        dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, spName, parameters);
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
        parameters = null;
      }

      return addressID;
    }

    /// <summary>
    /// Deletes an address together with every phone mapped to it, in the order the links require,
    /// and returns true or throws. An ID with no matching rows simply deletes nothing.
    /// </summary>
    private bool DeleteAddress(int addressID, IDbTransaction trans)
    {      
      string query = "";
      bool result = false;
      DataTable dataTable = null;
      try
      {
        // The phone IDs are read first, because once the mapping rows are deleted nothing links
        // those phones to this address.
        query = " SELECT A.TeleID FROM UCAddrTeleMapp A "
                              + " INNER JOIN UCTeleMast B ON A.TeleID = B.TeleID "
                              + " WHERE A.AddrID = " + addressID.ToString();
        dataTable = dataLibrary.GetDataTable(trans, query);

        query = "DELETE FROM UCAddrTeleMapp WHERE AddrID = " + addressID.ToString();
        dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

        foreach (DataRow dr in dataTable.Rows)
        {
          if (dr["TeleID"] != DBNull.Value)
          {
            query = "EXECUTE spTelephoneDelete " + dr["TeleID"].ToString();
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);
          }
        }

        // The address itself goes last, once nothing maps to it.
        query = "EXECUTE spAddressDelete " + addressID;
        dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

        result = true;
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
      return result;
    }
    #endregion

    #region SaveTelephone
    /// <summary>
    /// Saves or deletes each given telephone row and links new phones to addressID. Rows not marked
    /// Delete are inserted when TeleID is DBNull or 0 and updated otherwise. Rows marked Delete
    /// remove the mapping and the phone when they have an ID, and are ignored when they have none.
    /// </summary>
    private void SaveTelephone(DataRow[] telephoneDetails, bool isResidential, int addressID, IDbTransaction trans)
    {
      
      IDbDataParameter[] parameters = null;
      string spName = "";
      string query = "";
      int telephoneID = 0;

      try
      {
        // The nine positional parameters are created once and refilled for every row.
        parameters = new IDbDataParameter[9];
        parameters[0] = new OleDbParameter("@countryID", OleDbType.Integer);
        parameters[1] = new OleDbParameter("@areaCode", OleDbType.VarChar, 6);
        parameters[2] = new OleDbParameter("@teleNo", OleDbType.VarChar, 25);
        parameters[3] = new OleDbParameter("@teleType", OleDbType.Char, 1);
        parameters[4] = new OleDbParameter("@extension", OleDbType.VarChar, 5);
        parameters[5] = new OleDbParameter("@IsDefault", OleDbType.Boolean);
        parameters[6] = new OleDbParameter("@serviceProviderID", OleDbType.Integer);
        parameters[7] = new OleDbParameter("@remarks", OleDbType.VarChar, 50);
        parameters[8] = new OleDbParameter("@teleID", OleDbType.Integer);

        foreach (DataRow dr in telephoneDetails)
        {
          if (Convert.ToByte(dr["RowStatus"]) != Convert.ToByte(RowStatus.Delete))
          {
            parameters[0].Value = dr["CounID"];
            parameters[1].Value = dr["AreaCode"];
            parameters[2].Value = dr["TeleNo"];
            parameters[3].Value = dr["TeleType"];
            parameters[4].Value = dr["Extension"];
            parameters[5].Value = dr["IsDefault"];
            parameters[6].Value = dr["ServProvID"];
            parameters[7].Value = dr["Remarks"];

            if (dr["TeleID"] == DBNull.Value || Convert.ToInt64(dr["TeleID"]) == 0)
            {
              spName = "spTelephoneSave";
              telephoneID = GetNewID(trans, "UCTeleMast", "TeleID");
            }
            else
            {
              spName = "spTelephoneUpdate";
              telephoneID = Convert.ToInt32(dr["TeleID"]);
            }
            parameters[8].Value = telephoneID;
            dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, spName, parameters);

            // The row's TeleID is not updated, so this test still sees the original value. Only
            // newly inserted phones get a mapping; an updated phone keeps its existing one.
            if (dr["TeleID"] == DBNull.Value || Convert.ToInt64(dr["TeleID"]) == 0)
            {
              SaveAddressTelephoneMapp(telephoneID, addressID, trans);
            }
          }
          else
          {
            // The mapping is deleted before the phone it points to.
            if (dr["TeleID"] != DBNull.Value && Convert.ToInt64(dr["TeleID"]) != 0)
            {
              query = "DELETE FROM UCAddrTeleMapp WHERE TeleID = " + Convert.ToInt32(dr["TeleID"]);
              dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

              query = "DELETE FROM UCTeleMast WHERE TeleID = " + Convert.ToInt32(dr["TeleID"]);
              dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);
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
        parameters = null;
      }
    }

    /// <summary>
    /// Links one phone to one address under a new mapping ID taken from GetNewID.
    /// </summary>
    private void SaveAddressTelephoneMapp(int telephoneID, int addressID, IDbTransaction trans)
    {
      
      IDbDataParameter[] parameters = null;
      int telephoneMappID = 0;
      string query = "";
      try
      {
        telephoneMappID = GetNewID(trans, "UCAddrTeleMapp", "AddrTeleMappID");
        parameters = new IDbDataParameter[3];
        parameters[0] = new OleDbParameter("@AddrTeleMappID", OleDbType.Integer);
        parameters[0].Value = telephoneMappID;
        parameters[1] = new OleDbParameter("@teleID", OleDbType.Integer);
        parameters[1].Value = telephoneID;
        parameters[2] = new OleDbParameter("@addressID", OleDbType.Integer);
        parameters[2].Value = addressID;
        query = "spAddressTelephoneMappSave";
        dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, query, parameters);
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
        parameters = null;
      }
    }
    #endregion

    #region SaveAdditionalInfo
    /// <summary>
    /// Saves a member's text notes. Rows with remarks are inserted or updated, and new ones are
    /// linked to memberID. Rows marked Delete, or whose remarks were emptied while they still have
    /// a TextID, lose both the link and the text. Rows with neither remarks nor a TextID are
    /// skipped.
    /// </summary>
    private void SaveAdditionalInfo(DataRow[] additionalInfoDataRows, int memberID, IDbTransaction trans)
    {
      
      IDbDataParameter[] parameters = null;
      string spName = "";
      string query = "";
      int textID = 0;
      try
      {
        parameters = new IDbDataParameter[2];
        parameters[0] = new OleDbParameter("@remarks", OleDbType.Variant);
        parameters[1] = new OleDbParameter("@textID", OleDbType.Integer);

        foreach (DataRow dr in additionalInfoDataRows)
        {
          if ((Convert.ToString(dr["Remarks"]) != null && Convert.ToString(dr["Remarks"]) != "") )
          {
            if (Convert.ToByte(dr["RowStatus"]) != Convert.ToByte(RowStatus.Delete))
            {
              parameters[0].Value = dr["Remarks"];

              if (dr["TextID"] == DBNull.Value || Convert.ToInt32(dr["TextID"]) == 0)
              {
                spName = "spAdditionalInfoSave";
                textID = GetNewID(trans, "UCTextInfo", "TextID");
              }
              else
              {
                spName = "spAdditionalInfoUpdate";
                textID = Convert.ToInt32(dr["TextID"]);
              }
              parameters[1].Value = textID;
              dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, spName, parameters);

              // Only a note that had no TextID gets a new link to the member; an updated note
              // keeps its existing link.
              if (dr["TextID"] == DBNull.Value || Convert.ToInt32(dr["TextID"]) == 0)
              {
                SaveAdditionalInfoMapp(memberID, textID, trans);
              }
            }
            else
            {
              // A deleted note with a stored TextID loses its link first and then its text.
              if (Convert.ToString(dr["TextID"]) != null && Convert.ToString(dr["TextID"]) != "")
              {
                query = "DELETE FROM UCGrouDetaTextInfoMapp WHERE TextID = " + Convert.ToInt32(dr["TextID"]);
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                query = "DELETE FROM UCTextInfo WHERE TextID = " + Convert.ToInt32(dr["TextID"]);
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);
              }
            }
          }
          else if (Convert.ToString(dr["Remarks"]) == "" && (Convert.ToString(dr["TextID"]) != null && Convert.ToString(dr["TextID"]) != ""))
          {
            // Emptying the remarks of an existing note deletes it, the same way as an explicit
            // Delete.
            query = "DELETE FROM UCGrouDetaTextInfoMapp WHERE TextID = " + Convert.ToInt32(dr["TextID"]);
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

            query = "DELETE FROM UCTextInfo WHERE TextID = " + Convert.ToInt32(dr["TextID"]);
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);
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
        parameters = null;
      }
    }

    /// <summary>
    /// Links one text note to one member.
    /// </summary>
    private void SaveAdditionalInfoMapp(int membID, int textID, IDbTransaction trans)
    {      
      IDbDataParameter[] parameters = null;
      string query = "";
      try
      {
        parameters = new IDbDataParameter[2];
        parameters[0] = new OleDbParameter("@textID", OleDbType.Integer);
        parameters[0].Value = textID;
        parameters[1] = new OleDbParameter("@membID", OleDbType.Integer);
        parameters[1].Value = membID;

        query = "spAdditionalInfoMappSave ";
        dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, query, parameters);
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
        parameters = null;
      }
    }
    #endregion

    #region SaveFestival
    /// <summary>
    /// Saves a member's festival links. Each row not marked Delete inserts a mapping of FestID to
    /// memberID under a fresh ID, and each Delete row removes its mapping by FestMembMappID.
    /// </summary>
    private void SaveFestival(DataRow[] festivalsDetails, int memberID, IDbTransaction trans)
    {
      string spName = "";
      string deleteSPName = "";
      string commonDB = "";
      int festMembMappID = 0;
      try
      {
        commonDB = DBSettings.CommonDBName(dataLibrary.DBInUse) + "." + DBSettings.DBObjectOwner;
        spName = "EXECUTE spFestivalMappSave ";
        deleteSPName = "EXECUTE spFestivalMappDelete ";

        foreach (DataRow dr in festivalsDetails)
        {
          if (Convert.ToSByte(dr["RowStatus"]) != Convert.ToByte(RowStatus.Delete))
          {
            festMembMappID = GetNewID(trans, "UCFestMembMapp", "FestMembMappID");
            // FestID goes through Convert.ToInt32 before being joined into the EXECUTE text, so
            // the command holds only integers: FestID, member ID, mapping ID.
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, spName + Convert.ToInt32(dr["FestID"]) + "," + memberID + "," + festMembMappID);
          }
          else
          {
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, deleteSPName + Convert.ToInt32(dr["FestMembMappID"]));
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
    }
    #endregion

    #region SaveBankDetail
    /// <summary>
    /// Saves a member's bank accounts, creating bank, branch, address and bank-branch mapping
    /// records as needed. For each row not marked Delete, a named bank is looked up by its trimmed
    /// name. An unknown bank is inserted along with an address and a branch, while a known bank
    /// gets a new branch only when the branch name is not yet mapped to it. The account is then
    /// inserted or updated with the bank address ID.
    /// </summary>
    private void SaveBankDetail(DataRow[] bankDetails, int memberID, IDbTransaction trans)
    {
      string spName = "";
      string bankSPName = "";
      string branchSPName = "";
      string deleteSPName = "";
      string addressSPName = "";

      IDbDataParameter[] bankMasterParameters = null;
      IDbDataParameter[] branchMasterParameters = null;
      IDbDataParameter[] membBankAccoParameters = null;
      IDbDataParameter[] addressMasterParameters = null;

      int memberBankAccountID = 0;
      int bankAddressID = 0;
      int bankID = 0;
      int branchID = 0;
      // Every bank, branch and account written here records 1 as the modifying user, not the user
      // on the member row.
      int modiBy = 1;
      DataTable dtBank = null;
      string query = "";
      
      try
      {
        #region Parameters
        #region Bank MAster Params
        bankMasterParameters = new IDbDataParameter[3];
        bankMasterParameters[0] = new OleDbParameter("@bankName", OleDbType.VarChar, 50);
        bankMasterParameters[1] = new OleDbParameter("@modiBy", OleDbType.Integer);
        bankMasterParameters[2] = new OleDbParameter("@bankID", OleDbType.Integer);
        #endregion

        #region Address Params
        addressMasterParameters = new IDbDataParameter[11];
        addressMasterParameters[0] = new OleDbParameter("@Addr1", OleDbType.VarChar, 40);
        addressMasterParameters[1] = new OleDbParameter("@Addr2", OleDbType.VarChar, 40);
        addressMasterParameters[2] = new OleDbParameter("@Addr3", OleDbType.VarChar, 40);
        addressMasterParameters[3] = new OleDbParameter("@Addr4", OleDbType.VarChar, 40);
        addressMasterParameters[4] = new OleDbParameter("@City", OleDbType.VarChar, 40);
        addressMasterParameters[5] = new OleDbParameter("@StatID", OleDbType.TinyInt);
        addressMasterParameters[6] = new OleDbParameter("@CountryID", OleDbType.Integer);
        addressMasterParameters[7] = new OleDbParameter("@StateDesc", OleDbType.VarChar, 25);
        addressMasterParameters[8] = new OleDbParameter("@PinCode", OleDbType.VarChar, 10);
        addressMasterParameters[9] = new OleDbParameter("@SubAreaID", OleDbType.Integer);
        addressMasterParameters[10] = new OleDbParameter("@AddressID", OleDbType.Integer);
        #endregion

        #region Branch Master Params
        branchMasterParameters = new IDbDataParameter[7];
        branchMasterParameters[0] = new OleDbParameter("@bankBran", OleDbType.VarChar, 30);
        branchMasterParameters[1] = new OleDbParameter("BankAddrID", OleDbType.Integer);
        branchMasterParameters[2] = new OleDbParameter("EmaiID", OleDbType.VarChar, 75);
        branchMasterParameters[3] = new OleDbParameter("@isDefa", OleDbType.Boolean);
        branchMasterParameters[4] = new OleDbParameter("@modiBy", OleDbType.Integer);
        branchMasterParameters[5] = new OleDbParameter("remarks", OleDbType.VarChar, 100);
        branchMasterParameters[6] = new OleDbParameter("branchID", OleDbType.Integer);
        #endregion

        #region Membbank Master Params
        membBankAccoParameters = new IDbDataParameter[10];
        membBankAccoParameters[0] = new OleDbParameter("@membID", OleDbType.Integer);
        membBankAccoParameters[1] = new OleDbParameter("@bankBran", OleDbType.VarChar, 30);
        membBankAccoParameters[2] = new OleDbParameter("@bankName", OleDbType.VarChar, 50);
        membBankAccoParameters[3] = new OleDbParameter("@bankAccoType", OleDbType.Char, 5);
        membBankAccoParameters[4] = new OleDbParameter("@bankAccoNumb", OleDbType.VarChar, 20);
        membBankAccoParameters[5] = new OleDbParameter("@MICRNumb", OleDbType.VarChar, 10);
        membBankAccoParameters[6] = new OleDbParameter("@isDefa", OleDbType.Boolean);
        membBankAccoParameters[7] = new OleDbParameter("@modiBy", OleDbType.Integer);
        membBankAccoParameters[8] = new OleDbParameter("BankAddrID", OleDbType.Integer);
        membBankAccoParameters[9] = new OleDbParameter("@membBankAccoID", OleDbType.Integer);
        #endregion

        #region Stored Procedures
        spName = "spMembBankAccoSave ";
        deleteSPName = "EXECUTE spMembBankAccoDelete ";
        #endregion
        #endregion

        foreach (DataRow bankRow in bankDetails)
        {
          // Each account finds its own bank and bank address.
          bankID = 0;
          bankAddressID = 0;
          if (Convert.ToSByte(bankRow["RowStatus"]) != Convert.ToByte(RowStatus.Delete))
          {
            #region Save Member Table
            #region Bank Master Prepare
            bankMasterParameters[0].Value = bankRow["bankName"];
            bankMasterParameters[1].Value = modiBy;
            bankMasterParameters[2].Value = DBNull.Value;
            #endregion

            #region Address Prepare
            addressMasterParameters[0].Value = bankRow["Addr1"];
            addressMasterParameters[1].Value = bankRow["Addr2"];
            addressMasterParameters[2].Value = bankRow["Addr3"];
            addressMasterParameters[3].Value = bankRow["Addr4"];
            addressMasterParameters[4].Value = DBNull.Value;
            addressMasterParameters[5].Value = bankRow["StatID"];
            addressMasterParameters[6].Value = DBNull.Value;
            addressMasterParameters[7].Value = DBNull.Value;
            // The free-text state description is stored only when no state ID is chosen. City,
            // country and sub-area are always stored as DBNull for bank addresses.
            if (bankRow["StatID"] == DBNull.Value || Convert.ToInt32(bankRow["StatID"]) == 0)
            {
              addressMasterParameters[7].Value = bankRow["StatDesc"];
            }
            addressMasterParameters[8].Value = bankRow["pinCode"];
            addressMasterParameters[9].Value = DBNull.Value;
            #endregion

            #region Branch Master Prepare
            branchMasterParameters[0] = new OleDbParameter("@bankBran", OleDbType.VarChar, 30);
            branchMasterParameters[1] = new OleDbParameter("BankAddrID", OleDbType.Integer);
            branchMasterParameters[2] = new OleDbParameter("EmaiID", OleDbType.VarChar, 75);
            branchMasterParameters[3] = new OleDbParameter("@isDefa", OleDbType.Boolean);
            branchMasterParameters[4] = new OleDbParameter("@modiBy", OleDbType.Integer);
            branchMasterParameters[5] = new OleDbParameter("remarks", OleDbType.VarChar, 100);
            branchMasterParameters[6] = new OleDbParameter("branchID", OleDbType.Integer);

            branchMasterParameters[0].Value = bankRow["bankBran"];
            branchMasterParameters[1].Value = DBNull.Value;
            branchMasterParameters[2].Value = DBNull.Value;
            branchMasterParameters[3].Value = bankRow["isDefa"];
            branchMasterParameters[4].Value = modiBy;
            branchMasterParameters[5].Value = DBNull.Value;
            #endregion

            #region Bank Detail Save
            if (bankRow["bankName"] != DBNull.Value && bankRow["bankName"].ToString() != "")
            {

              // The name is trimmed and quote-doubled for the lookup. The first matching BankID is
              // used, and a DBNull one leaves bankID at 0, which leads to the new-bank branch
              // below.
              query = "SELECT BankID FROM UCBankMast WHERE BankName ='" + bankRow["bankName"].ToString().Trim().Replace("'", "''") + "'";
              dtBank = dataLibrary.GetDataTable(trans, query);
              if (dtBank.Rows.Count > 0)
              {
                if (dtBank.Rows[0]["BankID"] != DBNull.Value)
                {
                  bankID = Convert.ToInt32(dtBank.Rows[0]["BankID"]);
                }
              }

              // Known bank: the account keeps the address ID stored on the row unless a new branch
              // is created below.
              if (bankID != 0)
              {
                if (bankRow["BankAddrID"] != DBNull.Value)
                {
                  bankAddressID = Convert.ToInt32(bankRow["BankAddrID"].ToString());
                }

                if (bankRow["bankBran"] != DBNull.Value && bankRow["bankBran"].ToString().Trim() != "")
                {
                  // The branch is matched by name only among the branches mapped to this bank, so
                  // the same branch name under another bank does not count.
                  query = "SELECT " +
                          "	b.BranID " +
                          "FROM " +
                          "	UCBranMast a " +
                          "LEFT OUTER JOIN UCBankBranMapp b ON a.BranID = b.BranID " +
                          "WHERE " +
                          "	b.BankID = " + bankID + " " +
                          "AND BranName ='" + bankRow["bankBran"].ToString().Replace("'", "''") + "'";
                  dtBank = dataLibrary.GetDataTable(trans, query);
                  // No such branch under this bank: a new address, a new branch using it and a
                  // bank-branch mapping carrying the row's MICR number are created, and that new
                  // address ID is used for the account.
                  if (dtBank.Rows.Count == 0)
                  {
                    addressSPName = "spAddressSave";
                    bankAddressID = GetNewID(trans, "UCAddrMast", "AddrID");
                    addressMasterParameters[10].Value = bankAddressID;

                    dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, addressSPName, addressMasterParameters);

                    branchID = GetNewID(trans, "UCBranMast", "BranID");
                    branchSPName = "spBranchSave";

                    branchMasterParameters[1].Value = bankAddressID;
                    branchMasterParameters[6].Value = branchID;

                    if (bankRow["bankBran"] != DBNull.Value || bankRow["bankBran"].ToString() != "")
                    {
                      dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, branchSPName, branchMasterParameters);
                      BankBranMappSave(branchID, bankID, bankRow["MICRNumb"], trans);
                    }
                  }
                }
              }
              else
              {
                // Unknown bank: a new bank, address, branch and bank-branch mapping are created in
                // that order, each ID taken from GetNewID just before its insert.
                bankID = GetNewID(trans, "UCBankMast", "BankID");
                bankMasterParameters[2].Value = bankID;
                dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, "spBankMasterSave", bankMasterParameters);

                addressSPName = "spAddressSave";
                bankAddressID = GetNewID(trans, "UCAddrMast", "AddrID");
                addressMasterParameters[10].Value = bankAddressID;
                dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, addressSPName, addressMasterParameters);
                branchID = GetNewID(trans, "UCBranMast", "BranID");
                branchSPName = "spBranchSave";

                branchMasterParameters[1].Value = bankAddressID;
                branchMasterParameters[6].Value = branchID;

                if (bankRow["bankBran"] != DBNull.Value || bankRow["bankBran"].ToString() != "")
                {
                  dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, branchSPName, branchMasterParameters);
                  BankBranMappSave(branchID, bankID, bankRow["MICRNumb"], trans);
                }
              }
            }
            else
            {
              // With no bank name, the account keeps whatever address ID the row holds.
              bankAddressID = Convert.ToInt32(DBLibrary.IsNull(bankRow["BankAddrID"], typeof(int)));
            }
            #endregion

            #region Save Membbank Info
            membBankAccoParameters[0].Value = memberID;
            membBankAccoParameters[1].Value = bankRow["bankBran"];
            membBankAccoParameters[2].Value = bankRow["bankName"];
            membBankAccoParameters[3].Value = bankRow["bankAccoType"];
            membBankAccoParameters[4].Value = bankRow["bankAccoNumb"];
            membBankAccoParameters[5].Value = bankRow["MICRNumb"];
            membBankAccoParameters[6].Value = bankRow["isDefa"];
            membBankAccoParameters[7].Value = modiBy;

            // A missing or 0 membBankAccoID means a new account with a fresh ID; otherwise the
            // account is updated under its own ID.
            if (bankRow["membBankAccoID"] == DBNull.Value || Convert.ToInt32(bankRow["membBankAccoID"]) == 0)
            {
              memberBankAccountID = GetNewID(trans, "UCMembBankAcco", "MembBankAccoID");
              spName = "spMembBankAccoSave";
            }
            else
            {
              memberBankAccountID = Convert.ToInt32(bankRow["membBankAccoID"]);
              spName = "spMembBankAccoUpdate";
            }

            // When a branch name is given, the bank address is written again: inserted under a new
            // ID if none is known yet, or updated with this row's address values. For a branch
            // created above, this rewrites the address with the same values it was inserted with.
            if (bankRow["bankBran"] != DBNull.Value && bankRow["bankBran"].ToString().Trim() != "")
            {
              if (bankAddressID == 0)
              {
                bankAddressID = GetNewID(trans, "UCAddrMast", "AddrID");
                addressSPName = "spAddressSave";
              }
              else
              {
                addressSPName = "spAddressUpdate";
              }
              addressMasterParameters[10].Value = bankAddressID;
              dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, addressSPName, addressMasterParameters);
            }
            membBankAccoParameters[8].Value = bankAddressID;
            membBankAccoParameters[9].Value = memberBankAccountID;
            dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, spName, membBankAccoParameters);
            #endregion

            #endregion
          }
          else
          {
            // Deleted accounts are removed by membBankAccoID, while the bank, the branch and their
            // address stay.
            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, deleteSPName + Convert.ToInt32(bankRow["membBankAccoID"]));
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
    }
    #endregion

    #region DeleteMasterDetail
    /// <summary>
    /// Deletes the listed members and their group in one transaction and returns true or throws.
    /// deleteData must be a DBParameters list whose item 1 holds the modifying user ID and whose
    /// items named MemberID hold the members to delete. The group ID and code used for the final
    /// deletes come from the last listed member that still has a UCGrouDeta row.
    /// </summary>
    internal bool DeleteMasterDetail(object deleteData)
    {      
      bool status = false;
      IDbTransaction idbTransaction = null;
      IDbConnection idbConnection = null;
      DBParameters parameters = null;
      DataTable dataTable = null;

      string query = "";
      int groupID = 0;
      int memberID = 0;
      string documentPath = "";
      List<string> documentPaths = new List<string>();
      bool errorFlag = false;
      string strFamilyCode = "";
      try
      {
        // The cast throws InvalidCastException for any other type, before a transaction is opened.
        parameters = (DBParameters)deleteData;
        // This user ID is written to the delete log for each member removed.
        int modyBy = Convert.ToInt32(parameters.Item(1).Value);
        idbConnection = dataLibrary.GetConnection();

        idbTransaction = idbConnection.BeginTransaction();

        // The loop starts at index 1. Items with other names, including the user item, are
        // skipped by the name test.
        for (int parameterIndex = 1; parameterIndex < parameters.Count; parameterIndex++)
        {
          if (parameters.Item(parameterIndex).Name != "MemberID")
          {
            continue;
          }
          memberID = Convert.ToInt32(parameters.Item(parameterIndex).Value);
          // The path is read inside the transaction, before the member's rows are removed.
          query = "EXECUTE spMemberDocumentsGet " + memberID;
          documentPath = Convert.ToString(DBLibrary.IsNull(dataLibrary.ExecuteScalar(idbTransaction, CommandType.Text, query), typeof(string)));
          // The member's document file is deleted from disk only after the commit, so that a
          // rollback leaves it in place.
          documentPaths.Add(documentPath);
          // Group ID and code are read before DeleteCustomerGroupDetail removes the member's
          // UCGrouDeta row; once that row is gone, this join finds nothing.
          query = "Select D.GrouID,M.GrouCode FROM UCGrouDeta D INNER JOIN  UCGrouMast M ON D.GrouID = M.GrouID WHERE D.MembID = " + memberID;
          dataTable = dataLibrary.GetDataTable(idbTransaction, query);
          if (dataTable.Rows.Count > 0)
          {
            groupID = dataTable.Rows[0]["GrouID"] == DBNull.Value ? 0 : Convert.ToInt32(dataTable.Rows[0]["GrouID"]);
            strFamilyCode = dataTable.Rows[0]["GrouCode"] == DBNull.Value ? "" : Convert.ToString(dataTable.Rows[0]["GrouCode"]);
          }

          // DeleteCustomerGroupDetail takes a member row, and this one-row table supplies the four
          // columns it reads. Both address options are set to NotApplicable, so the member's
          // residential and office addresses are deleted too.
          DataTable memberTable = new DataTable();
          memberTable.Columns.Add("MembID", typeof(int));
          memberTable.Columns.Add("ModiBy", typeof(int));
          memberTable.Columns.Add("CheckResAddr", typeof(short));
          memberTable.Columns.Add("CheckOffAddr", typeof(short));
          DataRow memberRow = memberTable.NewRow();
          memberRow["MembID"] = memberID;
          memberRow["ModiBy"] = modyBy;
          memberRow["CheckResAddr"] = (int)CheckAddressOption.NotApplicable;
          memberRow["CheckOffAddr"] = (int)CheckAddressOption.NotApplicable;

          memberTable.Rows.Add(memberRow);

          this.DeleteCustomerGroupDetail(ref idbTransaction, memberRow);
        }
        // The group's own addresses, its service settings by family code and the group row are
        // removed after all listed members.
        DeleteGroupAddress(idbTransaction, groupID);
        query = "Delete from ULFamiServSett Where FamilyCode = '" + strFamilyCode.Replace("'", "''") + "'";
        dataLibrary.ExecuteNonQuery(idbTransaction, CommandType.Text, query);
        query = "EXECUTE spCustomerGroupDelete " + groupID;
        dataLibrary.ExecuteNonQuery(idbTransaction, CommandType.Text, query);

        idbTransaction.Commit();
        status = true;
      }
      catch (SqlException)
      {
        errorFlag = true;
        throw;
      }
      catch (OleDbException)
      {
        errorFlag = true;
        throw;
      }
      catch
      {
        errorFlag = true;
        throw;
      }
      finally
      {
        if (errorFlag && idbTransaction != null)
        {
          idbTransaction.Rollback();
        }
        if (idbTransaction != null)
        {
          idbTransaction.Dispose();
        }
      }

      // Paths that do not exist are skipped by File.Exists. A File.Delete failure here propagates
      // after the database changes are already committed.
      foreach (string committedPath in documentPaths)
      {
        if (File.Exists(committedPath))
        {
          File.Delete(committedPath);
        }
      }
      return status;
    }
    #endregion

    #region Commom
    /// <summary>
    /// Removes one member and the records attached to it: the bank addresses of its accounts, the
    /// member row (logged first in UCDataDeleLog), its residential and office addresses when the
    /// row's options are NotApplicable, one text note, festival links, and the RI and bridge rows.
    /// memberRow must supply MembID, ModiBy, CheckResAddr and CheckOffAddr.
    /// </summary>
    private void DeleteCustomerGroupDetail(ref IDbTransaction idbTransaction, DataRow memberRow)
    {     
      DataTable dataTable = null;
      IDbConnection idbConnection = null;
      string query = "";
      int groupID = 0;
      int resiAddrID = 0;
      int offiAddrID = 0;
      int textID = 0;
      int memberID = Convert.ToInt32(memberRow["MembID"]);
      int modiBy = Convert.ToInt32(memberRow["ModiBy"].ToString());
      try
      {
        // The member's group and address IDs are read before the row is deleted. A member with no
        // row leaves them at 0.
        query = "Select GrouID ,ResiAddrID , OffiAddrID FROM UCGrouDeta WHERE MembID = " + memberID;
        dataTable = dataLibrary.GetDataTable(idbTransaction, query);
        if (dataTable.Rows.Count > 0)
        {
          groupID = dataTable.Rows[0]["GrouID"] == DBNull.Value ? 0 : Convert.ToInt32(dataTable.Rows[0]["GrouID"]);
          resiAddrID = dataTable.Rows[0]["ResiAddrID"] == DBNull.Value ? 0 : Convert.ToInt32(dataTable.Rows[0]["ResiAddrID"]);
          offiAddrID = dataTable.Rows[0]["OffiAddrID"] == DBNull.Value ? 0 : Convert.ToInt32(dataTable.Rows[0]["OffiAddrID"]);
        }

        // Only the first linked text ID is read, and it stays 0 when there is none.
        query = "SELECT TextID FROM UCGrouDetaTextInfoMapp WHERE  MembID = " + memberID;
        dataTable = dataLibrary.GetDataTable(idbTransaction, query);
        if (dataTable.Rows.Count > 0)
        {
          textID = dataTable.Rows[0]["TextID"] == DBNull.Value ? 0 : Convert.ToInt32(dataTable.Rows[0]["TextID"]);
        }

        if (idbTransaction == null)
        {
          idbConnection = dataLibrary.GetConnection();
          idbTransaction = idbConnection.BeginTransaction();
        }

        // Bank addresses are found through the member's account rows in UCMembBankAcco, joined on
        // BankAddrID.
        query = " DELETE FROM UCAddrMast Where AddrID In " +
                    " ( SELECT B.BankAddrID FROM UCAddrMast A " +
                    "INNER JOIN UCMembBankAcco B " +
                    "ON A.AddrID = B.BankAddrID " +
                    "Where MembID =" + memberID + " ) ";
        dataLibrary.ExecuteNonQuery(idbTransaction, CommandType.Text, query);

        // The delete is logged before the row is removed, under the table name UCGrouDeta and the
        // member ID.
        AddDeleteLog(idbTransaction, "UCGrouDeta", memberID, modiBy);
        query = "DELETE FROM UCGrouDeta WHERE MembID = " + memberID;
        dataLibrary.ExecuteNonQuery(idbTransaction, CommandType.Text, query);

        // Only NotApplicable removes the member's stored address; the other options leave it in
        // place.
        if (Convert.ToInt32(memberRow["CheckResAddr"]) == (int)CheckAddressOption.NotApplicable)
        {
          DeleteAddress(resiAddrID, idbTransaction);
        }

        if (Convert.ToInt32(memberRow["CheckOffAddr"]) == (int)CheckAddressOption.NotApplicable)
        {
          DeleteAddress(offiAddrID, idbTransaction);
        }

        query = "  SELECT A.MembID FROM UCGrouDeta  A INNER JOIN UCGrouDetaTextInfoMapp B ON A.MembID = B.MembID " +
                "  WHERE A.MembID = " + memberID;
        dataTable = dataLibrary.GetDataTable(idbTransaction, query);
        if (dataTable.Rows.Count == 0)
        {
          query = "DELETE FROM UCGrouDetaTextInfoMapp WHERE TextID = " + textID;
          dataLibrary.ExecuteNonQuery(idbTransaction, CommandType.Text, query);

          query = "DELETE FROM UCTextInfo WHERE TextID = " + textID;
          dataLibrary.ExecuteNonQuery(idbTransaction, CommandType.Text, query);
        }

        query = "Delete From UCFestMembMapp Where MembID =" + memberID;
        dataLibrary.ExecuteNonQuery(idbTransaction, CommandType.Text, query);

        query = "Delete From RI_UCGrouDeta Where MembId =" + memberID;
        dataLibrary.ExecuteNonQuery(idbTransaction, CommandType.Text, query);

        query = "Delete From UCGrouDetaBrid Where MembId =" + memberID;
        dataLibrary.ExecuteNonQuery(idbTransaction, CommandType.Text, query);

        query = "Delete From UCGrouDetaBridForMP Where MembId =" + memberID;
        dataLibrary.ExecuteNonQuery(idbTransaction, CommandType.Text, query);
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
    /// Returns the next key for a table as its current maximum plus one, or 1 when the table is
    /// empty and Max is null; for example, a maximum AddrID of 41 gives 42. It reads through the
    /// caller's transaction, so rows inserted earlier in that transaction count. Each caller
    /// therefore inserts under the new ID before asking again for the same table, since two calls
    /// with no insert between them return the same value.
    /// </summary>
    private int GetNewID(IDbTransaction idbTransaction, string tableName, string columName)
    {      
      string query = "";
      int newID = 0;
      DataTable dataTable = null;
      try
      {
        // The table and column names are joined into the SQL text, and every call in this class
        // passes fixed literal names.
        query = " Select Max(" + columName + ") + 1 as NewID From " + tableName;
        dataTable = dataLibrary.GetDataTable(idbTransaction, query);
        if (dataTable.Rows.Count > 0 && dataTable.Rows[0]["NewID"] != DBNull.Value)
        {
          newID = Convert.ToInt32(dataTable.Rows[0]["NewID"]);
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

    /// <summary>
    /// Builds the one-row header table for a group. Two preliminary queries find the fax (type F)
    /// and office landline (type L) phones mapped to the group's office address. Their first number
    /// and ID are inlined as the literal columns FaxNo, FaxID, OffiNo and OfftID of the main query,
    /// which also joins both group addresses and a phone mapped to the residential address as
    /// ResiNo and RestID. A null ID is read as group 0.
    /// </summary>
    private DataTable GetMasterRowTable(object grouID)
    {      
      DataTable dataTable = null;
      string query = "";
      DataTable tempTable = null;
      string fax = "";
      int faxID = 0;
      string office = "";
      int officeID = 0;
      int gID = 0;

      try
      {
        if (grouID != null)
        {
          gID = Convert.ToInt32(grouID);
        }
        // iif and isnull turn a missing number or ID into an empty string in the result.
        query = " SELECT " +
                " iif(isnull(A.TeleNo),'',A.TeleNo) AS TeleNo , " +
                " iif(isnull(A.TeleID),'',A.TeleID) AS TeleID " +
                "   FROM " +
                "(UCTeleMast A " +
                "LEFT OUTER JOIN UCAddrTeleMapp B ON A.TeleID = B.TeleID " +
                ") " +
                "LEFT OUTER JOIN UCGrouMast C ON C.OffiAddrID = B.AddrID " +
                " WHERE C.GrouID = " + gID.ToString() + " AND A.TeleType = 'F'";
        tempTable = dataLibrary.GetDataTable(query);
        if (tempTable.Rows.Count > 0)
        {
          // Only the first match is used. The number is quote-doubled because it is embedded in a
          // literal in the main query.
          fax = Convert.ToString(tempTable.Rows[0]["TeleNo"]).Replace("'", "''");
          faxID = Convert.ToInt32(tempTable.Rows[0]["TeleID"]);
        }

        tempTable = null;

        query = " SELECT " +
                " iif(isnull(A.TeleNo),'',A.TeleNo) AS TeleNo , " +
                " iif(isnull(A.TeleID),'',A.TeleID) AS TeleID " +
                "   FROM " +
                "(UCTeleMast A " +
                "LEFT OUTER JOIN UCAddrTeleMapp B ON A.TeleID = B.TeleID " +
                ") " +
                "LEFT OUTER JOIN UCGrouMast C ON C.OffiAddrID = B.AddrID " +
                " WHERE C.GrouID = " + gID.ToString() + " AND A.TeleType = 'L'";
        tempTable = dataLibrary.GetDataTable(query);
        if (tempTable.Rows.Count > 0)
        {
          office = Convert.ToString(tempTable.Rows[0]["TeleNo"]).Replace("'", "''");
          officeID = Convert.ToInt32(tempTable.Rows[0]["TeleID"]);
        }

        // The residential join through UCAddrTeleMapp and UCTeleMast can return one row per phone
        // on that address, and GetMasterRow uses only the first. IsDemo and DemoOverflow are
        // constant 0 columns.
        query = "SELECT " +
                " A.GrouID,A.GrouCode, " +
                " A.GrouName, " +
                " A.RefeBy, " +
                " A.HeadMembID, " +
                " A.CateID, " +
                " A.RatiID,A.Salutation, " +
                " A.IsCorp, " +
                " A.ResiAddrID , " +
                " A.OffiAddrID, " +
                " A.CommAddrID, " +
                " A.Mobi1, " +
                " A.Mobi2, " +
                " A.SendSMSOnMobi1, " +
                " A.SendSMSOnMobi2 , " +
                " A.EmaiTo, " +
                " A.EmaiCC, " +
                " A.Remarks, " +
                " A.ModiBy, " +
                " B.AddrID AS ResID, " +
                " B.Addr1 AS RAddr1, " +
                " B.Addr2 AS RAddr2, " +
                " B.Addr3 AS RAddr3, " +
                " B.Addr4 AS RAddr4, " +
                " B.City AS RCity , " +
                " B.StatID AS RStatID, " +
                " B.CounID AS RCounID, " +
                " B.StatDesc AS RStatDesc,  " +
                " B.PinCode AS RPinCode, " +
                " B.SubAreaID AS RSubAreaID, " +
                " C.AddrID AS OffID," +
                " C.Addr1  AS OAddr1," +
                " C.Addr2 AS OAddr2, " +
                " C.Addr3 AS OAddr3," +
                " C.Addr4 AS OAddr4, " +
                " C.City AS OCity, " +
                " C.StatID AS OStatID,  " +
                " C.CounID AS OCounID, " +
                " C.StatDesc AS OStatDesc, " +
                " C.PinCode AS OPinCode, " +
                " C.SubAreaID AS OSubAreaID, " +
                " " + faxID.ToString() + " AS FaxID, " +
                " '" + fax + "' AS FaxNo ," +
                "F.TeleID AS RestID ,F.TeleNo AS ResiNo, " +
                " " + officeID.ToString() + " AS OfftID, " +
                " '" + office + "' AS OffiNo ,0 as IsDemo,0 as DemoOverflow " +
                " FROM (((UCGrouMast A " +
                " LEFT OUTER JOIN UCAddrMast B ON " +
                " A.ResiAddrID=B.AddrID) " +
                " LEFT OUTER JOIN UCAddrMast C ON " +
                " A.OffiAddrID=C.AddrID)" +
                " LEFT OUTER JOIN UCAddrTeleMapp DA ON " +
                " A.ResiAddrID=DA.AddrID)" +
                " LEFT OUTER JOIN UCTeleMast F ON " +
                " DA.TeleID = F.TeleID" +
                " WHERE" +
                " GrouID = " + gID.ToString();
        dataTable = dataLibrary.GetDataTable(query);
      }
      catch
      {
        throw;
      }

      return dataTable;
    }

    /// <summary>
    /// Records a deletion in UCDataDeleLog with the table's TablID, the deleted key, the database's
    /// current date and the deleting user. A table name with no UCTablMast row is logged with
    /// TablID 0.
    /// </summary>
    private void AddDeleteLog(IDbTransaction idbTransaction, string tableName, int primaryKeyValue, int deletedBy)
    {      
      string query = "";
      DataTable dataTable = null;
      int tableID = 0;
      try
      {
        query = "SELECT TablID FROM UCTablMast WHERE TablName = '" + tableName + "'";
        dataTable = dataLibrary.GetDataTable(idbTransaction, query);

        if (dataTable.Rows.Count > 0)
        {
          tableID = Convert.ToInt32(dataTable.Rows[0]["TablID"]);
        }

        query = " INSERT INTO UCDataDeleLog (TablID, PrimKeyValue, DateDele, DeleBy) "
                                + " VALUES (" + tableID + ", " + primaryKeyValue + ",Date(), " + deletedBy + ") ";
        dataLibrary.ExecuteNonQuery(idbTransaction, CommandType.Text, query);
      }
      catch
      {
        throw;
      }
    }

    /// <summary>
    /// Creates or updates the MICR number on the mapping between a bank and a branch, choosing save
    /// or update by whether that pair already has a row. A null micrNumb throws at ToString, while
    /// DBNull gives an empty string.
    /// </summary>
    private void BankBranMappSave(int branchID, int bankID, object micrNumb, IDbTransaction trans)
    {
      string query = "";
      string spName = "";
      DataTable dtData = null;
      string micrNumber = "";
      IDbDataParameter[] parameters = null;
      try
      {
        micrNumber = micrNumb.ToString();
        query = "SELECT * FROM  UCBankBranMapp WHERE BankID = " + bankID + " AND BranID = " + branchID;
        dtData = dataLibrary.GetDataTable(trans, query);
        if (dtData.Rows.Count == 0)
        {
          spName = "spBankBranMappSave";
        }
        else
        {
          spName = "spBankBranMappUpdate";
        }

        parameters = new IDbDataParameter[3];
        parameters[0] = new OleDbParameter("@micrNumber", OleDbType.VarChar, 10);
        parameters[1] = new OleDbParameter("@bankID", OleDbType.Integer);
        parameters[2] = new OleDbParameter("@branchID", OleDbType.Integer);
        parameters[0].Value = micrNumber;
        parameters[1].Value = bankID;
        parameters[2].Value = branchID;

        dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, spName, parameters);
      }
      catch
      {
        throw;
      }
    }

    /// <summary>
    /// Deletes the residential and office addresses recorded on a group, along with their mapped
    /// phones. A group with no row, or with DBNull IDs, passes 0 to DeleteAddress.
    /// </summary>
    private void DeleteGroupAddress(IDbTransaction idbTransaction, int groupID)
    {      
      DataTable dataTable = null;
      string query = "";
      int resiAddressID = 0;
      int offiAddressID = 0;
      try
      {
        query = "Select ResiAddrID,OffiAddrID FROM UCGrouMast WHERE GrouID = " + groupID;
        dataTable = dataLibrary.GetDataTable(idbTransaction, query);

        if (dataTable.Rows.Count > 0)
        {
          resiAddressID = dataTable.Rows[0]["ResiAddrID"] == DBNull.Value ? 0 : Convert.ToInt32(dataTable.Rows[0]["ResiAddrID"]);
          offiAddressID = dataTable.Rows[0]["OffiAddrID"] == DBNull.Value ? 0 : Convert.ToInt32(dataTable.Rows[0]["OffiAddrID"]);
        }
        DeleteAddress(resiAddressID, idbTransaction);
        DeleteAddress(offiAddressID, idbTransaction);
      }
      catch
      {
        throw;
      }
    }
    #endregion
    #endregion

  }
}
