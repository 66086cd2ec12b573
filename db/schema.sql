-- Database of the .TDS import page (PostgreSQL 15). scripts/db.sh loads it into an empty schema.
-- Column names are the DataTable columns the page inserts, matched case-insensitively by
-- DB.BulkInsert. Where ImportFileForOthers and ImportFileForObc write different row shapes into
-- one table, the table has the columns of both; a name both use with different types is text.

-- Deductees (CreateDeducteeTable). deducteecode holds the file's deductee code.
CREATE TABLE deductee (
    deducteeid    integer GENERATED ALWAYS AS IDENTITY PRIMARY KEY,
    deductorid    integer,
    branchid      integer,
    deducteecode  integer,
    name          text,
    pan           text,
    panrefno      text,
    fathername    text,
    buildingname  text,
    streetname    text,
    area          text,
    city          text,
    stateid       integer,
    email         text,
    mobile        text,
    contactperson text,
    tanno         text,
    designation   integer,
    buildingname1 text,
    noofrecords   integer,
    reserved      timestamp,
    creationdate  timestamp
);

-- A deductee of a non-salary form.
CREATE TABLE nonemployee (
    serialno         integer,
    deductorid       integer,
    deducteeid       integer,
    employeecode     integer,
    formid           integer,
    quarterid        integer,
    batchno          integer,
    deductorbranchid integer
);

-- A deductee of the salary form.
CREATE TABLE employee (
    serialno     integer,
    deductorid   integer,
    deducteeid   integer,
    employeecode text,
    doj          timestamp,
    dol          timestamp,
    gender       integer,
    isresident   boolean,
    deducteename text,
    panno        text,
    dob          timestamp
);

-- challanno (ImportFileForOthers) and taxdeposited (ImportFileForObc) hold CD field 3.
CREATE TABLE challandetail (
    challanid                   integer GENERATED ALWAYS AS IDENTITY PRIMARY KEY,
    challanserialno             text,
    branchid                    integer,
    count                       integer,
    quarter                     integer,
    formtype                    integer,
    challanno                   text,
    dspno                       text,
    counterno                   text,
    isminor                     integer,
    modeofpayment               integer,
    chequeno                    text,
    chequebankbsr               text,
    transfervoucherno           text,
    lasttransfervoucherno       text,
    bankid                      integer,
    chequebankid                integer,
    bankchallandate             timestamp,
    chequedate                  timestamp,
    dateofdeposit               timestamp,
    sectioncode                 integer,
    incometax                   double precision,
    surcharge                   double precision,
    educationcess               double precision,
    interest                    double precision,
    zeroamount                  integer,
    others                      double precision,
    challantotal                double precision,
    lastchallantotal            double precision,
    zerovalue1                  integer,
    parentchallanno             text,
    nulldate1                   timestamp,
    transferflag                text,
    timestamp                   text,
    bookentryamount             double precision,
    zerovalue2                  integer,
    zerovalue3                  integer,
    nulldate2                   timestamp,
    zerovalue4                  integer,
    zerovalue5                  integer,
    zerovalue6                  integer,
    emptytext                   text,
    nulldate3                   timestamp,
    field39amount               double precision,
    field40amount               double precision,
    challanserno                text,
    tdsdate                     text,
    taxdeposited                text,
    interestamount              text,
    interestsurcharge           text,
    intereateducationcess       text,
    intereathighereducationcess text,
    penaltyamount               text,
    otheramount                 text,
    othersurcharge              text,
    othereducationcess          text,
    otherhighereducationcess    text,
    chequeddno                  text,
    bookidentificationno        text,
    incometaxpaid               text,
    bankcode                    text
);

