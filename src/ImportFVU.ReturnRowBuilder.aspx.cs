/*
 * Turns one caret-separated deduction record into a single wide positional DeductionRow. The
 * record text in c.ded is split on '^' again at nearly every step, and values are taken by index.
 * Amounts become doubles, with an empty field giving zero. Dates are read as two-digit day,
 * two-digit month, then year. Letter codes become small integers. Many slots are filled with fixed
 * defaults or nulls passed through page helpers. Each call advances the builder's
 * deductionSerialNo and partPaymentID and the shared context.count, so the order of calls sets the
 * numbering. The context flags _newFVU and _newFVU5_4, together with the page's form type, decide
 * which trailing indexes are read at all.
 */
#pragma warning disable 1591

public partial class ImportExport_ImportFVU : BasePage, global::System.Web.SessionState.IRequiresSessionState
{
  private sealed partial class ReturnRowBuilder
  {
    /// <summary>
    /// The deduction text must have at least 30 fields (index 29 is always read), 35 when _newFVU
    /// is set, 39 for new-format Form 27Q and 43 when _newFVU5_4 is set for Form 27Q, or indexing
    /// throws IndexOutOfRangeException. The challans record is used only for the section code in
    /// old-format files.
    /// </summary>
    public DeductionRow<int, int, int, int, int, int, int, string, string, string, string, string, double, double, double, double, double, global::System.Nullable<global::System.DateTime>, global::System.Nullable<global::System.DateTime>, int, double, double, double, double, int, int, int, string, int, int, double, double, double, double, int, double, string, int, global::System.Nullable<bool>, global::System.Nullable<int>, global::System.Nullable<int>, global::System.Nullable<int>, global::System.Nullable<int>, global::System.Nullable<int>, global::System.Nullable<int>, global::System.Nullable<int>, global::System.Nullable<double>, global::System.Nullable<global::System.DateTime>, global::System.Nullable<global::System.DateTime>, global::System.Nullable<int>, int, int, global::System.Nullable<int>, int, global::System.Nullable<double>, global::System.Nullable<double>, string, global::System.Nullable<global::System.DateTime>, string, char, string, int, int, global::System.Nullable<int>, int, char, string, global::System.Nullable<double>, global::System.Nullable<double>, string, string, string, string> CreateDeductionRow(DeductionLine<string, global::System.Data.DataRow> c, string challans)
    {
      // Pre-increment: the row takes the counter after adding one, so a stored 4 yields serial 5
      // and leaves 5 stored.
      var serialNo = this.deductionSerialNo = this.deductionSerialNo + 1;
      // Post-increment on the shared context: the row takes the current count and the context
      // keeps the next one, so a count of 4 yields row 4 and leaves 5 for the next row built from
      // this context.
      var rowNo = this.context.count++;
      var quarter = context.page._quarter;
      var branchId = SessionHelper.Current.SelectedBranchID;
      var formType = context.page._formType;
      // Field<int> throws if DEDUCTEEID holds DBNull, so every deductee row must carry an id.
      var deducteeId = global::System.Data.DataRowExtensions.Field<int>(c.deds, "DEDUCTEEID");
      var codeParts = c.ded.Split('^');
      var field4 = global::Jalsano.Framework.Common.ConvertToInt(codeParts[4]);
      var emptyText1 = "";
      // Index 9 is read twice, and the same text fills two separate slots of the row.
      var nameParts = c.ded.Split('^');
      var field9 = nameParts[9];
      var copyParts = c.ded.Split('^');
      var field9Copy = copyParts[9];
      var emptyText2 = "";
      var emptyText3 = "";
      double amount13;
      if (c.ded.Split('^')[13] != "")
      {
        amount13 = global::System.Convert.ToDouble(c.ded.Split('^')[13]);
      }
      else
      {
        amount13 = 0d;
      }

      double amount14;
      if (c.ded.Split('^')[14] != "")
      {
        amount14 = global::System.Convert.ToDouble(c.ded.Split('^')[14]);
      }
      else
      {
        amount14 = 0d;
      }

      double amount15;
      if (c.ded.Split('^')[15] != "")
      {
        amount15 = global::System.Convert.ToDouble(c.ded.Split('^')[15]);
      }
      else
      {
        amount15 = 0d;
      }

      // Field 16 swaps empty text for "0" before one parse, which gives the same result as the
      // zero branches used for the other amounts.
      string amount16Text;
      if (c.ded.Split('^')[16] != "")
      {
        amount16Text = c.ded.Split('^')[16];
      }
      else
      {
        amount16Text = "0";
      }

      var amount16 = global::System.Convert.ToDouble(amount16Text);
      double amount21;
      if (c.ded.Split('^')[21] != "")
      {
        amount21 = global::System.Convert.ToDouble(c.ded.Split('^')[21]);
      }
      else
      {
        amount21 = 0d;
      }

      global::System.Nullable<global::System.DateTime> date22;
      // Like fields 23 and 28, a field holding only spaces counts as empty.
      if (c.ded.Split('^')[22].Trim() != "")
      {
        // The first two characters are the day, the next two the month, and the rest the year, fed
        // to DateTime as year, month, day. Numbers that don't make a real date, such as day 31 in
        // month 2, make the constructor throw ArgumentOutOfRangeException.
        var parsedDate22 = context.page.GetNullableDate(new global::System.DateTime(global::Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[22].Substring(4)), global::Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[22].Substring(2, 2)), global::Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[22].Substring(0, 2))));
        date22 = parsedDate22;
      }
      else
      {
        date22 = default(global::System.Nullable<global::System.DateTime>);
      }

      global::System.Nullable<global::System.DateTime> date23;
      if (c.ded.Split('^')[23].Trim() != "")
      {
        var parsedDate23 = context.page.GetNullableDate(new global::System.DateTime(global::Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[23].Substring(4)), global::Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[23].Substring(2, 2)), global::Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[23].Substring(0, 2))));
        date23 = parsedDate23;
      }
      else
      {
        date23 = default(global::System.Nullable<global::System.DateTime>);
      }

      // New-format files carry the section code at index 33 of the deduction record. Older files
      // take it from index 20 of the challan record instead. The form type, false and the
      // context's section list go along to the lookup.
      var sectionId = context.page.GetSectionID(context._newFVU ? c.ded.Split('^')[33] : challans.Split('^')[20], (int)(context.page._formType), false, context.sections);
      double amount25;
      if (c.ded.Split('^')[25] != "")
      {
        amount25 = global::System.Convert.ToDouble(c.ded.Split('^')[25]);
      }
      else
      {
        amount25 = 0d;
      }

      // These two slots sit between the two copies of field 25 and are always zero.
      var zeroAmount1 = 0d;
      var zeroAmount2 = 0d;
      double amount25Copy;
      // Field 25 is parsed a second time to fill a later slot with the same amount.
      if (c.ded.Split('^')[25] != "")
      {
        amount25Copy = global::System.Convert.ToDouble(c.ded.Split('^')[25]);
      }
      else
      {
        amount25Copy = 0d;
      }

      int reasonCode;
      // A maps to 1, B to 2, C to 3, T to 4, Y to 5, S to 6, Z to 7 and R to 8. Any other text,
      // including blank, lowercase or padded letters, gives 0, since the comparison is exact and
      // untrimmed.
      if (c.ded.Split('^')[29] == "A")
      {
        reasonCode = 1;
      }
      else
      {
        if (c.ded.Split('^')[29] == "B")
        {
          reasonCode = 2;
        }
        else
        {
          if (c.ded.Split('^')[29] == "C")
          {
            reasonCode = 3;
          }
          else
          {
            if (c.ded.Split('^')[29] == "T")
            {
              reasonCode = 4;
            }
            else
            {
              if (c.ded.Split('^')[29] == "Y")
              {
                reasonCode = 5;
              }
              else
              {
                if (c.ded.Split('^')[29] == "Z")
                {
                  reasonCode = 7;
                }
                else
                {
                  if (c.ded.Split('^')[29] == "S")
                  {
                    reasonCode = 6;
                  }
                  else
                  {
                    if (c.ded.Split('^')[29] == "R")
                    {
                      reasonCode = 8;
                    }
                    else
                    {
                      reasonCode = 0;
                    }
                  }
                }
              }
            }
          }
        }
      }

      int flag27;
      // Only an exact "Y" sets 1; "y", "N" or blank all give 0.
      if (c.ded.Split('^')[27] == "Y")
      {
        flag27 = 1;
      }
      else
      {
        flag27 = 0;
      }

      int flag26;
      // Same exact "Y" test as field 27, applied to field 26.
      if (c.ded.Split('^')[26] == "Y")
      {
        flag26 = 1;
      }
      else
      {
        flag26 = 0;
      }

      var emptyText4 = "";
      var zeroValue = 0;
      var oneValue = 1;
      // Fields 13 to 16 and 21 are parsed again below with the same empty-to-zero rules, so their
      // values fill a second group of slots further along the row.
      double amount13Copy;
      if (c.ded.Split('^')[13] != "")
      {
        amount13Copy = global::System.Convert.ToDouble(c.ded.Split('^')[13]);
      }
      else
      {
        amount13Copy = 0d;
      }

      double amount14Copy;
      if (c.ded.Split('^')[14] != "")
      {
        amount14Copy = global::System.Convert.ToDouble(c.ded.Split('^')[14]);
      }
      else
      {
        amount14Copy = 0d;
      }

      double amount15Copy;
      if (c.ded.Split('^')[15] != "")
      {
        amount15Copy = global::System.Convert.ToDouble(c.ded.Split('^')[15]);
      }
      else
      {
        amount15Copy = 0d;
      }

      string amount16CopyText;
      if (c.ded.Split('^')[16] != "")
      {
        amount16CopyText = c.ded.Split('^')[16];
      }
      else
      {
        amount16CopyText = "0";
      }

      var amount16Copy = global::System.Convert.ToDouble(amount16CopyText);
      // Post-increment: the row gets the builder's current part-payment counter, and the stored
      // value moves on, so 7 yields 7 and leaves 8.
      var partPaymentNo = this.partPaymentID++;
      double amount21Copy;
      if (c.ded.Split('^')[21] != "")
      {
        amount21Copy = global::System.Convert.ToDouble(c.ded.Split('^')[21]);
      }
      else
      {
        amount21Copy = 0d;
      }

      var emptyText5 = "";
      var typeTwo = 2;
      // These slots always start empty. Their values come from the page helpers given null rather
      // than from the record.
      var nullBool = context.page.GetNullableBool(default(global::System.Nullable<bool>));
      var nullInt1 = context.page.GetNullableInt(default(global::System.Nullable<int>));
      var nullInt2 = context.page.GetNullableInt(default(global::System.Nullable<int>));
      var nullInt3 = context.page.GetNullableInt(default(global::System.Nullable<int>));
      var nullInt4 = context.page.GetNullableInt(default(global::System.Nullable<int>));
      var nullInt5 = context.page.GetNullableInt(default(global::System.Nullable<int>));
      var nullInt6 = context.page.GetNullableInt(default(global::System.Nullable<int>));
      var nullInt7 = context.page.GetNullableInt(default(global::System.Nullable<int>));
      global::System.Nullable<double> amount20;
      // Unlike the other amounts, an empty field 20 stays null instead of becoming zero. Only
      // non-empty text is parsed.
      if (c.ded.Split('^')[20] != "")
      {
        var parsedAmount20 = context.page.GetNullableDouble(new global::System.Nullable<double>(global::System.Convert.ToDouble(c.ded.Split('^')[20])));
        amount20 = parsedAmount20;
      }
      else
      {
        var emptyAmount20 = context.page.GetNullableDouble(default(global::System.Nullable<double>));
        amount20 = emptyAmount20;
      }

      global::System.Nullable<global::System.DateTime> date28;
      // Field 28 follows the same trimmed day-month-year parsing as fields 22 and 23.
      if (c.ded.Split('^')[28].Trim() != "")
      {
        var parsedDate28 = context.page.GetNullableDate(new global::System.DateTime(global::Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[28].Substring(4)), global::Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[28].Substring(2, 2)), global::Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[28].Substring(0, 2))));
        date28 = parsedDate28;
      }
      else
      {
        date28 = default(global::System.Nullable<global::System.DateTime>);
      }

      var nullDate1 = context.page.GetNullableDate(default(global::System.Nullable<global::System.DateTime>));
      var nullInt8 = context.page.GetNullableInt(default(global::System.Nullable<int>));
      var typeTwoCopy = 2;
      var zeroValue2 = 0;
      var nullInt9 = context.page.GetNullableInt(default(global::System.Nullable<int>));
      var zeroValue3 = 0;
      var nullDouble1 = context.page.GetNullableDouble(default(global::System.Nullable<double>));
      var nullDouble2 = context.page.GetNullableDouble(default(global::System.Nullable<double>));
      var emptyText6 = string.Empty;
      var nullDate2 = context.page.GetNullableDate(default(global::System.Nullable<global::System.DateTime>));
      string field34;
      // Field 34 exists only in new-format files. Older files get empty text, and the value is
      // trimmed when present.
      if (!context._newFVU)
      {
        field34 = "";
      }
      else
      {
        field34 = c.ded.Split('^')[34].Trim();
      }

      char field35;
      // The fields from index 35 on exist only in new-format files of Form 27Q. Every
      // other file gets a blank char or the sentinel -1, so these indexes are never touched there.
      if (!context._newFVU || context.page._formType != global::Jalsano.Framework.FormType.Form27Q)
      {
        field35 = ' ';
      }
      else
      {
        // After trimming, the field must be exactly one character, because Convert.ToChar throws
        // FormatException on longer text. A blank field falls back to a space.
        if (c.ded.Split('^')[35].Trim().Length > 0)
        {
          field35 = global::System.Convert.ToChar(c.ded.Split('^')[35].Trim());
        }
        else
        {
          field35 = ' ';
        }
      }

      string field37;
      if (!context._newFVU || context.page._formType != global::Jalsano.Framework.FormType.Form27Q)
      {
        field37 = string.Empty;
      }
      else
      {
        field37 = c.ded.Split('^')[37].Trim();
      }

      int field36;
      if (!context._newFVU || context.page._formType != global::Jalsano.Framework.FormType.Form27Q)
      {
        // Old-format files and non-27Q forms get -1 here, so a parsed value can be told apart from
        // an absent one.
        field36 = -1;
      }
      else
      {
        field36 = global::Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[36].Trim());
      }

      int field38;
      if (!context._newFVU || context.page._formType != global::Jalsano.Framework.FormType.Form27Q)
      {
        field38 = -1;
      }
      else
      {
        field38 = global::Jalsano.Framework.Common.ConvertToInt(c.ded.Split('^')[38].Trim());
      }

      var nullInt10 = context.page.GetNullableInt(default(global::System.Nullable<int>));
      var field3Parts = c.ded.Split('^');
      // Index 3 is parsed here but fills a slot near the end of the row, after the 27Q fields.
      var field3 = global::Jalsano.Framework.Common.ConvertToInt(field3Parts[3]);
      // This slot always holds the character '0', not the number zero.
      var zeroChar = '0';
      var emptyText7 = string.Empty;
      var nullDouble3 = context.page.GetNullableDouble(default(global::System.Nullable<double>));
      var nullDouble4 = context.page.GetNullableDouble(default(global::System.Nullable<double>));
      string field39;
      // Fields 39 to 42 depend on the separate _newFVU5_4 flag, not on _newFVU. Both that flag and
      // Form 27Q are needed before indexes 39 to 42 are read.
      if (!context._newFVU5_4 || context.page._formType != global::Jalsano.Framework.FormType.Form27Q)
      {
        field39 = string.Empty;
      }
      else
      {
        // Fields 39 to 42 are passed on as trimmed text without any check on length or content.
        field39 = c.ded.Split('^')[39].Trim();
      }

      string field40;
      if (!context._newFVU5_4 || context.page._formType != global::Jalsano.Framework.FormType.Form27Q)
      {
        field40 = string.Empty;
      }
      else
      {
        field40 = c.ded.Split('^')[40].Trim();
      }

      string field41;
      if (!context._newFVU5_4 || context.page._formType != global::Jalsano.Framework.FormType.Form27Q)
      {
        field41 = string.Empty;
      }
      else
      {
        field41 = c.ded.Split('^')[41].Trim();
      }

      string field42;
      if (!context._newFVU5_4 || context.page._formType != global::Jalsano.Framework.FormType.Form27Q)
      {
        field42 = string.Empty;
      }
      else
      {
        field42 = c.ded.Split('^')[42].Trim();
      }

      // Arguments are matched by position alone. Many neighbouring slots share a type, such as the
      // runs of doubles and nullable ints, so swapping two of them compiles yet moves values into
      // the wrong columns. Note that field37 is passed before field36 here.
      return new DeductionRow<int, int, int, int, int, int, int, string, string, string, string, string, double, double, double, double, double, global::System.Nullable<global::System.DateTime>, global::System.Nullable<global::System.DateTime>, int, double, double, double, double, int, int, int, string, int, int, double, double, double, double, int, double, string, int, global::System.Nullable<bool>, global::System.Nullable<int>, global::System.Nullable<int>, global::System.Nullable<int>, global::System.Nullable<int>, global::System.Nullable<int>, global::System.Nullable<int>, global::System.Nullable<int>, global::System.Nullable<double>, global::System.Nullable<global::System.DateTime>, global::System.Nullable<global::System.DateTime>, global::System.Nullable<int>, int, int, global::System.Nullable<int>, int, global::System.Nullable<double>, global::System.Nullable<double>, string, global::System.Nullable<global::System.DateTime>, string, char, string, int, int, global::System.Nullable<int>, int, char, string, global::System.Nullable<double>, global::System.Nullable<double>, string, string, string, string>(serialNo, rowNo, (int)quarter, branchId, (int)formType, deducteeId, field4, emptyText1, field9, field9Copy, emptyText2, emptyText3, amount13, amount14, amount15, amount16, amount21, date22, date23, sectionId, amount25, zeroAmount1, zeroAmount2, amount25Copy, reasonCode, flag27, flag26, emptyText4, zeroValue, oneValue, amount13Copy, amount14Copy, amount15Copy, amount16Copy, partPaymentNo, amount21Copy, emptyText5, typeTwo, nullBool, nullInt1, nullInt2, nullInt3, nullInt4, nullInt5, nullInt6, nullInt7, amount20, date28, nullDate1, nullInt8, typeTwoCopy, zeroValue2, nullInt9, zeroValue3, nullDouble1, nullDouble2, emptyText6, nullDate2, field34, field35, field37, field36, field38, nullInt10, field3, zeroChar, emptyText7, nullDouble3, nullDouble4, field39, field40, field41, field42);
    }
  }
}
#pragma warning restore 1591
