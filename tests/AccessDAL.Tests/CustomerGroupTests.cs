/*
 * Exercises CustomerGroupMaster, which saves a group row together with a DataSet of member,
 * contact, festival, bank-account and note tables. Each detail row is tied to its member through a
 * negative MemberRowIndex while new. Helpers build a group from key 0, add Resiaddress and
 * Offiaddress tables filled from the group row, add members, save, and read the new ID back as the
 * largest GrouID. Tests reload groups to check stored fields, numbers and shared bank records,
 * edit and delete members by RowStatus, delete whole groups with their dependent rows and a
 * member's document file, and check duplicate-code handling.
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
    public class CustomerGroupTests
    {
        private readonly DataLib dataLib = Database.Create();
        private readonly CustomerGroupMaster groupMaster;

        public CustomerGroupTests()
        {
            groupMaster = new CustomerGroupMaster(dataLib);
        }

        /// <summary>
        /// Builds a one-row address table of ten string columns; only the first address line and
        /// the city vary, and the rest are fixed values.
        /// </summary>
        private static DataTable Address(string name, object addr1, object city)
        {
            DataTable address = new DataTable(name);
            foreach (string column in new[] { "addr1", "addr2", "addr3", "addr4", "City", "StatID", "CounID", "StatDesc", "PinCode", "SubAreaID" })
            {
                address.Columns.Add(column);
            }
            address.Rows.Add(addr1, "", "", "", city, 4, 91, "MH", "411001", 0);
            return address;
        }

        /// <summary>
        /// Adds a new person (or a corporate) with its own residential address, the office choice
        /// given, a telephone on its own address, a festival, a bank account and a note.
        /// </summary>
        private static void AddMember(DataSet detail, int index, string firstName, bool isHead, bool isCorporate = false, int checkOffAddr = 0, string bank = "Alpha Bank", string branch = "Camp")
        {
            DataRow member = detail.Tables["GroupMembers"].NewRow();
            // Only the member with index -4, the one added during an edit, gets MembID 0 instead
            // of DBNull, so saves see both empty key forms on new members.
            member["MembID"] = index == -4 ? 0 : DBNull.Value;
            member["MemberRowIndex"] = index;
            member["IsGroupHead"] = isHead;
            member["IsCorp"] = isCorporate;
            member["FirsName"] = firstName;
            member["FullName"] = firstName + " Rao";
            // The day of birth is the negated index, so -1 gives 1 January 1970 and -5 gives 5
            // January; the index must stay between -1 and -31 or DateTime throws.
            member["BirtDate"] = new DateTime(1970, 1, -index);
            member["CheckResAddr"] = 2;
            member["CheckOffAddr"] = checkOffAddr;
            member["IsResiAddrComm"] = true;
            member["ResiAddr1"] = firstName + " House";
            member["ResiCity"] = "Pune";
            member["OffiAddr1"] = firstName + " Works";
            member["ModiBy"] = 7;
            member["RowStatus"] = (int)RowStatus.New;
            detail.Tables["GroupMembers"].Rows.Add(member);
            // A member whose CheckOffAddr is 2 gets its telephone in the office contact table,
            // every other member in the residential one; the number is 9000 followed by the
            // negated index, so -2 gives 90002.
            string contactTable = checkOffAddr == 2 ? "OfficeContactData" : "ResidentialContactData";
            detail.Tables[contactTable].Rows.Add(null, 91, "20", "9000" + -index, "L", null, true, null, null, index, (int)RowStatus.New);
            detail.Tables["FestivalData"].Rows.Add(null, 3, null, index, (int)RowStatus.New);
            AddAccount(detail, index, bank, branch);
            detail.Tables["AdditionalInfoData"].Rows.Add(null, firstName + "'s note", null, index, (int)RowStatus.New);
        }

        /// <summary>
        /// Adds one savings account marked New for the member with this index, naming bank and
        /// branch by text; the account number is 100 followed by the negated index.
        /// </summary>
        private static void AddAccount(DataSet detail, int index, string bank, string branch)
        {
            detail.Tables["BankDetailData"].Rows.Add(null, null, bank, branch, "SB", "100" + -index, "411002", true, null, branch + " Road", "", "", "", 4, "MH", "411001", index, (int)RowStatus.New);
        }

        /// <summary>
        /// The residential and office address tables are filled from RAddr1/RCity and OAddr1/OCity,
        /// so the addresses saved are the ones set on the group row.
        /// </summary>
        private DataSet WithAddresses(DataSet detail, DataRow group)
        {
            detail.Tables.Add(Address("Resiaddress", group["RAddr1"], group["RCity"]));
            detail.Tables.Add(Address("Offiaddress", group["OAddr1"], group["OCity"]));
            return detail;
        }

        /// <summary>
        /// Starts from the blank row for key 0. Every group is named Rao Family, so a test sorting
        /// by name must rename one. Fax and office numbers are set only when asked, which lets a
        /// test check what a group saved without them reads back as.
        /// </summary>
        private DataRow NewGroup(string code, string residenceNumber, bool withFaxAndOffice = true)
        {
            DataRow group = groupMaster.GetMasterRow(0);
            group["GrouCode"] = code;
            group["GrouName"] = "Rao Family";
            group["IsCorp"] = false;
            group["CommAddrID"] = 0;
            group["ModiBy"] = 7;
            if (withFaxAndOffice)
            {
                group["FaxNo"] = "25550";
                group["OffiNo"] = "26660";
            }
            group["ResiNo"] = residenceNumber;
            group["RAddr1"] = "Rao Villa";
            group["RCity"] = "Pune";
            group["OAddr1"] = "Rao House";
            group["OCity"] = "Mumbai";
            return group;
        }

        private int SaveGroup(string code, string residenceNumber, Action<DataSet> addMembers, bool withFaxAndOffice = true)
        {
            DataRow group = NewGroup(code, residenceNumber, withFaxAndOffice);
            DataSet detail = WithAddresses(groupMaster.GetDetailData(0), group);
            addMembers(detail);
            Assert.True(groupMaster.SaveMasterDetail(group, detail));
            return Convert.ToInt32(Database.Scalar(dataLib, "SELECT MAX(GrouID) FROM UCGrouMast"));
        }

        /// <summary>
        /// Saves three members: Asha as head with a second account at Beta Bank, Aundh; Ravi with
        /// his telephone on his office address; and Meera. Each index ties that member's contact,
        /// festival, account and note rows to it.
        /// </summary>
        private int SaveFamily(string code, string residenceNumber = "", bool withFaxAndOffice = true)
        {
            return SaveGroup(code, residenceNumber, detail =>
            {
                AddMember(detail, -1, "Asha", true);
                AddAccount(detail, -1, "Beta Bank", "Aundh");
                AddMember(detail, -2, "Ravi", false, checkOffAddr: 2);
                AddMember(detail, -3, "Meera", false);
            }, withFaxAndOffice);
        }

        private DataRow[] Members(int groupID)
        {
            return groupMaster.GetDetailData(groupID).Tables["GroupMembers"].Rows.Cast<DataRow>().ToArray();
        }

        private object Count(string table)
        {
            return Database.Scalar(dataLib, "SELECT COUNT(*) FROM " + table);
        }

        [Fact]
        public void ListsKeysSortedByGrouName()
        {
            int zeta = SaveGroup("Z001", "", detail => AddMember(detail, -1, "Zara", true));
            // Both groups would share the name Rao Family, so the first is renamed Zeta to make
            // name order differ from insertion order.
            dataLib.ExecuteNonQuery(CommandType.Text, "UPDATE UCGrouMast SET GrouName = 'Zeta' WHERE GrouID = " + zeta);
            int rao = SaveGroup("R001", "", detail => AddMember(detail, -1, "Asha", true));

            Assert.Equal(new[] { rao, zeta }, groupMaster.GetMasterKeyData("GrouName").Rows.Cast<DataRow>().Select(r => (int)r["GrouID"]));
        }

        [Fact]
        public void OpensAGroupWithItsAddressesNumbersAndDetails()
        {
            int groupID = SaveFamily("F001", "24440");

            DataRow group = groupMaster.GetMasterRow(groupID);
            Assert.Equal(new object[] { "F001", "Rao Villa", "Rao House", "25550", "26660", "24440" },
                new[] { "GrouCode", "RAddr1", "OAddr1", "FaxNo", "OffiNo", "ResiNo" }.Select(c => group[c]));
            DataSet detail = groupMaster.GetDetailData(groupID);
            DataRow[] members = detail.Tables["GroupMembers"].Rows.Cast<DataRow>().ToArray();
            Assert.Equal(new[] { "Asha", "Ravi", "Meera" }, members.Select(r => (string)r["FirsName"]));
            // The head member's saved MembID is expected in the group's HeadMembID.
            Assert.Equal(members[0]["MembID"], group["HeadMembID"]);
            Assert.Equal(new[] { 1, 0, 0 }, members.Select(r => (int)r["IsGroupHead"]));
            Assert.Equal(new[] { 2, 2, 2 }, members.Select(r => (int)r["CheckResAddr"]));
            Assert.Equal(new[] { 0, 2, 0 }, members.Select(r => (int)r["CheckOffAddr"]));
            Assert.Equal("Ravi Works", members[1]["OffiAddr1"]);
            // Ravi's telephone went to the office table, so only Asha's and Meera's numbers, 90001
            // and 90003, are residential, and the group's ResiNo 24440 is not among them.
            Assert.Equal(new[] { "90001", "90003" }, detail.Tables["ResidentialContactData"].Rows.Cast<DataRow>().Select(r => (string)r["TeleNo"]));
            // In member order, members whose CheckOffAddr is 0 are listed with the group's fax and
            // office numbers 25550 and 26660, while Ravi has only his own 90002.
            Assert.Equal(new[] { "25550", "26660", "90002", "25550", "26660" }, detail.Tables["OfficeContactData"].Rows.Cast<DataRow>().Select(r => (string)r["TeleNo"]));
            Assert.Equal(3, detail.Tables["FestivalData"].Rows.Count);
            // Asha's two accounts come first, then Ravi's and Meera's.
            Assert.Equal(new[] { "Camp", "Aundh", "Camp", "Camp" }, detail.Tables["BankDetailData"].Rows.Cast<DataRow>().Select(r => (string)r["BankBran"]));
            // After loading, MemberRowIndex on a note holds the member's saved MembID, not the
            // negative index used while adding.
            Assert.Equal("Ravi's note", detail.Tables["AdditionalInfoData"].Select("MemberRowIndex = " + members[1]["MembID"])[0]["Remarks"]);
            Assert.All(detail.Tables.Cast<DataTable>().SelectMany(t => t.Rows.Cast<DataRow>()), r => Assert.Equal(0, r["RowStatus"]));
        }

        [Fact]
        public void SavesANewGroupThenAnEditedOne()
        {
            int groupID = SaveFamily("F001", withFaxAndOffice: false);
            // Beta Bank at Aundh is linked once, and the four accounts add only two banks, so
            // accounts naming the same bank share one UCBankMast row.
            Assert.Equal(1, Database.Scalar(dataLib, "SELECT COUNT(*) FROM (UCBankBranMapp M INNER JOIN UCBankMast B ON M.BankID = B.BankID) INNER JOIN UCBranMast R ON M.BranID = R.BranID WHERE B.BankName = 'Beta Bank' AND R.BranName = 'Aundh'"));
            Assert.Equal(2, Count("UCBankMast"));

            DataRow group = groupMaster.GetMasterRow(groupID);
            // A new group keeps RestID null, and fax and office numbers that were never set come
            // back as empty strings.
            Assert.Equal(DBNull.Value, group["RestID"]);
            Assert.Equal(new object[] { "", "" }, new[] { "FaxNo", "OffiNo" }.Select(c => group[c]));
            group["GrouCode"] = "F002";
            DataSet detail = WithAddresses(groupMaster.GetDetailData(groupID), group);
            DataRow[] members = detail.Tables["GroupMembers"].Rows.Cast<DataRow>().ToArray();
            members[1]["FirsName"] = "Ravindra";
            // Ravi is modified, Meera deleted and Kiran added with two accounts, so the group ends
            // with three members.
            members[1]["RowStatus"] = (int)RowStatus.Modified;
            members[2]["RowStatus"] = (int)RowStatus.Deleted;
            AddMember(detail, -4, "Kiran", false);
            AddAccount(detail, -4, "Alpha Bank", "Camp");
            Assert.True(groupMaster.SaveMasterDetail(group, detail));

            Assert.Equal("F002", groupMaster.GetMasterRow(groupID)["GrouCode"]);
            Assert.Equal(new[] { "Asha", "Ravindra", "Kiran" }, Members(groupID).Select(r => (string)r["FirsName"]));
            Assert.Equal(3, Count("RI_UCGrouDeta"));
            // These bridge rows are found under the new code F002, so the rename reached them.
            Assert.Equal(3, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCGrouDetaBrid WHERE FamilyCode = 'F002'"));
            Assert.Equal(3, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCGrouDetaBridForMP WHERE FamiCode = 'F002'"));
            Assert.Equal("F002", Database.Scalar(dataLib, "SELECT FamilyCode FROM UCGrouMastBrid"));
            Assert.Equal(3, Count("UCFestMembMapp"));
            Assert.Equal(3, Count("UCTextInfo"));
            // Five accounts remain, two each for Asha and Kiran and one for Ravi, and each is
            // expected to have its own bank address even where bank and branch match.
            Assert.Equal(5, Database.Scalar(dataLib, "SELECT COUNT(*) FROM (SELECT DISTINCT BankAddrID FROM UCMembBankAcco)"));
        }

        [Fact]
        public void DeletesMembersAndTheGroup()
        {
            int groupID = SaveFamily("F001", "24440");
            int kept = SaveGroup("K001", "", detail => AddMember(detail, -1, "Kiran", true));
            // Rebuilds the parameters on each call from what is stored then: GroupID, ModiBy 9,
            // and one MemberID entry per member of the group.
            DBParameters DeleteParameters()
            {
                DBParameters parameters = new DBParameters();
                parameters.Add("GroupID", groupID);
                parameters.Add("ModiBy", 9);
                foreach (DataRow member in Members(groupID))
                {
                    parameters.Add("MemberID", member["MembID"]);
                }
                return parameters;
            }
            // GetTempFileName creates an empty file, so the document exists on disk before the
            // delete and its removal can be checked.
            string document = System.IO.Path.GetTempFileName();
            dataLib.ExecuteNonQuery(CommandType.Text, "INSERT INTO UCMembDocu (MembID, DocuPath) VALUES (" + Members(groupID)[0]["MembID"] + ", '" + document + "')");
            DBParameters withUnsavedMember = DeleteParameters();
            // An extra MemberID of DBNull makes the delete throw InvalidCastException, after which
            // all three members and the document are expected to remain.
            withUnsavedMember.Add("MemberID", DBNull.Value);
            Assert.Throws<InvalidCastException>(() => groupMaster.DeleteMasterDetail(withUnsavedMember));
            Assert.Equal(3, Members(groupID).Length);
            Assert.True(System.IO.File.Exists(document));

            Assert.True(groupMaster.DeleteMasterDetail(DeleteParameters()));
            Assert.False(System.IO.File.Exists(document));

            Assert.Equal(new[] { kept }, groupMaster.GetMasterKeyData("").Rows.Cast<DataRow>().Select(r => (int)r["GrouID"]));
            // Each count of 1 is what the kept group's single member leaves behind.
            Assert.Equal(new object[] { 1, 1, 1, 1, 1, 1, 1, 1, 1 },
                new[] { "UCGrouDeta", "RI_UCGrouDeta", "UCGrouDetaBrid", "UCGrouDetaBridForMP", "UCGrouMastBrid", "ULFamiServSett", "UCFestMembMapp", "UCTextInfo", "UCMembBankAcco" }.Select(Count));
            Assert.Equal(4, Count("UCAddrMast"));
            Assert.Equal(3, Count("UCTeleMast"));
            Assert.Equal(3, Count("UCAddrTeleMapp"));
            // One deletion log row is expected per deleted member, three in all, each with TablID
            // 1, DeleBy equal to the ModiBy value 9, and today's date.
            Assert.Equal(3, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCDataDeleLog WHERE TablID = 1 AND DeleBy = 9"));
            Assert.Equal(DateTime.Today, Database.Scalar(dataLib, "SELECT DateDele FROM UCDataDeleLog"));
        }

        [Fact]
        public void ValidationAndSaveRejectADuplicateCode()
        {
            int groupID = SaveGroup("F001", "", detail => AddMember(detail, -1, "Asha", true));
            Assert.True(groupMaster.ValidateMasterDetail(groupMaster.GetMasterRow(groupID)));
            // A saved group validates against itself, and the counts taken here must be unchanged
            // after the rejected save below.
            object[] before = new[] { "UCGrouMast", "UCGrouDeta", "UCAddrMast", "UCTeleMast" }.Select(Count).ToArray();

            DataRow second = NewGroup("F001", "");
            AppException error = Assert.Throws<AppException>(() => groupMaster.ValidateMasterDetail(second));
            Assert.Equal("0~1~GrouCode~Duplicate Group Code.", Assert.Single(error.Errors.Filter(ErrorTypes.DatabaseConstraintErrors)));
            DataSet detail = WithAddresses(groupMaster.GetDetailData(0), second);
            AddMember(detail, -1, "Kiran", true);
            error = Assert.Throws<AppException>(() => groupMaster.SaveMasterDetail(second, detail));
            // Validation names the column GrouCode, while the rejected save reports GroupCode as
            // its only error of any type.
            Assert.Equal("0~1~GroupCode~Duplicate Group Code.", Assert.Single(error.Errors));

            Assert.Equal(before, new[] { "UCGrouMast", "UCGrouDeta", "UCAddrMast", "UCTeleMast" }.Select(Count));
        }

        [Fact]
        public void ACorporateMemberAndPersonsSavedTogetherKeepTheirOwnFields()
        {
            // A corporate member is expected to keep FullName but come back without FirsName or
            // ResiAddr1, while the persons saved around it keep theirs.
            int groupID = SaveGroup("F001", "", detail =>
            {
                AddMember(detail, -1, "Asha", true);
                AddMember(detail, -2, "Ravi", false);
                AddMember(detail, -3, "Traders", false, isCorporate: true);
                AddMember(detail, -5, "Meera", false);
            });

            DataRow[] members = Members(groupID);
            Assert.Equal(new object[] { "Asha", "Ravi", DBNull.Value, "Meera" }, members.Select(r => r["FirsName"]));
            Assert.Equal(new object[] { "Asha House", "Ravi House", DBNull.Value, "Meera House" }, members.Select(r => r["ResiAddr1"]));
            Assert.Equal("Traders Rao", members[2]["FullName"]);
        }
    }
}
