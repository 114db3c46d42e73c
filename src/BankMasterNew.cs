/*
 * Implements IDEMasterDetailDAL for banks by creating a new BankNew over the stored DataLib on
 * every call and returning its result, with branch rows carried in the DataSet. Uniqueness checks
 * go to MasterDetailValidate with DEMasterDetails.Bank, and CheckDuplicate is not supported.
 * Exceptions from BankNew or the data layer are rethrown unchanged.
 */
#region "Using"
using System;
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;
using Bralerio.Shared.VMGold;
#endregion

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold
{
    public class BankMasterNew : IDEMasterDetailDAL
    {
        //Data Layer Class
        private DataLib dataLibrary = null;

        public BankMasterNew(DataLib dataLib)
        {
            this.dataLibrary = dataLib;
        }

        public bool CheckDuplicate(int inveID, string refeNumb)
        {
            // Always throws NotSupportedException, whatever the arguments.
            throw new NotSupportedException();
        }

        public bool ValidateMasterDetail(System.Data.DataRow masterDetail)
        {
            try
            {
                MasterDetailValidate oValidate = new MasterDetailValidate(dataLibrary);
                // The row is checked under DEMasterDetails.Bank and the validator's answer is
                // returned as is.
                return oValidate.CheckUniqueValidation(masterDetail, DEMasterDetails.Bank);
            }
            catch
            {
                throw;
            }
        }

        public System.Data.DataSet GetDetailData(object bankID)
        {
            try
            {
                BankNew oBankCore = new BankNew(dataLibrary);
                return oBankCore.GetDetailData(bankID);
            }
            catch
            {
                throw;
            }
        }

        public System.Data.DataRow GetMasterRow(object bankID)
        {

            try
            {
                BankNew oBankCore = new BankNew(dataLibrary);
                return oBankCore.GetMasterRow(bankID);
            }
            catch
            {
                throw;
            }
        }

        public bool SaveMasterDetail(System.Data.DataRow bankRow, System.Data.DataSet bankBranchData)
        {
            try
            {
                BankNew oBankCore = new BankNew(dataLibrary);
                // The DataSet must carry a bankBranchTable with at least one row, because BankNew
                // reads the user ID from its first row; the transaction is handled there.
                return oBankCore.SaveMasterDetail(bankRow, bankBranchData);
            }
            catch
            {
                throw;
            }
        }

        public System.Data.DataTable GetMasterKeyData(string sortColumn)
        {
            try
            {
                BankNew oBankCore = new BankNew(dataLibrary);
                return oBankCore.GetMasterKeyData(sortColumn);
            }
            catch
            {
                throw;
            }
        }

        public bool DeleteMasterDetail(object bankID)
        {
            try
            {
                BankNew oBankCore = new BankNew(dataLibrary);
                // A single stored procedure call in BankNew performs the whole bank delete.
                return oBankCore.DeleteMasterDetail(bankID);
            }
            catch
            {
                throw;
            }
        }
    }
}
