-- The ERP's database on PostgreSQL: its FoxPro tables (Company, VATHDR, VATDtl), the line tables
-- behind its SQL Server procedures, and the procedures. Load it once into an empty database.

-- What the FoxPro SQL in GSTReturns.cs calls.
create function dtos(d date) returns text language sql immutable as
$$ select coalesce(to_char(d, 'YYYYMMDD'), '        ') $$;
create function occurs(needle text, haystack text) returns integer language sql immutable as
$$ select coalesce((length(haystack) - length(replace(haystack, needle, ''))) / nullif(length(needle), 0), 0) $$;
create function iif(condition boolean, a anyelement, b anyelement) returns anyelement language sql immutable as
$$ select case when condition then a else b end $$;
create operator + (leftarg = text, rightarg = text, function = textcat);

-- FoxPro: the company master, one row per company, found by its data folder (CODIR).
create table Company (
    CODIR text primary key, CONAME text, COPHONE1 text, CORESPHONE text, COMOBILE text, COLICNO text, COLICNO2 text,
    COADDRESS text, COSTATION text, COPIN text, COPANNO text, COSIGNAUTH text, COCSTNO text, COCSTDATE date,
    CORSTNO text, CORSTDATE date, COSTATE text, COFAX text, COEMAIL text, COSTCODE text, COGSTNO text, COGSTDATE date);

-- FoxPro: bill headers and their lines, joined on series + voucher number.
create table VATHDR (
    GLVTSERIES text not null, GLVHNO text not null, GLDATE date not null, GLTRNTYPE text not null,
    GLACNAME text, GLACISNO text, GLTINNO text, GLGSTNO text default '', GLSTATION text, GLAMOUNT numeric default 0,
    GLPERMITNO text, GLINVNO text, GLREFNO text default '', GLREFDT date, GLSNSTCD text, GLSNSTATE text,
    GLREVCHARG boolean default false,
    primary key (GLVTSERIES, GLVHNO));
create table VATDtl (
    GLVTSERIES text not null, GLVHNO text not null, GLDREFNO text default '', GLDREFDT date, GLHSNCODE text,
    GLCATNAME text, GLTXSEQNO text, GLTAXRATE numeric default 0, GLCGSTRATE numeric default 0,
    GLIGSTRATE numeric default 0, GLTAXABLE numeric default 0, GLTAXAMT numeric default 0,
    GLCGSTAMT numeric default 0, GLIGSTAMT numeric default 0, GLADSCAMT numeric default 0,
    GLPOSTAMT numeric default 0, GLTOTQTY numeric default 0);

-- The rows of GetBilDetails (SI, PI, SR, PR; TrnType may name several), with the item's
-- category and its additional cess. The callers pass TaxTypeStr and TinFlag empty: all rows.
create function uspGetBillDetails("TrnType" text, "FromDate" timestamp, "ToDate" timestamp, "TaxTypeStr" text,
    "TinFlag" text, "pComp" text, "InclCrDrData" boolean)
returns table (InvNo text, EntryDate text, PartyWithoutAlias text, GST text, BillAmt numeric, Series text,
    BillNo text, RefNo text, GLDREFNO text, TranName text, RefDate text, RefDDate text, TaxableAmt numeric,
    TaxAmt numeric, CGSTAmt numeric, IGSTAmt numeric, VoucherAmt numeric, Qty numeric, AdScAmt numeric,
    StateCode text, StateName text, HSNCODE text, CatName text, TaxCode text, TaxRate numeric, CGSTRate numeric,
    IGSTRate numeric, TranDesc text, ReverseCharge boolean)