-- rate15g15h (ImportFileForOthers) and challanserno (ImportFileForObc) hold DD field 3;
-- challanid is the challan LinkedDeduction links the deduction to.
CREATE TABLE deductiondetail (
    serialno                                                 integer,
    count                                                    integer,
    quarter                                                  integer,
    branchid                                                 integer,
    formtype                                                 integer,
    deducteeid                                               integer,
    panjurisdcode                                            integer,
    deducteecode                                             text,
    panpanexemptionreferencenumber                           text,
    panpanholderreferencenumber                              text,
    deducteename                                             text,
    remarks                                                  text,
    totalpaymentamount                                       double precision,
    amountofpayment                                          double precision,
    tds                                                      double precision,
    excesstdsdeposited                                       double precision,
    representativeassesseeamountofpayment                    double precision,
    representativeassesseebookingdate                        timestamp,
    representativeassesseedatepaid                           timestamp,
    sectioncode                                              text,
    amountpaidcredited                                       double precision,
    surchargeamount                                          double precision,
    educationcess                                            double precision,
    otpsamountpaid                                           double precision,
    employercategory                                         integer,
    isunemployee                                             integer,
    istdsceiling                                             integer,
    clientsremarks                                           text,
    rrr                                                      integer,
    tdsreversalstatus                                        integer,
    amountpaidcreditedtotal                                  double precision,
    totalsurchargeamount                                     double precision,
    totaleducationcess                                       double precision,
    totaltdsdeposited                                        double precision,
    split_status_fvu7                                        integer,
    advancetds                                               double precision,
    lowerdeducteecode                                        text,
    lowerdeducteerateindicator                               integer,
    accnounavailable                                         boolean,
    hightaxrateindicator                                     integer,
    wrongpanindicator                                        integer,
    nilflagindicator                                         integer,
    surchargebypassindicator                                 integer,
    edcessapplyindicator                                     integer,
    deducteetypeindicator                                    integer,
    isemployerliableindicator                                integer,
    deducteestdrate                                          double precision,
    deducteedatededucted                                     timestamp,
    certificatenosdatewithdrawal                             timestamp,
    limitutilisedforsection194uindicator                     integer,
    ispanapplicable                                          integer,
    isstructureusedindicator                                 integer,
    reasonfornopanadvancetdsid                               integer,
    dummyindicator                                           integer,
    totalworkvalue                                           double precision,
    totalpaymentmade                                         double precision,
    remarksfordeductee                                       text,
    representativeassesseebilldate                           timestamp,
    samepanindicator                                         text,
    monetaryamountflag                                       text,
    pono                                                     text,
    startdate                                                integer,
    enddate                                                  integer,
    istdsnetoffapplicable                                    integer,
    rate15g15h                                               integer,
    relevantprovisionfornondedcutionindicator                text,
    natureofremittance                                       text,
    totalvalueofwhatsoever                                   double precision,
    amountoftaxwhatsoever                                    double precision,
    fvebsrcode                                               text,
    acknowledgementnooffveform15ca                           text,
    nameofenduser                                            text,
    placeofendusage                                          text,
    mainserialno                                             text,
    recordtype                                               text,
    challanserno                                             text,
    employertypeflag                                         text,
    reasoncode                                               text,
    certificateno                                            text,
    totalamountcredited                                      text,
    totaltaxdeducted                                         text,
    totaltaxdeposited                                        text,
    sumofpartpayment                                         text,
    dateofpayment                                            text,
    leaseholds                                               text,
    leasors                                                  text,
    licensees                                                text,
    licensors                                                text,
    taxdeductedonfee                                         text,
    taxdeductedonrent                                        text,
    taxdeductedonsalary                                      text,
    totaltaxdeductedonpartyaccount                           text,
    totaltaxdepositedontaxdeductedonparty                    text,
    amountofpaymentaccountingexpenses                        text,
    amountofpaymentdebitedifnotexpensedelsewhere             text,
    amountofpaymentcreditedsuspenceaccounttds                text,
    amountofcreditcapitalaccount                             text,
    amountofpaymentdebitprovisioforexpenses                  text,
    amountofpaymentaccountingexpensespandlaccount            text,
    amountofpaymentdebitedbeforeduedate                      text,
    amountofpaymentdebitedafterduedate                       text,
    amountofincomereportedinassessmentyear                   text,
    amountofincomereportedinearlierassessmentyear            text,
    sectionunderwhichdeductionbooked                         text,
    sectionunderwhichdeducteeisassessedinrespectofincome     text,
    amountpaidcreditedtax                                    text,
    dateoffiling                                             text,
    amountpaidcreditedtdstcs                                 text,
    dateofdeduction                                          text,
    amountforwhichdeducteeentitledtoutilizedeclarationform   text,
    dateonwhichdeducteeentitledtoutilizedeclarationform      text,
    dateofdepositintoaccountunderschemespecifiedinsection80c text,
    incomebywayofdividend                                    text,
    incomebywayofinterest                                    text,
    fullpaymentnature                                        text,
    deductionflagsection94a                                  text,
    incomebywayofotherfundsexceptingstockmarket              text,
    bonusandadvancecommission                                text,
    challanid                                                integer
);

