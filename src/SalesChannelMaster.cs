/*
 * Serves sales channel data through the IDEMasterDetailDAL interfaces by handing each call to a
 * new SalesChannel built on the same DataLib, while uniqueness checks go to MasterDetailValidate.
 * Look-up view data is not provided, and that call returns null.
 */
using System;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;
using System.Data;
using Bralerio.Shared.VMGold;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold
{
    /// <summary>
    /// Keeps only the DataLib; each method builds its own SalesChannel, so no state carries from
    /// one call to the next.
    /// </summary>
    public class SalesChannelMaster : IDEMasterDetailDALExtended, IDEMasterDetailDAL
    {
        private DataLib dataLibrary = null;

        public SalesChannelMaster(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        #region /* SalesChannel Master - IDEMasterDetailDAL Exposed Methods */
        /// <summary>
        /// Returns null whatever the parameters are, so callers must cope with having no look-up
        /// DataSet.
        /// </summary>
        public DataSet GetLookUpViewData(DBParameters parameters)
        {
            return null;
        }

        /// <summary>
        /// Returns the unique-value check from MasterDetailValidate for the SaleChannels master
        /// type; exceptions from it are passed on to the caller.
        /// </summary>
        public bool ValidateMasterDetail(DataRow masterDetail)
        {
            MasterDetailValidate masterDetailValiate = null;

            try
            {
                masterDetailValiate = new MasterDetailValidate(dataLibrary);

                return masterDetailValiate.CheckUniqueValidation(masterDetail, DEMasterDetails.SaleChannels);
            }
            catch (Bralerio.AppServices.Exception.Exception appEx)
            {
                throw appEx;
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                masterDetailValiate = null;
            }
        }

        /// <summary>
        /// The returned DataSet holds the telephoneTable that SaveMasterDetail expects to receive
        /// back.
        /// </summary>
        public DataSet GetDetailData(Object salesChannelID)
        {
            SalesChannel salesChannel = null;

            try
            {
                salesChannel = new SalesChannel(this.dataLibrary);

                return salesChannel.GetDetailData(salesChannelID);
            }
            catch
            {
                throw;
            }
            finally
            {
                salesChannel = null;
            }
        }

        /// <summary>
        /// For an ID with no stored row, the result is a blank detached row rather than null.
        /// </summary>
        public DataRow GetMasterRow(Object salesChannelID)
        {
            SalesChannel salesChannel = null;

            try
            {
                salesChannel = new SalesChannel(this.dataLibrary);

                return salesChannel.GetMasterRow(salesChannelID);
                
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                salesChannel = null;
            }
        }

        /// <summary>
        /// Returns true once the save has committed; on failure the transaction is rolled back and
        /// the exception reaches the caller.
        /// </summary>
        public bool SaveMasterDetail(DataRow salesChannelRow, DataSet salesChannelTelephoneData)
        {
            SalesChannel salesChannel = null;

            try
            {
                salesChannel = new SalesChannel(this.dataLibrary);

                return salesChannel.SaveMasterDetail(salesChannelRow, salesChannelTelephoneData);
            }
            catch
            {
                throw;
            }
            finally
            {
                salesChannel = null;
            }
        }

        /// <summary>
        /// sortColumn must not be null; an empty value returns the keys unordered.
        /// </summary>
        public DataTable GetMasterKeyData(string sortColumn)
        {
            SalesChannel salesChannel = null;

            try
            {
                salesChannel = new SalesChannel(this.dataLibrary);
                return salesChannel.GetMasterKeyData(sortColumn);
            }
            catch
            {
                throw;
            }
            finally
            {
                salesChannel = null;
            }
        }

        /// <summary>
        /// Returns true once telephones, address and channel are deleted and committed; on failure
        /// the transaction is rolled back and the exception reaches the caller.
        /// </summary>
        public bool DeleteMasterDetail(Object salesChannelID)
        {
            SalesChannel salesChannel = null;
            
            try
            {
                salesChannel = new SalesChannel(this.dataLibrary);

                return salesChannel.DeleteMasterDetail(salesChannelID);
            }
            catch
            {
                throw;
            }
            finally
            {
                salesChannel = null;
            }
        }

        #endregion
    }
}
