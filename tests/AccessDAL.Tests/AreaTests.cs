/*
 * Checks AreaMaster end to end on a DataLib from Database.Create for each test. Because xUnit
 * makes a new class instance per test, rows never carry over between tests. SaveArea follows the
 * same path as the example: a new master row, sub-area rows marked New, a save, then the newest
 * AreaID read back with MAX. The facts then read, edit, delete, validate or break saves, and
 * compare what the area and sub-area tables hold afterwards.
 */
using System;
using System.Data;
using System.Linq;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold;
using Bralerio.AppServices.Exception;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold;
using Xunit;
using AppException = Bralerio.AppServices.Exception.Exception;

namespace AccessDAL.Tests
{
    public class AreaTests
    {
        private readonly DataLib dataLib = Database.Create();
        private readonly AreaMaster areaMaster;

        public AreaTests()
        {
            areaMaster = new AreaMaster(dataLib);
        }

        private int SaveArea(string name, params string[] subAreaNames)
        {
            DataRow area = areaMaster.GetMasterRow(0);
            area["AreaName"] = name;
            // The short name is the first two letters, so Riverside gives Ri, which the read-back
            // test checks. A name under two letters would throw here.
            area["AreaShorName"] = name.Substring(0, 2);
            area["ModiBy"] = 7;
            DataSet subAreas = areaMaster.GetDetailData(0);
            foreach (string subAreaName in subAreaNames)
            {
                subAreas.Tables["subAreaTable"].Rows.Add(null, null, subAreaName, subAreaName.Substring(0, 2), (int)RowStatus.New);
            }
            Assert.True(areaMaster.SaveMasterDetail(area, subAreas));
            // MAX(AreaID) finds the area just saved as long as each new ID is higher than every
            // stored one.
            return Convert.ToInt32(Database.Scalar(dataLib, "SELECT MAX(AreaID) FROM UCAreaMast"));
        }

        private string[] SubAreaNames(int areaID)
        {
            return areaMaster.GetDetailData(areaID).Tables["subAreaTable"].Rows.Cast<DataRow>().Select(r => (string)r["SubAreaName"]).ToArray();
        }

        [Fact]
        public void ListsKeysSortedByTheNamedColumn()
        {
            int baner = SaveArea("Baner");
            int aundh = SaveArea("aundh");
            int alpha = SaveArea("Alpha");

            // The sort ignores case, giving Alpha, aundh, Baner. A case-sensitive order would put
            // Baner before aundh, since capitals sort first.
            Assert.Equal(new[] { alpha, aundh, baner }, areaMaster.GetMasterKeyData("AreaName").Rows.Cast<DataRow>().Select(r => (int)r["AreaID"]));
            // A blank sort column is expected to give the order of saving.
            Assert.Equal(new[] { baner, aundh, alpha }, areaMaster.GetMasterKeyData(" ").Rows.Cast<DataRow>().Select(r => (int)r["AreaID"]));
        }

        [Fact]
        public void OpensAnAreaWithItsSubAreas()
        {
            int areaID = SaveArea("Riverside", "Old Town", "Harbour");

            DataRow area = areaMaster.GetMasterRow(areaID);
            Assert.Equal("Riverside", area["AreaName"]);
            Assert.Equal("Ri", area["AreaShorName"]);
            DataTable subAreas = areaMaster.GetDetailData(areaID).Tables["subAreaTable"];
            Assert.Equal(new[] { "Old Town", "Harbour" }, subAreas.Rows.Cast<DataRow>().Select(r => (string)r["SubAreaName"]));
            // Rows read back carry status Normal, which is 0.
            Assert.All(subAreas.Rows.Cast<DataRow>(), r => Assert.Equal((int)RowStatus.Normal, r["RowStatus"]));
            // An ID with no area still gives a row, with AreaID DBNull, rather than null or an
            // exception.
            Assert.Equal(DBNull.Value, areaMaster.GetMasterRow(areaID + 1)["AreaID"]);
        }

