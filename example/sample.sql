-- A small data set for the example and the tests; it replaces whatever the tables hold.
SET client_min_messages = warning;
TRUNCATE resources.employee, resources.contactidentity, billing.billtype, billing.account, billing.serviceoptions,
    billing.lineitemsetup, billing.collections CASCADE;

INSERT INTO resources.employee VALUES
    ('MGR1', 'Maria Lopez'), ('MGR2', 'Noah Grant'), ('CO1', 'Carl Owens'), ('CO2', 'Dana Reyes');

INSERT INTO resources.contactidentity VALUES
    (11, 'Acme', '', 'Recovery', true),
    (12, 'Baxter', 'and', 'Sons', true),
    (13, 'John', 'Q', 'Public', false);

INSERT INTO billing.billtype VALUES (1, 'Regular'), (2, 'Final');
INSERT INTO billing.serviceoptions VALUES (1, 'WATER'), (2, 'SEWER');
INSERT INTO billing.lineitemsetup VALUES
    (1, 'WTR', 'Charge', 'Water usage', 0),
    (2, 'SWR', 'Charge', 'Sewer service', 0);

INSERT INTO billing.account VALUES
    (10, '100-0010', 'Alice Adams', '12 Elm St', 'N', 'C1', 'R1'),
    (11, '100-0011', 'Bob Brown', '34 Oak Ave', 'Y', 'C1', 'R2'),
    (12, '100-0012', 'Cora Cole', '56 Pine Rd', 'N', 'C2', 'R1');

INSERT INTO billing.accountservice VALUES (1, 10, 1), (2, 10, 2), (3, 11, 1), (4, 12, 2);

INSERT INTO billing.bill (billkey, accountkey, billtypekey, duedate, principaltotalamount) VALUES
    (1000, 10, 1, '2026-09-01', 120.00),
    (1001, 10, 1, '2026-10-01', 135.00),
    (1002, 11, 1, '2026-10-01', 60.00),
    (1003, 12, 2, '2026-10-15', 30.00);

INSERT INTO billing.lineitem (lineitemkey, billkey, accountservicekey, lineitemsetupkey, lineitemamt, pradjamt, prpayamt,
    penamt, otheramt, transferamt) VALUES
    (5000, 1000, 1, 1, 80.00, 0, -20.00, 5.00, 2.50, 10.00),
    (5001, 1000, 2, 2, 40.00, -5.00, 0, 0, 0, 0),
    (5002, 1001, 1, 1, 90.00, 0, 0, 4.50, 0, 0),
    (5003, 1001, 2, 2, 45.00, 0, 0, 0, 0, 0),
    (5004, 1002, 3, 1, 60.00, 0, 0, 0, 0, 0),
    (5005, 1003, 4, 2, 30.00, 0, 0, 0, 0, 0);

-- 103 is an older record of account 10 whose only line item moved on to 100: nothing is left in it.
INSERT INTO billing.collections VALUES
    (100, 10, '2026-10-20', 'Level 2', '2026-11-01', '2026-12-01', 'MGR1', 'CO1', NULL),
    (101, 11, '2026-10-25', 'Level 1', '2026-11-05', '2026-12-05', 'MGR1', NULL, 11),
    (102, 12, '2026-11-02', 'Level 1', '2026-11-10', '2026-12-10', 'MGR2', 'CO1', NULL),
    (103, 10, '2026-09-15', 'Level 1', '2026-09-20', '2026-10-20', 'MGR1', 'CO2', NULL);

INSERT INTO billing.lineitempendingstates VALUES
    (1, 5000, 103), (2, 5000, 100), (3, 5001, 100), (4, 5002, 100), (5, 5004, 101), (6, 5005, 102);
