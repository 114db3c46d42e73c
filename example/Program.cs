// Makes an Access database from db/schema.sql, saves an area with two sub-areas through AreaMaster,
// then lists the area keys and prints each area and its sub-areas as read back.
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Bralerio.AppServices.DataAccess.AccessDAL.VMGold;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold;

string file = Path.Combine(Path.GetTempPath(), "example.mdb");
// Removes a file left by an earlier run, so the schema below runs on an empty database.
// File.Delete does nothing when the file is missing.
File.Delete(file);
DataLib dataLib = new DataLib("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + file);
// Multiline makes $ match at each line end, so the text splits only at a semicolon that ends a
// line. Each statement then runs as its own command.
foreach (string statement in Regex.Split(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")), @";\s*$", RegexOptions.Multiline))
{
    // Blank pieces, such as the text after the final semicolon, are skipped.
    if (statement.Trim() != "") dataLib.ExecuteNonQuery(CommandType.Text, statement);
}

AreaMaster areaMaster = new AreaMaster(dataLib);
DataRow area = areaMaster.GetMasterRow(0);
area["AreaName"] = "Riverside";
area["AreaShorName"] = "RS";
area["ModiBy"] = 1;
DataSet subAreas = areaMaster.GetDetailData(0);
// The values fill the detail table's columns in order: two left empty, then name, short name and
// the New status that has the save add the row.
subAreas.Tables["subAreaTable"].Rows.Add(null, null, "Old Town", "OT", (int)RowStatus.New);
subAreas.Tables["subAreaTable"].Rows.Add(null, null, "Harbour", "HB", (int)RowStatus.New);
areaMaster.ValidateMasterDetail(area);
areaMaster.SaveMasterDetail(area, subAreas);

foreach (DataRow key in areaMaster.GetMasterKeyData("AreaName").Rows)
{
    DataRow saved = areaMaster.GetMasterRow(key["AreaID"]);
    Console.WriteLine("Area " + saved["AreaID"] + ": " + saved["AreaName"] + " (" + saved["AreaShorName"] + ")");
    foreach (DataRow subArea in areaMaster.GetDetailData(key["AreaID"]).Tables["subAreaTable"].Rows)
    {
        Console.WriteLine("  Sub-area " + subArea["SubAreaID"] + ": " + subArea["SubAreaName"] + " (" + subArea["SubAreaShorName"] + ")");
    }
}
