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
CREATE TABLE UCGrouMast (GrouID INTEGER NOT NULL PRIMARY KEY, GrouCode TEXT(6), GrouName TEXT(25), RefeBy TEXT(50), HeadMembID INTEGER, CateID BYTE, RatiID SMALLINT, Salutation TEXT(4), IsCorp BIT,
ResiAddrID INTEGER, OffiAddrID INTEGER, CommAddrID INTEGER, Mobi1 TEXT(25), Mobi2 TEXT(25), SendSMSOnMobi1 BIT, SendSMSOnMobi2 BIT, EmaiTo TEXT(75), EmaiCC TEXT(75), Remarks TEXT(100), ModiBy INTEGER);
CREATE TABLE UCGrouDeta (MembID INTEGER NOT NULL PRIMARY KEY, GrouID INTEGER, MembInde INTEGER, Salutation TEXT(4), FirsName TEXT(25), MiddName TEXT(25), LastName TEXT(25), ShorName TEXT(21), NickName TEXT(21),
HowToAddr TEXT(20), FullName TEXT(60), Gender TEXT(1), BirtDate DATETIME, BirtDateGree DATETIME, MarrDate DATETIME, Spouse TEXT(25), IsDead BIT, DeatDate DATETIME, Nationality TEXT(20),
ReliCode BYTE, RelaCode BYTE, LangCode BYTE, EducCode BYTE, Education TEXT(25), OccuType BYTE, OccuCode BYTE, OccuOthe TEXT(40), AnnuInco INTEGER, PAN TEXT(20), ResiAddrID INTEGER, OffiAddrID INTEGER,
CommAddrID INTEGER, BusiMobi TEXT(25), PersMobi TEXT(25), PersEmai TEXT(75), BusiEmai TEXT(75), PAName TEXT(30), PAMobi TEXT(25), PAEmai TEXT(75), BusiEmaiTo BYTE, BusiSMSTo BYTE, FranInveID TEXT(20),
IsCorp BIT, ModiBy INTEGER, SendSMSOnPers BIT, SendSMSOnBusi BIT);
CREATE TABLE UCGrouMastBrid (GrouID INTEGER NOT NULL PRIMARY KEY REFERENCES UCGrouMast (GrouID) ON DELETE CASCADE, FamilyCode TEXT(6));
CREATE TABLE ULFamiServSett (FamilyCode TEXT(6) NOT NULL PRIMARY KEY, Birthday BIT, WeddAnni BIT, PremDue BIT, PremGracPeriExpi BIT, PremClosToLaps BIT, SurvBeneInti BIT, MatuInti BIT, PersIntiTo BIT, BusiIntiTo BIT);
CREATE TABLE RI_UCGrouDeta (MembId INTEGER NOT NULL PRIMARY KEY);
CREATE TABLE UCGrouDetaBrid (MembId INTEGER NOT NULL PRIMARY KEY, FamilyCode TEXT(6), PersCode INTEGER);
CREATE TABLE UCGrouDetaBridForMP (MembId INTEGER NOT NULL PRIMARY KEY, FamiCode TEXT(6), PersCode INTEGER);
CREATE TABLE UCFestMembMapp (FestMembMappID INTEGER NOT NULL PRIMARY KEY, FestID INTEGER, MembID INTEGER);
CREATE TABLE UCMembBankAcco (MembBankAccoID INTEGER NOT NULL PRIMARY KEY, MembID INTEGER REFERENCES UCGrouDeta (MembID) ON DELETE CASCADE, BankBran TEXT(30), BankName TEXT(50), BankAccoType TEXT(5),
BankAccoNumb TEXT(20), MICRNumb TEXT(10), IsDefa BIT, ModiBy INTEGER, BankAddrID INTEGER);
CREATE TABLE UCTextInfo (TextID INTEGER NOT NULL PRIMARY KEY, Remarks MEMO);
CREATE TABLE UCGrouDetaTextInfoMapp (TextID INTEGER NOT NULL PRIMARY KEY, MembID INTEGER);
CREATE TABLE UCTablMast (TablID INTEGER NOT NULL PRIMARY KEY, TablName TEXT(50));
INSERT INTO UCTablMast (TablID, TablName) VALUES (1, 'UCGrouDeta');
CREATE TABLE UCDataDeleLog (TablID INTEGER, PrimKeyValue INTEGER, DateDele DATETIME, DeleBy INTEGER);
CREATE TABLE UCMembDocu (MembID INTEGER NOT NULL PRIMARY KEY, DocuPath TEXT(255));
CREATE PROCEDURE spCustomerGroupGetKeyRows (pSortColumn TEXT(50)) AS
SELECT GrouID FROM UCGrouMast ORDER BY IIF(pSortColumn = 'GrouName', GrouName, NULL), IIF(pSortColumn = 'GrouCode', GrouCode, NULL), GrouID;
CREATE PROCEDURE spCustomerGroupMembersData (pGroupID INTEGER) AS
SELECT D.MembID, D.GrouID, D.MembInde, D.Salutation, D.FirsName, D.MiddName, D.LastName, D.ShorName, D.NickName, D.HowToAddr, D.FullName, D.Gender, D.BirtDate, D.BirtDateGree, D.MarrDate,
D.Spouse, D.IsDead, D.DeatDate, D.Nationality, D.ReliCode, D.RelaCode, D.LangCode, D.EducCode, D.Education, D.OccuType, D.OccuCode, D.OccuOthe, D.AnnuInco, D.PAN, D.ResiAddrID, D.OffiAddrID,
D.CommAddrID, D.BusiMobi, D.PersMobi, D.PersEmai, D.BusiEmai, D.PAName, D.PAMobi, D.PAEmai, D.BusiEmaiTo, D.BusiSMSTo, D.FranInveID, D.IsCorp, D.ModiBy, D.SendSMSOnPers, D.SendSMSOnBusi,
D.MembID AS MemberRowIndex, IIF(D.MembID = G.HeadMembID, 1, 0) AS IsGroupHead, IIF(D.CommAddrID = D.ResiAddrID, 1, 0) AS IsResiAddrComm,
IIF(D.ResiAddrID = G.ResiAddrID, 0, IIF(D.ResiAddrID = H.ResiAddrID AND D.MembID <> H.MembID, 1, 2)) AS CheckResAddr,
IIF(D.OffiAddrID = G.OffiAddrID, 0, IIF(D.OffiAddrID = H.OffiAddrID AND D.MembID <> H.MembID, 1, 2)) AS CheckOffAddr,
R.Addr1 AS ResiAddr1, R.Addr2 AS ResiAddr2, R.Addr3 AS ResiAddr3, R.Addr4 AS ResiAddr4, R.City AS ResiCity, R.StatID AS ResiStatID, R.CounID AS ResiCounID, R.StatDesc AS ResiStatOthers,
R.PinCode AS ResiPinCode, R.SubAreaID AS ResiSubAreaID, O.Addr1 AS OffiAddr1, O.Addr2 AS OffiAddr2, O.Addr3 AS OffiAddr3, O.Addr4 AS OffiAddr4, O.City AS OffiCity, O.StatID AS OffiStatID,
O.CounID AS OffiCounID, O.StatDesc AS OffiStatOthers, O.PinCode AS OffiPinCode, O.SubAreaID AS OffiSubAreaID, 0 AS RowStatus
FROM (((UCGrouDeta D INNER JOIN UCGrouMast G ON D.GrouID = G.GrouID) LEFT JOIN UCGrouDeta H ON G.HeadMembID = H.MembID) LEFT JOIN UCAddrMast R ON D.ResiAddrID = R.AddrID) LEFT JOIN UCAddrMast O ON D.OffiAddrID = O.AddrID
WHERE D.GrouID = pGroupID ORDER BY D.MembInde;
CREATE PROCEDURE spCustomerResidentialContactData (pGroupID INTEGER) AS
SELECT T.TeleID, T.CounID, T.AreaCode, T.TeleNo, T.TeleType, T.Extension, T.IsDefault, T.ServProvID, T.Remarks, D.MembID AS MemberRowIndex, 0 AS RowStatus
FROM (UCGrouDeta D INNER JOIN UCAddrTeleMapp M ON D.ResiAddrID = M.AddrID) INNER JOIN UCTeleMast T ON M.TeleID = T.TeleID WHERE D.GrouID = pGroupID ORDER BY D.MembID, T.TeleID;
CREATE PROCEDURE spCustomerOfficeContactData (pGroupID INTEGER) AS
SELECT T.TeleID, T.CounID, T.AreaCode, T.TeleNo, T.TeleType, T.Extension, T.IsDefault, T.ServProvID, T.Remarks, D.MembID AS MemberRowIndex, 0 AS RowStatus
FROM (UCGrouDeta D INNER JOIN UCAddrTeleMapp M ON D.OffiAddrID = M.AddrID) INNER JOIN UCTeleMast T ON M.TeleID = T.TeleID WHERE D.GrouID = pGroupID ORDER BY D.MembID, T.TeleID;
CREATE PROCEDURE spCustomerFestivalData (pGroupID INTEGER) AS
SELECT F.FestMembMappID, F.FestID, F.MembID, D.MembID AS MemberRowIndex, 0 AS RowStatus
FROM UCFestMembMapp F INNER JOIN UCGrouDeta D ON F.MembID = D.MembID WHERE D.GrouID = pGroupID ORDER BY F.FestMembMappID;
CREATE PROCEDURE spCustomerBankDetailData (pGroupID INTEGER) AS
SELECT B.MembBankAccoID, B.MembID, B.BankName, B.BankBran, B.BankAccoType, B.BankAccoNumb, B.MICRNumb, B.IsDefa, B.BankAddrID, A.Addr1, A.Addr2, A.Addr3, A.Addr4, A.StatID, A.StatDesc, A.PinCode,
D.MembID AS MemberRowIndex, 0 AS RowStatus
FROM (UCMembBankAcco B INNER JOIN UCGrouDeta D ON B.MembID = D.MembID) LEFT JOIN UCAddrMast A ON B.BankAddrID = A.AddrID WHERE D.GrouID = pGroupID ORDER BY B.MembBankAccoID;
CREATE PROCEDURE spCustomerAdditionalInfoData (pGroupID INTEGER) AS
SELECT T.TextID, T.Remarks, M.MembID, M.MembID AS MemberRowIndex, 0 AS RowStatus
FROM (UCTextInfo T INNER JOIN UCGrouDetaTextInfoMapp M ON T.TextID = M.TextID) INNER JOIN UCGrouDeta D ON M.MembID = D.MembID WHERE D.GrouID = pGroupID ORDER BY T.TextID;
CREATE PROCEDURE spCustomerGroupSave (pGrouCode TEXT(6), pGrouName TEXT(25), pRefeBy TEXT(50), pCateID BYTE, pRatiID SMALLINT, pIsCorp BIT, pResiAddrID INTEGER, pOffiAddrID INTEGER, pCommAddrID INTEGER,
pMobi1 TEXT(25), pMobi2 TEXT(25), pSendSMSOnMobi1 BIT, pSendSMSOnMobi2 BIT, pEmaiTo TEXT(75), pEmaiCC TEXT(75), pRemarks TEXT(100), pSalutation TEXT(4), pModiBy INTEGER, pGrouID INTEGER) AS
INSERT INTO UCGrouMast (GrouID, GrouCode, GrouName, RefeBy, CateID, RatiID, IsCorp, ResiAddrID, OffiAddrID, CommAddrID, Mobi1, Mobi2, SendSMSOnMobi1, SendSMSOnMobi2, EmaiTo, EmaiCC, Remarks, Salutation, ModiBy)
VALUES (pGrouID, pGrouCode, pGrouName, pRefeBy, pCateID, pRatiID, pIsCorp, pResiAddrID, pOffiAddrID, pCommAddrID, pMobi1, pMobi2, pSendSMSOnMobi1, pSendSMSOnMobi2, pEmaiTo, pEmaiCC, pRemarks, pSalutation, pModiBy);
CREATE PROCEDURE spCustomerGroupUpdate (pGrouCode TEXT(6), pGrouName TEXT(25), pRefeBy TEXT(50), pCateID BYTE, pRatiID SMALLINT, pIsCorp BIT, pResiAddrID INTEGER, pOffiAddrID INTEGER, pCommAddrID INTEGER,
pMobi1 TEXT(25), pMobi2 TEXT(25), pSendSMSOnMobi1 BIT, pSendSMSOnMobi2 BIT, pEmaiTo TEXT(75), pEmaiCC TEXT(75), pRemarks TEXT(100), pSalutation TEXT(4), pModiBy INTEGER, pGrouID INTEGER) AS
UPDATE UCGrouMast SET GrouCode = pGrouCode, GrouName = pGrouName, RefeBy = pRefeBy, CateID = pCateID, RatiID = pRatiID, IsCorp = pIsCorp, ResiAddrID = pResiAddrID, OffiAddrID = pOffiAddrID,
CommAddrID = pCommAddrID, Mobi1 = pMobi1, Mobi2 = pMobi2, SendSMSOnMobi1 = pSendSMSOnMobi1, SendSMSOnMobi2 = pSendSMSOnMobi2, EmaiTo = pEmaiTo, EmaiCC = pEmaiCC, Remarks = pRemarks,
Salutation = pSalutation, ModiBy = pModiBy WHERE GrouID = pGrouID;
CREATE PROCEDURE spCustomerGroupDetailSave (pGrouID INTEGER, pSalutation TEXT(4), pFirsName TEXT(25), pMiddName TEXT(25), pLastName TEXT(25), pShorName TEXT(21), pNickName TEXT(21), pHowToAddr TEXT(20),
pFullName TEXT(60), pGender TEXT(1), pBirtDate DATETIME, pBirtDateGree DATETIME, pMarrDate DATETIME, pSpouse TEXT(25), pIsDead BIT, pDeatDate DATETIME, pNationality TEXT(20), pReliCode BYTE, pRelaCode BYTE,
pLangCode BYTE, pEducCode BYTE, pEducation TEXT(25), pOccuType BYTE, pOccuCode BYTE, pOccuOthe TEXT(40), pAnnuInco INTEGER, pPAN TEXT(20), pResiAddrID INTEGER, pOffiAddrID INTEGER, pCommAddrID INTEGER,
pBusiMobi TEXT(25), pPersMobi TEXT(25), pPersEmai TEXT(75), pBusiEmai TEXT(75), pPAName TEXT(30), pPAMobi TEXT(25), pPAEmai TEXT(75), pBusiEmaiTo BYTE, pBusiSMSTo BYTE, pFranInveID TEXT(20), pIsCorp BIT,
pModiBy INTEGER, pSendSMSOnPers BIT, pSendSMSOnBusi BIT, pMembID INTEGER, pMembInde INTEGER) AS
INSERT INTO UCGrouDeta (MembID, GrouID, MembInde, Salutation, FirsName, MiddName, LastName, ShorName, NickName, HowToAddr, FullName, Gender, BirtDate, BirtDateGree, MarrDate, Spouse, IsDead, DeatDate,
Nationality, ReliCode, RelaCode, LangCode, EducCode, Education, OccuType, OccuCode, OccuOthe, AnnuInco, PAN, ResiAddrID, OffiAddrID, CommAddrID, BusiMobi, PersMobi, PersEmai, BusiEmai, PAName, PAMobi,
PAEmai, BusiEmaiTo, BusiSMSTo, FranInveID, IsCorp, ModiBy, SendSMSOnPers, SendSMSOnBusi)
VALUES (pMembID, pGrouID, pMembInde, pSalutation, pFirsName, pMiddName, pLastName, pShorName, pNickName, pHowToAddr, pFullName, pGender, pBirtDate, pBirtDateGree, pMarrDate, pSpouse, pIsDead, pDeatDate,
pNationality, pReliCode, pRelaCode, pLangCode, pEducCode, pEducation, pOccuType, pOccuCode, pOccuOthe, pAnnuInco, pPAN, pResiAddrID, pOffiAddrID, pCommAddrID, pBusiMobi, pPersMobi, pPersEmai, pBusiEmai,
pPAName, pPAMobi, pPAEmai, pBusiEmaiTo, pBusiSMSTo, pFranInveID, pIsCorp, pModiBy, pSendSMSOnPers, pSendSMSOnBusi);
CREATE PROCEDURE spCustomerGroupDetailUpdate (pGrouID INTEGER, pSalutation TEXT(4), pFirsName TEXT(25), pMiddName TEXT(25), pLastName TEXT(25), pShorName TEXT(21), pNickName TEXT(21), pHowToAddr TEXT(20),
pFullName TEXT(60), pGender TEXT(1), pBirtDate DATETIME, pBirtDateGree DATETIME, pMarrDate DATETIME, pSpouse TEXT(25), pIsDead BIT, pDeatDate DATETIME, pNationality TEXT(20), pReliCode BYTE, pRelaCode BYTE,
pLangCode BYTE, pEducCode BYTE, pEducation TEXT(25), pOccuType BYTE, pOccuCode BYTE, pOccuOthe TEXT(40), pAnnuInco INTEGER, pPAN TEXT(20), pResiAddrID INTEGER, pOffiAddrID INTEGER, pCommAddrID INTEGER,
pBusiMobi TEXT(25), pPersMobi TEXT(25), pPersEmai TEXT(75), pBusiEmai TEXT(75), pPAName TEXT(30), pPAMobi TEXT(25), pPAEmai TEXT(75), pBusiEmaiTo BYTE, pBusiSMSTo BYTE, pFranInveID TEXT(20), pIsCorp BIT,
pModiBy INTEGER, pSendSMSOnPers BIT, pSendSMSOnBusi BIT, pMembID INTEGER, pMembInde INTEGER) AS
UPDATE UCGrouDeta SET GrouID = pGrouID, Salutation = pSalutation, FirsName = pFirsName, MiddName = pMiddName, LastName = pLastName, ShorName = pShorName, NickName = pNickName, HowToAddr = pHowToAddr,
FullName = pFullName, Gender = pGender, BirtDate = pBirtDate, BirtDateGree = pBirtDateGree, MarrDate = pMarrDate, Spouse = pSpouse, IsDead = pIsDead, DeatDate = pDeatDate, Nationality = pNationality,
ReliCode = pReliCode, RelaCode = pRelaCode, LangCode = pLangCode, EducCode = pEducCode, Education = pEducation, OccuType = pOccuType, OccuCode = pOccuCode, OccuOthe = pOccuOthe, AnnuInco = pAnnuInco,
PAN = pPAN, ResiAddrID = pResiAddrID, OffiAddrID = pOffiAddrID, CommAddrID = pCommAddrID, BusiMobi = pBusiMobi, PersMobi = pPersMobi, PersEmai = pPersEmai, BusiEmai = pBusiEmai, PAName = pPAName,
PAMobi = pPAMobi, PAEmai = pPAEmai, BusiEmaiTo = pBusiEmaiTo, BusiSMSTo = pBusiSMSTo, FranInveID = pFranInveID, IsCorp = pIsCorp, ModiBy = pModiBy, SendSMSOnPers = pSendSMSOnPers,
SendSMSOnBusi = pSendSMSOnBusi WHERE MembID = pMembID;
CREATE PROCEDURE spCustomerGroupHeadUpdate (pMembID INTEGER, pGroupID INTEGER) AS
UPDATE UCGrouMast SET HeadMembID = pMembID WHERE GrouID = pGroupID;
CREATE PROCEDURE spFestivalMappSave (pFestID INTEGER, pMembID INTEGER, pFestMembMappID INTEGER) AS
INSERT INTO UCFestMembMapp (FestMembMappID, FestID, MembID) VALUES (pFestMembMappID, pFestID, pMembID);
CREATE PROCEDURE spFestivalMappDelete (pFestMembMappID INTEGER) AS
DELETE FROM UCFestMembMapp WHERE FestMembMappID = pFestMembMappID;
CREATE PROCEDURE spMembBankAccoSave (pMembID INTEGER, pBankBran TEXT(30), pBankName TEXT(50), pBankAccoType TEXT(5), pBankAccoNumb TEXT(20), pMICRNumb TEXT(10), pIsDefa BIT, pModiBy INTEGER, pBankAddrID INTEGER, pMembBankAccoID INTEGER) AS
INSERT INTO UCMembBankAcco (MembBankAccoID, MembID, BankBran, BankName, BankAccoType, BankAccoNumb, MICRNumb, IsDefa, ModiBy, BankAddrID)
VALUES (pMembBankAccoID, pMembID, pBankBran, pBankName, pBankAccoType, pBankAccoNumb, pMICRNumb, pIsDefa, pModiBy, pBankAddrID);
CREATE PROCEDURE spMembBankAccoUpdate (pMembID INTEGER, pBankBran TEXT(30), pBankName TEXT(50), pBankAccoType TEXT(5), pBankAccoNumb TEXT(20), pMICRNumb TEXT(10), pIsDefa BIT, pModiBy INTEGER, pBankAddrID INTEGER, pMembBankAccoID INTEGER) AS
UPDATE UCMembBankAcco SET MembID = pMembID, BankBran = pBankBran, BankName = pBankName, BankAccoType = pBankAccoType, BankAccoNumb = pBankAccoNumb, MICRNumb = pMICRNumb, IsDefa = pIsDefa, ModiBy = pModiBy,
BankAddrID = pBankAddrID WHERE MembBankAccoID = pMembBankAccoID;
CREATE PROCEDURE spMembBankAccoDelete (pMembBankAccoID INTEGER) AS
DELETE FROM UCMembBankAcco WHERE MembBankAccoID = pMembBankAccoID;
CREATE PROCEDURE spAdditionalInfoSave (pRemarks MEMO, pTextID INTEGER) AS
INSERT INTO UCTextInfo (TextID, Remarks) VALUES (pTextID, pRemarks);
CREATE PROCEDURE spAdditionalInfoUpdate (pRemarks MEMO, pTextID INTEGER) AS
UPDATE UCTextInfo SET Remarks = pRemarks WHERE TextID = pTextID;
CREATE PROCEDURE spAdditionalInfoMappSave (pTextID INTEGER, pMembID INTEGER) AS
INSERT INTO UCGrouDetaTextInfoMapp (TextID, MembID) VALUES (pTextID, pMembID);
CREATE PROCEDURE spMemberDocumentsGet (pMembID INTEGER) AS
SELECT DocuPath FROM UCMembDocu WHERE MembID = pMembID;
CREATE PROCEDURE spAddressDelete (pAddressID INTEGER) AS
DELETE FROM UCAddrMast WHERE AddrID = pAddressID;
CREATE PROCEDURE spCustomerGroupDelete (pGroupID INTEGER) AS
DELETE FROM UCGrouMast WHERE GrouID = pGroupID;