language sql stable as $$
select vh.GLVHNO, right(dtos(vh.GLDATE), 2) + '/' + substr(dtos(vh.GLDATE), 5, 2) + '/' + left(dtos(vh.GLDATE), 4),
    vh.GLACNAME, vh.GLGSTNO, abs(vh.GLAMOUNT), vh.GLVTSERIES, vh.GLVHNO, vh.GLREFNO, vd.GLDREFNO, vh.GLTRNTYPE,
    right(dtos(vh.GLREFDT), 2) + '/' + substr(dtos(vh.GLREFDT), 5, 2) + '/' + left(dtos(vh.GLREFDT), 4),
    right(dtos(vd.GLDREFDT), 2) + '/' + substr(dtos(vd.GLDREFDT), 5, 2) + '/' + left(dtos(vd.GLDREFDT), 4),
    sum(s.sign * vd.GLTAXABLE), sum(s.sign * vd.GLTAXAMT), sum(s.sign * vd.GLCGSTAMT), sum(s.sign * vd.GLIGSTAMT),
    sum(s.sign * vd.GLPOSTAMT), sum(s.sign * vd.GLTOTQTY), sum(s.sign * vd.GLADSCAMT),
    vh.GLSNSTCD, vh.GLSNSTATE, vd.GLHSNCODE, vd.GLCATNAME, left(vd.GLTXSEQNO, 3), vd.GLTAXRATE, vd.GLCGSTRATE,
    vd.GLIGSTRATE, vh.GLTRNTYPE, vh.GLREVCHARG
from VATHDR vh
    join VATDtl vd on vh.GLVTSERIES = vd.GLVTSERIES and vh.GLVHNO = vd.GLVHNO
    cross join lateral (select iif("InclCrDrData" and vh.GLTRNTYPE in ('SR', 'PR'), -1, 1) as sign) s
where occurs(vh.GLTRNTYPE, "TrnType") > 0 and vh.GLDATE >= "FromDate" and vh.GLDATE <= "ToDate"
group by vh.GLVTSERIES, vh.GLVHNO, vh.GLDATE, vh.GLACNAME, vh.GLGSTNO, vh.GLAMOUNT, vh.GLREFNO, vd.GLDREFNO,
    vh.GLTRNTYPE, vh.GLREFDT, vd.GLDREFDT, vd.GLTXSEQNO, vd.GLTAXRATE, vd.GLCGSTRATE, vd.GLIGSTRATE, vh.GLSNSTCD,
    vh.GLSNSTATE, vd.GLHSNCODE, vd.GLCATNAME, vh.GLREVCHARG
order by vh.GLDATE, vh.GLVTSERIES, vh.GLVHNO, vd.GLTAXRATE
$$;

-- The GST lines behind the ERP's SQL Server procedures, one table per kind, kept by transaction
-- alias and location. Columns are spelled as the Karvy lists carry them.
create table GSTSales ("TranAlias" text not null, "FKLocationID" bigint not null,
    "processgstin" text, "branchcode" text, "statecode" text, "CustomerName" text, "CustomerGSTIN" text,
    "InvoiceNo" text, "InvoiceDate" date, "Invoicevalue" numeric default 0, "pos" text, "StateName" text,
    "reverseCharge" text, "ecommerceGSTIN" text, "hsnsac" text, "taxablevalue" numeric default 0,
    "igstRate" numeric default 0, "igstAmount" numeric default 0, "cgstRate" numeric default 0,
    "cgstAmount" numeric default 0, "sgstRate" numeric default 0, "sgstAmount" numeric default 0,
    "advanceTax" text, "advanceDocumentNo" text, "quantity" numeric default 0, "uqc" text,
    "cessRate" numeric default 0, "cessAmount" numeric default 0, "utgstRate" numeric default 0,
    "utgstAmount" numeric default 0, "invType" text, "isgstinAvailable" text, "documentDate" text,
    "attractReverseCharge" text, "productID" text);
create table GSTSalesCrNote ("TranAlias" text not null, "FKLocationID" bigint not null,
    "processgstin" text, "branchcode" text, "GSTIN" text, "CustomerName" text, "Typeofnote" text,
    "RevisedDCNoteNo" text, "RevisedDCNoteDate" date, "RegType" text, "TotalDiffValue" numeric default 0,
    "ReasonForNote" text, "ReasonForNoteText" text, "TypeOfInvoice" text, "OrginalInvNo" text,
    "OrginalInvDate" date, "DiffValue" numeric default 0, "IGSTRate" numeric default 0,
    "IGSTAmount" numeric default 0, "CGSTRate" numeric default 0, "CGSTAmount" numeric default 0,
    "SGSTRate" numeric default 0, "SGSTAmount" numeric default 0, "UTGSTRate" numeric default 0,
    "UTGSTAmount" numeric default 0, "CessRate" numeric default 0, "CessAmount" numeric default 0, "Pos" text,
    "StateName" text);