        [Fact]
        public void SavesANewAreaThenAnEditedOne()
        {
            int areaID = SaveArea("Riverside", "Old Town", "Harbour");

            DataRow area = areaMaster.GetMasterRow(areaID);
            area["AreaName"] = "Riverbank";
            DataSet subAreas = areaMaster.GetDetailData(areaID);
            DataTable subAreaTable = subAreas.Tables["subAreaTable"];
            subAreaTable.Rows[0]["SubAreaName"] = "New Town";
            // Modified rewrites row 0, Deleted removes row 1 and the New row adds Market, so New
            // Town and Market remain in that order.
            subAreaTable.Rows[0]["RowStatus"] = (int)RowStatus.Modified;
            subAreaTable.Rows[1]["RowStatus"] = (int)RowStatus.Deleted;
            subAreaTable.Rows.Add(null, null, "Market", "MK", (int)RowStatus.New);
            Assert.True(areaMaster.SaveMasterDetail(area, subAreas));

            Assert.Equal("Riverbank", areaMaster.GetMasterRow(areaID)["AreaName"]);
            Assert.Equal(new[] { "New Town", "Market" }, SubAreaNames(areaID));
            // Editing a loaded area updates it rather than adding one, so only one key is listed.
            Assert.Single(areaMaster.GetMasterKeyData("").Rows.Cast<DataRow>());
        }

        [Fact]
        public void DeletesAnAreaAndClearsAddressesThatPointedAtItsSubAreas()
        {
            int areaID = SaveArea("Riverside", "Old Town");
            int kept = SaveArea("Hills", "Top");
            int subAreaID = (int)areaMaster.GetDetailData(areaID).Tables["subAreaTable"].Rows[0]["SubAreaID"];
            // Adds an address that points at the sub-area. After the delete its SubAreaID is
            // expected to be DBNull, while the other area keeps its own sub-area.
            dataLib.ExecuteNonQuery(CommandType.Text, "INSERT INTO UCAddrMast (AddrID, City, SubAreaID) VALUES (1, 'Pune', " + subAreaID + ")");

            Assert.True(areaMaster.DeleteMasterDetail(areaID));

            Assert.Equal(new[] { kept }, areaMaster.GetMasterKeyData("AreaName").Rows.Cast<DataRow>().Select(r => (int)r["AreaID"]));
            Assert.Empty(SubAreaNames(areaID));
            Assert.Equal(new[] { "Top" }, SubAreaNames(kept));
            Assert.Equal(DBNull.Value, Database.Scalar(dataLib, "SELECT SubAreaID FROM UCAddrMast WHERE AddrID = 1"));
        }

        [Fact]
        public void ValidationRejectsADuplicateNameButPassesTheAreasOwnRow()
        {
            int areaID = SaveArea("Riverside");
            Assert.True(areaMaster.ValidateMasterDetail(areaMaster.GetMasterRow(areaID)));

            DataRow second = areaMaster.GetMasterRow(0);
            // Only the case differs, and Jet compares text without regard to case, so this still
            // counts as a duplicate.
            second["AreaName"] = "riverside";
            AppException error = Assert.Throws<AppException>(() => areaMaster.ValidateMasterDetail(second));
            Assert.Equal("0~1~AreaName~Duplicate Area Name.", Assert.Single(error.Errors.Filter(ErrorTypes.DatabaseConstraintErrors)));
        }

        [Fact]
        public void ASaveThatFailsPartwayLeavesNothingBehind()
        {
            DataRow area = areaMaster.GetMasterRow(0);
            area["AreaName"] = "Riverside";
            DataSet subAreas = areaMaster.GetDetailData(0);
            subAreas.Tables["subAreaTable"].Rows.Add(null, null, "Old Town", "OT", (int)RowStatus.New);
            // Removing the short-name column makes the sub-area write fail. The checks below
            // expect neither the area nor the sub-area to remain, so the whole save must be undone
            // together.
            subAreas.Tables["subAreaTable"].Columns.Remove("SubAreaShorName");

            Assert.ThrowsAny<System.Exception>(() => areaMaster.SaveMasterDetail(area, subAreas));

            Assert.Empty(areaMaster.GetMasterKeyData("").Rows);
            Assert.Equal(0, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCSubAreaMast"));
        }
    }
}
