// Inventory report module: reads documents and their lines, filters, groups and totals them for the Document Report page.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace pRoMiSeInventoryReportModule
{
    /// <summary>
    /// Builds the rows of an inventory document report. DisplayInventoryReport assembles one query
    /// over documents joined with their detail lines, materials, vendors and inventories, where -1
    /// means no filter for the optional ids. It turns each result row into a display line via
    /// createLine, which reuses createTotalLine to format the amount columns and keeps the decimal
    /// amounts beside the text. Lines are sorted and grouped by the caption from groupCaption, then
    /// appended to the caller's list. In detail mode each group gets its lines and a subtotal; in
    /// summary mode it gets one line per group; a net total always ends the list. A failed query is
    /// reported through errorMsg and adds nothing.
    /// </summary>
    public enum ReportType
    {
        View_Material_Receive,
        View_Credit_Note,
        View_Purchase,
        View_Transfer,
        View_Save_Transfer,
        View_Transfer_Issue,
        View_Save_Transfer_Issue
    }

    /// <summary>
    /// For By_Vendor, groupCaption picks the field by report type: FromInventoryName for
    /// View_Transfer, ToInventoryName for View_Save_Transfer, and VendorName for all other types.
    /// </summary>
    public enum ReportGroupBy
    {
        By_Date,
        By_Material,
        By_Document_Key,
        By_Vendor
    }

    public class InventoryReportModule
    {
        /// <summary>
        /// Every column is preformatted text, and amounts use two decimals with thousands
        /// separators. On subtotal, net total and summary lines, MaterialName carries the caption
        /// instead of a material.
        /// </summary>
        public class InventoryReport_Data
        {
            public enum ReportLineType
            {
                Normal,
                SubTotal,
                NetTotal
            }

            /// <summary>
            /// Summary-mode group lines also keep Normal, so only detail-mode subtotals and the
            /// final line differ from data lines.
            /// </summary>
            public ReportLineType LineType = ReportLineType.Normal;

            public string DocumentDate = "";
            public string DueDate = "";
            public string DocumentNumber = "";
            public string InvoiceReference = "";
            public string ReferenceDocumentNumber = "";
            public string VendorName = "";
            public string FromInventoryName = "";
            public string ToInventoryName = "";
            public string MaterialCode = "";
            public string MaterialName = "";
            public string MaterialGroupName = "";
            public string MaterialDeptName = "";
            public string StoreCode = "";
            public string UnitName = "";
            public string LastPricePerUnit = "";
            public string AveragePricePerUnit = "";
            public string PricePerUnit = "";
            public string Qty = "";
            public string Discount = "";
            public string TotalPriceExcludeVAT = "";
            public string VAT = "";
            public string TotalPriceIncludeVAT = "";
            public string OverHeadCost = "";
            public string TotalPriceWithOverHeadCostIncludeVAT = "";
            public string Remark = "";
        }

        // Summed amounts of a line or a group: Qty, Discount, TotalPriceExcludeVAT, VAT, OverHeadCost.
        private const int QTY = 0, DISCOUNT = 1, TOTAL_EXC_VAT = 2, VAT = 3, OVERHEAD = 4;

        /// <summary>
        /// Results are appended to rows, which must be non-null and is not cleared first. docTypeId
        /// and statusList are comma-separated id lists passed through sqlIdList.
        /// </summary>
        public static void DisplayInventoryReport(
            CDBUtil db,
            MySqlConnection conn,
            ReportType docType,
            ReportGroupBy groupBy,
            string docTypeId,
            string statusList,
            bool isViewSummary,
            bool isViewCost,
            int materialGroupId,
            int materialDeptId,
            int materialId,
            int vendorGroupId,
            int vendorShopId,
            int vendorId,
            int inventoryId,
            string toInventoryIdList,
            DateTime startDate,
            DateTime endDate,
            string uid,
            ref string errorMsg,
            ref List<InventoryReport_Data> rows)
        {
            string strSQL = @"SELECT d.DocumentNumber, d.DocumentDate, d.DueDate, d.InvoiceRef, d.ReferenceDocumentNumber, d.Remark,
v.VendorName, inv.ProductLevelCode, other.ProductLevelName AS OtherInventoryName,
m.MaterialCode, m.MaterialName, mg.MaterialGroupName, md.MaterialDeptName,
dd.UnitName, dd.Qty, dd.PricePerUnit, dd.Discount, dd.VAT, dd.LastCost, dd.AverageCost, dd.OverHeadCost
FROM document AS d
INNER JOIN docdetail AS dd ON(d.DocumentID = dd.DocumentID)
INNER JOIN materials AS m ON(dd.MaterialID = m.MaterialID)
LEFT JOIN materialdept AS md ON(m.MaterialDeptID = md.MaterialDeptID)
LEFT JOIN materialgroup AS mg ON(md.MaterialGroupID = mg.MaterialGroupID)
LEFT JOIN vendors AS v ON(d.VendorID = v.VendorID)
LEFT JOIN productlevel AS inv ON(d.ProductLevelID = inv.ProductLevelID)
LEFT JOIN productlevel AS other ON(d.ToInventoryID = other.ProductLevelID)";
            strSQL += @"
WHERE d.DocumentTypeID IN(" + sqlIdList(docTypeId) + ")";
            strSQL += @"
AND d.DocumentStatus IN(" + sqlIdList(statusList) + ")";
            // Unlike the optional filters, inventoryId is always applied, so -1 here matches only
            // documents stored with that id.
            strSQL += @"
AND d.ProductLevelID = " + inventoryId;
            // BETWEEN includes both ends, so startDate equal to endDate selects one day, and
            // startDate after endDate selects nothing.
            strSQL += @"
AND d.DocumentDate BETWEEN '" + startDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "' AND '" + endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "'";

            // This filter goes through the left-joined dept row, so setting it drops materials
            // that have no dept.
            if (materialGroupId != -1) { strSQL += " AND md.MaterialGroupID = " + materialGroupId; }
            if (materialDeptId != -1) { strSQL += " AND m.MaterialDeptID = " + materialDeptId; }
            if (materialId != -1) { strSQL += " AND dd.MaterialID = " + materialId; }
            if (vendorGroupId != -1) { strSQL += " AND v.VendorGroupID = " + vendorGroupId; }
            if (vendorShopId != -1) { strSQL += " AND v.ShopID = " + vendorShopId; }
            if (vendorId != -1) { strSQL += " AND d.VendorID = " + vendorId; }
            // The no-filter check compares the exact string "-1", so a list such as "-1,5" is
            // still applied as a filter.
            if (toInventoryIdList != "-1") { strSQL += " AND d.ToInventoryID IN(" + sqlIdList(toInventoryIdList) + ")"; }

            // Because LINQ OrderBy is stable, this order survives the grouping sort, so lines
            // inside each group stay by date, document and detail line.
            strSQL += @"
ORDER BY d.DocumentDate, d.DocumentNumber, dd.DocDetailID";

            DataTable rs;
            try
            {
                rs = db.List(strSQL, conn);
            }
            catch (Exception ex)
            {
                // Returning here leaves rows unchanged, so the caller must check errorMsg to tell
                // a failure from an empty result.
                errorMsg = ex.Message;
                return;
            }

            // Each display line is paired with its five decimal amounts, so totals are summed
            // exactly instead of being parsed back from formatted text.
            List<KeyValuePair<InventoryReport_Data, decimal[]>> lines = new List<KeyValuePair<InventoryReport_Data, decimal[]>>();
            foreach (DataRow row in rs.Rows)
            {
                lines.Add(createLine(row, docType, isViewCost));
            }

            decimal[] netTotal = new decimal[5];
            // Groups are ordered by ordinal caption comparison. yyyy-MM-dd date captions therefore
            // sort by date, and an empty caption, such as a missing vendor, sorts first.
            foreach (var group in lines.OrderBy(line => groupCaption(line.Key, docType, groupBy), StringComparer.Ordinal)
                                       .GroupBy(line => groupCaption(line.Key, docType, groupBy)))
            {
                decimal[] subTotal = new decimal[5];
                foreach (var line in group)
                {
                    for (int i = 0; i < subTotal.Length; i++) { subTotal[i] += line.Value[i]; }
                    // In detail mode every line of a group is added before its subtotal, giving
                    // line, line, Total caption.
                    if (!isViewSummary) { rows.Add(line.Key); }
                }
                for (int i = 0; i < netTotal.Length; i++) { netTotal[i] += subTotal[i]; }

                if (isViewSummary)
                {
                    // In summary mode the group's only line is its totals, captioned with the bare
                    // group key.
                    rows.Add(createTotalLine(InventoryReport_Data.ReportLineType.Normal, group.Key, subTotal));
                }
                else
                {
                    rows.Add(createTotalLine(InventoryReport_Data.ReportLineType.SubTotal, "Total " + group.Key, subTotal));
                }
            }

            // An empty query result adds no Net Total line, so rows gains nothing at all.
            if (lines.Count > 0)
            {
                rows.Add(createTotalLine(InventoryReport_Data.ReportLineType.NetTotal, "Net Total", netTotal));
            }
        }

        private static KeyValuePair<InventoryReport_Data, decimal[]> createLine(DataRow row, ReportType docType, bool isViewCost)
        {
            decimal[] amount = new decimal[5];
            amount[QTY] = Convert.ToDecimal(row["Qty"]);
            amount[DISCOUNT] = Convert.ToDecimal(row["Discount"]);
            // Net of discount, before VAT: Qty 3 at 10.50 with Discount 1.50 gives 31.50 - 1.50 =
            // 30.00. VAT is taken from the stored column, not computed.
            amount[TOTAL_EXC_VAT] = amount[QTY] * Convert.ToDecimal(row["PricePerUnit"]) - amount[DISCOUNT];
            amount[VAT] = Convert.ToDecimal(row["VAT"]);
            amount[OVERHEAD] = Convert.ToDecimal(row["OverHeadCost"]);

            string otherInventory = row["OtherInventoryName"].ToString();
            // For the two issue types, the inventory joined through ToInventoryID is shown in the
            // vendor column, so vendor grouping groups these by that inventory.
            bool isIssue = docType == ReportType.View_Transfer_Issue || docType == ReportType.View_Save_Transfer_Issue;

            // Starting from createTotalLine fills the amount columns and puts the material name in
            // MaterialName; the fields below then fill in the document details.
            InventoryReport_Data data = createTotalLine(InventoryReport_Data.ReportLineType.Normal, row["MaterialName"].ToString(), amount);
            data.DocumentDate = dateText(row["DocumentDate"]);
            data.DueDate = dateText(row["DueDate"]);
            data.DocumentNumber = row["DocumentNumber"].ToString();
            data.InvoiceReference = row["InvoiceRef"].ToString();
            data.ReferenceDocumentNumber = row["ReferenceDocumentNumber"].ToString();
            data.VendorName = isIssue ? otherInventory : row["VendorName"].ToString();
            // Both inventory columns come from the same ToInventoryID join; the report type
            // decides which column shows it.
            data.FromInventoryName = docType == ReportType.View_Transfer ? otherInventory : "";
            data.ToInventoryName = docType == ReportType.View_Save_Transfer ? otherInventory : "";
            data.MaterialCode = row["MaterialCode"].ToString();
            data.MaterialGroupName = row["MaterialGroupName"].ToString();
            data.MaterialDeptName = row["MaterialDeptName"].ToString();
            data.StoreCode = row["ProductLevelCode"].ToString();
            data.UnitName = row["UnitName"].ToString();
            data.PricePerUnit = numberText(Convert.ToDecimal(row["PricePerUnit"]));
            // Cost columns stay blank unless isViewCost is set, and subtotal and net total lines
            // never fill them.
            data.LastPricePerUnit = isViewCost ? numberText(Convert.ToDecimal(row["LastCost"])) : "";
            data.AveragePricePerUnit = isViewCost ? numberText(Convert.ToDecimal(row["AverageCost"])) : "";
            data.Remark = row["Remark"].ToString();

            return new KeyValuePair<InventoryReport_Data, decimal[]>(data, amount);
        }

        private static InventoryReport_Data createTotalLine(InventoryReport_Data.ReportLineType lineType, string caption, decimal[] amount)
        {
            InventoryReport_Data data = new InventoryReport_Data();
            data.LineType = lineType;
            data.MaterialName = caption;
            data.Qty = numberText(amount[QTY]);
            data.Discount = numberText(amount[DISCOUNT]);
            data.TotalPriceExcludeVAT = numberText(amount[TOTAL_EXC_VAT]);
            data.VAT = numberText(amount[VAT]);
            // Including VAT is the sum of the net amount and VAT; for example 30.00 + 2.10 gives
            // 32.10. The overhead column then adds OverHeadCost on top of that figure.
            data.TotalPriceIncludeVAT = numberText(amount[TOTAL_EXC_VAT] + amount[VAT]);
            data.OverHeadCost = numberText(amount[OVERHEAD]);
            data.TotalPriceWithOverHeadCostIncludeVAT = numberText(amount[TOTAL_EXC_VAT] + amount[VAT] + amount[OVERHEAD]);
            return data;
        }

        private static string groupCaption(InventoryReport_Data data, ReportType docType, ReportGroupBy groupBy)
        {
            if (groupBy == ReportGroupBy.By_Date) { return data.DocumentDate; }
            if (groupBy == ReportGroupBy.By_Material) { return data.MaterialName; }
            if (groupBy == ReportGroupBy.By_Document_Key) { return data.DocumentNumber; }
            if (docType == ReportType.View_Transfer) { return data.FromInventoryName; }
            if (docType == ReportType.View_Save_Transfer) { return data.ToInventoryName; }
            return data.VendorName;
        }

        private static string dateText(object value)
        {
            // A DBNull date, such as an unset due date, becomes an empty string rather than
            // throwing.
            return value == DBNull.Value ? "" : Convert.ToDateTime(value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private static string numberText(decimal value)
        {
            // For example 1234.5 becomes "1,234.50" and -0.5 becomes "-0.50". The invariant
            // culture keeps the separators fixed whatever the server culture.
            return value.ToString("#,##0.00", CultureInfo.InvariantCulture);
        }

        // Keeps digits, commas and minus signs; an empty list matches nothing.
        private static string sqlIdList(string idList)
        {
            // Null is treated as empty and spaces are dropped, so "3, 7" becomes "3,7". An empty
            // list becomes NULL, so IN(NULL) matches no row.
            string ids = new string((idList ?? "").Where(ch => (ch >= '0' && ch <= '9') || ch == ',' || ch == '-').ToArray());
            return ids == "" ? "NULL" : ids;
        }
    }
}