create table GSTPurchase ("TranAlias" text not null, "FKLocationID" bigint not null,
    "processgstin" text, "branchcode" text, "gstinAvailable" text, "supplierGSTIN" text,
    "gstinInvoiceType" text, "supplierName" text, "InvoiceNo" text, "invoiceDate" date,
    "TotalTaxableValue" numeric default 0, "TotalInvoiceValue" numeric default 0,
    "TotalTaxITC" numeric default 0, "pos" text, "reverseCharge" text, "supplyreverseCharge" text,
    "hsnsac" text, "description" text, "quantity" numeric default 0, "uqc" text,
    "taxablevalue" numeric default 0, "igstRate" numeric default 0, "igstAmount" numeric default 0,
    "cgstRate" numeric default 0, "cgstAmount" numeric default 0, "sgstRate" numeric default 0,
    "sgstAmount" numeric default 0, "utgstRate" numeric default 0, "utgstAmount" numeric default 0,
    "cessRate" numeric default 0, "cessAmount" numeric default 0, "eligibilityForITC" text,
    "itcigstRate" numeric default 0, "itccgstRate" numeric default 0, "itcsgstRate" numeric default 0,
    "itcutgstRate" numeric default 0, "itcCessRate" numeric default 0);
create table GSTPurDrNote ("TranAlias" text not null, "FKLocationID" bigint not null,
    "processgstin" text, "branchcode" text, "GSTIN" text, "Typeofnote" text, "Name" text,
    "RevisedDCNoteNo" text, "RevisedDCNoteDate" date, "TotalDiffValue" numeric default 0,
    "Total_Tax_ITC" numeric default 0, "ReasonForNote" text, "ReasonForNoteText" text, "OrginalInvNo" text,
    "OrginalInvDate" date, "DiffValue" numeric default 0, "IGSTRate" numeric default 0,
    "IGSTAmount" numeric default 0, "CGSTRate" numeric default 0, "CGSTAmount" numeric default 0,
    "SGSTRate" numeric default 0, "SGSTAmount" numeric default 0, "UTGSTRate" numeric default 0,
    "UTGSTAmount" numeric default 0, "CessRate" numeric default 0, "CessAmount" numeric default 0,
    "eligibilityForITC" text, "ITCTotalIGST" numeric default 0, "ITCTotalCGST" numeric default 0,
    "ITCTotalSGST" numeric default 0, "ITCTotalUTGST" numeric default 0, "ITCTotalCess" numeric default 0);

-- The lines of that kind for that alias, location and date range; dates as dd/MM/yyyy text.
create function uspGetGSTSales("TranAlias" text, "DateFrom" timestamp, "DateUpto" timestamp, "FKLocationID" bigint,
    "FKUserID" bigint)
returns table (
    "processgstin" text, "branchcode" text, "statecode" text, "CustomerName" text, "CustomerGSTIN" text,
    "InvoiceNo" text, "InvoiceDate" text, "Invoicevalue" numeric, "pos" text, "StateName" text,
    "reverseCharge" text, "ecommerceGSTIN" text, "hsnsac" text, "taxablevalue" numeric, "igstRate" numeric,
    "igstAmount" numeric, "cgstRate" numeric, "cgstAmount" numeric, "sgstRate" numeric, "sgstAmount" numeric,
    "advanceTax" text, "advanceDocumentNo" text, "quantity" numeric, "uqc" text, "cessRate" numeric,
    "cessAmount" numeric, "utgstRate" numeric, "utgstAmount" numeric, "invType" text, "isgstinAvailable" text,
    "documentDate" text, "attractReverseCharge" text, "productID" text)
