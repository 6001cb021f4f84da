-- The tests' own data: replaces what the database held (reference document types stay).
DELETE FROM property; DELETE FROM ReportFeatureSetting; DELETE FROM staffroleviewinventory; DELETE FROM staffroleaccessinventory;
DELETE FROM productlevel; DELETE FROM materialgroup; DELETE FROM materialdept; DELETE FROM materials;
DELETE FROM vendorgroup; DELETE FROM vendors; DELETE FROM document; DELETE FROM docdetail;

INSERT INTO productlevel VALUES (1, 'A01', 'Store A', 1), (2, 'B01', 'Store B', 1), (3, 'C01', 'Store C', 1), (4, 'K01', 'Kitchen', 0);
INSERT INTO staffroleaccessinventory VALUES (1, 1), (1, 2), (1, 3);
INSERT INTO staffroleviewinventory VALUES (1, 2), (1, 3);

INSERT INTO materialgroup VALUES (1, 'Dry', 0), (2, 'Drinks', 0), (3, 'Old', 1);
INSERT INTO materialdept VALUES (1, 1, 'Rice', 0), (2, 1, 'Sauce', 0), (3, 2, 'Coffee', 0);
INSERT INTO materials VALUES (1, 1, 'M01', 'Jasmine Rice', 0), (2, 2, 'M02', 'Fish Sauce', 0), (3, 3, 'M03', 'Coffee Beans', 0);

INSERT INTO vendorgroup VALUES (1, 1, 'Wholesale', 0), (2, 1, 'Makers', 0);
INSERT INTO vendors VALUES (1, 1, 1, 'Vendor A', 0), (2, 1, 1, 'Vendor B', 0), (3, 2, 1, 'Vendor C', 0);

-- DocumentID, DocumentTypeID, DocumentStatus, DocumentNumber, DocumentDate, DueDate, InvoiceRef,
-- ReferenceDocumentNumber, VendorID, ProductLevelID, ToInventoryID, Remark
INSERT INTO document VALUES
(101, 39, 2, 'MR-101', '2026-01-05', NULL, 'INV-1', '', 1, 1, NULL, 'first'),
(102, 39, 1, 'MR-102', '2026-01-06', NULL, 'INV-2', '', 3, 1, NULL, 'Bags <5kg> & boxes'),
(103, 39, 2, 'MR-103', '2026-01-05', NULL, 'INV-3', '', 1, 2, NULL, ''),
(104, 39, 2, 'MR-104', '2026-01-07', NULL, 'INV-4', '', 1, 1, NULL, ''),
(105, 39, 2, 'MR-TODAY', CURDATE(), NULL, 'INV-5', '', 2, 2, NULL, ''),
(201, 1, 2, 'PO-201', '2026-01-05', '2026-01-12', '', '', 1, 1, NULL, ''),
(202, 1, 3, 'PO-202', '2026-01-05', '2026-01-15', '', '', 2, 1, NULL, ''),
(203, 1, 1, 'PO-203', '2026-01-06', NULL, '', '', 1, 1, NULL, ''),
(301, 25, 2, 'TR-301', '2026-01-05', NULL, '', 'TS-9', NULL, 1, 3, ''),
(302, 3, 2, 'TS-302', '2026-01-05', NULL, '', '', NULL, 1, 2, ''),
(303, 47, 2, 'TI-303', '2026-01-05', NULL, '', '', NULL, 1, 2, ''),
(304, 25, 2, 'TR-304', '2026-01-05', NULL, '', 'TS-8', NULL, 1, 2, '');

-- DocDetailID, DocumentID, MaterialID, UnitName, Qty, PricePerUnit, Discount, VAT, LastCost, AverageCost, OverHeadCost
INSERT INTO docdetail VALUES
(1, 101, 1, 'kg', 10, 12.5, 5, 8.4, 12, 11.75, 0),
(2, 101, 2, 'btl', 4, 20, 0, 5.6, 19, 18.5, 0),
(3, 102, 3, 'kg', 2, 450, 0, 63, 440, 445, 0),
(4, 103, 1, 'kg', 1, 10, 0, 0, 0, 0, 0),
(5, 104, 1, 'kg', 1, 10, 0, 0, 0, 0, 0),
(6, 105, 2, 'btl', 3, 20, 0, 0, 0, 0, 0),
(7, 201, 1, 'kg', 5, 10, 0, 3.5, 0, 0, 0),
(8, 202, 2, 'btl', 3, 20, 0, 4.2, 0, 0, 0),
(9, 203, 3, 'kg', 1, 100, 0, 7, 0, 0, 0),
(10, 301, 1, 'kg', 6, 11, 0, 0, 0, 0, 0),
(11, 302, 2, 'btl', 4, 10, 0, 0, 0, 0, 6),
(12, 303, 3, 'kg', 1, 445, 0, 0, 0, 0, 0),
(13, 304, 2, 'btl', 2, 19, 0, 0, 0, 0, 0);