CREATE TABLE salarydetail (
    salarydetailid                          integer GENERATED ALWAYS AS IDENTITY PRIMARY KEY,
    batchid                                 integer,
    deducteeid                              integer,
    deductorbranchid                        integer,
    allemp                                  numeric,
    limitonaggregateset                     double precision,
    deductionleasehold                      double precision,
    houseperquisties                        double precision,
    giftsvouchers                           double precision,
    mediclallowenceperqtr                   double precision,
    professionaltax                         double precision,
    uniform                                 double precision,
    standarddeduction                       double precision,
    exemptundertptadeclaration              double precision,
    tptaconveyanceallowance                 double precision,
    valueadditibal                          double precision,
    tptacompensatoryallowance               double precision,
    tptalocalconveyanceallowance            double precision,
    tptadailyallowance                      double precision,
    houserentallowance                      double precision,
    tptatravelconcession                    double precision,
    includeothers                           double precision,
    tptalibraryservices                     double precision,
    amountdeductor                          numeric,
    amountdeductorother                     double precision,
    totaltaxableincome                      numeric,
    totalexemptionreported                  double precision,
    totaldeductionreported                  double precision,
    taxableincome                           double precision,
    incometaxassesedreported                double precision,
    interestreported                        double precision,
    tptaleavetravelallowance                double precision,
    incometaxpaidbydeductor                 double precision,
    surchageontaxreported                   numeric,
    surchagedeductor                        double precision,
    edcationcessontaxreported               double precision,
    secondaryeducationreported              double precision,
    secondaryheadeducationreported          double precision,
    totaltaxreported                        double precision,
    totaltcstaxreported                     double precision,
    column26amount                          double precision,
    column27amount                          double precision,
    travelconcessionreported                double precision,
    taxelectedfromoption                    double precision,
    taxelectedfromoptiondeductor            double precision,
    otheramount1                            double precision,
    otheramount2                            double precision,
    otheramount3                            double precision,
    otheramount4                            double precision,
    otheramount5                            double precision,
    otheramount6                            double precision,
    column28amount                          double precision,
    column29amount                          double precision,
    tptadeclaration                         double precision,
    taxrelief                               double precision,
    exemptionyear                           text,
    declarationnumber                       integer,
    reportedeligibility                     text,
    conditionsmet                           text,
    firstprovisosec192                      text,
    thirdprovisosec192                      text,
    section89                               text,
    schedule7                               text,
    section80ccg                            text,
    section89aus                            text,
    amountcontributed                       text,
    specifiedemployee                       integer,
    reasonexcesssalary                      text,
    minlimitcomp                            text,
    offshoreproject                         text,
    section194                              text,
    schedule2                               text,
    section80cad                            text,
    perkswaiver                             text,
    section4016                             text,
    employername                            text,
    employeecategorycode                    text,
    bookentered                             timestamp,
    ddandothervouchernumber                 timestamp,
    fee                                     double precision,
    interestpaidonhousingloangovt           double precision,
    interestpaidonhousingloanothers         double precision,
    professionaltax2                        double precision,
    valuefringebenefits                     double precision,
    isinterestpayablecredit                 double precision,
    creditunrecognisedprovidentfund         double precision,
    creditunrecognizedprovidentfunddivident double precision,
    latedeductorhousingloan                 double precision,
    column75amount                          double precision,
    column76amount                          double precision,
    serialno                                integer,
    branchid                                integer,
    totaldeductionamount                    numeric,
    section16a                              double precision,
    section16b                              double precision,
    section16c                              double precision,
    section17                               double precision,
    section18                               double precision,
    section19                               double precision,
    section15                               double precision,
    section10                               double precision,
    section5                                double precision,
    section6                                double precision,
    section7                                double precision,
    section8                                double precision,
    section9                                double precision,
    section11                               double precision,
    section12                               double precision,
    section13                               double precision,
    section14                               double precision,
    section20                               double precision,
    section4                                numeric,
    totaldeduction                          double precision,
    incomefrombusiness                      numeric,
    incomefromhouseproperty                 double precision,
    incomefromothersources                  double precision,
    deduction80c                            double precision,
    chapterviadeduction                     double precision,
    incomeofotheremployee                   double precision,
    grossincome                             double precision,
    totalincome                             double precision,
    taxontotalincome                        numeric,
    field21                                 double precision,
    educationcess                           double precision,
    highereducationcess                     double precision,
    interestonhousingloan                   double precision,
    disabilitycert                          double precision,
    taxreturnduedate                        double precision,
    taxreturnfileddate                      double precision,
    investmentestimateamount                double precision,
    taxdeductible                           double precision,
    taxcollectedatsource                    double precision,
    taxdeducted                             double precision,
    rebate87a                               double precision,
    surchargeontax                          double precision,
    reliefunder89                           double precision,
    nettaxpayable                           double precision,
    taxpaidbyemployer                       double precision,
    shortfallamount                         double precision,
    incomepreviousemployer                  double precision,
    taxpreviousemployer                     double precision,
    balancepayable                          double precision,
    balancerefundable                       double precision,
    isspecifiedsenior                       text,
    houseproperty                           integer,
    housingloansanctiondate                 text,
    sec80ehousingloansanctiondate           text,
    sec80gggrosstotalincome                 text,
    lossfrombusinessprofession              text,
    taxpaidoutsideindia                     text,
    reliefunder89_1_92                      text,
    previousemployerexhonourallowance       text,
    previousemployerthreasholdallowance     text,
    otheremployerexhonourallowance          text,
    otheremployerthreasholdallowance        integer,
    oldpensionschemeamount                  text,
    ltaincomeexempt                         text,
    hraincomeexempt                         text,
    propertyincome                          text,
    viachapter10aa                          text,
    viachapter80ccg                         text,
    section89relief                         text,
    amountforpension                        text,
    validityofdeclarationfrom               text,
    deductionoftaxfrom                      text,
    validityofdeclarationduedate            timestamp,
    deductionoftaxduedate                   timestamp,
    section80e                              double precision,
    deductionundersection80ddb              double precision,
    previousemployertanno                   double precision
);

