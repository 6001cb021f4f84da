/*
 * Checks the Document Report page against the data the collection fixture loads. It covers the
 * first render (every list's entries and values, the default radio and dates, and controls hidden
 * by default), how posting back one list rebuilds the lists that depend on it, and the error shown
 * when a staff role may reach no inventory. Tests that change the database put it back in a
 * finally block, because later tests in the collection read the same rows.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Xunit;

namespace Posweb.Tests
{
    /// <summary>
    /// Shares the fixture's data load and runs serially with the other page and report tests.
    /// </summary>
    [Collection("page")]
    public class PageTests
    {
        [Fact]
        public void OpensWithEveryListFilledFromTheDatabase()
        {
            // A fresh client, so no choice from another test's session carries over.
            var page = new PageClient().Get();

            Assert.Equal(HttpStatusCode.OK, page.Response.StatusCode);
            Assert.Equal("", page.Text("lbError"));
            Assert.Equal("รายงานเอกสาร", page.Text("Label1"));
            Assert.Equal("ประเภทรายงาน", page.Text("Label6"));
            Assert.Equal(new[] { "รับวัตถุดิบ", "ใบสั่งซื้อ", "ใบลดหนี้", "บันทึกโอนสินค้า", "รับโอนสินค้า", "บันทึกเบิกโอนสินค้า", "รับเบิกโอนสินค้า" },
                page.Texts("ddListDocumentType"));
            // The "All Status" entry's value joins the ids of the two statuses listed after it.
            Assert.Equal(new List<(string, string)> { ("1,2", "All Status"), ("1", "Save"), ("2", "Approved") }, page.Options("ddListDocumentStatus"));
            Assert.Equal(new[] { "Store A", "Store B", "Store C" }, page.Texts("ddListInventory"));
            Assert.Equal(new[] { "All Material Group", "Dry", "Drinks" }, page.Texts("ddListMaterialGroup"));
            Assert.Equal(new[] { "All Material Dept", "Rice", "Sauce", "Coffee" }, page.Texts("ddListMaterialDept"));
            Assert.Equal(new[] { "All Material", "Jasmine Rice", "Fish Sauce", "Coffee Beans" }, page.Texts("ddListMaterials"));
            // Vendor group values are two numbers joined by "_", with "-1_-1" for all groups.
            Assert.Equal(new List<(string, string)> { ("-1_-1", "All Vendor Group"), ("1_1", "Wholesale"), ("2_1", "Makers") }, page.Options("ddListVendorGroup"));
            Assert.Equal(new[] { "All Vendor", "Vendor A", "Vendor B", "Vendor C" }, page.Texts("ddListVendor"));
            Assert.Equal(new[] { "รายงานตามวันที่", "รายงานตามสินค้า", "รายงานตามเอกสาร", "รายงานตามผู้จัดจำหน่าย" }, page.Texts("ddListReportView"));
            Assert.Contains("แสดงข้อมูลทั้งหมด", page.Html);
            Assert.Contains("แสดงข้อมูลสรุป", page.Html);
            Assert.Equal("0", page.Value("radioViewType"));
            // The date boxes default to today as yyyy-MM-dd, compared with the test machine's
            // clock.
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), page.Value("txtStartDate"));
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), page.Value("txtEndDate"));
            Assert.False(page.Has("ddListToInventory"));
        }

        [Fact]
        public void EachListThatPostsBackReloadsWhatDependsOnIt()
        {
            var page = new PageClient().Get();

            // Each post sends the new value with that list as the target. Group 1 narrows
            // departments to Rice and Sauce, and materials to those departments.
            page.Post("ddListMaterialGroup", ("ddListMaterialGroup", "1"));
            Assert.Equal(new[] { "All Material Dept", "Rice", "Sauce" }, page.Texts("ddListMaterialDept"));
            Assert.Equal(new[] { "All Material", "Jasmine Rice", "Fish Sauce" }, page.Texts("ddListMaterials"));

            // The group stays chosen, because the posted fields carry it from the last page;
            // department 2 leaves only Fish Sauce.
            page.Post("ddListMaterialDept", ("ddListMaterialDept", "2"));
            Assert.Equal(new[] { "All Material", "Fish Sauce" }, page.Texts("ddListMaterials"));

            page.Post("ddListVendorGroup", ("ddListVendorGroup", "2_1"));
            Assert.Equal(new[] { "All Vendor", "Vendor C" }, page.Texts("ddListVendor"));

            // Type 25 swaps the vendor and search controls for ddListToInventory and renames the
            // fourth report view.
            page.Post("ddListDocumentType", ("ddListDocumentType", "25"));
            Assert.True(page.Has("ddListToInventory"));
            Assert.False(page.Has("ddListVendorGroup") || page.Has("ddListVendor") || page.Has("txtSearch"));
            Assert.Equal("รายงานตามคลังสินค้า", page.Texts("ddListReportView")[3]);
            // The destination list leaves out the selected source inventory, which is Store A by
            // default; its "All" value joins the rest, here "2,3".
            Assert.Equal(new List<(string, string)> { ("2,3", "All Inventory"), ("2", "Store B"), ("3", "Store C") }, page.Options("ddListToInventory"));

            page.Post("ddListInventory", ("ddListInventory", "2"));
            // Choosing Store B as the source drops it from the destination list instead: "1,3".
            Assert.Equal(new List<(string, string)> { ("1,3", "All Inventory"), ("1", "Store A"), ("3", "Store C") }, page.Options("ddListToInventory"));

            page.Post("ddListDocumentType", ("ddListDocumentType", "1"));
            // Type 1 adds a fourth status, and the "All" value grows to take in every status id,
            // giving "1,2,3,4".
            Assert.Equal(("3,4", "Already Receive"), page.Options("ddListDocumentStatus")[3]);
            Assert.Equal("1,2,3,4", page.Options("ddListDocumentStatus")[0].Value);
            Assert.True(page.Has("ddListVendorGroup"));
            Assert.False(page.Has("ddListToInventory"));
            Assert.Equal("รายงานตามผู้จัดจำหน่าย", page.Texts("ddListReportView")[3]);
            Assert.Equal("", page.Text("lbError"));
        }

        [Fact]
        public void StaffRoleThatMaySeeNoInventoryGetsTheErrorText()
        {
            // Removing every inventory access row for staff role 1 leaves the inventory list with
            // nothing to show.
            Database.Run("DELETE FROM staffroleaccessinventory WHERE StaffRoleID = 1;");
            try
            {
                var page = new PageClient().Get();

                Assert.Equal(HttpStatusCode.OK, page.Response.StatusCode);
                // The page still answers 200 and reports the problem through lbError rather than
                // failing.
                Assert.NotEqual("", page.Text("lbError"));
                Assert.Empty(page.Options("ddListInventory"));
            }
            finally
            {
                // Runs even when an assertion fails, so the following tests again see inventories
                // 1 to 3 for role 1.
                Database.Run("INSERT INTO staffroleaccessinventory VALUES (1, 1), (1, 2), (1, 3);");
            }
        }
    }
}
