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
