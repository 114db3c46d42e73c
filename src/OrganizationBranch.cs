/*
 * Reads and writes organization branch data: the address, the branch row, its organization
 * mapping, and its contact persons with their telephones. The read methods run stored procedures
 * and hand back tables for editing. SaveMasterDetail opens one transaction and passes it down. It
 * saves the address first, then the branch, the mapping for a new branch, and then the contacts
 * and telephones, and it commits only after every step succeeds. DeleteMasterDetail uses one
 * transaction in the same way: it optionally moves sales channel rows to the system branch and
 * then runs a cascade of deletes. New keys come from GetNewID, which reads the column's maximum
 * plus one inside the caller's transaction.
 */
using System;
using System.Data;
using Bralerio.Shared;
using System.Data.OleDb;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold
{
	/// <summary>
	/// Summary description for OrganizationBranch.
	/// </summary>
	public class OrganizationBranch
	{
		/// <summary>
		/// The data library supplied by the constructor. Every query and stored-procedure call in
		/// this class goes through it, so all methods share its connection handling.
		/// </summary>
		private Bralerio.Shared.DataAccess.DataLib dataLibrary  = null;
		public OrganizationBranch(Bralerio.Shared.DataAccess.DataLib dataLib)
		{
			dataLibrary = dataLib;
		}

		/// <summary>
		/// Returns the branch key rows from spOrganizationBranchGetKeyRows. The sort column is
		/// passed as one quoted string argument, not as a separate parameter.
		/// </summary>
		internal DataTable GetMasterKeyData(string orderByColumn)
		{
			DataTable keyFieldTable = null;
			string orderByParam = "";

			try
			{
				// Builds the single-quoted argument. A blank column gives '', and any other name
				// is bracketed with its single quotes doubled so it stays inside the literal. For
				// example, "BranName" becomes '[BranName]' and "O'x" becomes '[O''x]'. A null
				// orderByColumn throws at Trim.
				orderByParam = "'"+(orderByColumn.Trim() !="" ? ("[" + orderByColumn.Replace("'", "''") + "]") : "")+"'";
				keyFieldTable = dataLibrary.GetDataTable("EXECUTE spOrganizationBranchGetKeyRows "+ orderByParam);
			}
			catch(OleDbException)
			{
				// Both handlers rethrow with a bare throw, so the original exception and stack
				// trace reach the caller unchanged.
				throw;
			}
			catch(System.Exception)
			{
				throw;
			}
			return keyFieldTable;

		}

		/// <summary>
		/// Loads one branch through spOrganizationBranchGetRow. The id goes through
		/// Convert.ToInt32, so a null object becomes 0 and a non-numeric string throws
		/// FormatException.
		/// </summary>
		internal DataRow GetMasterRow(object organizationBranchID)
		{
			DataTable masterTable = null;
			DataRow masterRow = null;

			try
			{
				masterTable	= dataLibrary.GetDataTable("EXECUTE spOrganizationBranchGetRow "+ Convert.ToInt32(organizationBranchID));
               
				// When no row matches, a new detached row with the result table's columns is
				// returned instead of null. Callers therefore always receive a row they can fill
				// in and pass to SaveMasterDetail.
				if ( masterTable.Rows.Count >=1 )
					masterRow = masterTable.Rows[0];
				else
					masterRow = masterTable.NewRow();
			}
			catch(OleDbException)
			{
				throw;
			}
			catch(System.Exception)
			{
				throw;
			}
			return masterRow;
		}

		/// <summary>
		/// Loads the contact and telephone tables for one branch into a new DataSet. Both queries
		/// receive the same integer id.
		/// </summary>
		internal DataSet GetDetailData(object organizationBranchID)
		{
			DataTable contactTable = null;
			DataTable contactTelephoneTable = null;
			DataSet detailDataSet = null;
            

			try
			{
				detailDataSet = new DataSet();
				contactTable				= dataLibrary.GetDataTable("EXECUTE spOrganizationBranchContactGet " + Convert.ToInt32(organizationBranchID));
				contactTelephoneTable		= dataLibrary.GetDataTable("EXECUTE spOrganizationBranchTelephoneGet " + Convert.ToInt32(organizationBranchID));

				// These names are the keys SaveMasterDetail uses to find the tables again. If they
				// differ, the DataSet indexer yields null and the contact save fails.
				contactTable.TableName = "contactTable";
				contactTelephoneTable.TableName = "contactTelephoneTable";

				detailDataSet.Tables.Add(contactTable);
				detailDataSet.Tables.Add(contactTelephoneTable);
			}
			catch(OleDbException)
			{
				throw;
			}
			catch(System.Exception)
			{
				throw;
			}
			return detailDataSet;
          
		}

		/// <summary>
		/// Saves the branch row and its contact data as one unit of work. The method returns true
		/// after commit; on any failure it rolls back and rethrows, so it never returns false to a
		/// caller.
		/// </summary>
		internal bool SaveMasterDetail(DataRow organizationBranchRow,DataSet organizationBranchContactData)
		{
			bool retValue = false;
			int addressID = 0;
			string funcName = " ";
			IDbDataParameter[] sprocParameters = null;
			IDbTransaction sqlTrans = null;
			bool rollbackTrans = false; //This variable is used if any exception is raised to rollback the transation

			IDbConnection cnTrans = null;

			try
			{            
                funcName = "spAddressSave ";
				sprocParameters = new IDbDataParameter[11];
				// Every later step receives sqlTrans, so the address, branch, mapping and contact
				// writes commit or roll back together.
				cnTrans = dataLibrary.GetConnection();
				sqlTrans = cnTrans.BeginTransaction();
                //SAVE ADDRESS INFORMATION
                if (organizationBranchRow["AddrID"] == System.DBNull.Value || Convert.ToInt32(organizationBranchRow["AddrID"]) == 0)
                {
                    // An AddrID of DBNull or 0 marks a new address, which gets the next UCAddrMast
                    // id and is inserted by spAddressSave. Any other value keeps the existing id
                    // and uses spAddressUpdate. The branch, contact and telephone saves follow the
                    // same rule with their own id columns.
                    addressID = GetNewID(sqlTrans, "UCAddrMast", "AddrID");
                    funcName = "spAddressSave ";
                }
                else
                {
                    addressID = Convert.ToInt32(organizationBranchRow["AddrID"]);
                    funcName = "spAddressUpdate ";
                }
                // OleDb binds parameters by position, not by name. If these are passed through in
                // array order, reordering them would shift values between procedure arguments.
                sprocParameters[0] = new OleDbParameter("@address1", OleDbType.VarChar, 25);
				sprocParameters[1] = new OleDbParameter("@address2",   OleDbType.VarChar, 25);
                sprocParameters[2] = new OleDbParameter("@address3", OleDbType.VarChar, 25);
				sprocParameters[3] = new OleDbParameter("@address4", OleDbType.VarChar, 25);
                sprocParameters[4] = new OleDbParameter("@city", OleDbType.VarChar, 25);
                sprocParameters[5] = new OleDbParameter("@stateID", OleDbType.Integer);
                sprocParameters[6] = new OleDbParameter("@countryID",  OleDbType.Integer);
                sprocParameters[7] = new OleDbParameter("@stateDesc", OleDbType.VarChar, 25);
                sprocParameters[8] = new OleDbParameter("@pinCode", OleDbType.VarChar, 10);
                sprocParameters[9] = new OleDbParameter("@subAreaID", OleDbType.SmallInt);
				sprocParameters[10] = new OleDbParameter("@addressID", OleDbType.Integer);

				sprocParameters[0].Value = organizationBranchRow["Addr1"];
				sprocParameters[1].Value = organizationBranchRow["Addr2"];
				sprocParameters[2].Value = organizationBranchRow["Addr3"];
				sprocParameters[3].Value = organizationBranchRow["Addr4"];
                sprocParameters[4].Value = organizationBranchRow["City"];
				sprocParameters[5].Value	= organizationBranchRow["StatID"];
				// A missing or zero country is sent as DBNull instead of 0. The state id is passed
				// through as it stands, and the sub-area is always sent as null.
				if (organizationBranchRow["CounID"] == DBNull.Value || Convert.ToInt32(organizationBranchRow["CounID"]) == 0)
				{
					sprocParameters[6].Value	= DBNull.Value;
				}
				else
				{
					sprocParameters[6].Value = organizationBranchRow["CounID"];
				}
                sprocParameters[7].Value = organizationBranchRow["StatDesc"];
                sprocParameters[8].Value = organizationBranchRow["PinCode"];
                sprocParameters[9].Value = DBNull.Value;
                //AddressID of UCAddrMast
				sprocParameters[10].Value = addressID;
				// The address is written before the branch because the branch row stores
				// addressID.
				dataLibrary.ExecuteNonQuery(sqlTrans, CommandType.StoredProcedure, funcName, sprocParameters);
                //END ADDRESS INFORMATION
                //Save Contact information
                DataTable contactTable = organizationBranchContactData.Tables["contactTable"];
                // If either table is absent from the DataSet, the later Select on it throws. The
                // address and branch writes already made are then rolled back.
                DataTable contactTelephoneTable = organizationBranchContactData.Tables["contactTelephoneTable"];
                //SAVE BRANCH INFORMATION IN UCBranMast
                int branchID = SaveBranchDetails(addressID, organizationBranchRow, sqlTrans);
                // The organization mapping is added for a new branch: BranID DBNull or 0, the same
                // test that makes SaveBranchDetails insert it.
                if (organizationBranchRow["BranID"] == DBNull.Value || Convert.ToInt32(organizationBranchRow["BranID"]) == 0)
                {
                    SaveOrganizationBranchMappings(branchID, sqlTrans);
                }

                // Contacts are saved last because their mappings need branchID, which for a new
                // branch exists only after SaveBranchDetails has run.
                SaveOrganizationBranchContact(addressID, branchID, contactTable, contactTelephoneTable, sqlTrans);

				// The commit is reached only when no step threw. Any exception before it sets
				// rollbackTrans for the finally block.
				sqlTrans.Commit();
				retValue = true;
			}
			catch(OleDbException)
			{
				rollbackTrans = true;
				throw;
			}
			catch(System.Exception)
			{
				rollbackTrans = true;
				throw;
			}
			finally
			{
				sprocParameters  = null;
				// A failed save is rolled back and then disposed, while a successful one is only
				// disposed. If BeginTransaction itself threw, sqlTrans is still null and neither
				// branch runs.
				if(rollbackTrans == true && sqlTrans != null)
				{
					sqlTrans.Rollback();
					sqlTrans.Dispose();
				}
				if(rollbackTrans == false && sqlTrans != null)
				{
					sqlTrans.Dispose();
				}
			}
			return retValue;
		}
        #region "BranDetails Save"
        /// <summary>
        /// Inserts or updates the UCBranMast row and returns its id either way. A BranID of DBNull
        /// or 0 takes a new id and uses spBranchSave; any other value uses spBranchUpdate. The
        /// default flag and remarks are always sent as null, and ModiBy comes from the row.
        /// </summary>
        private int SaveBranchDetails(int addressID,DataRow organizationBranchRow, IDbTransaction trans)
        {
            string funcName = "";
			IDbDataParameter[] sprocParameters = null;
            int branchID = 0;

			try
			{
				funcName= "spBranchSave";

				sprocParameters = new IDbDataParameter[7];

				if (organizationBranchRow["BranID"] == DBNull.Value || Convert.ToInt32(organizationBranchRow["BranID"]) == 0)
				{
					branchID = GetNewID(trans, "UCBranMast", "BranID");
					funcName = "spBranchSave";
				}
				else
				{
					branchID = Convert.ToInt32(organizationBranchRow["BranID"]);
					funcName = "spBranchUpdate";
				}

                sprocParameters[0] = new OleDbParameter("@branchName", OleDbType.VarChar, 25);
                sprocParameters[1] = new OleDbParameter("@addressID", OleDbType.Integer);
                sprocParameters[2] = new OleDbParameter("@emailID", OleDbType.VarChar, 75);
                sprocParameters[3] = new OleDbParameter("@isDefa", OleDbType.Integer);
				
				sprocParameters[4] = new OleDbParameter("@modiBy", OleDbType.Integer);
                sprocParameters[5] = new OleDbParameter("@remarks", OleDbType.VarChar, 100);
                sprocParameters[6] = new OleDbParameter("@branchID", OleDbType.Integer);

                sprocParameters[0].Value = organizationBranchRow["BranName"];
                sprocParameters[1].Value = addressID;
                sprocParameters[2].Value = organizationBranchRow["EmaiID"];
                sprocParameters[3].Value = DBNull.Value;
				
				sprocParameters[4].Value = organizationBranchRow["ModiBy"];
                sprocParameters[5].Value = DBNull.Value;
                sprocParameters[6].Value = branchID;

				dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, funcName, sprocParameters);
                // The returned id is used by the caller both for the organization mapping of a new
                // branch and for every contact mapping.
                return branchID;
				
			}
			
			catch(OleDbException)
			{
				throw;
			}
			catch(System.Exception)
			{
				throw;
			}
			finally
			{
				sprocParameters = null;
			}


        }
      #endregion 
        #region "ContactDetails Save"
        /// <summary>
        /// Applies the edits in the contact and telephone tables. Each contact row whose RowStatus
        /// is not NOCHANGE is handled by its status. ADD saves the person, maps it to the branch,
        /// and saves and maps its added telephones. UPDATE saves the person and applies add, update
        /// or delete to its telephones. DELETE removes the person together with its telephones and
        /// mappings.
        /// </summary>
        private void SaveOrganizationBranchContact(int addressID,int branchID, DataTable contactData, DataTable contactTelephoneData, IDbTransaction trans)
        {
            DataRow[] contactRow = null;
            DataRow[] contactTelephoneRow = null;
            try
            {
                // The filter reads RowStatus <> n, where n is the byte value of NOCHANGE. The
                // telephone subset is selected once and rescanned for every contact. Telephone
                // edits are only reached through a contact row that is itself ADD or UPDATE.
                contactRow = contactData.Select("RowStatus <> " + Convert.ToByte(Bralerio.Shared.VMGold.RowStatus.NOCHANGE));
                contactTelephoneRow = contactTelephoneData.Select("RowStatus <> " + Convert.ToByte(Bralerio.Shared.VMGold.RowStatus.NOCHANGE));

                foreach (DataRow childRow in contactRow)
                {//Add
                    if (Convert.ToSByte(childRow["RowStatus"]) == Convert.ToByte(Bralerio.Shared.VMGold.RowStatus.ADD))
                    {
                        // Telephones are tied to a contact by ContactTeleIndex equal to this
                        // ContactIndex, not by ContPersID. A new contact has no database id until
                        // SaveContactPerson assigns one.
                        int contactIndex = Convert.ToInt32(childRow["ContactIndex"]);
                        int contactPersonID = SaveContactPerson(childRow, contactData, trans);
                        // Only an added contact gets a branch mapping. Updated contacts keep the
                        // mapping they already have.
                        SaveBranchContactPersonMappings(branchID, contactPersonID, trans);
                        //Save telephone
                        foreach (DataRow childTelRow in contactTelephoneRow)
                        {
                            // For a new contact only added telephones are saved. Update or delete
                            // rows pointing at the same index are not acted on here.
                            if (Convert.ToSByte(childTelRow["RowStatus"]) == Convert.ToByte(Bralerio.Shared.VMGold.RowStatus.ADD) && contactIndex == Convert.ToInt32(childTelRow["ContactTeleIndex"]))
                            {
                                int teleID = SaveContactTelephone(childTelRow, contactTelephoneData, trans);
                                SaveContactPersonTeleMappings(teleID, contactPersonID, trans);
                            }
                        }
                    }


                    // The status checks are separate ifs. A row holds one status, so at most one
                    // block runs per contact.
                    if (Convert.ToSByte(childRow["RowStatus"]) == Convert.ToByte(Bralerio.Shared.VMGold.RowStatus.UPDATE))
                    {
                        int contactIndex = Convert.ToInt32(childRow["ContactIndex"]);
                        // SaveContactPerson picks insert or update from ContPersID, not from
                        // RowStatus. It returns the id that the new telephone mappings below use.
                        int contactPersonID = SaveContactPerson(childRow, contactData, trans);

                        //Save telephone
                        foreach (DataRow childTelRow in contactTelephoneRow)
                        {
                            //ADD
                            if (Convert.ToSByte(childTelRow["RowStatus"]) == Convert.ToByte(Bralerio.Shared.VMGold.RowStatus.ADD) && contactIndex == Convert.ToInt32(childTelRow["ContactTeleIndex"]))
                            {
                                int teleID = SaveContactTelephone(childTelRow, contactTelephoneData, trans);
                                SaveContactPersonTeleMappings(teleID, contactPersonID, trans);
                            }
                            //Update
                            if (Convert.ToSByte(childTelRow["RowStatus"]) == Convert.ToByte(Bralerio.Shared.VMGold.RowStatus.UPDATE) && contactIndex == Convert.ToInt32(childTelRow["ContactTeleIndex"]))
                            {
                                // An updated telephone keeps its existing mapping, so only its
                                // UCTeleMast row is rewritten.
                                int teleID = SaveContactTelephone(childTelRow, contactTelephoneData, trans);
                            }
                            //Delete
                            if (Convert.ToSByte(childTelRow["RowStatus"]) == Convert.ToByte(Bralerio.Shared.VMGold.RowStatus.DELETE) && contactIndex == Convert.ToInt32(childTelRow["ContactTeleIndex"]))
                            {
                                // Only telephones with a stored TeleID are deleted, because a row
                                // never saved has nothing in the database. Both mapping rows go
                                // before the UCTeleMast row, so no mapping is left pointing at a
                                // removed telephone.
                                if (childTelRow["TeleID"] != DBNull.Value && Convert.ToInt32(childTelRow["TeleID"]) != 0)
                                {
                                    dataLibrary.ExecuteNonQuery(trans, CommandType.Text, "DELETE FROM UCContPersTeleMapp WHERE TeleID =" + Convert.ToInt32(childTelRow["TeleID"]));
                                    dataLibrary.ExecuteNonQuery(trans, CommandType.Text, "DELETE FROM UCAddrTeleMapp WHERE TeleID = " + Convert.ToInt32(childTelRow["TeleID"]));
                                    dataLibrary.ExecuteNonQuery(trans, CommandType.Text, "DELETE FROM UCTeleMast WHERE TeleID =" + Convert.ToInt32(childTelRow["TeleID"]));
                                }
                            }

                        }
                    }

                    //Delete
                    if (Convert.ToSByte(childRow["RowStatus"]) == Convert.ToByte(Bralerio.Shared.VMGold.RowStatus.DELETE))
                    {
                        // A contact without a stored ContPersID has nothing to delete and is
                        // skipped.
                        if (childRow["ContPersID"] != DBNull.Value && Convert.ToInt32(childRow["ContPersID"]) != 0)
                        {
                            //DELETING TELEPHONE FROM UCContPersTeleMapp and UCTeleMast Table
                            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, "DELETE FROM UCTeleMast Where TeleID In( Select B.TeleID FROM UCTeleMast B INNER JOIN UCContPersTeleMapp A  ON A.TeleID = B.TeleID Where A.ContPersID= " + Convert.ToInt32(childRow["ContPersID"]) + " )");
                            // This mapping is removed only after the telephone delete above, which
                            // finds the contact's telephones through these mapping rows.
                            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, "DELETE FROM UCContPersTeleMapp WHERE ContPersID = " + Convert.ToInt32(childRow["ContPersID"]));
                            //DELETING FROM UCBranContPersMapp and UCContPersMast 
                            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, "DELETE FROM UCBranContPersMapp	WHERE ContPersID =" + Convert.ToInt32(childRow["ContPersID"]));
                            // The contact master row goes last, after every mapping that refers to
                            // it.
                            dataLibrary.ExecuteNonQuery(trans, CommandType.Text, "DELETE  FROM UCContPersMast WHERE ContPersID = " + Convert.ToInt32(childRow["ContPersID"]));
                        }
                    }
                }

            }
            catch (OleDbException)
            {
                throw;
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        #endregion
        #region "Contact Person"
        /// <summary>
        /// Inserts or updates one UCContPersMast row and returns its id. Only the name,
        /// designation, email, date of birth and primary flag come from the row. Department, the
        /// contact-channel flags, the SMS telephone and remarks are always sent as null.
        /// </summary>
        private int SaveContactPerson(DataRow eachContactRow, DataTable contactData, IDbTransaction trans)
        {
            string funcName = "";
            IDbDataParameter[] sprocParameters = null;
            int contactPersonID = 0;

            try
            {
                funcName = "spContactPersonSave";

                sprocParameters = new IDbDataParameter[13];

                if (eachContactRow["ContPersID"] == DBNull.Value || Convert.ToInt32(eachContactRow["ContPersID"]) == 0)
                {
                    contactPersonID = GetNewID(trans, "UCContPersMast", "ContPersID");
                    funcName = "spContactPersonSave";
                }
                else
                {
                    contactPersonID = Convert.ToInt32(eachContactRow["ContPersID"]);
                    funcName = "spContactPersonUpdate";
                }

                sprocParameters[0] = new OleDbParameter("@contactPerson", OleDbType.VarChar, 50);
                sprocParameters[1] = new OleDbParameter("@designation", OleDbType.VarChar, 20);
                sprocParameters[2] = new OleDbParameter("@department", OleDbType.VarChar, 20);
                sprocParameters[3] = new OleDbParameter("@emailD", OleDbType.VarChar, 75);
                sprocParameters[4] = new OleDbParameter("@dateofBirth", OleDbType.Date);
                sprocParameters[5] = new OleDbParameter("@isPrimary", OleDbType.Boolean);
                sprocParameters[6] = new OleDbParameter("@isEmail", OleDbType.Boolean);
                sprocParameters[7] = new OleDbParameter("@isMobile", OleDbType.Boolean);
                sprocParameters[8] = new OleDbParameter("@isLandline", OleDbType.Boolean);
                sprocParameters[9] = new OleDbParameter("@isMail", OleDbType.Boolean);
                    
                sprocParameters[10] = new OleDbParameter("@SMSTeleID", OleDbType.Integer);
                sprocParameters[11] = new OleDbParameter("@Remarks", OleDbType.VarChar, 100);
                sprocParameters[12] = new OleDbParameter("@contPersonID", OleDbType.Integer);
                    
                sprocParameters[0].Value = eachContactRow["ContPersName"];
                sprocParameters[1].Value = eachContactRow["Designation"];
                sprocParameters[2].Value = DBNull.Value;
                sprocParameters[3].Value = eachContactRow["EmaiID"];
                sprocParameters[4].Value = eachContactRow["DOB"];
                sprocParameters[5].Value = eachContactRow["IsPrim"];
                sprocParameters[6].Value = DBNull.Value;
                sprocParameters[7].Value = DBNull.Value;
                sprocParameters[8].Value = DBNull.Value;
                sprocParameters[9].Value = DBNull.Value;

                sprocParameters[10].Value = DBNull.Value;
                sprocParameters[11].Value = DBNull.Value;
                sprocParameters[12].Value = contactPersonID;

                dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, funcName, sprocParameters);

                return contactPersonID;
            }
            catch (OleDbException)
            {
                throw;
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                sprocParameters = null;
            }
        }
        #endregion
        #region "UCOrgaBranMapp Details Save"
        /// <summary>
        /// Adds the organization mapping for a branch through spOrganizationBranchMappSave, given
        /// only the branch id. SaveMasterDetail calls it just for a branch that was new in this
        /// save.
        /// </summary>
        private void SaveOrganizationBranchMappings(int branchID, IDbTransaction trans)
        {
            string funcName = "";
            IDbDataParameter[] sprocParameters = null;
           
            try
            {
                funcName = "spOrganizationBranchMappSave";

                sprocParameters = new IDbDataParameter[1];

                sprocParameters[0] = new OleDbParameter("@branchID", OleDbType.Integer);
               
                sprocParameters[0].Value = branchID;

                dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, funcName, sprocParameters);
            }

            catch (OleDbException)
            {
                throw;
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                sprocParameters = null;
            }


        }
        #endregion
        #region "UCBranContPersMapp Details Save"
        /// <summary>
        /// Links a contact person to a branch. It is called only for contacts added in this save.
        /// </summary>
        private void SaveBranchContactPersonMappings(int branchID,int contactPersonID, IDbTransaction trans)
        {
            string funcName = "";
            IDbDataParameter[] sprocParameters = null;

            try
            {
                funcName = "spBranchContactPersonMappSave";

                sprocParameters = new IDbDataParameter[2];

                sprocParameters[0] = new OleDbParameter("@branchID", OleDbType.Integer);
                sprocParameters[1] = new OleDbParameter("@contactPersonID", OleDbType.Integer);

                sprocParameters[0].Value = branchID;
                sprocParameters[1].Value = contactPersonID;

                dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, funcName, sprocParameters);
            }

            catch (OleDbException)
            {
                throw;
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                sprocParameters = null;
            }
        }
        #endregion
        #region "UCTeleMast Details Save"
        /// <summary>
        /// Inserts or updates one UCTeleMast row and returns its TeleID, choosing insert when
        /// TeleID is DBNull or 0. Country, area code, number, type, extension and default flag come
        /// from the row. The service provider and remarks are always null.
        /// </summary>
        private int SaveContactTelephone(DataRow eachRow,DataTable contactTelephoneData,IDbTransaction trans)
		{
			string funcName = "";
			IDbDataParameter[] sprocParameters = null;
            int teleID = 0; 

			try
			{
                //Save UCTeleMast
				funcName	= "spTelephoneSave";

				sprocParameters = new IDbDataParameter[9];

				if (eachRow["TeleID"] == DBNull.Value || Convert.ToInt32(eachRow["TeleID"]) == 0)
				{
					teleID = GetNewID(trans, "UCTeleMast", "TeleID");
					funcName = "spTelephoneSave";
				}
				else
				{
					teleID = Convert.ToInt32(eachRow["TeleID"]);
					funcName = "spTelephoneUpdate";
				}

                sprocParameters[0] = new OleDbParameter("@countryID", OleDbType.SmallInt);
                sprocParameters[1] = new OleDbParameter("@areaCode", OleDbType.VarChar, 6);
                sprocParameters[2] = new OleDbParameter("@teleNo", OleDbType.VarChar, 15);
                sprocParameters[3] = new OleDbParameter("@teleType", OleDbType.Char, 1);
                sprocParameters[4] = new OleDbParameter("@extension", OleDbType.VarChar, 5);
                sprocParameters[5] = new OleDbParameter("@isDefault", OleDbType.Boolean);


                sprocParameters[6] = new OleDbParameter("@serviceProviderID", OleDbType.SmallInt);
                sprocParameters[7] = new OleDbParameter("@remarks", OleDbType.VarChar, 50);
                sprocParameters[8] = new OleDbParameter("@teleID", OleDbType.Integer);

                sprocParameters[0].Value = eachRow["CounID"];
                sprocParameters[1].Value = eachRow["AreaCode"];
                sprocParameters[2].Value = eachRow["TeleNo"];
                sprocParameters[3].Value = eachRow["TeleType"];
                sprocParameters[4].Value = eachRow["Extension"];
                sprocParameters[5].Value = eachRow["IsDefault"];

                sprocParameters[6].Value = DBNull.Value;
                sprocParameters[7].Value = DBNull.Value;
                sprocParameters[8].Value = teleID;
                dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, funcName, sprocParameters);

                return teleID;
			}
			
			catch(OleDbException)
			{
				throw;
			}
			catch(System.Exception)
			{
				throw;
			}
			finally
			{
				sprocParameters = null;
			}

        }
        #endregion
        #region "UCContPersTeleMapp Save"
        /// <summary>
        /// Links a telephone to a contact person. It is called right after an added telephone is
        /// saved, so the new TeleID already exists.
        /// </summary>
        private void SaveContactPersonTeleMappings(int contactTeleID, int contactPersonID, IDbTransaction trans)
        {
            string funcName = "";
            IDbDataParameter[] sprocParameters = null;

            try
            {
                funcName = "spContactPersonTelephoneMappSave";

                sprocParameters = new IDbDataParameter[2];

                sprocParameters[0] = new OleDbParameter("@TeleID", OleDbType.Integer);
                sprocParameters[1] = new OleDbParameter("@contactPersonID", OleDbType.Integer);

                sprocParameters[0].Value = contactTeleID;
                sprocParameters[1].Value = contactPersonID;

                dataLibrary.ExecuteNonQuery(trans, CommandType.StoredProcedure, funcName, sprocParameters);
            }

            catch (OleDbException)
            {
                throw;
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                sprocParameters = null;
            }
        }
        #endregion
        #region "Delete Branch"

        /// <summary>
        /// Reads BranchID and the IsDelteorTransfer flag from the DBParameters argument. A flag of
        /// 1 deletes the branch. A flag of 0 first moves its sales channels to the system branch
        /// and then deletes it. Any other value changes nothing but still commits and returns true.
        /// For example, flag 0 with branch 7 repoints the UCSaleChanMast rows with BranID 7 and
        /// then removes branch 7.
        /// </summary>
        internal bool DeleteMasterDetail(object deleteParameters)
        {
            int branchID = 0;
            byte deleteTransfer = 0;
            bool retValue = false;
            bool rollbackTrans = false;
            IDbTransaction sqlTrans = null;
            IDbConnection cnTrans = null;

            try
            {

                branchID = Convert.ToInt32((((DBParameters)deleteParameters).Item("BranchID")).Value);
                deleteTransfer = Convert.ToByte((((DBParameters)deleteParameters).Item("IsDelteorTransfer")).Value);
                cnTrans = dataLibrary.GetConnection();
                sqlTrans = cnTrans.BeginTransaction();

                if (deleteTransfer == 1)
                {
                    DeleteBranch(branchID, sqlTrans);
                }
                else if(deleteTransfer == 0)
                {
                    OrganizationBranchTransfer(branchID, sqlTrans);
                    DeleteBranch(branchID,sqlTrans); 
                }
                sqlTrans.Commit();
                retValue = true;

            }
            catch (OleDbException)
            {
                rollbackTrans = true;
                throw;
            }
            catch (System.Exception)
            {
                rollbackTrans = true;
                throw;
            }
            finally
            {
                // As in SaveMasterDetail, a failed delete is rolled back before the transaction is
                // disposed.
                if (rollbackTrans == true && sqlTrans != null)
                {
                    sqlTrans.Rollback();
                    sqlTrans.Dispose();
                }
                if (rollbackTrans == false && sqlTrans != null)
                {
                    sqlTrans.Dispose();
                }
            }
            return retValue;

        }
        /// <summary>
        /// Removes a branch and everything hanging off it, working from the leaves inward: contact
        /// telephones, then contacts, then address, organization mapping and branch. Two temporary
        /// tables keep ids that would otherwise be unreachable once the mapping rows used to find
        /// them are deleted.
        /// </summary>
        private void DeleteBranch(int branchID, IDbTransaction trans)
        {
            try
            {
                //DELETING FROM UCContPersTeleMapp and UCTeleMast
                string query = "";

                //CREATING TEMPORARY TABLE
                query = "Select  A.ContPersID, A.TeleID INTO UCContPersTeleMappTemp FROM (UCContPersTeleMapp A INNER JOIN UCBranContPersMapp B ON A.ContPersID = B.ContPersID) INNER JOIN UCTeleMast C ON A.TeleID = C.TeleID WHERE B.BranID = " + branchID;
                // SELECT INTO creates UCContPersTeleMappTemp holding the TeleIDs of this branch's
                // contacts. The telephone delete needs them after the UCContPersTeleMapp rows are
                // gone, and the table is dropped once it has been used.
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                //Delete From UCContPersTeleMapp
                query = "DELETE FROM UCContPersTeleMapp  Where ContPersID In (Select ContPersID from UCBranContPersMapp Where BranID = " + branchID + ")";
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);
                
                //Delete From UCTeleMast
                query = "DELETE FROM UCTeleMast  Where TeleID In (Select TeleID from UCContPersTeleMappTemp)";
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                query = "Drop Table UCContPersTeleMappTemp ";
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                //DELETING FROM UCBranContPersMapp and UCContPersMast 
                query = "Select  A.ContPersID, A.BranID INTO UCBranContPersMappTemp FROM UCBranContPersMapp A WHERE A.BranID = " + branchID;
                // The contact ids are kept before UCBranContPersMapp is cleared, because that
                // table is the only link from the branch to its contacts.
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                query = "DELETE FROM UCBranContPersMapp	WHERE BranID = " + branchID;
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                query = "DELETE FROM UCContPersMast  Where ContPersID In (Select ContPersID from UCBranContPersMappTemp WHERE BranID = " + branchID + ")";
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                query = "Drop Table UCBranContPersMappTemp ";
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                //DELETING FROM UCAddrMast,UCOrgaBranMapp and UCBranMast
                query = "DELETE FROM UCAddrMast A WHERE AddrID IN (Select AddrID FROM UCBranMast WHERE BranID = " + branchID + ")";
                // The address is found through UCBranMast, so this delete must run while the
                // branch row still exists.
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                query = "DELETE FROM UCOrgaBranMapp 	WHERE BranID = " + branchID;
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

                query = "DELETE FROM UCBranMast 	WHERE BranID = " + branchID;
                // The branch row goes last, after every delete that looks it up.
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);
               
              
            }

            catch (OleDbException)
            {
                throw;
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Finds the branch marked SystReco in UCOrgaBranMapp and repoints every UCSaleChanMast row
        /// of the old branch to it. Sales channels therefore survive the branch delete.
        /// </summary>
        private void OrganizationBranchTransfer(int oldBranchID, IDbTransaction trans)
        {
            string query = "";
            int systemBranchID = 0;
            try
            {
                query = " SELECT TOP 1 BranID FROM UCOrgaBranMapp WHERE SystReco = true ";
                // The cast requires the scalar to be a boxed int. A missing or differently typed
                // value throws, and the whole delete is rolled back.
                systemBranchID = (int)dataLibrary.ExecuteScalar(trans, CommandType.Text, query);

                query = " UPDATE UCSaleChanMast SET BranID = " + systemBranchID + " WHERE BranID = " + oldBranchID;
                dataLibrary.ExecuteNonQuery(trans, CommandType.Text, query);

            }
            catch (OleDbException)
            {
                throw;
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        #endregion
        /// <summary>
        /// Returns the column's maximum plus one. IIF with IsNull turns an empty table's null
        /// maximum into 0, so ids 3 and 8 give 9 and an empty table gives 1.
        /// </summary>
        private int GetNewID(IDbTransaction trans,string tableName,string columName)
		{
			string query = "";
			int newID = 0;
			DataTable  newIDTable = null;

			try
			{
				query =" Select IIF(IsNull(Max(" + columName + ")),0,Max(" + columName + ")) + 1 as NewID From " + tableName;
				// The query runs inside the caller's transaction. Each insert happens before the
				// next GetNewID call on the same table, so several new contacts or telephones in
				// one save get distinct ids.
				newIDTable = dataLibrary.GetDataTable(trans, query);

				if (newIDTable.Rows.Count > 0 && newIDTable.Rows[0]["NewID"] != DBNull.Value)
				{
					newID = Convert.ToInt32(newIDTable.Rows[0]["NewID"]);
				}
				else
				{
					// With no result row or a null value, 1 is used as the first id.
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
