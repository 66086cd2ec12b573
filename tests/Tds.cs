using System;

/// <summary>
/// A short regular 26Q return for Q1 of FY 2019-20, caret-separated as the page reads it: file
/// header, batch header (deductor), one challan and one deduction of Rs 1000 under 194C.
/// </summary>
public static class Tds
{
    // FH: 17 fields; field 3 "R" = regular.
    public const string FH = "1^FH^NS1^R^01072019^1^D^MUMA12345B^1^TestTool^^^^^^^";
    // BH: 70 fields; 4 form, 12 TAN, 14 PAN, 15 assessment year, 16 financial year, 17 quarter, 31 deductor type.
    public const string BH = "2^BH^1^1^26Q^^^^^^^^MUMA12345B^^AAACA1234A^202021^201920^Q1^ACME LTD^HEAD OFFICE"
        + "^1 MAIN ROAD^^^^MUMBAI^19^400001^tax@acme.in^022^22334455^N^K^R SHARMA^MANAGER^1 MAIN ROAD^^^^MUMBAI"
        + "^19^400001^rs@acme.in^9820000000^022^22334455^N^1000.00^^0^0^N^^^^^^^^^^^^^^^^^^^";
    // CD: 41 fields; 3 challan record no, 11 challan no, 15 BSR code, 17 deposit date, 21 tax, 26 total, 36 book entry.
    public const string CD = "3^CD^1^1^1^N^^^^^^12345^^^^0510308^^07072019^^^^1000.00^0.00^0.00^0.00^0.00^1000.00"
        + "^^1000.00^1000.00^0.00^0.00^1000.00^0.00^0.00^^N^^0.00^200^0.00";
    // DD: 43 fields; 3 challan record no, 7 deductee code, 9 PAN, 12 name, 13/16 tax, 21 amount paid, 22/23 dates, 33 section.
    public const string DD = "4^DD^1^1^1^O^^2^^ABCPK1234F^^^RAVI KUMAR^1000.00^0.00^0.00^1000.00^^1000.00^^^100000.00"
        + "^15062019^15062019^^1.0000^^^^^^^^94C^^^^^^^^^";

    /// <summary>The file, each line ending in a newline, with field `field` of the `record` line (e.g. "BH") set to value.</summary>
    public static string File(string record = null, int field = 0, string value = null)
    {
        string text = "";
        foreach (string line in new[] { FH, BH, CD, DD })
        {
            string[] fields = line.Split('^');
            if (fields[1] == record)
                fields[field] = value;
            text += string.Join("^", fields) + "\n";
        }
        return text;
    }

    /// <summary>The file text with field `field` of each `record` line set to value.</summary>
    public static string Set(string file, string record, int field, string value)
    {
        string text = "";
        foreach (string line in file.TrimEnd('\n').Split('\n'))
        {
            string[] fields = line.Split('^');
            if (fields[1] == record)
                fields[field] = value;
            text += string.Join("^", fields) + "\n";
        }
        return text;
    }
}