language sql stable as $$
select
    "processgstin", "branchcode", "statecode", "CustomerName", "CustomerGSTIN", "InvoiceNo",
    to_char("InvoiceDate", 'DD/MM/YYYY'), "Invoicevalue", "pos", "StateName", "reverseCharge",
    "ecommerceGSTIN", "hsnsac", "taxablevalue", "igstRate", "igstAmount", "cgstRate", "cgstAmount",
    "sgstRate", "sgstAmount", "advanceTax", "advanceDocumentNo", "quantity", "uqc", "cessRate", "cessAmount",
    "utgstRate", "utgstAmount", "invType", "isgstinAvailable", "documentDate", "attractReverseCharge",
    "productID"
from GSTSales l
where l."TranAlias" = uspGetGSTSales."TranAlias" and l."FKLocationID" = uspGetGSTSales."FKLocationID"
    and l."InvoiceDate" between uspGetGSTSales."DateFrom" and uspGetGSTSales."DateUpto"
order by l."InvoiceDate", l."InvoiceNo"
$$;
create function uspGetGSTSalesCrNote("TranAlias" text, "DateFrom" timestamp, "DateUpto" timestamp, "FKLocationID" bigint,
    "FKUserID" bigint)
returns table (
    "processgstin" text, "branchcode" text, "GSTIN" text, "CustomerName" text, "Typeofnote" text,
    "RevisedDCNoteNo" text, "RevisedDCNoteDate" text, "RegType" text, "TotalDiffValue" numeric,
    "ReasonForNote" text, "ReasonForNoteText" text, "TypeOfInvoice" text, "OrginalInvNo" text,
    "OrginalInvDate" text, "DiffValue" numeric, "IGSTRate" numeric, "IGSTAmount" numeric, "CGSTRate" numeric,
    "CGSTAmount" numeric, "SGSTRate" numeric, "SGSTAmount" numeric, "UTGSTRate" numeric,
    "UTGSTAmount" numeric, "CessRate" numeric, "CessAmount" numeric, "Pos" text, "StateName" text)
language sql stable as $$
select
    "processgstin", "branchcode", "GSTIN", "CustomerName", "Typeofnote", "RevisedDCNoteNo",
    to_char("RevisedDCNoteDate", 'DD/MM/YYYY'), "RegType", "TotalDiffValue", "ReasonForNote",
    "ReasonForNoteText", "TypeOfInvoice", "OrginalInvNo", to_char("OrginalInvDate", 'DD/MM/YYYY'),
    "DiffValue", "IGSTRate", "IGSTAmount", "CGSTRate", "CGSTAmount", "SGSTRate", "SGSTAmount", "UTGSTRate",
    "UTGSTAmount", "CessRate", "CessAmount", "Pos", "StateName"
from GSTSalesCrNote l
where l."TranAlias" = uspGetGSTSalesCrNote."TranAlias" and l."FKLocationID" = uspGetGSTSalesCrNote."FKLocationID"
    and l."RevisedDCNoteDate" between uspGetGSTSalesCrNote."DateFrom" and uspGetGSTSalesCrNote."DateUpto"
order by l."RevisedDCNoteDate", l."RevisedDCNoteNo"
$$;
create function uspGetGSTPurchase("TranAlias" text, "DateFrom" timestamp, "DateUpto" timestamp, "FKLocationID" bigint,
    "FKUserID" bigint)
returns table (
    "processgstin" text, "branchcode" text, "gstinAvailable" text, "supplierGSTIN" text,
    "gstinInvoiceType" text, "supplierName" text, "InvoiceNo" text, "invoiceDate" text,
    "TotalTaxableValue" numeric, "TotalInvoiceValue" numeric, "TotalTaxITC" numeric, "pos" text,
    "reverseCharge" text, "supplyreverseCharge" text, "hsnsac" text, "description" text, "quantity" numeric,
    "uqc" text, "taxablevalue" numeric, "igstRate" numeric, "igstAmount" numeric, "cgstRate" numeric,
    "cgstAmount" numeric, "sgstRate" numeric, "sgstAmount" numeric, "utgstRate" numeric,
    "utgstAmount" numeric, "cessRate" numeric, "cessAmount" numeric, "eligibilityForITC" text,
    "itcigstRate" numeric, "itccgstRate" numeric, "itcsgstRate" numeric, "itcutgstRate" numeric,
    "itcCessRate" numeric)
