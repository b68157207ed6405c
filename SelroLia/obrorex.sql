-- obrorex.mdb schema and seed rows, in SQLite syntax. Off Windows the Jet OLE DB stand-in (stubs/OleDb) runs this
-- script once to make <InstallRoot>obrorex.mdb when that file is absent (embedded as SelroLia.obrorex.sql).
-- Types as the stand-in hands them to the code (Jet's types): INT/INTEGER -> Int32, BOOLEAN -> Boolean (stored 1/0),
-- CURRENCY -> Decimal, DOUBLE -> Double, DATETIME -> DateTime (stored ISO), TEXT -> String.
-- Booleans are Jet Yes/No fields: never Null (a Null written becomes 0 through ON CONFLICT REPLACE).
-- Text columns are COLLATE NOCASE: Jet compares and sorts text case-insensitively.
-- Keys: every table the code saves through OleDbCommandBuilder (adapter.Update) has a primary key.

-- One row per option: Options.initialize converts value by dataType (Int16, Int32, anything else = string).
CREATE TABLE options (
  name      TEXT COLLATE NOCASE PRIMARY KEY,
  value     TEXT COLLATE NOCASE NOT NULL DEFAULT '',
  dataType  TEXT COLLATE NOCASE NOT NULL DEFAULT 'String'
);

CREATE TABLE States (
  id TEXT COLLATE NOCASE PRIMARY KEY
);

CREATE TABLE ExpenseTypes (
  expType     TEXT COLLATE NOCASE NOT NULL,
  description TEXT COLLATE NOCASE NOT NULL,
  PRIMARY KEY (expType, description)
);

CREATE TABLE Expenses (
  rvExpEntryId      INT PRIMARY KEY,
  rvExpContactId    TEXT COLLATE NOCASE,
  rvExpContactType  TEXT COLLATE NOCASE,
  rvExpDate         DATETIME,
  rvExpCategory     TEXT COLLATE NOCASE,
  rvExpType         TEXT COLLATE NOCASE,
  rvExpAmount       CURRENCY,
  rvExpPayment      TEXT COLLATE NOCASE,
  rvExpVendor       TEXT COLLATE NOCASE,
  rvExpCity         TEXT COLLATE NOCASE,
  rvExpAttendees    TEXT COLLATE NOCASE,
  rvExpNotes        TEXT COLLATE NOCASE
);
CREATE INDEX ExpensesContact ON Expenses (rvExpContactId);

CREATE TABLE Links (
  RVLinkId    INT PRIMARY KEY,
  RVLinkUrl   TEXT COLLATE NOCASE,
  RVLinkName  TEXT COLLATE NOCASE
);

CREATE TABLE Properties (
  contactId                   TEXT COLLATE NOCASE,
  RVPiPropertyId              INT PRIMARY KEY,
  RVPiContactType             TEXT COLLATE NOCASE,
  RVPiAddress                 TEXT COLLATE NOCASE DEFAULT '',
  RVPiCity                    TEXT COLLATE NOCASE DEFAULT '',
  RVPiState                   TEXT COLLATE NOCASE DEFAULT '',
  RVPiZip                     TEXT COLLATE NOCASE DEFAULT '',
  RVPiStatus                  TEXT COLLATE NOCASE,
  RVPiDevelopment             TEXT COLLATE NOCASE DEFAULT '',
  RVPiNeighborhood            TEXT COLLATE NOCASE,
  RVPiTypeOfBuilding          TEXT COLLATE NOCASE,
  RVPiTypeOfHome              TEXT COLLATE NOCASE,
  RVPiBuildingCondition       TEXT COLLATE NOCASE,
  RVPiParking                 TEXT COLLATE NOCASE,
  RVPiAmenities               TEXT COLLATE NOCASE,
  RVPiExposure                TEXT COLLATE NOCASE,
  RVPiDen                     TEXT COLLATE NOCASE,
  RVPiHighPrice               CURRENCY,
  RVPiLowPrice                CURRENCY,
  RVPiTaxes                   CURRENCY,
  RVPiAssociationFees         CURRENCY,
  RVPiNumBaths                DOUBLE,
  RVPiNumBeds                 INT,
  RVPiSquareFootage           INT,
  RVPiNotes                   TEXT COLLATE NOCASE,
  RVPiOpenHouseDateId         TEXT COLLATE NOCASE,
  RVPiVirtualTourDateId       TEXT COLLATE NOCASE,
  RVPiSaleSignId              TEXT COLLATE NOCASE,
  RVPiOpenHouseSignId         TEXT COLLATE NOCASE,
  RVPiAdPlacedId              TEXT COLLATE NOCASE,
  RVPiMLSListingId            TEXT COLLATE NOCASE,
  RVPiPreApprovalFormId       TEXT COLLATE NOCASE,
  RVPiPropertyDisclosureId    TEXT COLLATE NOCASE,
  RVPiLeadPaintId             TEXT COLLATE NOCASE,
  RVPiHeatingCertificateId    TEXT COLLATE NOCASE,
  RVPiZoningCertificateId     TEXT COLLATE NOCASE,
  RVPiCondoDocsId             TEXT COLLATE NOCASE,
  RVPiContingencyFormId       TEXT COLLATE NOCASE,
  RVPiMoveOutFormId           TEXT COLLATE NOCASE,
  RVPiVirtualTourSelectedId   TEXT COLLATE NOCASE,
  RVPiListingExpireId         TEXT COLLATE NOCASE
);
CREATE INDEX PropertiesContact ON Properties (contactId);

CREATE TABLE BuyerOffers (
  contactId                           TEXT COLLATE NOCASE,
  RVBOfferId                          INT PRIMARY KEY,
  RVBOfferStatus                      TEXT COLLATE NOCASE,
  RVBOfferStatusReason                TEXT COLLATE NOCASE,
  RVBOfferInitialized                 BOOLEAN NOT NULL ON CONFLICT REPLACE DEFAULT 0,
  RVBOfferMLS                         TEXT COLLATE NOCASE,
  RVBOfferAddress                     TEXT COLLATE NOCASE DEFAULT '',
  RVBOfferCity                        TEXT COLLATE NOCASE DEFAULT '',
  RVBOfferState                       TEXT COLLATE NOCASE DEFAULT '',
  RVBOfferZip                         TEXT COLLATE NOCASE DEFAULT '',
  RVBOfferListingAgentId              TEXT COLLATE NOCASE,
  RVBOfferSellingAgentId              TEXT COLLATE NOCASE,
  RVBOfferAttorneyId                  TEXT COLLATE NOCASE,
  RVBOfferInitialOffer                INT,
  RVBOfferAcceptedPrice               CURRENCY,
  RVBOfferInitialEarnestMoney         CURRENCY,
  RVBOfferAdditionalEarnestMoney      CURRENCY,
  RVBOfferCommissionAmount            CURRENCY,
  RVBOfferDate                        DATETIME,
  RVBOfferAcceptedDate                DATETIME,
  RVBOfferCommissionPercentage        DOUBLE DEFAULT 0,
  RVBOfferInitialEarnestMoneyHolder   TEXT COLLATE NOCASE,
  RVBOfferEscrowBank                  TEXT COLLATE NOCASE,
  RVBOfferEscrowAccountNumber         TEXT COLLATE NOCASE,
  RVBOfferContingencies               TEXT COLLATE NOCASE,
  RVBOfferNotes                       TEXT COLLATE NOCASE,
  RVBOfferPrivateNotes                TEXT COLLATE NOCASE,
  RVBOfferEarnestMoneyReceivedDate    TEXT COLLATE NOCASE,
  RVBOfferInspectionId                TEXT COLLATE NOCASE,
  RVBOfferWalkThroughId               TEXT COLLATE NOCASE,
  RVBOfferClosingId                   TEXT COLLATE NOCASE,
  RVBOfferEarnestMoneyId              TEXT COLLATE NOCASE,
  RVBOfferMoveInId                    TEXT COLLATE NOCASE,
  RVBOfferMoveInProcedureId           TEXT COLLATE NOCASE,
  RVBOfferAttorneyReviewId            TEXT COLLATE NOCASE,
  RVBOfferPropertyDisclosureId        TEXT COLLATE NOCASE,
  RVBOfferLeadPaintId                 TEXT COLLATE NOCASE,
  RVBOfferHeatingId                   TEXT COLLATE NOCASE,
  RVBOfferZoningId                    TEXT COLLATE NOCASE,
  RVBOfferCondoDocsId                 TEXT COLLATE NOCASE,
  RVBOfferContingencyId               TEXT COLLATE NOCASE,
  RVBOfferMoveInFormId                TEXT COLLATE NOCASE
);
CREATE INDEX BuyerOffersContact ON BuyerOffers (contactId);

CREATE TABLE SellerOffers (
  contactId                           TEXT COLLATE NOCASE,
  RVSOfferId                          INT PRIMARY KEY,
  RVSOfferStatus                      TEXT COLLATE NOCASE,
  RVSOfferStatusReason                TEXT COLLATE NOCASE,
  RVSOfferInitialized                 BOOLEAN NOT NULL ON CONFLICT REPLACE DEFAULT 0,
  RVSOfferMLS                         TEXT COLLATE NOCASE,
  RVSOfferAddress                     TEXT COLLATE NOCASE DEFAULT '',
  RVSOfferCity                        TEXT COLLATE NOCASE DEFAULT '',
  RVSOfferState                       TEXT COLLATE NOCASE DEFAULT '',
  RVSOfferZip                         TEXT COLLATE NOCASE DEFAULT '',
  RVSOfferListingAgentId              TEXT COLLATE NOCASE,
  RVSOfferSellingAgentId              TEXT COLLATE NOCASE,
  RVSOfferAttorneyId                  TEXT COLLATE NOCASE,
  RVSOfferInitialOffer                INT,
  RVSOfferAcceptedPrice               CURRENCY,
  RVSOfferInitialEarnestMoney         CURRENCY,
  RVSOfferAdditionalEarnestMoney      CURRENCY,
  RVSOfferCommissionAmount            CURRENCY,
  RVSOfferDate                        DATETIME,
  RVSOfferAcceptedDate                DATETIME,
  RVSOfferCommissionPercentage        DOUBLE DEFAULT 0,
  RVSOfferInitialEarnestMoneyHolder   TEXT COLLATE NOCASE,
  RVSOfferEscrowBank                  TEXT COLLATE NOCASE,
  RVSOfferEscrowAccountNumber         TEXT COLLATE NOCASE,
  RVSOfferContingencies               TEXT COLLATE NOCASE,
  RVSOfferNotes                       TEXT COLLATE NOCASE,
  RVSOfferPrivateNotes                TEXT COLLATE NOCASE,
  RVSOfferEarnestMoneyReceivedDate    TEXT COLLATE NOCASE,
  RVSOfferInspectionId                TEXT COLLATE NOCASE,
  RVSOfferWalkThroughId               TEXT COLLATE NOCASE,
  RVSOfferClosingId                   TEXT COLLATE NOCASE,
  RVSOfferEarnestMoneyId              TEXT COLLATE NOCASE,
  RVSOfferMoveInId                    TEXT COLLATE NOCASE,
  RVSOfferMoveInProcedureId           TEXT COLLATE NOCASE,
  RVSOfferAttorneyReviewId            TEXT COLLATE NOCASE,
  RVSOfferPropertyDisclosureId        TEXT COLLATE NOCASE,
  RVSOfferLeadPaintId                 TEXT COLLATE NOCASE,
  RVSOfferHeatingId                   TEXT COLLATE NOCASE,
  RVSOfferZoningId                    TEXT COLLATE NOCASE,
  RVSOfferCondoDocsId                 TEXT COLLATE NOCASE,
  RVSOfferContingencyId               TEXT COLLATE NOCASE,
  RVSOfferMoveInFormId                TEXT COLLATE NOCASE
);
CREATE INDEX SellerOffersContact ON SellerOffers (contactId);

-- RVLOfferType: 'L' lessor, 'R' lessee; ids are unique over both types (max+1 over the table).
CREATE TABLE LeaseOffers (
  RVLOfferContactId             TEXT COLLATE NOCASE,
  RVLOfferId                    INT PRIMARY KEY,
  RVLOfferType                  TEXT COLLATE NOCASE,
  RVLOfferStatus                TEXT COLLATE NOCASE,
  RVLOfferStatusReason          TEXT COLLATE NOCASE,
  RVLOfferAddress               TEXT COLLATE NOCASE DEFAULT '',
  RVLOfferCity                  TEXT COLLATE NOCASE DEFAULT '',
  RVLOfferState                 TEXT COLLATE NOCASE DEFAULT '',
  RVLOfferZip                   TEXT COLLATE NOCASE DEFAULT '',
  RVLOfferListingAgentId        TEXT COLLATE NOCASE,
  RVLOfferSellerAgentId         TEXT COLLATE NOCASE,
  RVLOfferInitialOffer          CURRENCY,
  RVLOfferAcceptedPrice         CURRENCY,
  RVLOfferInitialDeposit        CURRENCY,
  RVLOfferAdditionalDeposit     CURRENCY,
  RVLOfferCommissionAmount      CURRENCY,
  RVLOfferDate                  DATETIME,
  RVLOfferAcceptedDate          DATETIME,
  RVLOfferCommissionPercentage  DOUBLE DEFAULT 0,
  RVLOfferInitialDepositHolder  TEXT COLLATE NOCASE,
  RVLOfferContingencies         TEXT COLLATE NOCASE,
  RVLOfferNotes                 TEXT COLLATE NOCASE,
  RVLOfferPrivateNotes          TEXT COLLATE NOCASE,
  RVLOfferDepositReceivedDate   TEXT COLLATE NOCASE,
  RVLOfferClosingId             TEXT COLLATE NOCASE,
  RVLOfferDepositId             TEXT COLLATE NOCASE,
  RVLOfferMoveInId              TEXT COLLATE NOCASE,
  RVLOfferMoveInProcedureId     TEXT COLLATE NOCASE,
  RVLOfferPropertyDisclosureId  TEXT COLLATE NOCASE,
  RVLOfferLeadPaintId           TEXT COLLATE NOCASE,
  RVLOfferHeatingId             TEXT COLLATE NOCASE,
  RVLOfferCondoDocsId           TEXT COLLATE NOCASE,
  RVLOfferContingencyId         TEXT COLLATE NOCASE,
  RVLOfferMoveInFormId          TEXT COLLATE NOCASE
);
CREATE INDEX LeaseOffersContact ON LeaseOffers (RVLOfferContactId);

-- One row per buyer/lessee contact.
CREATE TABLE SearchCriterias (
  contactId              TEXT COLLATE NOCASE PRIMARY KEY,
  RVSCLOWPRICE           CURRENCY,
  RVSCHIGHPRICE          CURRENCY,
  RVSCNUMBATHS           DOUBLE,
  RVSCNUMBEDS            INT,
  RVSCSQUAREFOOTAGE      INT,
  RVSCDEN                BOOLEAN NOT NULL ON CONFLICT REPLACE DEFAULT 0,
  RVSCTYPEOFHOME         TEXT COLLATE NOCASE,
  RVSCTYPEOFBUILDING     TEXT COLLATE NOCASE,
  RVSCBUILDINGCONDITION  TEXT COLLATE NOCASE,
  RVSCPARKING            TEXT COLLATE NOCASE,
  RVSCAMENITIES          TEXT COLLATE NOCASE,
  RVSCEXPOSURE           TEXT COLLATE NOCASE,
  RVSCNEIGHBORHOODS      TEXT COLLATE NOCASE,
  RVSCPETS               TEXT COLLATE NOCASE,
  RVSCNOTES              TEXT COLLATE NOCASE
);

-- One row per buyer/lessee contact.
CREATE TABLE BuyerFinancialInfo (
  contactId                 TEXT COLLATE NOCASE PRIMARY KEY,
  RVBuyerSalary             CURRENCY,
  RVBuyerOtherIncome        CURRENCY,
  RVBuyerMonthlyExpenses    CURRENCY,
  RVBuyerMortgageBudget     CURRENCY,
  RVBuyerHousingCost        CURRENCY,
  RVBuyerDownPayment        CURRENCY,
  RVBuyerSellingHome        BOOLEAN NOT NULL ON CONFLICT REPLACE DEFAULT 0,
  RVBuyerTimeAtCompany      TEXT COLLATE NOCASE,
  RVBuyerTypeOfOtherIncome  TEXT COLLATE NOCASE,
  RVBuyerCurrentHousing     TEXT COLLATE NOCASE,
  RVBuyerNotes              TEXT COLLATE NOCASE,
  RVBuyerCreditScore        TEXT COLLATE NOCASE,
  RVBuyerTypeOfWork         TEXT COLLATE NOCASE
);

-- The communication log (email log); written by plain INSERTs only.
CREATE TABLE ContactEmails (
  EntryId      TEXT COLLATE NOCASE,
  ItemDate     DATETIME,
  Subject      TEXT COLLATE NOCASE,
  "To"         TEXT COLLATE NOCASE,
  CC           TEXT COLLATE NOCASE,
  BCC          TEXT COLLATE NOCASE,
  UserSent     BOOLEAN NOT NULL ON CONFLICT REPLACE DEFAULT 0,
  "From"       TEXT COLLATE NOCASE,
  Attachments  BOOLEAN NOT NULL ON CONFLICT REPLACE DEFAULT 0,
  Importance   TEXT COLLATE NOCASE,
  Flag         TEXT COLLATE NOCASE
);
CREATE INDEX ContactEmailsEntryId ON ContactEmails (EntryId);

CREATE TABLE DistributionLists (
  RVDLId             INTEGER PRIMARY KEY AUTOINCREMENT,
  RVDLName           TEXT COLLATE NOCASE,
  RVDLContactType    TEXT COLLATE NOCASE,
  RVDLContactStatus  TEXT COLLATE NOCASE,
  RVDLFilter         TEXT COLLATE NOCASE,
  RVDLFilterParam    TEXT COLLATE NOCASE
);

-- Custom field definitions; a NULL area marks an unfinished row.
CREATE TABLE CustomFields (
  rvCustomEntryId  INTEGER PRIMARY KEY AUTOINCREMENT,
  rvCustomArea     TEXT COLLATE NOCASE,
  rvCustomSubArea  TEXT COLLATE NOCASE,
  rvCustomType     TEXT COLLATE NOCASE,
  rvCustomName     TEXT COLLATE NOCASE,
  rvCustomValues   TEXT COLLATE NOCASE,
  rvCustomOrder    INT,
  rvCustomEnabled  BOOLEAN NOT NULL ON CONFLICT REPLACE DEFAULT 0
);

-- One value per contact (and sub item) per custom field; rvCustomFieldId = CustomFields.rvCustomEntryId.
CREATE TABLE CustomFieldsValues (
  rvCustomEntryId     INTEGER PRIMARY KEY AUTOINCREMENT,
  rvCustomContactId   TEXT COLLATE NOCASE,
  rvCustomSubId       TEXT COLLATE NOCASE,
  rvCustomFieldId     INT,
  rvCustomFieldValue  TEXT COLLATE NOCASE
);
CREATE INDEX CustomFieldsValuesContact ON CustomFieldsValues (rvCustomContactId);

-- Written by installLicense only; no row until a valid licence is installed. All fields are text (hashed as text).
CREATE TABLE License (
  id                INTEGER PRIMARY KEY AUTOINCREMENT,
  firstName         TEXT,
  lastName          TEXT,
  email             TEXT,
  numContacts       TEXT,
  demo              TEXT,
  RVLicenseKey      TEXT,
  RVLicenseVersion  TEXT
);

-- installDir is replaced in memory at start by the registry InstallRoot (never written back);
-- logDirectory '' = the current directory until the first PST install sets it to InstallRoot.
INSERT INTO options (name, value, dataType) VALUES
  ('version',              '1.0',     'String'),
  ('gcRunFactor',          '50',      'Int16'),
  ('installDir',           '',        'String'),
  ('logDirectory',         '',        'String'),
  ('logLevel',             '5',       'Int32'),
  ('pageLogLevel',         '0',       'Int32'),
  ('jumboAlertAmt',        '322,700', 'String'),
  ('rvStartPage',          'agenda',  'String'),
  ('RVOptionMapUrl',       'Yahoo! Maps', 'String'),
  ('YahooMapLink',         'http://maps.yahoo.com/maps_result?addr=!ADDRESS!&csz=!CITY!+!STATE!+!ZIP!', 'String'),
  ('MapquestMapLink',      'http://www.mapquest.com/maps/map.adp?address=!ADDRESS!&city=!CITY!&state=!STATE!&zipcode=!ZIP!', 'String'),
  ('MSNMapLink',           'http://maps.msn.com/map.aspx?strt1=!ADDRESS!&city1=!CITY!&stnm1=!STATE!&zipc1=!ZIP!', 'String'),
  ('RVDefaultState',       'IL',      'String'),
  ('buyerFilter',          'all|',    'String'),
  ('sellerFilter',         'all|',    'String'),
  ('renterFilter',         'all|',    'String'),
  ('lessorFilter',         'all|',    'String'),
  ('agentFilter',          'all|',    'String'),
  ('otherFilter',          'all|',    'String'),
  ('personalFilter',       'all|',    'String'),
  ('customFilter',         'all|',    'String'),
  ('buyerSort',            'name|false', 'String'),
  ('sellerSort',           'name|false', 'String'),
  ('renterSort',           'name|false', 'String'),
  ('lessorSort',           'name|false', 'String'),
  ('agentSort',            'name|false', 'String'),
  ('otherSort',            'name|false', 'String'),
  ('personalSort',         'name|false', 'String'),
  ('customSort',           'name|false', 'String'),
  ('showInbox',            'true',    'String'),
  ('customContactName',    'Custom',  'String'),
  ('contactsMenuChoices',  'buyers:1|sellers:1|renters:1|lessors:1|agents:1|others:1|personal:1|custom:1', 'String'),
  ('nameSortOrder',        '',        'String'),
  ('maxContactsShown',     '20',      'String'),
  ('newContactMailParser', '',        'String');

INSERT INTO States (id) VALUES
  ('AK'),('AL'),('AR'),('AZ'),('CA'),('CO'),('CT'),('DC'),('DE'),('FL'),('GA'),('HI'),('IA'),('ID'),('IL'),('IN'),('KS'),
  ('KY'),('LA'),('MA'),('MD'),('ME'),('MI'),('MN'),('MO'),('MS'),('MT'),('NC'),('ND'),('NE'),('NH'),('NJ'),('NM'),('NV'),
  ('NY'),('OH'),('OK'),('OR'),('PA'),('RI'),('SC'),('SD'),('TN'),('TX'),('UT'),('VA'),('VT'),('WA'),('WI'),('WV'),('WY');

INSERT INTO ExpenseTypes (expType, description) VALUES
  ('category', 'Advertising'), ('category', 'Marketing'), ('category', 'Office'), ('category', 'Open House'),
  ('category', 'Travel'), ('category', 'Other'),
  ('type', 'Consulting'), ('type', 'Meals'), ('type', 'Mileage'), ('type', 'Postage'), ('type', 'Printing'),
  ('type', 'Signs'), ('type', 'Other'),
  ('payment', 'Cash'), ('payment', 'Check'), ('payment', 'Credit Card'), ('payment', 'Purchase Order'),
  ('payment', 'Other');
