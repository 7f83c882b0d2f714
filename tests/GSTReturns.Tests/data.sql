-- The tests' company and bills. Each case has its own period:
-- Aug 2017: the GSTR-1 CSV files (procedure lines and FoxPro bills).
insert into Company (CODIR, CONAME, COADDRESS, COSTATION, COPANNO, COSIGNAUTH, COPHONE1, COEMAIL, COLICNO, COSTATE,
    COSTCODE, COGSTNO, COGSTDATE)
values ('TESTCO', 'Test Pharma', '1 Main Road', 'Pune', 'AAACS1234A', 'Asha', '020-1', 'a@example.com', 'L1',
    'Maharashtra', '27', '27AAACS1234A1Z2', '2017-07-01');

insert into GSTSales ("TranAlias", "FKLocationID", "processgstin", "CustomerName", "CustomerGSTIN", "InvoiceNo",
    "InvoiceDate", "Invoicevalue", "pos", "StateName", "hsnsac", "taxablevalue", "igstRate", "igstAmount", "cgstRate",
    "cgstAmount", "sgstRate", "sgstAmount") values
    ('GS', 1, '27AAACS1234A1Z2', 'Ravi', '27AABCR5678B1ZC', 'A1', '2017-08-05', 1785, '27', 'Maharashtra', '3004', 1000, 0, 0, 6, 60, 6, 60),
    ('GS', 1, '27AAACS1234A1Z2', 'Ravi', '27AABCR5678B1ZC', 'A1', '2017-08-05', 1785, '27', 'Maharashtra', '3004', 500, 0, 0, 6, 30, 6, 30),
    ('GS', 1, '27AAACS1234A1Z2', 'Ravi', '27AABCR5678B1ZC', 'A1', '2017-08-05', 1785, '27', 'Maharashtra', '3005', 100, 0, 0, 2.5, 2.5, 2.5, 2.5),
    ('GS', 1, '27AAACS1234A1Z2', 'Walk-in', '', 'A2', '2017-08-06', 336000, '29', 'Karnataka', '3004', 300000, 12, 36000, 0, 0, 0, 0),
    ('GS', 1, '27AAACS1234A1Z2', 'Walk-in', '', 'A3', '2017-08-07', 1120, '27', 'Maharashtra', '3004', 1000, 0, 0, 6, 60, 6, 60),
    ('GS', 1, '27AAACS1234A1Z2', 'Walk-in', '', 'A4', '2017-08-08', 23600, '24', 'Gujarat', '3004', 20000, 18, 3600, 0, 0, 0, 0),
    ('GS', 1, '27AAACS1234A1Z2', 'Walk-in', '', 'A5', '2017-08-09', 5900, '24', 'Gujarat', '3004', 5000, 18, 900, 0, 0, 0, 0),
    ('GS', 2, '27AAACS1234A1Z2', 'Other branch', '', 'B1', '2017-08-09', 1120, '27', 'Maharashtra', '3004', 1000, 0, 0, 6, 60, 6, 60);

insert into GSTSalesCrNote ("TranAlias", "FKLocationID", "processgstin", "CustomerName", "GSTIN", "RevisedDCNoteNo",
    "RevisedDCNoteDate", "TotalDiffValue", "OrginalInvNo", "OrginalInvDate", "DiffValue", "IGSTRate", "CGSTRate",
    "SGSTRate", "Pos", "StateName") values
    ('GS', 1, '27AAACS1234A1Z2', 'Ravi', '27AABCR5678B1ZC', 'CN1', '2017-08-20', 336, 'A1', '2017-08-05', 200, 0, 6, 6, '27', 'Maharashtra'),
    ('GS', 1, '27AAACS1234A1Z2', 'Ravi', '27AABCR5678B1ZC', 'CN1', '2017-08-20', 336, 'A1', '2017-08-05', 100, 0, 6, 6, '27', 'Maharashtra'),
    ('GS', 1, '27AAACS1234A1Z2', 'Walk-in', '', 'CN2', '2017-08-21', 280000, 'A2', '2017-08-06', 250000, 12, 0, 0, '29', 'Karnataka'),
    ('GS', 1, '27AAACS1234A1Z2', 'Walk-in', '', 'CN3', '2017-08-22', 224, 'A3', null, 200, 0, 6, 6, '27', 'Maharashtra');

insert into VATHDR (GLVTSERIES, GLVHNO, GLDATE, GLTRNTYPE, GLACNAME, GLGSTNO, GLAMOUNT, GLSNSTCD, GLSNSTATE) values
    ('SA', '101', '2017-08-05', 'SI', 'Ravi', '27AABCR5678B1ZC', 1645, '27', 'Maharashtra'),
    ('SA', '102', '2017-08-06', 'SI', 'Walk-in', '', 336000, '29', 'Karnataka'),
    ('SA', '103', '2017-08-07', 'SI', 'Walk-in', '', 1120, '27', 'Maharashtra'),
    ('SR', '201', '2017-08-20', 'SR', 'Ravi', '27AABCR5678B1ZC', 224, '27', 'Maharashtra'),
    ('SR', '202', '2017-08-21', 'SR', 'Walk-in', '', 112, '27', 'Maharashtra');
