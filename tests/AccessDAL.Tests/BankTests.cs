/*
 * Exercises BankMasterNew against a fresh database for each test. Banks start from the blank row
 * and empty detail set that key 0 returns, get branch rows flagged by RowStatus, are saved through
 * SaveMasterDetail, and are read back through GetMasterRow, GetDetailData and GetMasterKeyData.
 * Edits reuse the loaded rows, changing RowStatus to modify or delete them and appending new rows.
 * The tests also cover deletion, duplicate-name validation and a save with no branches.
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
    public class BankTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own empty database from
        /// Database.Create.
        /// </summary>
        private readonly DataLib dataLib = Database.Create();
        private readonly BankMasterNew bankMaster;

        public BankTests()
        {
            bankMaster = new BankMasterNew(dataLib);
        }

        /// <summary>
        /// Appends one branch marked New to the detail table, using the column names, spaces
        /// included, that bankBranchTable carries; every field except name and MICR is a fixed
        /// value.
        /// </summary>
        private static void AddBranch(DataTable branches, string name, string micr)
        {
            DataRow branch = branches.NewRow();
            branch["Address 1"] = name + " Road";
            branch["City"] = "Pune";
            branch["StatID"] = 4;
            branch["State"] = "MH";
            branch["Pin Code"] = "411001";
            branch["MICR Number"] = micr;
            branch["Branch Name"] = name;
            branch["UserID"] = 7;
            branch["RowStatus"] = (int)RowStatus.New;
            branches.Rows.Add(branch);
        }

        /// <summary>
        /// Saves a new bank with one branch per name and returns its ID as the highest BankID,
        /// which holds only while each save adds the largest key. The MICR is 4110 followed by the
        /// name's length, so Camp gives 41104 and Kothrud gives 41107.
        /// </summary>
        private int SaveBank(string name, params string[] branchNames)
        {
            DataRow bank = bankMaster.GetMasterRow(0);
            bank["BankName"] = name;
            DataSet branches = bankMaster.GetDetailData(0);
            foreach (string branchName in branchNames)
            {
                AddBranch(branches.Tables["bankBranchTable"], branchName, "4110" + branchName.Length);
            }
            Assert.True(bankMaster.SaveMasterDetail(bank, branches));
            return Convert.ToInt32(Database.Scalar(dataLib, "SELECT MAX(BankID) FROM UCBankMast"));
        }

        private DataRow[] Branches(int bankID)
        {
            return bankMaster.GetDetailData(bankID).Tables["bankBranchTable"].Rows.Cast<DataRow>().ToArray();
        }

        [Fact]
        public void ListsKeysSortedByBankName()
        {
            // Zeta is saved before Alpha, so alpha coming first can only come from sorting by
            // BankName, not from insertion order.
            int zeta = SaveBank("Zeta Bank", "Camp");
            int alpha = SaveBank("Alpha Bank", "Camp");

            Assert.Equal(new[] { alpha, zeta }, bankMaster.GetMasterKeyData("BankName").Rows.Cast<DataRow>().Select(r => (int)r["BankID"]));
        }

        [Fact]
        public void OpensABankWithItsBranches()
        {
            int bankID = SaveBank("Alpha Bank", "Camp", "Kothrud");

            Assert.Equal("Alpha Bank", bankMaster.GetMasterRow(bankID)["BankName"]);
            DataRow[] branches = Branches(bankID);
            Assert.Equal(new[] { "Camp", "Kothrud" }, branches.Select(r => (string)r["Branch Name"]));
            Assert.Equal(new[] { "41104", "41107" }, branches.Select(r => (string)r["MICR Number"]));
            Assert.Equal("Camp Road", branches[0]["Address 1"]);
            Assert.Equal("MH", branches[0]["State"]);
            // Loaded rows come back with RowStatus 0, so a freshly read set carries no pending
            // changes.
            Assert.Equal(0, branches[0]["RowStatus"]);
        }

        [Fact]
        public void SavesANewBankThenAnEditedOne()
        {
            int bankID = SaveBank("Alpha Bank", "Camp", "Kothrud");

            DataRow bank = bankMaster.GetMasterRow(bankID);
            bank["BankName"] = "Alpha Co-op Bank";
            DataSet detail = bankMaster.GetDetailData(bankID);
            DataTable branches = detail.Tables["bankBranchTable"];
            // The first branch is updated, the second is removed and Aundh is added, so the saved
            // branches read Camp then Aundh.
            branches.Rows[0]["Address 1"] = "MG Road";
            branches.Rows[0]["MICR Number"] = "411999";
            branches.Rows[0]["RowStatus"] = (int)RowStatus.Modified;
            branches.Rows[1]["RowStatus"] = (int)RowStatus.Deleted;
            AddBranch(branches, "Aundh", "411222");
            Assert.True(bankMaster.SaveMasterDetail(bank, detail));

            Assert.Equal("Alpha Co-op Bank", bankMaster.GetMasterRow(bankID)["BankName"]);
            DataRow[] saved = Branches(bankID);
            Assert.Equal(new[] { "Camp", "Aundh" }, saved.Select(r => (string)r["Branch Name"]));
            Assert.Equal(new[] { "411999", "411222" }, saved.Select(r => (string)r["MICR Number"]));
            Assert.Equal("MG Road", saved[0]["Address 1"]);
            // A single UCBankMast row shows that the edit updated the existing bank instead of
            // inserting a second one.
            Assert.Equal(1, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCBankMast"));
        }

        [Fact]
        public void DeletesABank()
        {
            int bankID = SaveBank("Alpha Bank", "Camp");
            int kept = SaveBank("Zeta Bank", "Camp");

            Assert.True(bankMaster.DeleteMasterDetail(bankID));

            // An empty sort column is accepted; only the other bank remains, and its one branch is
            // untouched by the delete.
            Assert.Equal(new[] { kept }, bankMaster.GetMasterKeyData("").Rows.Cast<DataRow>().Select(r => (int)r["BankID"]));
            Assert.Empty(Branches(bankID));
            Assert.Single(Branches(kept));
        }

        [Fact]
        public void ValidationRejectsADuplicateBankName()
        {
            int bankID = SaveBank("Alpha Bank", "Camp");
            // A bank validated against itself passes, so the duplicate check leaves out the row's
            // own key.
            Assert.True(bankMaster.ValidateMasterDetail(bankMaster.GetMasterRow(bankID)));

            DataRow second = bankMaster.GetMasterRow(0);
            second["BankName"] = "Alpha Bank";
            AppException error = Assert.Throws<AppException>(() => bankMaster.ValidateMasterDetail(second));
            // The tilde-separated error names the BankName column and is the only one under
            // DatabaseConstraintErrors.
            Assert.Equal("0~1~BankName~Duplicate Bank Name.", Assert.Single(error.Errors.Filter(ErrorTypes.DatabaseConstraintErrors)));
        }

        [Fact]
        public void AnEmptyBranchTableThrowsBeforeAnythingIsWritten()
        {
            DataRow bank = bankMaster.GetMasterRow(0);
            bank["BankName"] = "Alpha Bank";

            // With no branch rows SaveMasterDetail throws IndexOutOfRangeException, and the empty
            // key list afterwards shows that no bank row was kept.
            Assert.Throws<IndexOutOfRangeException>(() => bankMaster.SaveMasterDetail(bank, bankMaster.GetDetailData(0)));

            Assert.Empty(bankMaster.GetMasterKeyData("").Rows);
        }
    }
}
