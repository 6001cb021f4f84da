-- Example data for a new database: inventories, staff role 1's access, materials, vendors
-- and documents of each kind dated the day it is loaded, in the first inventory.

INSERT INTO productlevel (ProductLevelID, ProductLevelCode, ProductLevelName, IsInv) VALUES
(1, 'S001', 'คลังสาขาสยาม', 1), (2, 'S002', 'คลังสาขาสีลม', 1), (3, 'WH01', 'คลังกลาง', 1);

INSERT INTO staffroleaccessinventory (StaffRoleID, ProductLevelID) VALUES (1, 1), (1, 2), (1, 3);
INSERT INTO staffroleviewinventory (StaffRoleID, ViewType) VALUES (1, 2), (1, 3);

INSERT INTO materialgroup (MaterialGroupID, MaterialGroupName) VALUES (1, 'อาหารแห้ง'), (2, 'เครื่องดื่ม');
INSERT INTO materialdept (MaterialDeptID, MaterialGroupID, MaterialDeptName) VALUES
(1, 1, 'ข้าวและแป้ง'), (2, 1, 'เครื่องปรุง'), (3, 2, 'กาแฟ');
INSERT INTO materials (MaterialID, MaterialDeptID, MaterialCode, MaterialName) VALUES
(1, 1, 'M0001', 'ข้าวหอมมะลิ'), (2, 1, 'M0002', 'แป้งสาลี'), (3, 2, 'M0003', 'น้ำปลา'), (4, 3, 'M0004', 'เมล็ดกาแฟ');

INSERT INTO vendorgroup (VendorGroupID, ShopID, VendorGroupName) VALUES (1, 1, 'ผู้ค้าส่ง'), (2, 1, 'ผู้ผลิต');
INSERT INTO vendors (VendorID, VendorGroupID, ShopID, VendorName) VALUES
(1, 1, 1, 'บริษัท ข้าวไทย จำกัด'), (2, 1, 1, 'ร้านเครื่องปรุงดี'), (3, 2, 1, 'โรงคั่วกาแฟดอย');

INSERT INTO document (DocumentID, DocumentTypeID, DocumentStatus, DocumentNumber, DocumentDate, DueDate, InvoiceRef, ReferenceDocumentNumber, VendorID, ProductLevelID, ToInventoryID, Remark) VALUES
(1, 39, 2, 'MR0001', CURDATE(), NULL, 'INV-1001', '', 1, 1, NULL, ''),
(2, 39, 1, 'MR0002', CURDATE(), NULL, 'INV-1002', '', 3, 1, NULL, ''),
(3, 1, 2, 'PO0001', CURDATE(), CURDATE() + INTERVAL 7 DAY, '', '', 2, 1, NULL, ''),
(4, 2, 2, 'CN0001', CURDATE(), NULL, 'CN-5001', '', 1, 1, NULL, 'สินค้าชำรุด'),
(5, 25, 2, 'TR0001', CURDATE(), NULL, '', 'TS0001', NULL, 1, 3, ''),
(6, 3, 2, 'TS0002', CURDATE(), NULL, '', '', NULL, 1, 2, ''),
(7, 47, 2, 'TI0001', CURDATE(), NULL, '', 'SI0001', NULL, 1, 3, ''),
(8, 46, 2, 'SI0002', CURDATE(), NULL, '', '', NULL, 1, 2, '');

INSERT INTO docdetail (DocumentID, MaterialID, UnitName, Qty, PricePerUnit, Discount, VAT, LastCost, AverageCost, OverHeadCost) VALUES
(1, 1, 'กก.', 50, 32, 100, 105, 31, 30.5, 0),
(1, 2, 'กก.', 20, 25, 0, 35, 25, 24, 0),
(2, 4, 'กก.', 5, 450, 0, 157.5, 440, 445, 0),
(3, 3, 'ขวด', 24, 18, 12, 29.4, 18, 17.5, 0),
(4, 1, 'กก.', 5, 32, 0, 11.2, 31, 30.5, 0),
(5, 2, 'กก.', 10, 24, 0, 0, 0, 0, 0),
(6, 1, 'กก.', 15, 30.5, 0, 0, 0, 0, 20),
(7, 3, 'ขวด', 6, 17.5, 0, 0, 0, 0, 0),
(8, 4, 'กก.', 2, 445, 0, 0, 0, 0, 0);