insert into VATDtl (GLVTSERIES, GLVHNO, GLDREFNO, GLDREFDT, GLHSNCODE, GLTXSEQNO, GLTAXRATE, GLCGSTRATE, GLIGSTRATE,
    GLTAXABLE, GLTAXAMT, GLCGSTAMT, GLIGSTAMT, GLTOTQTY) values
    ('SA', '101', '', null, '3004', 'SG1', 6, 6, 0, 1000, 60, 60, 0, 10),
    ('SA', '101', '', null, '3005', 'SG3', 2.5, 2.5, 0, 500, 12.5, 12.5, 0, 4),
    ('SA', '102', '', null, '3004', 'IG1', 0, 0, 12, 300000, 0, 0, 36000, 100),
    ('SA', '103', '', null, '3004', 'SG1', 6, 6, 0, 1000, 60, 60, 0, 5),
    ('SR', '201', 'SA101', '2017-08-05', '3004', 'SG1', 6, 6, 0, 200, 12, 12, 0, 2),
    ('SR', '202', 'SA103', '2017-08-07', '3004', 'SG1', 6, 6, 0, 100, 6, 6, 0, 1);

-- Sep 2017: the Karvy uploads. One line of each kind that Karvy finds invalid.
insert into GSTSales ("TranAlias", "FKLocationID", "processgstin", "CustomerName", "CustomerGSTIN", "InvoiceNo",
    "InvoiceDate", "Invoicevalue", "pos", "StateName", "hsnsac", "taxablevalue", "igstRate", "igstAmount") values
    ('GS', 1, '27AAACS1234A1Z2', 'Kaveri', '29AAFCK9012C1ZP', 'K1', '2017-09-05', 1120, '29', 'Karnataka', '3004', 1000, 12, 120),
    ('GS', 1, '27AAACS1234A1Z2', 'Mehta', '24AAGCM3456D1ZX', 'K2', '2017-09-06', 1120, '24', 'Gujarat', '3004', 1000, 12, 120);
insert into GSTSalesCrNote ("TranAlias", "FKLocationID", "processgstin", "GSTIN", "Typeofnote", "RevisedDCNoteNo",
    "RevisedDCNoteDate", "TotalDiffValue", "OrginalInvNo", "OrginalInvDate", "DiffValue", "IGSTRate", "IGSTAmount") values
    ('GS', 1, '27AAACS1234A1Z2', '29AAFCK9012C1ZP', 'Credit', 'KC1', '2017-09-10', 112, 'K1', '2017-09-05', 100, 12, 12),
    ('GS', 1, '27AAACS1234A1Z2', '29AAFCK9012C1ZP', 'Credit', 'KC-2017-000000002', '2017-09-11', 112, 'K1', '2017-09-05', 100, 12, 12);
insert into GSTPurchase ("TranAlias", "FKLocationID", "processgstin", "supplierGSTIN", "supplierName", "InvoiceNo",
    "invoiceDate", "TotalTaxableValue", "TotalInvoiceValue", "taxablevalue", "igstRate", "igstAmount") values
    ('GP', 1, '27AAACS1234A1Z2', '24AAGCM3456D1ZQ', 'Mehta', 'M-77', '2017-09-02', 1000, 1120, 1000, 12, 120),
    ('GP', 1, '27AAACS1234A1Z2', '33AAHCT7890E1Z9', 'Tamil', 'T-9', '2017-09-03', 1000, 1120, 1000, 12, 120);
insert into GSTPurDrNote ("TranAlias", "FKLocationID", "processgstin", "GSTIN", "Typeofnote", "RevisedDCNoteNo",
    "RevisedDCNoteDate", "TotalDiffValue", "OrginalInvNo", "OrginalInvDate", "DiffValue", "IGSTRate", "IGSTAmount") values
    ('GP', 1, '27AAACS1234A1Z2', '24AAGCM3456D1ZQ', 'Debit', 'D1', '2017-09-15', 112, 'M-77', '2017-09-02', 100, 12, 12),
    ('GP', 1, '27AAACS1234A1Z2', '24AAGCM3456D1ZQX', 'Debit', 'D2', '2017-09-16', 112, 'M-77', '2017-09-02', 100, 12, 12);

