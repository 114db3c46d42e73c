/*
 * Gives customer groups the IDEMasterDetailDAL calls by handing each one to a worker built over
 * the DataLib passed to the constructor, and returns the worker's answer unchanged. Reads, saves,
 * key lists and deletes go to CustomerGroup. Validation goes to MasterDetailValidate under the
 * CustomerGroup kind, so a duplicate GrouCode is caught there. The DataLib is the only state kept,
 * so every call runs on its single connection. Nothing is added to errors: each catch rethrows and
 * each finally only drops the local reference.
 */
#region "Using"
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;
using Bralerio.Shared.VMGold;
#endregion

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold
{
    /// <summary>
    /// Implements IDEMasterDetailDAL for customer groups; each call creates a new CustomerGroup on
    /// the shared DataLib and passes the work to it.
    /// </summary>
    public class CustomerGroupMaster : IDEMasterDetailDAL
    {
        //Data Layer Class
        private DataLib dataLibrary = null;

        public CustomerGroupMaster(DataLib dataLib)
        {
            this.dataLibrary = dataLib;
        }

        /// <summary>
        /// CheckUniqueValidation either returns true or throws, so this never returns false. A
        /// duplicate group code reaches the caller as the application Exception with one
        /// DatabaseConstraintErrors entry naming GrouCode.
        /// </summary>
        public bool ValidateMasterDetail(System.Data.DataRow masterDetail)
        {
            MasterDetailValidate oValidate = null;
            try
            {
                oValidate = new MasterDetailValidate(dataLibrary);
                // Uniqueness rules for groups are handled by MasterDetailValidate under the
                // CustomerGroup kind.
                return oValidate.CheckUniqueValidation(masterDetail, DEMasterDetails.CustomerGroup);
            }
            catch
            {
                // A bare throw passes the exception on with its original stack trace.
                throw;
            }
            finally
            {
                oValidate = null;
            }
        }

        public System.Data.DataSet GetDetailData(object groupID)
        {
            CustomerGroup oCustomerGroup = null;
            try
            {
                oCustomerGroup = new CustomerGroup(dataLibrary);
                return oCustomerGroup.GetDetailData(groupID);
            }
            catch
            {
                throw;
            }
            finally
            {
                oCustomerGroup = null;
            }
        }

        public System.Data.DataRow GetMasterRow(object groupID)
        {
            CustomerGroup oCustomerGroup = null;
            try
            {
                oCustomerGroup = new CustomerGroup(dataLibrary);
                return oCustomerGroup.GetMasterRow(groupID);
            }
            catch
            {
                throw;
            }
            finally
            {
                oCustomerGroup = null;
            }
        }

        /// <summary>
        /// SaveMasterDetail does not run ValidateMasterDetail, so a caller that needs the GrouCode
        /// check calls that first.
        /// </summary>
        public bool SaveMasterDetail(System.Data.DataRow groupRow, System.Data.DataSet groupMembersData)
        {
            CustomerGroup oCustomerGroup = null;
            try
            {
                oCustomerGroup = new CustomerGroup(dataLibrary);
                return oCustomerGroup.SaveMasterDetail(groupRow, groupMembersData);
            }
            catch
            {
                throw;
            }
            finally
            {
                oCustomerGroup = null;
            }
        }

        public System.Data.DataTable GetMasterKeyData(string sortColumn)
        {
            CustomerGroup oCustomerGroup = null;
            try
            {
                oCustomerGroup = new CustomerGroup(dataLibrary);
                return oCustomerGroup.GetMasterKeyData(sortColumn);
            }
            catch
            {
                throw;
            }
            finally
            {
                oCustomerGroup = null;
            }
        }

        public bool DeleteMasterDetail(object deleteData)
        {
            CustomerGroup oCustomerGroup = null;
            try
            {
                oCustomerGroup = new CustomerGroup(dataLibrary);
                return oCustomerGroup.DeleteMasterDetail(deleteData);
            }
            catch
            {
                throw;
            }
            finally
            {
                oCustomerGroup = null;
            }
        }
    }
}
