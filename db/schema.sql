-- Posweb schema: the tables and the view that the Document Report page and its report module read.
-- Safe to load again: tables are created when missing and the reference rows are reloaded.

CREATE TABLE IF NOT EXISTS property (
    PropertyID INT NOT NULL PRIMARY KEY
);

CREATE TABLE IF NOT EXISTS ReportFeatureSetting (
    PermissionItemID INT NOT NULL PRIMARY KEY,
    ReportTypeID INT NOT NULL
);

CREATE TABLE IF NOT EXISTS staffroleviewinventory (
    StaffRoleID INT NOT NULL,
    ViewType INT NOT NULL,
    PRIMARY KEY (StaffRoleID, ViewType)
);

CREATE TABLE IF NOT EXISTS staffroleaccessinventory (
    StaffRoleID INT NOT NULL,
    ProductLevelID INT NOT NULL,
    PRIMARY KEY (StaffRoleID, ProductLevelID)
);

CREATE TABLE IF NOT EXISTS productlevel (
    ProductLevelID INT NOT NULL PRIMARY KEY,
    ProductLevelCode VARCHAR(20) NOT NULL DEFAULT '',
    ProductLevelName VARCHAR(100) NOT NULL,
    IsInv TINYINT NOT NULL DEFAULT 1
);

-- For each inventory (ViewFromProductLevelID), the other inventories.
CREATE OR REPLACE VIEW inventoryview AS
SELECT i.ProductLevelID AS InventoryID, i.ProductLevelName AS InventoryName, f.ProductLevelID AS ViewFromProductLevelID
FROM productlevel AS f
INNER JOIN productlevel AS i ON(i.ProductLevelID <> f.ProductLevelID)
WHERE f.IsInv = 1 AND i.IsInv = 1;

CREATE TABLE IF NOT EXISTS materialgroup (
    MaterialGroupID INT NOT NULL PRIMARY KEY,
    MaterialGroupName VARCHAR(100) NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS materialdept (
    MaterialDeptID INT NOT NULL PRIMARY KEY,
    MaterialGroupID INT NOT NULL,
    MaterialDeptName VARCHAR(100) NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS materials (
    MaterialID INT NOT NULL PRIMARY KEY,
    MaterialDeptID INT NOT NULL,
    MaterialCode VARCHAR(30) NOT NULL DEFAULT '',
    MaterialName VARCHAR(150) NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0
);

-- No key: the reference rows below are reloaded whole. The page's query has no ORDER BY; it lists the types
-- in the order of documenttypegroupvalue's rows, so material receive (group 1) comes first.
CREATE TABLE IF NOT EXISTS DocumentType (
    DocumentTypeID INT NOT NULL,
    ShopID INT NOT NULL,
    LangID INT NOT NULL,
    DocumentTypeName VARCHAR(100) NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS documenttypegroup (
    DocumentTypeGroupID INT NOT NULL PRIMARY KEY,
    DocumentTypeGroupName VARCHAR(100) NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS documenttypegroupvalue (
    DocumentTypeGroupID INT NOT NULL,
    DocumentTypeID INT NOT NULL,
    PRIMARY KEY (DocumentTypeGroupID, DocumentTypeID)
);

CREATE TABLE IF NOT EXISTS vendorgroup (
    VendorGroupID INT NOT NULL,
    ShopID INT NOT NULL,
    VendorGroupName VARCHAR(100) NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0,
    PRIMARY KEY (VendorGroupID, ShopID)
);

CREATE TABLE IF NOT EXISTS vendors (
    VendorID INT NOT NULL PRIMARY KEY,
    VendorGroupID INT NOT NULL,
    ShopID INT NOT NULL,
    VendorName VARCHAR(150) NOT NULL,
    Deleted TINYINT NOT NULL DEFAULT 0
);

-- Documents and their lines, read by the report module.
-- ProductLevelID is the document's own inventory; ToInventoryID the other inventory of a transfer.
CREATE TABLE IF NOT EXISTS document (
    DocumentID INT NOT NULL PRIMARY KEY,
    DocumentTypeID INT NOT NULL,
    DocumentStatus INT NOT NULL,
    DocumentNumber VARCHAR(30) NOT NULL,
    DocumentDate DATE NOT NULL,
    DueDate DATE NULL,
    InvoiceRef VARCHAR(50) NOT NULL DEFAULT '',
    ReferenceDocumentNumber VARCHAR(30) NOT NULL DEFAULT '',
    VendorID INT NULL,
    ProductLevelID INT NOT NULL,
    ToInventoryID INT NULL,
    Remark VARCHAR(255) NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS docdetail (
    DocDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    MaterialID INT NOT NULL,
    UnitName VARCHAR(30) NOT NULL DEFAULT '',
    Qty DECIMAL(18,4) NOT NULL DEFAULT 0,
    PricePerUnit DECIMAL(18,4) NOT NULL DEFAULT 0,
    Discount DECIMAL(18,4) NOT NULL DEFAULT 0,
    VAT DECIMAL(18,4) NOT NULL DEFAULT 0,
    LastCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    AverageCost DECIMAL(18,4) NOT NULL DEFAULT 0,
    OverHeadCost DECIMAL(18,4) NOT NULL DEFAULT 0
);

-- Reference rows: the document types the page lists, in LangID 1 (English) and 2 (Thai), and their groups.
-- The page gives ViewType 3 to types in groups 2 or 3 and ViewType 2 to the rest.
DELETE FROM DocumentType WHERE ShopID = 1 AND DocumentTypeID IN(1,2,3,25,39,46,47);
INSERT INTO DocumentType (DocumentTypeID, ShopID, LangID, DocumentTypeName) VALUES
(39, 1, 1, 'Material Receive'), (39, 1, 2, 'รับวัตถุดิบ'),
(1, 1, 1, 'Purchase Order'), (1, 1, 2, 'ใบสั่งซื้อ'),
(2, 1, 1, 'Credit Note'), (2, 1, 2, 'ใบลดหนี้'),
(25, 1, 1, 'Transfer'), (25, 1, 2, 'รับโอนสินค้า'),
(3, 1, 1, 'Save Transfer'), (3, 1, 2, 'บันทึกโอนสินค้า'),
(47, 1, 1, 'Transfer Issue'), (47, 1, 2, 'รับเบิกโอนสินค้า'),
(46, 1, 1, 'Save Transfer Issue'), (46, 1, 2, 'บันทึกเบิกโอนสินค้า');

INSERT IGNORE INTO documenttypegroup (DocumentTypeGroupID, DocumentTypeGroupName) VALUES
(1, 'Material Receive'), (2, 'Transfer'), (3, 'Transfer Issue'), (4, 'Purchase');

INSERT IGNORE INTO documenttypegroupvalue (DocumentTypeGroupID, DocumentTypeID) VALUES
(1, 39), (2, 3), (2, 25), (3, 46), (3, 47), (4, 1), (4, 2);
