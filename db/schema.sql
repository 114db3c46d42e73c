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
CREATE TABLE UCOrgaBranMapp (BranID INTEGER NOT NULL PRIMARY KEY, SystReco BIT);
INSERT INTO UCBranMast (BranID, BranName) VALUES (1, 'Head Office');
INSERT INTO UCOrgaBranMapp (BranID, SystReco) VALUES (1, true);
CREATE TABLE UCContPersMast (ContPersID INTEGER NOT NULL PRIMARY KEY, ContPersName TEXT(50), Designation TEXT(20), Department TEXT(20), EmaiID TEXT(75), DOB DATETIME, IsPrim BIT, IsEmail BIT, IsMobile BIT, IsLandline BIT, IsMail BIT, SMSTeleID INTEGER, Remarks TEXT(100));
CREATE TABLE UCBranContPersMapp (BranID INTEGER NOT NULL, ContPersID INTEGER NOT NULL, PRIMARY KEY (BranID, ContPersID));
CREATE TABLE UCTeleMast (TeleID INTEGER NOT NULL PRIMARY KEY, CounID SMALLINT, AreaCode TEXT(6), TeleNo TEXT(15), TeleType TEXT(1), Extension TEXT(5), IsDefault BIT, ServProvID SMALLINT, Remarks TEXT(50));
CREATE TABLE UCContPersTeleMapp (TeleID INTEGER NOT NULL, ContPersID INTEGER NOT NULL, PRIMARY KEY (TeleID, ContPersID));
CREATE TABLE UCAddrTeleMapp (AddrTeleMappID INTEGER NOT NULL PRIMARY KEY, TeleID INTEGER REFERENCES UCTeleMast (TeleID) ON DELETE CASCADE, AddrID INTEGER);
CREATE TABLE UCSaleChanMast (SaleChanID INTEGER NOT NULL PRIMARY KEY, ChanCode TEXT(15), ChanName TEXT(30), ChanShorName TEXT(15), ChanType BYTE, BranID INTEGER, EmplDesiID SMALLINT, DateOfAsso DATETIME, DateOfLeav DATETIME, AddrID INTEGER, DateOfBirt DATETIME, MarrDate DATETIME, SpouName TEXT(30), EmaiID TEXT(75), ARN TEXT(10), PAN TEXT(10), BankName TEXT(50), BankBran TEXT(30), BankAccoNumb TEXT(20), BankAccoType TEXT(10), MICRNumb TEXT(10), IsTDS BIT, ModiBy INTEGER, SaleChanGrouID INTEGER, TDSPerc DECIMAL(5,2), SystReco BIT);
CREATE PROCEDURE spOrganizationBranchGetKeyRows (pSortColumn TEXT(50)) AS
SELECT B.BranID FROM UCBranMast B INNER JOIN UCOrgaBranMapp M ON B.BranID = M.BranID
WHERE M.SystReco = false ORDER BY IIF(pSortColumn = '[BranName]', B.BranName, NULL), B.BranID;
CREATE PROCEDURE spOrganizationBranchGetRow (pBranchID INTEGER) AS
SELECT B.BranID, B.BranName, B.EmaiID, B.ModiBy, A.AddrID, A.Addr1, A.Addr2, A.Addr3, A.Addr4, A.City, A.StatID, A.CounID, A.StatDesc, A.PinCode
FROM UCBranMast B LEFT JOIN UCAddrMast A ON B.AddrID = A.AddrID WHERE B.BranID = pBranchID;
CREATE PROCEDURE spOrganizationBranchContactGet (pBranchID INTEGER) AS
SELECT C.ContPersID, C.ContPersName, C.Designation, C.EmaiID, C.DOB, C.IsPrim, C.ContPersID AS ContactIndex, 0 AS RowStatus
FROM UCContPersMast C INNER JOIN UCBranContPersMapp M ON C.ContPersID = M.ContPersID WHERE M.BranID = pBranchID ORDER BY C.ContPersID;
CREATE PROCEDURE spOrganizationBranchTelephoneGet (pBranchID INTEGER) AS
SELECT T.TeleID, T.CounID, T.AreaCode, T.TeleNo, T.TeleType, T.Extension, T.IsDefault, P.ContPersID AS ContactTeleIndex, 0 AS RowStatus
FROM (UCTeleMast T INNER JOIN UCContPersTeleMapp P ON T.TeleID = P.TeleID) INNER JOIN UCBranContPersMapp M ON P.ContPersID = M.ContPersID
WHERE M.BranID = pBranchID ORDER BY T.TeleID;
CREATE PROCEDURE spOrganizationBranchMappSave (pBranchID INTEGER) AS
INSERT INTO UCOrgaBranMapp (BranID, SystReco) VALUES (pBranchID, false);
CREATE PROCEDURE spContactPersonSave (pContactPerson TEXT(50), pDesignation TEXT(20), pDepartment TEXT(20), pEmailID TEXT(75), pDateOfBirth DATETIME, pIsPrimary BIT, pIsEmail BIT, pIsMobile BIT, pIsLandline BIT, pIsMail BIT, pSMSTeleID INTEGER, pRemarks TEXT(100), pContPersonID INTEGER) AS
INSERT INTO UCContPersMast (ContPersID, ContPersName, Designation, Department, EmaiID, DOB, IsPrim, IsEmail, IsMobile, IsLandline, IsMail, SMSTeleID, Remarks)
VALUES (pContPersonID, pContactPerson, pDesignation, pDepartment, pEmailID, pDateOfBirth, pIsPrimary, pIsEmail, pIsMobile, pIsLandline, pIsMail, pSMSTeleID, pRemarks);
CREATE PROCEDURE spContactPersonUpdate (pContactPerson TEXT(50), pDesignation TEXT(20), pDepartment TEXT(20), pEmailID TEXT(75), pDateOfBirth DATETIME, pIsPrimary BIT, pIsEmail BIT, pIsMobile BIT, pIsLandline BIT, pIsMail BIT, pSMSTeleID INTEGER, pRemarks TEXT(100), pContPersonID INTEGER) AS
UPDATE UCContPersMast SET ContPersName = pContactPerson, Designation = pDesignation, Department = pDepartment, EmaiID = pEmailID, DOB = pDateOfBirth, IsPrim = pIsPrimary,
IsEmail = pIsEmail, IsMobile = pIsMobile, IsLandline = pIsLandline, IsMail = pIsMail, SMSTeleID = pSMSTeleID, Remarks = pRemarks WHERE ContPersID = pContPersonID;
CREATE PROCEDURE spBranchContactPersonMappSave (pBranchID INTEGER, pContactPersonID INTEGER) AS
INSERT INTO UCBranContPersMapp (BranID, ContPersID) VALUES (pBranchID, pContactPersonID);
CREATE PROCEDURE spContactPersonTelephoneMappSave (pTeleID INTEGER, pContactPersonID INTEGER) AS
INSERT INTO UCContPersTeleMapp (TeleID, ContPersID) VALUES (pTeleID, pContactPersonID);
CREATE PROCEDURE spTelephoneSave (pCountryID SMALLINT, pAreaCode TEXT(6), pTeleNo TEXT(15), pTeleType TEXT(1), pExtension TEXT(5), pIsDefault BIT, pServiceProviderID SMALLINT, pRemarks TEXT(50), pTeleID INTEGER) AS
INSERT INTO UCTeleMast (TeleID, CounID, AreaCode, TeleNo, TeleType, Extension, IsDefault, ServProvID, Remarks)
VALUES (pTeleID, pCountryID, pAreaCode, pTeleNo, pTeleType, pExtension, pIsDefault, pServiceProviderID, pRemarks);
CREATE PROCEDURE spTelephoneUpdate (pCountryID SMALLINT, pAreaCode TEXT(6), pTeleNo TEXT(15), pTeleType TEXT(1), pExtension TEXT(5), pIsDefault BIT, pServiceProviderID SMALLINT, pRemarks TEXT(50), pTeleID INTEGER) AS
UPDATE UCTeleMast SET CounID = pCountryID, AreaCode = pAreaCode, TeleNo = pTeleNo, TeleType = pTeleType, Extension = pExtension, IsDefault = pIsDefault,
ServProvID = pServiceProviderID, Remarks = pRemarks WHERE TeleID = pTeleID;
CREATE VIEW vwSalesChannels AS
SELECT SaleChanID, ChanCode, ChanName, ChanShorName, ChanType, BranID, SaleChanGrouID, SystReco FROM UCSaleChanMast;
CREATE PROCEDURE spSalesChannelRow (pSaleChanID INTEGER) AS
SELECT S.SaleChanID, S.ChanCode, S.ChanName, S.ChanShorName, S.ChanType, S.BranID, S.EmplDesiID, S.DateOfAsso, S.DateOfLeav, S.DateOfBirt, S.MarrDate, S.SpouName, S.EmaiID,
S.ARN, S.PAN, S.BankName, S.BankBran, S.BankAccoNumb, S.BankAccoType, S.MICRNumb, S.IsTDS, S.ModiBy, S.SaleChanGrouID, S.TDSPerc, S.SystReco,
S.AddrID, A.Addr1, A.Addr2, A.Addr3, A.Addr4, A.City, A.StatID, A.CounID, A.StatDesc, A.PinCode
FROM UCSaleChanMast S LEFT JOIN UCAddrMast A ON S.AddrID = A.AddrID WHERE S.SaleChanID = pSaleChanID;
CREATE PROCEDURE spSalesChannelTelephoneGet (pSaleChanID INTEGER) AS
SELECT T.TeleID, T.CounID, T.AreaCode, T.TeleNo, T.TeleType, T.Extension, T.IsDefault, 0 AS RowStatus
FROM (UCTeleMast T INNER JOIN UCAddrTeleMapp M ON T.TeleID = M.TeleID) INNER JOIN UCSaleChanMast S ON M.AddrID = S.AddrID
WHERE S.SaleChanID = pSaleChanID ORDER BY T.TeleID;
CREATE PROCEDURE spSalesChannelSave (pChannelCode TEXT(15), pChannelName TEXT(30), pChannelShortName TEXT(15), pChannelType BYTE, pBranchID INTEGER, pDesignationID SMALLINT, pDateOfAssociation DATETIME, pDateOfLeave DATETIME, pAddressID INTEGER,
pDateOfBirth DATETIME, pDateOfMarriage DATETIME, pSpouseName TEXT(30), pEmail TEXT(75), pARN TEXT(10), pPAN TEXT(10), pBankName TEXT(50), pBankBranch TEXT(30), pBankAccountNo TEXT(20), pBankAccountType TEXT(10), pMICR TEXT(10),
pIsTDS BIT, pUserID INTEGER, pSaleChannelGroupID INTEGER, pTDSPerc DECIMAL, pSalesChannelID INTEGER) AS
INSERT INTO UCSaleChanMast (SaleChanID, ChanCode, ChanName, ChanShorName, ChanType, BranID, EmplDesiID, DateOfAsso, DateOfLeav, AddrID, DateOfBirt, MarrDate, SpouName, EmaiID, ARN, PAN,
BankName, BankBran, BankAccoNumb, BankAccoType, MICRNumb, IsTDS, ModiBy, SaleChanGrouID, TDSPerc, SystReco)
VALUES (pSalesChannelID, pChannelCode, pChannelName, pChannelShortName, pChannelType, pBranchID, pDesignationID, pDateOfAssociation, pDateOfLeave, pAddressID, pDateOfBirth, pDateOfMarriage, pSpouseName, pEmail, pARN, pPAN,
pBankName, pBankBranch, pBankAccountNo, pBankAccountType, pMICR, pIsTDS, pUserID, pSaleChannelGroupID, pTDSPerc, false);
CREATE PROCEDURE spSalesChannelUpdate (pChannelCode TEXT(15), pChannelName TEXT(30), pChannelShortName TEXT(15), pChannelType BYTE, pBranchID INTEGER, pDesignationID SMALLINT, pDateOfAssociation DATETIME, pDateOfLeave DATETIME, pAddressID INTEGER,
pDateOfBirth DATETIME, pDateOfMarriage DATETIME, pSpouseName TEXT(30), pEmail TEXT(75), pARN TEXT(10), pPAN TEXT(10), pBankName TEXT(50), pBankBranch TEXT(30), pBankAccountNo TEXT(20), pBankAccountType TEXT(10), pMICR TEXT(10),
pIsTDS BIT, pUserID INTEGER, pSaleChannelGroupID INTEGER, pTDSPerc DECIMAL, pSalesChannelID INTEGER) AS
UPDATE UCSaleChanMast SET ChanCode = pChannelCode, ChanName = pChannelName, ChanShorName = pChannelShortName, ChanType = pChannelType, BranID = pBranchID, EmplDesiID = pDesignationID,
DateOfAsso = pDateOfAssociation, DateOfLeav = pDateOfLeave, AddrID = pAddressID, DateOfBirt = pDateOfBirth, MarrDate = pDateOfMarriage, SpouName = pSpouseName, EmaiID = pEmail, ARN = pARN, PAN = pPAN,
BankName = pBankName, BankBran = pBankBranch, BankAccoNumb = pBankAccountNo, BankAccoType = pBankAccountType, MICRNumb = pMICR, IsTDS = pIsTDS, ModiBy = pUserID, SaleChanGrouID = pSaleChannelGroupID, TDSPerc = pTDSPerc
WHERE SaleChanID = pSalesChannelID;
CREATE PROCEDURE spTelephoneDelete (pTeleID INTEGER) AS
DELETE FROM UCTeleMast WHERE TeleID = pTeleID;
CREATE PROCEDURE spAddressTelephoneMappSave (pMappID INTEGER, pTeleID INTEGER, pAddressID INTEGER) AS
INSERT INTO UCAddrTeleMapp (AddrTeleMappID, TeleID, AddrID) VALUES (pMappID, pTeleID, pAddressID);
CREATE PROCEDURE spSalesChannelTelephoneDelete (pSaleChanID INTEGER) AS
DELETE FROM UCTeleMast WHERE TeleID IN (SELECT M.TeleID FROM UCAddrTeleMapp M INNER JOIN UCSaleChanMast S ON M.AddrID = S.AddrID WHERE S.SaleChanID = pSaleChanID);
CREATE PROCEDURE spSalesChannelAddressDelete (pSaleChanID INTEGER) AS
DELETE FROM UCAddrMast WHERE AddrID IN (SELECT AddrID FROM UCSaleChanMast WHERE SaleChanID = pSaleChanID);
CREATE PROCEDURE spSalesChannelDelete (pSaleChanID INTEGER) AS
DELETE FROM UCSaleChanMast WHERE SaleChanID = pSaleChanID;
