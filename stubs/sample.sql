-- Sample data for the example: one company (data folder SAMPLE) and its sales bills of August 2017;
-- the GSTIN of the last one was keyed wrongly.
insert into Company (CODIR, CONAME, COADDRESS, COSTATION, COPIN, COPANNO, COSIGNAUTH, COPHONE1, COEMAIL, COLICNO,
    COSTATE, COSTCODE, COGSTNO, COGSTDATE)
values ('SAMPLE', 'Sample Pharma Distributors', '12 Market Road', 'Pune', '411001', 'AAACS1234A', 'Asha Kulkarni',
    '020-2555000', 'accounts@example.com', 'LIC-001', 'Maharashtra', '27', '27AAACS1234A1Z2', '2017-07-01');

insert into VATHDR (GLVTSERIES, GLVHNO, GLDATE, GLTRNTYPE, GLACNAME, GLGSTNO, GLAMOUNT, GLSNSTCD, GLSNSTATE) values
    ('SA', '1', '2017-08-05', 'SI', 'Ravi Medicals', '27AABCR5678B1ZC', 1680, '27', 'Maharashtra'),
    ('SA', '2', '2017-08-09', 'SI', 'Cash Sale', '', 560, '27', 'Maharashtra'),
    ('SA', '3', '2017-08-21', 'SI', 'Kaveri Pharma', '29AAFCK9012C1ZP', 2240, '29', 'Karnataka'),
    ('SA', '4', '2017-08-24', 'SI', 'Mehta Chemists', '24AAGCM3456D1ZX', 1180, '24', 'Gujarat');
insert into VATDtl (GLVTSERIES, GLVHNO, GLHSNCODE, GLCATNAME, GLTXSEQNO, GLTAXRATE, GLCGSTRATE, GLIGSTRATE,
    GLTAXABLE, GLTAXAMT, GLCGSTAMT, GLIGSTAMT, GLPOSTAMT, GLTOTQTY) values
    ('SA', '1', '3004', 'Tablets', 'SG1', 6, 6, 0, 1000, 60, 60, 0, 1120, 10),
    ('SA', '1', '3005', 'Dressings', 'SG2', 2.5, 2.5, 0, 500, 12.5, 12.5, 0, 525, 5),
    ('SA', '2', '3004', 'Tablets', 'SG1', 6, 6, 0, 500, 30, 30, 0, 560, 5),
    ('SA', '3', '3004', 'Tablets', 'IG1', 0, 0, 12, 2000, 0, 0, 240, 2240, 20),
    ('SA', '4', '3004', 'Tablets', 'IG2', 0, 0, 18, 1000, 0, 0, 180, 1180, 10);
