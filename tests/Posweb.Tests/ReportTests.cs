/*
 * Runs the report for several document types and compares its rows, joined with "|", with the
 * figures expected from the fixture data. Each test first sets the report feature setting, because
 * that shared row decides the column layout and the tests may run in any order. The tests cover
 * detail and summary views, group subtotals, filters, export to Excel and CSV, the empty result,
 * and rerunning a report from a page query in the same session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Posweb.Tests
{
    [Collection("page")]
    public class ReportTests
    {
        /// <summary>
        /// Date choices passed as form changes to Report.
        /// </summary>
        private static readonly (string, string) From5th = ("txtStartDate", "2026-01-05"), To5th = ("txtEndDate", "2026-01-05"), To6th = ("txtEndDate", "2026-01-06");

        // A page whose document type has been chosen, as the list's post back does it.
        private static PageClient PageFor(string docTypeId)
        {
            // Posts the type change first, so the page builds the controls for that type before
            // the report is asked for.
            return new PageClient().Get().Post("ddListDocumentType", ("ddListDocumentType", docTypeId));
        }

        /// <summary>
        /// Joins each row's cells with "|"; bold rows keep their leading "*".
        /// </summary>
        private static List<string> Lines(List<string[]> rows) => rows.Select(row => string.Join("|", row)).ToList();

        // The document numbers of a report's lines, the column given.
        private static List<string> Documents(List<string[]> rows, int column) =>
            rows.Skip(1).Where(row => !row[0].StartsWith("*")).Select(row => row[column]).Distinct().ToList();

        [Fact]
        public void MaterialReceiveDetailByDateGivesEachLineDayTotalsAndNetTotal()
        {
            // Feature(0) removes the setting, giving the default columns.
            Database.Feature(0);
            var rows = PageFor("39").Report(From5th, To6th);

            // The day totals add the lines: for the 5th, Qty 10+4=14, cost 120+80=200, VAT
            // 8.40+5.60=14.00 and 214.00. The net total gives 16.00, 1,100.00 with a thousands
            // separator, and 1,177.00; the remark arrives decoded.
            Assert.Equal(new[]
            {
                "DocumentDate|DocumentNumber|InvoiceReference|MaterialCode|MaterialName|VendorName|UnitName|LastCost(Exc.Vat)|Cost|PricePerUnit|Qty|Discount|TotalCost(Exc.Vat)|VAT|TotalCost(Inc.Vat)|Remark",
                "2026-01-05|MR-101|INV-1|M01|Jasmine Rice|Vendor A|kg|12.00|11.75|12.50|10.00|5.00|120.00|8.40|128.40|first",
                "2026-01-05|MR-101|INV-1|M02|Fish Sauce|Vendor A|btl|19.00|18.50|20.00|4.00|0.00|80.00|5.60|85.60|first",
                "*||||Total 2026-01-05||||||14.00|5.00|200.00|14.00|214.00|",
                "2026-01-06|MR-102|INV-2|M03|Coffee Beans|Vendor C|kg|440.00|445.00|450.00|2.00|0.00|900.00|63.00|963.00|Bags <5kg> & boxes",
                "*||||Total 2026-01-06||||||2.00|0.00|900.00|63.00|963.00|",
                "*||||Net Total||||||16.00|5.00|1,100.00|77.00|1,177.00|"
            }, Lines(rows));
        }

        [Fact]
        public void PurchaseOrderSummaryByVendorAndDueDateColumnsWithFeatureOne()
        {
            Database.Feature(0);
            var page = PageFor("1");
            // View 4 with radio value 1 gives one line per vendor: net 150+60=210.00 and VAT
            // 10.50+4.20=14.70.
            var summary = page.Report(("ddListReportView", "4"), ("radioViewType", "1"), From5th, To6th);

            Assert.Equal(new[]
            {
                "Vendor Name|QTY|Discount|Total Cost(Exc.VAT)|VAT|Total Cost(Inc.VAT)",
                "Vendor A|6.00|0.00|150.00|10.50|160.50",
                "Vendor B|3.00|0.00|60.00|4.20|64.20",
                "Net Total|9.00|0.00|210.00|14.70|224.70"
            }, Lines(summary));

            // Feature 1 changes the purchase order detail, inserting DeliveryDate, group,
            // department and store code ahead of the document number.
            Database.Feature(1);
            var detail = PageFor("1").Report(From5th, To5th);

            Assert.StartsWith("DocumentDate|DeliveryDate|MaterialGroup|MaterialDept|StoreCode|DocumentNumber|", Lines(detail)[0]);
            Assert.StartsWith("2026-01-05|2026-01-12|Dry|Rice|A01|PO-201||M01|Jasmine Rice|Vendor A|kg|", Lines(detail)[1]);
        }

        [Fact]
        public void TransfersNameTheirOtherInventory()
        {
            Database.Feature(0);
            var transfer = PageFor("25").Report(("ddListReportView", "4"), From5th, To5th);
            Assert.StartsWith("From Location|DocumentNumber|ReferenceDocumentNumber|DocumentDate|MaterialCode|", Lines(transfer)[0]);
            // Grouped by source: each store's line is followed by its bold subtotal, with the net
            // total last.
            Assert.Equal(new[] { "Store B", "*", "Store C", "*", "*" }, transfer.Skip(1).Select(row => row[0]));
            Assert.Equal("Store C|TR-301|TS-9|2026-01-05|M01|Jasmine Rice|kg|11.00|6.00|0.00|66.00|0.00|66.00|", Lines(transfer)[3]);

            var issue = PageFor("47").Report(From5th, To5th);
            Assert.Equal("2026-01-05|TI-303||M03|Coffee Beans|Store B|kg|||445.00|1.00|0.00|445.00|0.00|445.00|", Lines(issue)[1]);

            // Feature 2 adds two columns before Remark; the line's 40.00 plus 6.00 gives 46.00.
            Database.Feature(2);
            var save = PageFor("3").Report(From5th, To5th);

            Assert.EndsWith("|TotalCost(Inc.Vat)|ค่าโสหุ้ย|รวมค่าโสหุ้ย|Remark", Lines(save)[0]);
            Assert.Equal("2026-01-05|TS-302|M02|Fish Sauce|Store B|btl|10.00|4.00|0.00|40.00|0.00|40.00|6.00|46.00|", Lines(save)[1]);
            Assert.Equal("*|||Net Total||||4.00|0.00|40.00|0.00|40.00|6.00|46.00|", Lines(save)[3]);
        }

        [Fact]
        public void FiltersLeaveOutWhatTheyShould()
        {
            Database.Feature(0);
            // Each filter alone: status 2 keeps MR-101, the 6th to 7th keeps MR-102 and MR-104,
            // and vendor 3 keeps MR-102.
            Assert.Equal(new[] { "MR-101" }, Documents(PageFor("39").Report(From5th, To6th, ("ddListDocumentStatus", "2")), 1));
            Assert.Equal(new[] { "MR-102", "MR-104" }, Documents(PageFor("39").Report(("txtStartDate", "2026-01-06"), ("txtEndDate", "2026-01-07")), 1));
            Assert.Equal(new[] { "MR-102" }, Documents(PageFor("39").Report(From5th, To6th, ("ddListVendor", "3")), 1));

            // The department list holds Sauce only after the group's post back, so the choices are
            // posted in that order; column 4 is MaterialName.
            var page = PageFor("39").Post("ddListMaterialGroup", ("ddListMaterialGroup", "1")).Post("ddListMaterialDept", ("ddListMaterialDept", "2"));
            Assert.Equal(new[] { "Fish Sauce" }, Documents(page.Report(From5th, To6th), 4));

            Assert.Equal(new[] { "TR-301" }, Documents(PageFor("25").Report(From5th, To5th, ("ddListToInventory", "3")), 1));
        }

        [Fact]
        public void ExportToExcelReturnsTheReportTable()
        {
            Database.Feature(0);
            var page = PageFor("39");
            page.Report(From5th, To6th);
            // The CSV link is not rendered while the feature setting is absent, and the page keeps
            // the remark HTML-escaped.
            Assert.False(page.Has("lbtExportCSV"));
            Assert.Contains("<td align='left'>Bags &lt;5kg&gt; &amp; boxes</td>", page.Html);

            // The answer is a download rather than a page, so Load keeps the page's fields and
            // Html holds the file.
            page.Post("LinkButton1");

            // The file name ends in a 14-digit stamp.
            Assert.Matches("attachment; filename=NewMaterialTransferReceive_\\d{14}\\.xls", page.Response.Content.Headers.ContentDisposition.ToString());
            Assert.StartsWith("<table", page.Html);
            Assert.Contains("<td align='left'>MR-102</td>", page.Html);
            Assert.Contains("<td align='left'>Bags &lt;5kg&gt; &amp; boxes</td>", page.Html);
        }

        [Fact]
        public void ExportCsvWithFeatureOneGivesHeaderAndRowsInTheSameOrder()
        {
            Database.Feature(1);
            var page = PageFor("25");
            // ToInventory 3 keeps TR-301's single line.
            var rows = page.Report(From5th, To5th, ("ddListToInventory", "3"));
            Assert.Equal("DocumentDate|MaterialGroup|MaterialDept|StoreCode|DocumentNumber|ReferenceDocumentNumber|MaterialCode|MaterialName|From Location|UnitName|Cost|Qty|Discount|TotalCost(Exc.Vat)|VAT|TotalCost(Inc.Vat)|Remark", Lines(rows)[0]);
            Assert.Equal("2026-01-05|Dry|Rice|A01|TR-301|TS-9|M01|Jasmine Rice|Store C|kg|11.00|6.00|0.00|66.00|0.00|66.00|", Lines(rows)[1]);

            page.Post("lbtExportCSV");

            // The CSV writes its header with spaces before "Vat", ends every line with "|", and
            // has four non-empty lines.
            var csv = page.Html.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("DocumentDate|MaterialGroup|MaterialDept|StoreCode|DocumentNumber|ReferenceDocumentNumber|MaterialCode|MaterialName|From Location|UnitName|Cost|Qty|Discount|TotalCost(Exc. Vat)|VAT|TotalCost(Inc. Vat)|Remark|", csv[0]);
            Assert.Equal("2026-01-05|Dry|Rice|A01|TR-301|TS-9|M01|Jasmine Rice|Store C|kg|11.00|6.00|0.00|66.00|0.00|66.00||", csv[1]);
            Assert.Equal(4, csv.Length);
        }

        [Fact]
        public void ChoiceMatchingNoDocumentGivesNoData()
        {
            Database.Feature(0);
            var rows = PageFor("39").Report(("txtStartDate", "2020-01-01"), ("txtEndDate", "2020-01-01"));

            // The header row is kept, and a single "No Data." row follows.
            Assert.Equal(new[] { "No Data." }, rows[1]);
            Assert.Equal(2, rows.Count);
        }

        [Fact]
        public void PageQueryRerunsTheReportForTheStoredInventory()
        {
            Database.Feature(0);
            var page = new PageClient().Get().Post("ddListInventory", ("ddListInventory", "2"));
            // With the default dates, source inventory 2 gives only MR-TODAY.
            Assert.Equal(new[] { "MR-TODAY" }, Documents(page.Report(), 1));

            // The GET with ?page=1 reuses the session cookie; the page shows inventory 2 again and
            // reruns the same report without a post.
            page.Get("?page=1");

            Assert.Equal("", page.Text("lbError"));
            Assert.Equal("2", page.Value("ddListInventory"));
            Assert.Equal(new[] { "MR-TODAY" }, Documents(page.Rows(), 1));
        }
    }
}