insert into VATHDR (GLVTSERIES, GLVHNO, GLDATE, GLTRNTYPE, GLACNAME, GLGSTNO, GLAMOUNT, GLSNSTCD, GLSNSTATE, GLREFNO,
    GLREFDT, GLREVCHARG) values
    ('SB', '301', '2017-09-05', 'SI', 'Kaveri', '29AAFCK9012C1ZP', 1120, '29', 'Karnataka', '', null, false),
    ('SB', '302', '2017-09-06', 'SI', 'Typo Traders', 'AB1234567890123', 560, '27', 'Maharashtra', '', null, false),
    ('SB', '303', '2017-09-07', 'SI', 'Own branch', '27AAACS1234A1Z2', 560, '27', 'Maharashtra', '', null, false),
    ('SB', '304', '2017-09-08', 'SI', 'Mehta', '24AAGCM3456D1ZX', 1180, '24', 'Gujarat', '', null, false),
    ('SC', '401', '2017-09-10', 'SR', 'Kaveri', '29AAFCK9012C1ZP', 112, '29', 'Karnataka', '', null, false),
    ('SC', '402', '2017-09-11', 'SR', 'Typo Traders', 'AB1234567890123', 56, '27', 'Maharashtra', '', null, false),
    ('SC', '403', '2017-09-12', 'SR', 'Kaveri', '29AAFCK9012C1ZP', 56, '29', 'Karnataka', '', null, false),
    ('PB', '501', '2017-09-03', 'PI', 'Mehta', '24AAGCM3456D1ZQ', 1710, '24', 'Gujarat', 'INV 77\A', '2017-09-02', false),
    ('PB', '502', '2017-09-04', 'PI', 'Own branch', '27AAACS1234A1Z2', 560, '27', 'Maharashtra', '', null, true),
    ('PB', '503', '2017-09-05', 'PI', 'Own branch', '27AAACS1234A1Z2', 560, '27', 'Maharashtra', '', null, false),
    ('PB', '504', '2017-09-06', 'PI', 'Farmer', '', 500, '27', 'Maharashtra', '', null, false),
    ('PB', '505', '2017-09-07', 'PI', 'Mehta', '24AAGCM3456D1ZX', 1120, '24', 'Gujarat', 'INV 78', '2017-09-07', false),
    ('PD', '601', '2017-09-15', 'PR', 'Mehta', '24AAGCM3456D1ZQ', 336, '24', 'Gujarat', '', null, false),
    ('PD', '602', '2017-09-16', 'PR', 'Mehta', '24AAGCM3456D1ZX', 56, '24', 'Gujarat', '', null, false),
    ('PD', '603', '2017-09-17', 'PR', 'Typo Traders', 'AB1234567890123', 56, '27', 'Maharashtra', '', null, false);
insert into VATDtl (GLVTSERIES, GLVHNO, GLDREFNO, GLDREFDT, GLHSNCODE, GLCATNAME, GLTXSEQNO, GLTAXRATE, GLCGSTRATE,
    GLIGSTRATE, GLTAXABLE, GLTAXAMT, GLCGSTAMT, GLIGSTAMT, GLADSCAMT, GLTOTQTY) values
    ('SB', '301', '', null, '3004', 'Tablets', 'IG1', 0, 0, 12, 1000, 0, 0, 120, 5, 10),
    ('SB', '302', '', null, '3004', 'Tablets', 'SG1', 6, 6, 0, 500, 30, 30, 0, 0, 5),
    ('SB', '303', '', null, '3004', 'Tablets', 'SG1', 6, 6, 0, 500, 30, 30, 0, 0, 5),
    ('SB', '304', '', null, '3004', 'Tablets', 'IG2', 0, 0, 18, 1000, 0, 0, 180, 0, 10),
    ('SC', '401', 'SB301', '2017-09-05', '3004', 'Tablets', 'IG1', 0, 0, 12, 100, 0, 0, 12, 0, 1),
    ('SC', '402', 'SB302', '2017-09-06', '3004', 'Tablets', 'SG1', 6, 6, 0, 50, 3, 3, 0, 0, 1),
    ('SC', '403', 'SB301', '2017-09-05', '3004', 'Tablets', 'IG1', 0, 0, 12, -50, 0, 0, -6, 0, 1),
    ('PB', '501', '', null, '3004', 'Tablets', 'IG1', 0, 0, 12, 1000, 0, 0, 120, 0, 10),
    ('PB', '501', '', null, '3005', 'Dressings', 'IG2', 0, 0, 18, 500, 0, 0, 90, 0, 5),
    ('PB', '502', '', null, '3004', 'Tablets', 'SG1', 6, 6, 0, 500, 30, 30, 0, 0, 5),
    ('PB', '503', '', null, '3004', 'Tablets', 'SG1', 6, 6, 0, 500, 30, 30, 0, 0, 5),
    ('PB', '504', '', null, '0701', 'Vegetables', 'SG0', 0, 0, 0, 500, 0, 0, 0, 0, 50),
    ('PB', '505', '', null, '3004', 'Tablets', 'IG1', 0, 0, 12, 1000, 0, 0, 120, 0, 10),
    ('PD', '601', 'INV\77', '2017-09-02', '3004', 'Tablets', 'IG1', 0, 0, 12, 300, 0, 0, 36, 0, 3),
    ('PD', '602', 'INV\77', '2017-09-02', '3004', 'Tablets', 'IG1', 0, 0, 12, -50, 0, 0, -6, 0, 1),
    ('PD', '603', 'PB502', '2017-09-04', '3004', 'Tablets', 'SG1', 6, 6, 0, 50, 3, 3, 0, 0, 1);

