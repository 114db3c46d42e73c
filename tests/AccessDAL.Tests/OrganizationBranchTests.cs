/*
 * Exercises OrganizationBranchMaster, where a branch row carries its own address fields and is
 * saved with a detail set of contact persons and their telephones. While new, each telephone is
 * tied to its contact through a negative index. Tests save branches, reload them, edit contacts
 * and telephones by RowStatus, delete a branch either outright or with its sales channels moved,
 * and check duplicate-name validation. Each test instance gets its own database.
 */
using System;
using System.Data;
using System.Linq;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold;
using Bralerio.AppServices.Exception;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold;
using Xunit;
using AppException = Bralerio.AppServices.Exception.Exception;

namespace AccessDAL.Tests
{
    public class OrganizationBranchTests
    {
        private readonly DataLib dataLib = Database.Create();
        private readonly OrganizationBranchMaster branchMaster;

        public OrganizationBranchTests()
        {
            branchMaster = new OrganizationBranchMaster(dataLib);
        }

        /// <summary>
        /// Adds a telephone marked ADD. contactIndex is the index of the owning contact: negative
        /// for a new contact, the loaded ContactIndex for an existing one.
        /// </summary>
        private static void AddTelephone(DataTable telephones, int contactIndex, string number)
        {
            telephones.Rows.Add(null, 91, "20", number, "L", null, true, contactIndex, (int)RowStatus.ADD);
        }

        /// <summary>
        /// A new branch can be saved with either DBNull or 0 as its key, and both are expected to
        /// be saved as new. Contacts are numbered from 1 and linked by the negated number, and the
        /// first is primary. Each gets two telephones, 2500 and 2600 followed by its number, so the
        /// second contact has 25002 and 26002.
        /// </summary>
        private int SaveBranch(string name, object branchID, params string[] contactNames)
        {
            DataRow branch = branchMaster.GetMasterRow(0);
            branch["BranID"] = branchID;
            branch["BranName"] = name;
            branch["EmaiID"] = name + "@example.com";
            branch["ModiBy"] = 7;
            branch["Addr1"] = name + " Road";
            branch["City"] = "Pune";
            branch["StatID"] = 4;
            branch["CounID"] = 1;
            branch["PinCode"] = "411001";
            DataSet detail = branchMaster.GetDetailData(0);
            for (int index = 1; index <= contactNames.Length; index++)
            {
                detail.Tables["contactTable"].Rows.Add(null, contactNames[index - 1], "Manager", null, new DateTime(1980, 5, index), index == 1, -index, (int)RowStatus.ADD);
                AddTelephone(detail.Tables["contactTelephoneTable"], -index, "2500" + index);
                AddTelephone(detail.Tables["contactTelephoneTable"], -index, "2600" + index);
            }
            Assert.True(branchMaster.SaveMasterDetail(branch, detail));
            // The highest BranID is taken as the new branch's ID, which holds only while each save
            // adds the largest key.
            return Convert.ToInt32(Database.Scalar(dataLib, "SELECT MAX(BranID) FROM UCBranMast"));
        }

        private int[] Keys()
        {
            return branchMaster.GetMasterKeyData("BranName").Rows.Cast<DataRow>().Select(r => (int)r["BranID"]).ToArray();
        }

        private bool Delete(int branchID, int deleteOrTransfer)
        {
            DBParameters parameters = new DBParameters();
            parameters.Add("BranchID", branchID);
            // The two delete tests pass 1 for an outright delete and 0 for a delete that moves the
            // branch's sales channels.
            parameters.Add("IsDelteorTransfer", deleteOrTransfer);
            return branchMaster.DeleteMasterDetail(parameters);
        }

        [Fact]
        public void ListsKeysSortedByBranNameWithoutTheSystemBranch()
        {
            int wakad = SaveBranch("Wakad", DBNull.Value);
            int aundh = SaveBranch("Aundh", 0);

            // Wakad is saved first, so Aundh leading the list comes from sorting by BranName.
            Assert.Equal(new[] { aundh, wakad }, Keys());
        }

        [Fact]
        public void OpensABranchWithItsContactsAndTheirTelephones()
        {
            int branchID = SaveBranch("Aundh", DBNull.Value, "Asha", "Ravi");

            DataRow branch = branchMaster.GetMasterRow(branchID);
            Assert.Equal("Aundh", branch["BranName"]);
            Assert.Equal("Aundh Road", branch["Addr1"]);
            DataSet detail = branchMaster.GetDetailData(branchID);
            DataRow[] contacts = detail.Tables["contactTable"].Rows.Cast<DataRow>().ToArray();
            Assert.Equal(new[] { "Asha", "Ravi" }, contacts.Select(r => (string)r["ContPersName"]));
            Assert.Equal(new DateTime(1980, 5, 2), contacts[1]["DOB"]);
            Assert.Equal(new[] { true, false }, contacts.Select(r => (bool)r["IsPrim"]));
            // After loading, each telephone's ContactTeleIndex matches its contact's ContactIndex,
            // which is how the second contact's telephones are found.
            DataRow[] telephones = detail.Tables["contactTelephoneTable"].Select("ContactTeleIndex = " + contacts[1]["ContactIndex"]);
            Assert.Equal(new[] { "25002", "26002" }, telephones.Select(r => (string)r["TeleNo"]));
            Assert.All(telephones, r => Assert.Equal(0, r["RowStatus"]));
        }

