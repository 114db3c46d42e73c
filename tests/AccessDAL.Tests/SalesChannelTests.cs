/*
 * Integration tests drive SalesChannelMaster through its master/detail cycle: building a channel
 * row plus a telephone detail set, saving, reloading, editing, deleting and validating.
 * SaveChannel is the shared setup: it fills a blank master row, attaches New telephone rows
 * through AddTelephone and saves. It then finds the channel it just created by querying the
 * highest SaleChanID. Assertions go through the master's own readers and through direct SQL counts
 * on UCAddrMast, UCTeleMast and UCAddrTeleMapp. The table-wide counts assume the database holds
 * only the rows each test saves.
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
    public class SalesChannelTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets the DataLib returned by
        /// its own Database.Create call.
        /// </summary>
        private readonly DataLib dataLib = Database.Create();
        private readonly SalesChannelMaster channelMaster;

        public SalesChannelTests()
        {
            channelMaster = new SalesChannelMaster(dataLib);
        }

        /// <summary>
        /// Appends a detail row flagged RowStatus.New so SaveMasterDetail inserts it; only the
        /// number varies between calls.
        /// </summary>
        private static void AddTelephone(DataTable telephones, string number)
        {
            telephones.Rows.Add(null, 91, "20", number, "M", null, false, (int)RowStatus.New);
        }

        /// <summary>
        /// Passing 0 to GetMasterRow and GetDetailData yields an empty master row and detail set
        /// for a new channel. The returned id is MAX(SaleChanID), which is the channel just saved
        /// only while ids grow with each insert.
        /// </summary>
        private int SaveChannel(string code, string name, params string[] numbers)
        {
            DataRow channel = channelMaster.GetMasterRow(0);
            channel["ChanCode"] = code;
            channel["ChanName"] = name;
            channel["ChanType"] = 2;
            channel["BranID"] = 1;
            channel["DateOfAsso"] = new DateTime(2020, 4, 1);
            channel["IsTDS"] = true;
            channel["TDSPerc"] = 10.5m;
            channel["ModiBy"] = 7;
            channel["Addr1"] = name + " Lane";
            channel["City"] = "Pune";
            DataSet detail = channelMaster.GetDetailData(0);
            foreach (string number in numbers)
            {
                AddTelephone(detail.Tables["telephoneTable"], number);
            }
            Assert.True(channelMaster.SaveMasterDetail(channel, detail));
            return Convert.ToInt32(Database.Scalar(dataLib, "SELECT MAX(SaleChanID) FROM UCSaleChanMast"));
        }

        /// <summary>
        /// Numbers come back in the row order GetDetailData returns, which the ordered array
        /// assertions depend on.
        /// </summary>
        private string[] Numbers(int channelID)
        {
            return channelMaster.GetDetailData(channelID).Tables["telephoneTable"].Rows.Cast<DataRow>().Select(r => (string)r["TeleNo"]).ToArray();
        }

        [Fact]
        public void ListsKeysSortedByChanNameWithoutSystemRecords()
        {
            // Zed is saved first, so a correct result in name order proves sorting rather than
            // insertion order.
            int zed = SaveChannel("AG01", "Zed");
            int amy = SaveChannel("AG02", "Amy");
            // A row marked SystReco true must be left out of the key list even though its name,
            // Direct, would sort between Amy and Zed.
            dataLib.ExecuteNonQuery(CommandType.Text, "INSERT INTO UCSaleChanMast (SaleChanID, ChanCode, ChanName, SystReco) VALUES (9, 'SYS', 'Direct', true)");

            Assert.Equal(new[] { amy, zed }, channelMaster.GetMasterKeyData("ChanName").Rows.Cast<DataRow>().Select(r => (int)r["SaleChanID"]));
        }

        [Fact]
        public void OpensAChannelWithItsTelephones()
        {
            int channelID = SaveChannel("AG01", "Amy", "98220", "98221");

            DataRow channel = channelMaster.GetMasterRow(channelID);
            Assert.Equal("AG01", channel["ChanCode"]);
            Assert.Equal("Amy Lane", channel["Addr1"]);
            Assert.Equal(new DateTime(2020, 4, 1), channel["DateOfAsso"]);
            Assert.Equal(true, channel["IsTDS"]);
            Assert.Equal(10.5m, channel["TDSPerc"]);
            Assert.Equal(new[] { "98220", "98221" }, Numbers(channelID));
        }

        [Fact]
        public void SavesANewChannelWithABlankCountryThenAnEditedOne()
        {
            int channelID = SaveChannel("AG01", "Amy", "98220", "98221");
            // CounID is never set in SaveChannel, so the first save must store DBNull rather than
            // a default.
            Assert.Equal(DBNull.Value, Database.Scalar(dataLib, "SELECT CounID FROM UCAddrMast"));

            DataRow channel = channelMaster.GetMasterRow(channelID);
            channel["ChanName"] = "Amy Shah";
            channel["CounID"] = 91;
            DataSet detail = channelMaster.GetDetailData(channelID);
            DataTable telephones = detail.Tables["telephoneTable"];
            // The edit covers three row states at once: row 0 is modified to 98330, row 1 is
            // deleted and 98440 is added as new. That should leave exactly two numbers and two
            // mapping rows.
            telephones.Rows[0]["TeleNo"] = "98330";
            telephones.Rows[0]["RowStatus"] = (int)RowStatus.Modified;
            telephones.Rows[1]["RowStatus"] = (int)RowStatus.Deleted;
            AddTelephone(telephones, "98440");
            Assert.True(channelMaster.SaveMasterDetail(channel, detail));

            Assert.Equal("Amy Shah", channelMaster.GetMasterRow(channelID)["ChanName"]);
            Assert.Equal(91, Database.Scalar(dataLib, "SELECT CounID FROM UCAddrMast"));
            Assert.Equal(new[] { "98330", "98440" }, Numbers(channelID));
            Assert.Equal(2, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCAddrTeleMapp"));
        }

        [Fact]
        public void DeletesAChannelWithItsAddressAndTelephones()
        {
            int channelID = SaveChannel("AG01", "Amy", "98220", "98221");
            int kept = SaveChannel("AG02", "Zed", "98550");

            Assert.True(channelMaster.DeleteMasterDetail(channelID));

            // An empty sort argument still lists the keys, and only the kept channel remains.
            Assert.Equal(new[] { kept }, channelMaster.GetMasterKeyData("").Rows.Cast<DataRow>().Select(r => (int)r["SaleChanID"]));
            // Each count of 1 is the kept channel's single address, telephone and mapping, so
            // nothing of the deleted channel survives.
            Assert.Equal(1, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCAddrMast"));
            Assert.Equal(1, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCTeleMast"));
            Assert.Equal(1, Database.Scalar(dataLib, "SELECT COUNT(*) FROM UCAddrTeleMapp"));
            Assert.Equal(new[] { "98550" }, Numbers(kept));
        }

        [Fact]
        public void ValidationRejectsADuplicateChannelCode()
        {
            int channelID = SaveChannel("AG01", "Amy");
            // An existing channel validates against its own code without being flagged as a
            // duplicate.
            Assert.True(channelMaster.ValidateMasterDetail(channelMaster.GetMasterRow(channelID)));

            DataRow second = channelMaster.GetMasterRow(0);
            second["ChanCode"] = "AG01";
            AppException error = Assert.Throws<AppException>(() => channelMaster.ValidateMasterDetail(second));
            // The error text is tilde-separated, and the entry is expected under
            // DatabaseConstraintErrors.
            Assert.Equal("0~1~ChanCode~Duplicate Channel Code.", Assert.Single(error.Errors.Filter(ErrorTypes.DatabaseConstraintErrors)));
        }
    }
}