CREATE TABLE section10detail (
    section10id    integer,
    salarydetailid integer,
    sectionwiseid  integer,
    salaryamount   double precision,
    description    text
);

CREATE TABLE section16detail (
    serialno       integer,
    salarydetailid integer,
    sectionwiseid  integer,
    salaryamount   double precision
);

CREATE TABLE chapterviadetail (
    serialno                          integer,
    salarydetailid                    integer,
    salarysectionid                   integer,
    qualifyingamount                  double precision,
    viadeductionamount                double precision,
    grossamount                       double precision,
    sectionwiseid                     integer,
    flag                              integer,
    reasoncode                        integer,
    amountforwhichdeductionisreported double precision
);

-- The deductor of a branch, form and quarter (ImportFVUFacade.ImportFvuDeductor).
CREATE TABLE deductor (
    deductorid        integer GENERATED ALWAYS AS IDENTITY PRIMARY KEY,
    branchid          integer,
    formid            integer,
    quarterid         integer,
    tan               text,
    pan               text,
    deductorname      text,
    deductorbranch    text,
    address1          text,
    pincode           text,
    stateid           integer,
    emailaddress      text,
    deductortypeid    integer,
    statusid          integer,
    financialyear     integer,
    assesmentyear     integer,
    responsibleperson text
);

CREATE TABLE acknowledgement (
    ackid                integer GENERATED ALWAYS AS IDENTITY PRIMARY KEY,
    branchid             integer,
    formid               integer,
    quarterid            integer,
    ereturngenerateddate timestamp,
    isvalid              boolean,
    isnillreturn         boolean,
    isuploaded           boolean DEFAULT false
);

-- A quarter locked in bulk challan.
CREATE TABLE quarterlock (
    branchid  integer,
    formid    integer,
    quarterid integer
);

-- nochallanpay 1 lets a user who is not super admin import for the branch.
CREATE TABLE branchsetting (
    branchid     integer PRIMARY KEY,
    nochallanpay integer
);

CREATE TABLE userfeature (
    userid      integer,
    featurename text,
    isassigned  boolean
);

CREATE TABLE deductortype (
    deductortypeid integer PRIMARY KEY,
    categorycode   text,
    isgovernment   boolean
);

INSERT INTO deductortype (deductortypeid, categorycode, isgovernment) VALUES
    (1, 'A', true),   -- Central Government
    (2, 'S', true),   -- State Government
    (3, 'D', true),   -- Statutory body (Central Government)
    (4, 'E', true),   -- Statutory body (State Government)
    (5, 'G', true),   -- Autonomous body (Central Government)
    (6, 'H', true),   -- Autonomous body (State Government)
    (7, 'L', true),   -- Local authority (Central Government)
    (8, 'N', true),   -- Local authority (State Government)
    (9, 'K', false),  -- Company
    (10, 'M', false), -- Branch / division of company
    (11, 'P', false), -- Association of persons
    (12, 'T', false), -- Association of persons (trust)
    (13, 'J', false), -- Artificial juridical person
    (14, 'B', false), -- Body of individuals
    (15, 'Q', false), -- Individual / HUF
    (16, 'F', false); -- Firm

-- A return file names a bank by its BSR code; the import matches it against both columns.
CREATE TABLE bank (
    bankid      integer PRIMARY KEY,
    bankcode    text,
    bankbsrcode text
);

