-- Tables of the Welririx Billing collections applets and of the Resources module they read.
CREATE SCHEMA billing;
CREATE SCHEMA resources;

CREATE TABLE resources.employee (
    employeeid varchar(20) PRIMARY KEY,
    name varchar(100) NOT NULL
);

CREATE TABLE resources.contactidentity (
    identitykey integer PRIMARY KEY,
    firstname varchar(50) NOT NULL DEFAULT '',
    middlename varchar(50) NOT NULL DEFAULT '',
    lastname varchar(50) NOT NULL DEFAULT '',
    iscollectionsagency boolean NOT NULL DEFAULT false
);

CREATE TABLE billing.billtype (
    billtypekey integer PRIMARY KEY,
    billtype varchar(30) NOT NULL
);

CREATE TABLE billing.account (
    accountkey integer PRIMARY KEY,
    accountnumber varchar(30) NOT NULL,
    custdesc varchar(100) NOT NULL DEFAULT '',
    serviceaddress varchar(200) NOT NULL DEFAULT '',
    lienexempt varchar(1) NOT NULL DEFAULT 'N',
    cycle varchar(10),
    route varchar(10)
);

CREATE TABLE billing.bill (
    billkey integer PRIMARY KEY,
    accountkey integer NOT NULL REFERENCES billing.account,
    billtypekey integer NOT NULL REFERENCES billing.billtype,
    duedate date NOT NULL,
    principaltotalamount numeric(12,2) NOT NULL DEFAULT 0,
    penamt numeric(12,2) NOT NULL DEFAULT 0,
    lienamt numeric(12,2) NOT NULL DEFAULT 0,
    dlnqamt numeric(12,2) NOT NULL DEFAULT 0
);

CREATE TABLE billing.serviceoptions (
    serviceoptionskey integer PRIMARY KEY,
    code varchar(20) NOT NULL
);

CREATE TABLE billing.accountservice (
    accountservicekey integer PRIMARY KEY,
    accountkey integer NOT NULL REFERENCES billing.account,
    serviceoptionskey integer NOT NULL REFERENCES billing.serviceoptions
);

-- typeindicator: 0 charge, 1 deposit payment, 2 deposit credit, 3 interest on deposit, 4 deposit refund
CREATE TABLE billing.lineitemsetup (
    lineitemsetupkey integer PRIMARY KEY,
    lineitem varchar(20) NOT NULL,
    lineitemtype varchar(20) NOT NULL,
    description varchar(100) NOT NULL DEFAULT '',
    typeindicator integer NOT NULL DEFAULT 0
);

-- Adjustments and payments are signed: a payment is negative.
CREATE TABLE billing.lineitem (
    lineitemkey bigint PRIMARY KEY,
    billkey integer NOT NULL REFERENCES billing.bill,
    accountservicekey integer NOT NULL REFERENCES billing.accountservice,
    lineitemsetupkey integer NOT NULL REFERENCES billing.lineitemsetup,
    lineitemamt numeric(12,2) NOT NULL DEFAULT 0,
    pradjamt numeric(12,2) NOT NULL DEFAULT 0,
    prpayamt numeric(12,2) NOT NULL DEFAULT 0,
    penamt numeric(12,2) NOT NULL DEFAULT 0,
    peadjamt numeric(12,2) NOT NULL DEFAULT 0,
    pepayamt numeric(12,2) NOT NULL DEFAULT 0,
    otheramt numeric(12,2) NOT NULL DEFAULT 0,
    transferamt numeric(12,2) NOT NULL DEFAULT 0
);

CREATE TABLE billing.collections (
    collectionskey integer PRIMARY KEY,
    accountkey integer NOT NULL REFERENCES billing.account,
    collectionsdate date NOT NULL,
    delinquencylevel varchar(30) NOT NULL DEFAULT '',
    milestoneentrydate date,
    milestoneduedate date,
    collectionsmanager varchar(20) REFERENCES resources.employee,
    collectionscreditofficer varchar(20) REFERENCES resources.employee,
    collectionsagency integer REFERENCES resources.contactidentity
);

-- A line item belongs to the collections record of its latest pending state (highest key).
CREATE TABLE billing.lineitempendingstates (
    lineitempendingstateskey integer PRIMARY KEY,
    lineitemkey bigint NOT NULL REFERENCES billing.lineitem,
    collectionskey integer NOT NULL REFERENCES billing.collections
);
