/*
 * Builds the fixed layout description for one detail record of the bulk TT output as an ordered
 * list of 52 FieldInfoOutput entries. Each entry is either a constant or a value and width copied
 * from the same slot of two caller-supplied lists. The method also holds the form's Dispose
 * override, which releases the designer component container before handing off to the base form.
 */
using System;
using System.Collections.Generic;

namespace EvneRel
{
    public partial class frmBulkTT : System.Windows.Forms.Form
    {
        /// <summary>
        /// The list is ordered by the output Index 1 to 52, not by the source slots, which are read
        /// out of order. For example, Index 2 reads slot 41, and Index 3 reads slot 6. Both
        /// fieldlength and fieldValue must hold at least 48 elements, since slot 47 is the highest
        /// one read. A shorter list makes the List indexer throw ArgumentOutOfRangeException
        /// partway through, and no list is returned. Each entry takes its Value and PadLength from
        /// the same slot, so the two lists must stay aligned slot for slot.
        /// </summary>
        private List<FieldInfoOutput> InitFieldInfoOutputDetail(List<string> fieldname, List<int> fieldlength, List<string> fieldValue)
        {
            // Every entry added below uses PaddingPosition "LEFT", PadSpace false and an empty
            // FieldName. Only PadPattern, PadSpaceIfEmptyNumber, the width and the value differ
            // from one entry to the next.
            var res = new List<FieldInfoOutput>();
            // The record type is a constant rather than a list slot: the value "02" with width 2
            // and pad character '0'. It is the only entry that does not depend on the caller's
            // lists.
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = '0', Index = 1, PadLength = 2, Value = "02", RefName = "RECORD TYPE", FieldName = "" });
            // This is the first entry mapped from the lists. It takes slot 41 of both lists, so
            // the currency comes near the end of the source data but is written second in the
            // output.
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 2, PadLength = fieldlength[41], Value = fieldValue[41], RefName = "CURRENCY", FieldName = "" });
            // Amount-like fields pad with '0' instead of a space. Tracing the mapping, if
            // fieldlength[6] is 15, this entry carries PadLength 15 together with whatever text
            // sits in fieldValue[6].
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = '0', Index = 3, PadLength = fieldlength[6], Value = fieldValue[6], RefName = "REMIT AMOUNT", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 4, PadLength = fieldlength[9], Value = fieldValue[9], RefName = "BENEFICIARY ACCOUNT NUMBER", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 5, PadLength = fieldlength[0], Value = fieldValue[0], RefName = "BENEFICIARY NAME", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 6, PadLength = fieldlength[1], Value = fieldValue[1], RefName = "BENEFICIARY ADDRESS 1", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 7, PadLength = fieldlength[2], Value = fieldValue[2], RefName = "BENEFICIARY ADDRESS 2", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 8, PadLength = fieldlength[3], Value = fieldValue[3], RefName = "BENEFICIARY ADDRESS 3", FieldName = "" });
            // Output Index 9 to 11 read source slots 4, 8 and 10. Any change to the source slot
            // order must be mirrored in these literal indices.
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 9, PadLength = fieldlength[4], Value = fieldValue[4], RefName = "BENEFICIARY COUNTRY CODE", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 10, PadLength = fieldlength[8], Value = fieldValue[8], RefName = "BENEFICIARY ID", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 11, PadLength = fieldlength[10], Value = fieldValue[10], RefName = "BENEFICIARY RESIDENT STATUS", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 12, PadLength = fieldlength[12], Value = fieldValue[12], RefName = "CHARGES DETAILS", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 13, PadLength = fieldlength[19], Value = fieldValue[19], RefName = "RATE TYPE", FieldName = "" });
            // This entry's width is fixed at 100 instead of fieldlength[36], while its value still
            // comes from fieldValue[36]. It is the only entry that mixes a constant width with a
            // list value, and fieldlength[36] is never read here.
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 14, PadLength = 100, Value = fieldValue[36], RefName = "PAYMENT PURPOSE DESCRIPTION", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 15, PadLength = fieldlength[14], Value = fieldValue[14], RefName = "BENEFICIARY BANK", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 16, PadLength = fieldlength[15], Value = fieldValue[15], RefName = "BENEFICIARY BANK ADDRESS 1", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 17, PadLength = fieldlength[16], Value = fieldValue[16], RefName = "BENEFICIARY BANK ADDRESS 2", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 18, PadLength = fieldlength[17], Value = fieldValue[17], RefName = "BENEFICIARY BANK ADDRESS 3", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 19, PadLength = fieldlength[13], Value = fieldValue[13], RefName = "BENEFICIARY BANK SWIFT CODE", FieldName = "" });
            // The five contract numbers read slots 21, 24, 27, 30 and 33, stepping by three. The
            // buy amounts and buy rates that follow fill the slots in between: amounts from 22,
            // 25, 28, 31 and 34, and rates from 23, 26, 29, 32 and 35.
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 20, PadLength = fieldlength[21], Value = fieldValue[21], RefName = "CONTRACT NO 1", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 21, PadLength = fieldlength[24], Value = fieldValue[24], RefName = "CONTRACT NO 2", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 22, PadLength = fieldlength[27], Value = fieldValue[27], RefName = "CONTRACT NO 3", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 23, PadLength = fieldlength[30], Value = fieldValue[30], RefName = "CONTRACT NO 4", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 24, PadLength = fieldlength[33], Value = fieldValue[33], RefName = "CONTRACT NO 5", FieldName = "" });
            // Index 25 to 34 are the only entries that set PadSpaceIfEmptyNumber to true. They all
            // pad with '0', so they are the ones whose empty handling may differ from the remit
            // amount and the exchange rate, which also pad with '0'.
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = true, PadPattern = '0', Index = 25, PadLength = fieldlength[22], Value = fieldValue[22], RefName = "BUY AMOUNT 1", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = true, PadPattern = '0', Index = 26, PadLength = fieldlength[25], Value = fieldValue[25], RefName = "BUY AMOUNT 2", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = true, PadPattern = '0', Index = 27, PadLength = fieldlength[28], Value = fieldValue[28], RefName = "BUY AMOUNT 3", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = true, PadPattern = '0', Index = 28, PadLength = fieldlength[31], Value = fieldValue[31], RefName = "BUY AMOUNT 4", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = true, PadPattern = '0', Index = 29, PadLength = fieldlength[34], Value = fieldValue[34], RefName = "BUY AMOUNT 5", FieldName = "" });
            // The buy rates use the same settings as the buy amounts, '0' padding with
            // PadSpaceIfEmptyNumber set. Only the slot and the label differ.
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = true, PadPattern = '0', Index = 30, PadLength = fieldlength[23], Value = fieldValue[23], RefName = "BUY RATE 1", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = true, PadPattern = '0', Index = 31, PadLength = fieldlength[26], Value = fieldValue[26], RefName = "BUY RATE 2", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = true, PadPattern = '0', Index = 32, PadLength = fieldlength[29], Value = fieldValue[29], RefName = "BUY RATE 3", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = true, PadPattern = '0', Index = 33, PadLength = fieldlength[32], Value = fieldValue[32], RefName = "BUY RATE 4", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = true, PadPattern = '0', Index = 34, PadLength = fieldlength[35], Value = fieldValue[35], RefName = "BUY RATE 5", FieldName = "" });
            // From here the mapping goes back to the source slots skipped so far: 20 for the
            // dealer, 37 to 40 for the remarks, then 5, 11 and 7.
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 35, PadLength = fieldlength[20], Value = fieldValue[20], RefName = "DEALER NAME", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 36, PadLength = fieldlength[37], Value = fieldValue[37], RefName = "REMITTANCE INFO / REMARK1", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 37, PadLength = fieldlength[38], Value = fieldValue[38], RefName = "REMITTANCE INFO / REMARK2", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 38, PadLength = fieldlength[39], Value = fieldValue[39], RefName = "REMITTANCE INFO / REMARK3", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 39, PadLength = fieldlength[40], Value = fieldValue[40], RefName = "REMITTANCE INFO / REMARK4", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 40, PadLength = fieldlength[5], Value = fieldValue[5], RefName = "BENEFICIARY CONTACT NUMBER", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 41, PadLength = fieldlength[11], Value = fieldValue[11], RefName = "BENEIFICIARY EMAIL NOTIFICATION", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 42, PadLength = fieldlength[7], Value = fieldValue[7], RefName = "CUSTOMER REFERENCE / TRANSACTION REFERENCE", FieldName = "" });
            // Index 43 and 44 are placeholders with empty values and fixed widths of 10 and 35.
            // They never read the caller's lists, so they contribute only padding to each record.
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 43, PadLength = 10, Value = "", RefName = "TT STATUS", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 44, PadLength = 35, Value = "", RefName = "TT STATUS REMARKS", FieldName = "" });
            // The exchange rate pads with '0', like the remit amount, but without
            // PadSpaceIfEmptyNumber. This matters to whatever code acts on that flag for empty
            // numbers.
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = '0', Index = 45, PadLength = fieldlength[42], Value = fieldValue[42], RefName = "TT EXCHANGE RATE", FieldName = "" });
            // The local amount is fixed at "0.00" with width 17 and pads with a space, not '0'.
            // Its value is never taken from the input.
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 46, PadLength = 17, Value = "0.00", RefName = "LOCAL AMOUNT", FieldName = "" });
            // This reference is another fixed-width placeholder, 20 wide and empty.
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 47, PadLength = 20, Value = "", RefName = "BNM APPROVAL REFERENCE", FieldName = "" });
            // The last four entries read slots 43 to 47 in order. Slot 47 is what sets the
            // 48-element minimum for both lists.
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 48, PadLength = fieldlength[43], Value = fieldValue[43], RefName = "Intermediary Bank Swift Code", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 49, PadLength = fieldlength[44], Value = fieldValue[44], RefName = "NCC Value", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 50, PadLength = fieldlength[45], Value = fieldValue[45], RefName = "Payment Details 1", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 51, PadLength = fieldlength[46], Value = fieldValue[46], RefName = "Payment Details 2", FieldName = "" });
            res.Add(new FieldInfoOutput() { PaddingPosition = "LEFT", PadSpace = false, PadSpaceIfEmptyNumber = false, PadPattern = ' ', Index = 52, PadLength = fieldlength[47], Value = fieldValue[47], RefName = "Payment Details 3", FieldName = "" });
            // A new list is built on every call, so callers may change the returned entries
            // without affecting later calls.
            return res;
        }

        /// <summary>
        /// This is the standard Windows Forms disposal override. The form releases its
        /// designer-created components container, then lets the base Form release its own handles
        /// and controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is released only on an explicit dispose, when disposing is
            // true, and only if the designer created one. On a finalizer path other managed
            // objects may already be gone.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base call runs in both branches, so the Form's own cleanup happens even when
            // there is no components container to release.
            base.Dispose(disposing);
        }
    }
}
