-- The example's one table (example/): the records of the bTwin scale type.
CREATE TABLE TradeInfo_bTwin (
    SequenceNumber varchar(20) PRIMARY KEY,
    PLUCode varchar(20),
    Weight numeric(10, 3),
    Amount numeric(10, 2)
);