language sql stable as $$
select
    "processgstin", "branchcode", "gstinAvailable", "supplierGSTIN", "gstinInvoiceType", "supplierName",
    "InvoiceNo", to_char("invoiceDate", 'DD/MM/YYYY'), "TotalTaxableValue", "TotalInvoiceValue",
    "TotalTaxITC", "pos", "reverseCharge", "supplyreverseCharge", "hsnsac", "description", "quantity", "uqc",
    "taxablevalue", "igstRate", "igstAmount", "cgstRate", "cgstAmount", "sgstRate", "sgstAmount", "utgstRate",
    "utgstAmount", "cessRate", "cessAmount", "eligibilityForITC", "itcigstRate", "itccgstRate", "itcsgstRate",
    "itcutgstRate", "itcCessRate"
from GSTPurchase l
where l."TranAlias" = uspGetGSTPurchase."TranAlias" and l."FKLocationID" = uspGetGSTPurchase."FKLocationID"
    and l."invoiceDate" between uspGetGSTPurchase."DateFrom" and uspGetGSTPurchase."DateUpto"
order by l."invoiceDate", l."InvoiceNo"
$$;
create function uspGetGSTPurDrNote("TranAlias" text, "DateFrom" timestamp, "DateUpto" timestamp, "FKLocationID" bigint,
    "FKUserID" bigint)
returns table (
    "processgstin" text, "branchcode" text, "GSTIN" text, "Typeofnote" text, "Name" text,
    "RevisedDCNoteNo" text, "RevisedDCNoteDate" text, "TotalDiffValue" numeric, "Total_Tax_ITC" numeric,
    "ReasonForNote" text, "ReasonForNoteText" text, "OrginalInvNo" text, "OrginalInvDate" text,
    "DiffValue" numeric, "IGSTRate" numeric, "IGSTAmount" numeric, "CGSTRate" numeric, "CGSTAmount" numeric,
    "SGSTRate" numeric, "SGSTAmount" numeric, "UTGSTRate" numeric, "UTGSTAmount" numeric, "CessRate" numeric,
    "CessAmount" numeric, "eligibilityForITC" text, "ITCTotalIGST" numeric, "ITCTotalCGST" numeric,
    "ITCTotalSGST" numeric, "ITCTotalUTGST" numeric, "ITCTotalCess" numeric)
language sql stable as $$
select
    "processgstin", "branchcode", "GSTIN", "Typeofnote", "Name", "RevisedDCNoteNo",
    to_char("RevisedDCNoteDate", 'DD/MM/YYYY'), "TotalDiffValue", "Total_Tax_ITC", "ReasonForNote",
    "ReasonForNoteText", "OrginalInvNo", to_char("OrginalInvDate", 'DD/MM/YYYY'), "DiffValue", "IGSTRate",
    "IGSTAmount", "CGSTRate", "CGSTAmount", "SGSTRate", "SGSTAmount", "UTGSTRate", "UTGSTAmount", "CessRate",
    "CessAmount", "eligibilityForITC", "ITCTotalIGST", "ITCTotalCGST", "ITCTotalSGST", "ITCTotalUTGST",
    "ITCTotalCess"
from GSTPurDrNote l
where l."TranAlias" = uspGetGSTPurDrNote."TranAlias" and l."FKLocationID" = uspGetGSTPurDrNote."FKLocationID"
    and l."RevisedDCNoteDate" between uspGetGSTPurDrNote."DateFrom" and uspGetGSTPurDrNote."DateUpto"
order by l."RevisedDCNoteDate", l."RevisedDCNoteNo"
$$;