INSERT INTO bank (bankid, bankcode, bankbsrcode) VALUES
    (1, '0510308', '0510308'),
    (2, '0004329', '0004329'),
    (3, '6390340', '6390340'),
    (4, '0240020', '0240020'),
    (5, '0180002', '0180002'),
    (6, '6910013', '6910013');

-- Sections by the codes a return file uses; formtype 1 = 24Q, 2 = 26Q, 3 = 27Q, 4 = 27EQ.
-- Challans of 4IA and 4IB go to section 15 (194I).
CREATE TABLE taxsection (
    sectionid integer PRIMARY KEY,
    taxname   text,
    formtype  integer
);

INSERT INTO taxsection (sectionid, taxname, formtype) VALUES
    (1, '192', 1), (2, '92A', 1), (3, '92B', 1), (4, '92C', 1),
    (10, '193', 2), (11, '194', 2), (12, '194A', 2), (13, '194C', 2), (14, '194H', 2),
    (15, '194I', 2), (16, '4IA', 2), (17, '4IB', 2), (18, '194J', 2), (19, '194D', 2),
    (20, '94A', 2), (21, '94C', 2), (22, '94H', 2), (23, '94J', 2), (24, '94D', 2),
    (30, '195', 3), (31, '194E', 3), (32, '196A', 3), (33, '196B', 3), (34, '196C', 3), (35, '196D', 3),
    (40, '206C', 4), (41, '6CA', 4), (42, '6CB', 4), (43, '6CC', 4), (44, '6CD', 4), (45, '6CE', 4),
    (46, '6CF', 4), (47, '6CG', 4), (48, '6CH', 4), (49, '6CI', 4), (50, '6CJ', 4), (51, '6CK', 4),
    (52, '6CL', 4);

-- Salary sections: section 10 exemptions, section 16 deductions (a salary file's S16 field 5 is
-- the sectionname) and chapter VI-A deductions, whose salarytype is Income_under_Section followed
-- by the sectionname. ImportFileForObc looks a section up by sectioncode = SD field 3, so the
-- codes are the numbers 1, 2, 3 ...
CREATE TABLE salarysection (
    sectionid       integer PRIMARY KEY,
    sectionname     text,
    salarytype      text,
    sectioncode     text,
    salarysectionid integer
);

INSERT INTO salarysection (sectionid, sectionname, salarytype, sectioncode, salarysectionid) VALUES
    (1, '10(5)', 'Exemption_under_Section10', '1', 1),
    (2, '10(10)', 'Exemption_under_Section10', '2', 2),
    (3, '10(10A)', 'Exemption_under_Section10', '3', 3),
    (4, '10(10AA)', 'Exemption_under_Section10', '4', 4),
    (5, '10(13A)', 'Exemption_under_Section10', '5', 5),
    (6, '10OTHERS', 'Exemption_under_Section10', '6', 6),
    (7, '16(ia)', 'Deduction_under_Section16', '7', 7),
    (8, '16(ii)', 'Deduction_under_Section16', '8', 8),
    (9, '16(iii)', 'Deduction_under_Section16', '9', 9),
    (10, 'HB', 'Income_under_Section_HB', '10', 10),
    (11, '80C', 'Income_under_Section80C', '11', 11),
    (12, '80CCC', 'Income_under_Section80CCC', '12', 12),
    (13, '80CCD', 'Income_under_Section80CCD', '13', 13),
    (14, '80CCD(1B)', 'Income_under_Section80CCD(1B)', '14', 14),
    (15, '80CCF', 'Income_under_Section80CCF', '15', 15),
    (16, '80CCG', 'Income_under_Section80CCG', '16', 16),
    (17, '80D', 'Income_under_Section80D', '17', 17),
    (18, '80DD', 'Income_under_Section80DD', '18', 18),
    (19, '80DDB', 'Income_under_Section80DDB', '19', 19),
    (20, '80E', 'Income_under_Section80E', '20', 20),
    (21, '80EE', 'Income_under_Section80EE', '21', 21),
    (22, '80G', 'Income_under_Section80G', '22', 22),
    (23, '80GG', 'Income_under_Section80GG', '23', 23),
    (24, '80GGA', 'Income_under_Section80GGA', '24', 24),
    (25, '80GGC', 'Income_under_Section80GGC', '25', 25),
    (26, '80QQB', 'Income_under_Section80QQB', '26', 26),
    (27, '80RRB', 'Income_under_Section80RRB', '27', 27),
    (28, '80TTA', 'Income_under_Section80TTA', '28', 28),
    (29, '80TTB', 'Income_under_Section80TTB', '29', 29),
    (30, '80U', 'Income_under_Section80U', '30', 30);