-- Oct 2017: the GSTSure uploads, one bad line of each kind; OTHERCO never registers.
insert into Company (CODIR, CONAME, COSTATE, COSTCODE, COGSTNO, COGSTDATE)
values ('OTHERCO', 'Other Traders', 'Tamil Nadu', '33', '33AAHCT7890E1Z3', '2017-07-01');
insert into VATHDR (GLVTSERIES, GLVHNO, GLDATE, GLTRNTYPE, GLACNAME, GLGSTNO, GLAMOUNT, GLSNSTCD, GLSNSTATE) values
    ('SE', '701', '2017-10-03', 'SI', 'Ravi', '27AABCR5678B1ZC', 1645, '27', 'Maharashtra'),
    ('Sz', '702', '2017-10-04', 'SI', 'Ravi', '27AABCR5678B1ZC', 112, '27', 'Maharashtra'),
    ('SE', '703', '2017-10-05', 'SI', 'Ravi', '27AABCR5678B1ZX', 112, '27', 'Maharashtra'),
    ('SF', '801', '2017-10-10', 'SR', 'Ravi', '27AABCR5678B1ZC', 112, '27', 'Maharashtra'),
    ('SF', '802', '2017-10-11', 'SR', 'Ravi', '27AABCR5678B1ZX', 45, '27', 'Maharashtra'),
    ('PE', '901', '2017-10-06', 'PI', 'Mehta', '24AAGCM3456D1ZQ', 1120, '24', 'Gujarat'),
    ('Px', '902', '2017-10-07', 'PI', 'Mehta', '24AAGCM3456D1ZQ', 112, '24', 'Gujarat'),
    ('PE', '903', '2017-10-08', 'PI', 'Mehta', '24AAGCM3456D1ZX', 112, '24', 'Gujarat'),
    ('PF', '951', '2017-10-15', 'PR', 'Mehta', '24AAGCM3456D1ZQ', 224, '24', 'Gujarat'),
    ('PF', '952', '2017-10-16', 'PR', 'Mehta', '24AAGCM3456D1ZX', 34, '24', 'Gujarat');
insert into VATDtl (GLVTSERIES, GLVHNO, GLDREFNO, GLDREFDT, GLHSNCODE, GLCATNAME, GLTXSEQNO, GLTAXRATE, GLCGSTRATE,
    GLIGSTRATE, GLTAXABLE, GLTAXAMT, GLCGSTAMT, GLIGSTAMT, GLTOTQTY) values
    ('SE', '701', '', null, '3004', 'Tablets', 'SG1', 6, 6, 0, 1000, 60, 60, 0, 10),
    ('SE', '701', '', null, '3005', 'Dressings', 'SG3', 2.5, 2.5, 0, 500, 12.5, 12.5, 0, 4),
    ('Sz', '702', 'SE701', '2017-10-03', '3004', 'Tablets', 'SG1', 6, 6, 0, 100, 6, 6, 0, 1),
    ('SE', '703', '', null, '3004', 'Tablets', 'SG1', 6, 6, 0, 100, 6, 6, 0, 1),
    ('SF', '801', 'SE701', '2017-10-03', '3004', 'Tablets', 'SG1', 6, 6, 0, 100, 6, 6, 0, 1),
    ('SF', '802', 'SE703', '2017-10-05', '3004', 'Tablets', 'SG1', 6, 6, 0, -40, -2.4, -2.4, 0, 1),
    ('PE', '901', '', null, '3004', 'Tablets', 'IG1', 0, 0, 12, 1000, 0, 0, 120, 10),
    ('Px', '902', 'PE901', '2017-10-06', '3004', 'Tablets', 'IG1', 0, 0, 12, 100, 0, 0, 12, 1),
    ('PE', '903', '', null, '3004', 'Tablets', 'IG1', 0, 0, 12, 100, 0, 0, 12, 1),
    ('PF', '951', 'PE901', '2017-10-06', '3004', 'Tablets', 'IG1', 0, 0, 12, 200, 0, 0, 24, 2),
    ('PF', '952', 'PE903', '2017-10-08', '3004', 'Tablets', 'IG1', 0, 0, 12, -30, 0, 0, -3.6, 1);
