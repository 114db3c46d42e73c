/*
 * Exposes the branch data access through the master-detail interfaces. Each method creates a new
 * OrganizationBranch over the shared data library and forwards the call. Exceptions of the
 * application's own Exception.Exception type pass straight out. Any other exception is wrapped in
 * that type, with a message naming the method and the original kept as inner exception.
 */
using System;
using System.Data;
using Bralerio.Shared;
using Bralerio.AppServices.DataAccess;


namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold
{
    public class OrganizationBranchMaster : DataAccess.IDAL.VMGold.IDEMasterDetailDALExtended, DataAccess.IDAL.VMGold.IDEMasterDetailDAL
	{
		/// <summary>
		/// The library handed to every OrganizationBranch this class creates.
		/// </summary>
		private Bralerio.Shared.DataAccess.DataLib dataLibrary = null;
		
		public OrganizationBranchMaster(Bralerio.Shared.DataAccess.DataLib dataLib)
		{
			dataLibrary = dataLib;
		}

        public bool CheckDuplicate(int inveID, string refeNumb)
        {
            // Branches do not support this interface member. Any call throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        public System.Data.DataSet GetLookUpViewData(Bralerio.Shared.DBParameters parameters)
        {
            // There is no lookup view for branches, so callers always get null.
            return null;
        }
       
        public bool ValidateMasterDetail(System.Data.DataRow masterDetail)
        {
            // The uniqueness rules for a branch row are applied by MasterDetailValidate, selected
            // by the OrganizationBranch kind.
            MasterDetailValidate masterValidate = new MasterDetailValidate(this.dataLibrary);
            return masterValidate.CheckUniqueValidation(masterDetail, Bralerio.Shared.VMGold.DEMasterDetails.OrganizationBranch);
        }
        public DataSet GetDetailData(object organizationBranchID)
        {
            try
            {
                OrganizationBranch organizationBranchData = new OrganizationBranch(this.dataLibrary);
                return organizationBranchData.GetDetailData(organizationBranchID);
            }
            catch (Exception.Exception exHan)
            {
                throw exHan;
            }
            catch (System.Exception sysExHan)
            {
                // Other failures, such as an OleDbException from the query, are wrapped here with
                // the original message appended.
                throw new Exception.Exception("SYSTEM exception occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.OrganizationBranch.GetDetailData() " + sysExHan.Message, sysExHan);
            }
        }

        public DataRow GetMasterRow(object organizationBranchID)
        {
            try
            {
                OrganizationBranch organizationBranchData = new OrganizationBranch(this.dataLibrary);
                return organizationBranchData.GetMasterRow(organizationBranchID);
            }
            catch (Exception.Exception exHan)
            {
                throw exHan;
            }
            catch (System.Exception sysExHan)
            {
                throw new Exception.Exception("SYSTEM exception occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.OrganizationBranch.GetMasterRow() " + sysExHan.Message, sysExHan);
            }
        }

        public bool SaveMasterDetail(DataRow organizationBranchRow, DataSet organizationBranchContactData)
        {
            try
            {
                OrganizationBranch organizationBranchData = new OrganizationBranch(this.dataLibrary);
                // The inner save either returns true after commit or throws after rolling back.
                // Callers therefore see either true or a wrapped exception.
                return organizationBranchData.SaveMasterDetail(organizationBranchRow, organizationBranchContactData);
            }
            catch (Exception.Exception exHan)
            {
                throw exHan;
            }
            catch (System.Exception sysExHan)
            {
                throw new Exception.Exception("SYSTEM exception occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.OrganizationBranch.SaveMasterDetail() " + sysExHan.Message, sysExHan);
            }
        }

        public DataTable GetMasterKeyData(string sortColumn)
        {
            try
            {
                OrganizationBranch organizationBranchData = new OrganizationBranch(this.dataLibrary);
                return organizationBranchData.GetMasterKeyData(sortColumn);
            }
            catch (Exception.Exception exHan)
            {
                throw exHan;
            }
            catch (System.Exception sysExHan)
            {
                throw new Exception.Exception("SYSTEM exception occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.OrganizationBranch.GetMasterKeyData() " + sysExHan.Message, sysExHan);
            }
        }

        public bool DeleteMasterDetail(object deleteParameters)
        {
            try
            {
                OrganizationBranch organizationBranchData = new OrganizationBranch(this.dataLibrary);
                // The deleteParameters object must be a DBParameters holding BranchID and
                // IsDelteorTransfer. Any other type fails the cast and comes back wrapped.
                return organizationBranchData.DeleteMasterDetail(deleteParameters);
            }
            catch (Exception.Exception exHan)
            {
                throw exHan;
            }
            catch (System.Exception sysExHan)
            {
                throw new Exception.Exception("SYSTEM exception occured in Bralerio.AppServices.DataAccess.AccessDAL.VMGold.OrganizationBranch.DeleteMasterDetail() " + sysExHan.Message, sysExHan);
            }
        }
    }
}
