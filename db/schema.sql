CREATE TABLE UCAddrMast (AddrID INTEGER NOT NULL PRIMARY KEY, Addr1 TEXT(25), Addr2 TEXT(25), Addr3 TEXT(25), Addr4 TEXT(25), City TEXT(25), StatID INTEGER, CounID INTEGER, StatDesc TEXT(25), PinCode TEXT(10), SubAreaID SMALLINT);
CREATE TABLE UCAreaMast (AreaID INTEGER NOT NULL PRIMARY KEY, AreaName TEXT(25), AreaShorName TEXT(10), ModiBy INTEGER);
CREATE TABLE UCSubAreaMast (SubAreaID INTEGER NOT NULL PRIMARY KEY, AreaID INTEGER, SubAreaName TEXT(25), SubAreaShorName TEXT(10));
CREATE PROCEDURE spAreaGetKeyRows (pSortColumn TEXT(50)) AS
SELECT AreaID FROM UCAreaMast
ORDER BY IIF(pSortColumn = 'AreaName', AreaName, NULL), IIF(pSortColumn = 'AreaShorName', AreaShorName, NULL), AreaID;
CREATE PROCEDURE spAreaGetRow (pAreaID INTEGER) AS
SELECT AreaID, AreaName, AreaShorName, ModiBy FROM UCAreaMast WHERE AreaID = pAreaID;
CREATE PROCEDURE spSubAreaRows (pAreaID INTEGER) AS
SELECT SubAreaID, AreaID, SubAreaName, SubAreaShorName, 0 AS RowStatus FROM UCSubAreaMast WHERE AreaID = pAreaID ORDER BY SubAreaID;
CREATE PROCEDURE spAreaSave (pAreaName TEXT(25), pAreaShorName TEXT(10), pUserID INTEGER, pAreaID INTEGER) AS
INSERT INTO UCAreaMast (AreaID, AreaName, AreaShorName, ModiBy) VALUES (pAreaID, pAreaName, pAreaShorName, pUserID);
CREATE PROCEDURE spAreaUpdate (pAreaName TEXT(25), pAreaShorName TEXT(10), pUserID INTEGER, pAreaID INTEGER) AS
UPDATE UCAreaMast SET AreaName = pAreaName, AreaShorName = pAreaShorName, ModiBy = pUserID WHERE AreaID = pAreaID;
CREATE PROCEDURE spSubAreaSave (pAreaID INTEGER, pSubAreaName TEXT(25), pSubAreaShorName TEXT(10), pSubAreaID INTEGER) AS
INSERT INTO UCSubAreaMast (SubAreaID, AreaID, SubAreaName, SubAreaShorName) VALUES (pSubAreaID, pAreaID, pSubAreaName, pSubAreaShorName);
CREATE PROCEDURE spSubAreaUpdate (pAreaID INTEGER, pSubAreaName TEXT(25), pSubAreaShorName TEXT(10), pSubAreaID INTEGER) AS
UPDATE UCSubAreaMast SET AreaID = pAreaID, SubAreaName = pSubAreaName, SubAreaShorName = pSubAreaShorName WHERE SubAreaID = pSubAreaID;
CREATE PROCEDURE spAddressSave (pAddress1 TEXT(25), pAddress2 TEXT(25), pAddress3 TEXT(25), pAddress4 TEXT(25), pCity TEXT(25), pStateID INTEGER, pCountryID INTEGER, pStateDesc TEXT(25), pPinCode TEXT(10), pSubAreaID SMALLINT, pAddressID INTEGER) AS
INSERT INTO UCAddrMast (AddrID, Addr1, Addr2, Addr3, Addr4, City, StatID, CounID, StatDesc, PinCode, SubAreaID) VALUES (pAddressID, pAddress1, pAddress2, pAddress3, pAddress4, pCity, pStateID, pCountryID, pStateDesc, pPinCode, pSubAreaID);
CREATE PROCEDURE spAddressUpdate (pAddress1 TEXT(25), pAddress2 TEXT(25), pAddress3 TEXT(25), pAddress4 TEXT(25), pCity TEXT(25), pStateID INTEGER, pCountryID INTEGER, pStateDesc TEXT(25), pPinCode TEXT(10), pSubAreaID SMALLINT, pAddressID INTEGER) AS
UPDATE UCAddrMast SET Addr1 = pAddress1, Addr2 = pAddress2, Addr3 = pAddress3, Addr4 = pAddress4, City = pCity, StatID = pStateID, CounID = pCountryID, StatDesc = pStateDesc, PinCode = pPinCode, SubAreaID = pSubAreaID WHERE AddrID = pAddressID;
CREATE TABLE UCBankMast (BankID INTEGER NOT NULL PRIMARY KEY, BankName TEXT(50), ModiBy INTEGER);
CREATE TABLE UCBranMast (BranID INTEGER NOT NULL PRIMARY KEY, BranName TEXT(30), AddrID INTEGER, EmaiID TEXT(75), IsDefa BIT, ModiBy INTEGER, Remarks TEXT(100));
CREATE TABLE UCBankBranMapp (BankID INTEGER NOT NULL REFERENCES UCBankMast (BankID) ON DELETE CASCADE, BranID INTEGER NOT NULL REFERENCES UCBranMast (BranID) ON DELETE CASCADE, MICRNumb TEXT(10), PRIMARY KEY (BankID, BranID));
CREATE PROCEDURE spBankMasterGetKeyRows (pSortColumn TEXT(50)) AS
SELECT BankID FROM UCBankMast ORDER BY IIF(pSortColumn = 'BankName', BankName, NULL), BankID;
CREATE PROCEDURE spBankGetRow (pBankID INTEGER) AS
SELECT BankID, BankName, ModiBy FROM UCBankMast WHERE BankID = pBankID;
CREATE PROCEDURE spBankBranchGet (pBankID INTEGER) AS
SELECT A.Addr1 AS [Address 1], A.Addr2 AS [Address 2], A.Addr3 AS [Address 3], A.Addr4 AS [Address 4], A.City, A.StatID, A.StatDesc AS State, A.PinCode AS [Pin Code], A.AddrID, M.MICRNumb AS [MICR Number], B.BranName AS [Branch Name], B.BranID, B.ModiBy AS UserID, 0 AS RowStatus
FROM (UCBankBranMapp M INNER JOIN UCBranMast B ON M.BranID = B.BranID) LEFT JOIN UCAddrMast A ON B.AddrID = A.AddrID
WHERE M.BankID = pBankID ORDER BY B.BranID;
CREATE PROCEDURE spBankMasterSave (pBankName TEXT(50), pUserID INTEGER, pBankID INTEGER) AS
INSERT INTO UCBankMast (BankID, BankName, ModiBy) VALUES (pBankID, pBankName, pUserID);
CREATE PROCEDURE spBankMasterUpdate (pBankName TEXT(50), pUserID INTEGER, pBankID INTEGER) AS
UPDATE UCBankMast SET BankName = pBankName, ModiBy = pUserID WHERE BankID = pBankID;
CREATE PROCEDURE spBranchSave (pBranchName TEXT(30), pAddressID INTEGER, pEmailID TEXT(75), pIsDefault BIT, pModiBy INTEGER, pRemarks TEXT(100), pBranchID INTEGER) AS
INSERT INTO UCBranMast (BranID, BranName, AddrID, EmaiID, IsDefa, ModiBy, Remarks) VALUES (pBranchID, pBranchName, pAddressID, pEmailID, pIsDefault, pModiBy, pRemarks);
CREATE PROCEDURE spBranchUpdate (pBranchName TEXT(30), pAddressID INTEGER, pEmailID TEXT(75), pIsDefault BIT, pModiBy INTEGER, pRemarks TEXT(100), pBranchID INTEGER) AS
UPDATE UCBranMast SET BranName = pBranchName, AddrID = pAddressID, EmaiID = pEmailID, IsDefa = pIsDefault, ModiBy = pModiBy, Remarks = pRemarks WHERE BranID = pBranchID;
CREATE PROCEDURE spBankBranMappSave (pMICR TEXT(10), pBankID INTEGER, pBranchID INTEGER) AS
INSERT INTO UCBankBranMapp (BankID, BranID, MICRNumb) VALUES (pBankID, pBranchID, pMICR);
CREATE PROCEDURE spBankBranMappUpdate (pMICR TEXT(10), pBankID INTEGER, pBranchID INTEGER) AS
UPDATE UCBankBranMapp SET MICRNumb = pMICR WHERE BankID = pBankID AND BranID = pBranchID;
CREATE PROCEDURE spBankDetailDelete (pBankID INTEGER, pBranchID INTEGER, pAddressID INTEGER) AS
DELETE FROM UCBranMast WHERE BranID = pBranchID;
CREATE PROCEDURE spBankMasterDelete (pBankID INTEGER) AS
DELETE FROM UCBankMast WHERE BankID = pBankID;
