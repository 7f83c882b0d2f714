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