        [Fact]
        public void SavesANewBranchThenAnEditedOne()
        {
            int branchID = SaveBranch("Aundh", DBNull.Value, "Asha", "Ravi");

            DataRow branch = branchMaster.GetMasterRow(branchID);
            branch["City"] = "Mumbai";
            DataSet detail = branchMaster.GetDetailData(branchID);
            DataRow[] contacts = detail.Tables["contactTable"].Rows.Cast<DataRow>().ToArray();
            DataTable telephones = detail.Tables["contactTelephoneTable"];
            int asha = (int)contacts[0]["ContactIndex"];
            contacts[0]["ContPersName"] = "Asha Rao";
            // Asha is updated and Ravi deleted. Of Asha's telephones the first is updated, the
            // second deleted and a new one added, leaving 27001 and 28001.
            contacts[0]["RowStatus"] = (int)RowStatus.UPDATE;
            contacts[1]["RowStatus"] = (int)RowStatus.DELETE;
            DataRow[] ashaTelephones = telephones.Select("ContactTeleIndex = " + asha);
            ashaTelephones[0]["TeleNo"] = "27001";
            ashaTelephones[0]["RowStatus"] = (int)RowStatus.UPDATE;
            ashaTelephones[1]["RowStatus"] = (int)RowStatus.DELETE;
            AddTelephone(telephones, asha, "28001");
            Assert.True(branchMaster.SaveMasterDetail(branch, detail));

            Assert.Equal("Mumbai", branchMaster.GetMasterRow(branchID)["City"]);
            DataSet saved = branchMaster.GetDetailData(branchID);
            Assert.Equal("Asha Rao", Assert.Single(saved.Tables["contactTable"].Rows.Cast<DataRow>())["ContPersName"]);
            Assert.Equal(new[] { "27001", "28001" }, saved.Tables["contactTelephoneTable"].Rows.Cast<DataRow>().Select(r => (string)r["TeleNo"]));
            // Only two telephones remain in UCTeleMast, so the deleted contact's telephones and
            // the deleted telephone are removed, not just unlinked.
            Assert.Equal(2, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCTeleMast"));
            Assert.Equal(new[] { branchID }, Keys());
        }

        [Fact]
        public void DeletesABranchWithItsAddressContactsAndTelephones()
        {
            int branchID = SaveBranch("Aundh", DBNull.Value, "Asha", "Ravi");
            int kept = SaveBranch("Wakad", DBNull.Value, "Meera");

            Assert.True(Delete(branchID, 1));

            Assert.Equal(new[] { kept }, Keys());
            // Only Wakad's address, contact, two telephones and their mappings remain, so the
            // deleted branch's dependent rows go with it.
            Assert.Equal(1, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCAddrMast"));
            Assert.Equal(1, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCContPersMast"));
            Assert.Equal(2, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCTeleMast"));
            Assert.Equal(2, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCContPersTeleMapp"));
            Assert.Equal(1, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCBranContPersMapp"));
            Assert.Equal(0, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCBranMast WHERE BranID = " + branchID));
        }

        [Fact]
        public void DeleteWithTransferMovesTheSalesChannelsToTheSystemBranch()
        {
            int branchID = SaveBranch("Aundh", DBNull.Value, "Asha");
            // The sales channel is inserted directly for the branch so that the transfer can be
            // observed.
            dataLib.ExecuteNonQuery(CommandType.Text, "INSERT INTO UCSaleChanMast (SaleChanID, ChanCode, BranID) VALUES (1, 'AG01', " + branchID + ")");

            Assert.True(Delete(branchID, 0));

            Assert.Empty(Keys());
            // After the transfer delete the channel points at BranID 1, and the branch's contact
            // is gone as well.
            Assert.Equal(1, Database.Scalar(dataLib, "SELECT BranID FROM UCSaleChanMast WHERE SaleChanID = 1"));
            Assert.Equal(0, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCContPersMast"));
        }

        [Fact]
        public void ValidationRejectsADuplicateNameAmongOrganizationBranchesOnly()
        {
            int branchID = SaveBranch("Aundh", DBNull.Value);
            // A row inserted straight into UCBranMast, outside SaveMasterDetail, does not count as
            // a duplicate name, while a name saved through the master does.
            dataLib.ExecuteNonQuery(CommandType.Text, "INSERT INTO UCBranMast (BranID, BranName) VALUES (50, 'Kothrud')");
            Assert.True(branchMaster.ValidateMasterDetail(branchMaster.GetMasterRow(branchID)));
            DataRow second = branchMaster.GetMasterRow(0);
            second["BranName"] = "Kothrud";
            Assert.True(branchMaster.ValidateMasterDetail(second));

            second["BranName"] = "Aundh";
            AppException error = Assert.Throws<AppException>(() => branchMaster.ValidateMasterDetail(second));
            // The single constraint error names the BranName column.
            Assert.Equal("0~1~BranName~Duplicate Branch Name.", Assert.Single(error.Errors.Filter(ErrorTypes.DatabaseConstraintErrors)));
        }
    }
}
