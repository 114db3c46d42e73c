/*
 * Implements IDEMasterDetailDAL for areas by creating a new Area over the stored DataLib on each
 * call and returning its result unchanged. Validation goes instead to MasterDetailValidate with
 * DEMasterDetails.Area, and CheckDuplicate is not supported. Each wrapper only rethrows, so
 * callers see the exception raised by Area or the data layer as it was.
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
    public class AreaMaster : IDEMasterDetailDAL
    {
        //Data Layer Class
        private DataLib dataLibrary = null;

        public AreaMaster(DataLib dataLib)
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
            MasterDetailValidate oValidate = null;
            try
            {
                oValidate = new MasterDetailValidate(dataLibrary);
                // Uniqueness is judged by MasterDetailValidate under DEMasterDetails.Area, and its
                // answer is returned as is.
                return oValidate.CheckUniqueValidation(masterDetail, DEMasterDetails.Area);
            }
            catch
            {
                throw;
            }
            finally
            {
                oValidate = null;
            }
        }

        public System.Data.DataSet GetDetailData(object areaID)
        {
            Area oArea = null;
            try
            {
                oArea = new Area(dataLibrary);
                return oArea.GetDetailData(areaID);
            }
            catch
            {
                throw;
            }
            finally
            {
                oArea = null;
            }
        }

        public System.Data.DataRow GetMasterRow(object areaID)
        {
            Area oArea = null;
            try
            {
                oArea = new Area(dataLibrary);
                return oArea.GetMasterRow(areaID);
            }
            catch
            {
                throw;
            }
            finally
            {
                oArea = null;
            }
        }

        public bool SaveMasterDetail(System.Data.DataRow areaRow, System.Data.DataSet subAreaData)
        {
            Area oArea = null;
            try
            {
                oArea = new Area(dataLibrary);
                // Transaction handling lives in Area.SaveMasterDetail; this wrapper adds none, so
                // a failure there has already been rolled back when it reaches this catch.
                return oArea.SaveMasterDetail(areaRow, subAreaData);
            }
            catch
            {
                throw;
            }
            finally
            {
                oArea = null;
            }
        }

        public System.Data.DataTable GetMasterKeyData(string sortColumn)
        {
            Area oArea = null;
            try
            {
                oArea = new Area(dataLibrary);
                // The sort column is passed through as given; Area quotes it and throws if it is
                // null.
                return oArea.GetMasterKeyData(sortColumn);
            }
            catch
            {
                throw;
            }
            finally
            {
                oArea = null;
            }
        }

        public bool DeleteMasterDetail(object areaID)
        {
            Area oArea = null;
            try
            {
                oArea = new Area(dataLibrary);
                // Deletion runs in Area as separate statements; true comes back only when all of
                // them completed.
                return oArea.DeleteMasterDetail(areaID);
            }
            catch
            {
                throw;
            }
            finally
            {
                oArea = null;
            }
        }
    }
}
