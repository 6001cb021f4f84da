/*
 * Builds a report of inventory documents (receives, credit notes, purchases and stock transfers)
 * from a set of filter lists. On the first request, Page_Load fills those lists, and the
 * SelectedIndexChanged handlers later rebuild the lists that depend on another selection. btnClick
 * reads every filter, copies each into Session, maps the choices to the report module's enums and
 * calls InventoryReportModule.DisplayInventoryReport. genNewMaterialTransferReceiveTable turns the
 * returned lines into an HTML table and, for feature type 1, into pipe-delimited text, and both
 * are kept in Session for the download handlers. Each request opens one MySqlConnection and reads
 * the feature type in Page_Load before any handler runs, and Page_Unload closes that connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using MySql.Data.MySqlClient;
using System.Data.OleDb;
using POSMySQL.POSControl;
using System.Text;
using System.Globalization;
using pRoMiSeInventoryReportModule;
using ClsGenTable;
using ClsUtils;

public partial class Reports_newProductTransferReceiveReport : System.Web.UI.Page
{
    /// <summary>
    /// Starts as an unopened connection object and is replaced in Page_Load by the one returned
    /// from db.EstablishConnection. Because it is never null, Page_Unload can call Close even when
    /// the request failed before a real connection was made, since closing an unopened ADO.NET
    /// connection does nothing.
    /// </summary>
    MySqlConnection conn = new MySqlConnection();
    
    public string script = "";

    /// <summary>
    /// Query helper for the whole page: every lookup goes through db.List with the shared conn, and
    /// the same object is handed to DisplayInventoryReport so the report module works on that
    /// connection too.
    /// </summary>
    CDBUtil db = new CDBUtil();
    genTable generate = new genTable();
    Utils util = new Utils();

    /// <summary>
    /// Background colour of the header row in every table layout that
    /// genNewMaterialTransferReceiveTable emits, summary and detail alike.
    /// </summary>
    public string columnHeaderColor = "#507093";
    /// <summary>
    /// Background for lines that are not plain. In the summary view that means lines other than
    /// Normal and NetTotal. In the detail view it means any line other than Normal. Those lines are
    /// also drawn bold.
    /// </summary>
    public string summaryColor = "#EBEBEB";
    /// <summary>
    /// Copied from Session on each request and spliced into SQL through sqlIdList. It limits the
    /// document types to the view types granted to this role and the inventories to those the role
    /// may access.
    /// </summary>
    public string staffRoleId = "";

    /// <summary>
    /// Separator between fields of the exported text. Every field is appended followed by it, so
    /// detail header lines and all data lines end with a trailing '|'.
    /// </summary>
    public string strCSVDelimeter = "|";
    /// <summary>
    /// Refilled with every row of the property table at the start of each request, after the
    /// connection is opened.
    /// </summary>
    DataTable rsFormat = new DataTable();
    /// <summary>
    /// Set once per request by SetReportFeatureType. Value 1 adds the delivery-date, material
    /// group, department and store-code columns and enables the text export. Value 2 adds the two
    /// overhead-cost columns, but only for document type 3 in the detail view.
    /// </summary>
    private int reportFeatureType;
    /// <summary>
    /// The rendering code compares only against 1 and 2. Any other ReportTypeID coming back from
    /// the database therefore renders exactly like 0, the plain layout.
    /// </summary>
    private const int FEATURETYPE_DEFAULT = 0;
    private const int FEATURETYPE_CYDEBEX_DUEDATE = 1;
    private const int FEATURETYPE_TORLELIN_OVERHEADCOST = 2;

    /// <summary>
    /// Runs on every request, postbacks included, and before the control event handlers. This
    /// ensures conn, staffRoleId and reportFeatureType are already set when btnReport_Click or a
    /// list handler runs. The filter lists themselves are built only on the first request.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    { 
        // Errors and all export links are hidden at the start of each request.
        // createNewMaterialTransferReceiveTable shows them again only when a table is produced
        // during this same request, so the links never outlive the report they belong to.
        lbError.Text = "";
        LinkButton1.Visible = false;

        lblExportTab.Visible = false;
        lbtExportCSV.Visible = false;

        // Defaults for a fresh session. Language 2 selects the Thai captions in setTheme,
        // createDDListReportView and createRadioViewType, and staff role 1 is used by the access
        // queries.
        if (Session["LangID"] == null) { Session["LangID"] = 2; }
        if (Session["StaffRole"] == null) { Session["StaffRole"] = 1; }

        try
        {
            
            String strSQL = "";
            String docTypeValue = "";
            int langID = Convert.ToInt32(Session["LangID"]);
            // Caption set for the report view list. 1 labels the fourth grouping by vendor. 2
            // keeps the same four values but labels the fourth grouping by inventory, which is
            // used for the transfer document types.
            int viewType = 1;
            // Kept as text because it only ever enters SQL through sqlIdList.
            staffRoleId = Session["StaffRole"].ToString();

            // Runs on every request, so all captions are rewritten from the session language each
            // time. This includes Label15, whose transfer-specific caption is set only on the
            // first request or in ddListDocumentType_SelectedIndexChanged.
            setTheme(langID);

            // Opened for the whole request and shared by every query helper, SetReportFeatureType
            // and the report module. Page_Unload closes it when the request ends.
            conn = (MySqlConnection)db.EstablishConnection();

            // Find Format;
            strSQL = "select * from property";
            rsFormat = db.List(strSQL, conn);

            // Must follow the connection step because it queries the database. A failing query
            // inside falls back to the default type instead of reaching the catch below, so a
            // missing settings table still lets the page load.
            reportFeatureType = SetReportFeatureType();

            // Lists are built only on the first request. On postbacks their items return through
            // the controls' state, and the SelectedIndexChanged handlers rebuild only the lists
            // that depend on a changed selection.
            if (!IsPostBack)
            {
                // Must run before the rest: the first item becomes the selected document type, and
                // that value decides the report view captions, the status values and which filters
                // are shown below.
                createDDListDocumentType(langID);

                docTypeValue = ddListDocumentType.SelectedValue;
                // Document types 25, 3, 47 and 46 take the transfer layout with caption set 2.
                // Every other type keeps the vendor layout with caption set 1.
                if (docTypeValue == "25" || docTypeValue == "3" ||docTypeValue == "47" || docTypeValue == "46")
                {
                    viewType = 2;
                }
                else
                {
                    viewType = 1;
                }

                // Built only after the document type is known, because the captions and the status
                // values depend on it. For example, type 1 gets a third status, 'Already Receive',
                // whose value '3,4' stands for two codes.
                createDDListReportView(langID, viewType);
                createDDListDocumentStatus(docTypeValue);

                // Each of these also fills the lists that depend on it. Material group cascades to
                // departments and then materials, vendor group to vendors, and source inventory to
                // the destination inventory list.
                createDDListMaterialGroup();
                createDDListVendorGroup();
                // Needs at least one inventory the staff role can access. With none,
                // createDDListInventory throws, the remaining lists are not built, and the message
                // ends up in lbError through the catch below.
                createDDListInventory();
                // Must run before the transfer branch below, which selects the value '0' in this
                // list and so needs its items to exist.
                createRadioViewType(langID);

                // The default range is today to today. The en-GB culture gives a Gregorian
                // calendar, so the text always has the year-month-day layout that btnClick later
                // splits on '-'.
                if (txtStartDate.Text == "")
                {
                    txtStartDate.Text = DateTime.Now.ToString("yyyy-MM-dd", (new CultureInfo("en-GB")));
                }
                if (txtEndDate.Text == "")
                {
                    txtEndDate.Text = DateTime.Now.ToString("yyyy-MM-dd", (new CultureInfo("en-GB")));
                }

                //check sel doc type === savetransferfrom,transferfrom,savetransferto,transferto ?
                if (docTypeValue == "25" || docTypeValue == "3" || docTypeValue == "47" || docTypeValue == "46")
                {
                    // Transfer layout. The vendor group, vendor and search captions and controls
                    // are hidden, and the destination inventory list with its Label15 caption is
                    // shown in their place.
                    Label10.Visible = false;
                    Label12.Visible = false;
                    Label13.Visible = false;
                    Label15.Visible = true;

                    ddListVendorGroup.Visible = false;
                    ddListVendor.Visible = false;
                    txtSearch.Visible = false;
                    ddListToInventory.Visible = true;

                    // Forces the full-detail view at first. Only types 46 and 47 leave the radio
                    // list enabled so the user can switch to the summary.
                    radioViewType.SelectedValue = "0";
                    
                    // Types 25 and 47 get one Thai caption for Label15. Types 3 and 46 get the
                    // caption that setTheme also gives this label in Thai.
                    if (docTypeValue == "25" || docTypeValue == "47")
                    {
                        Label15.Text = "จากคลัง";
                    }
                    else
                    {
                        Label15.Text = "ไปยังคลัง";
                    }

                    if (docTypeValue == "46" || docTypeValue == "47")
                    {
                        radioViewType.Enabled = true;
                    }
                    else
                    {
                        radioViewType.Enabled = false;
                    }
                }
                else
                {
                    // Vendor layout. The vendor filters are shown, the destination inventory list
                    // is hidden, and both result views can be chosen.
                    Label10.Visible = true;
                    Label12.Visible = true;
                    Label13.Visible = true;
                    Label15.Visible = false;

                    ddListVendorGroup.Visible = true;
                    ddListVendor.Visible = true;
                    txtSearch.Visible = true;
                    ddListToInventory.Visible = false;

                    radioViewType.Enabled = true;
                }

                // A 'page' query-string value runs the report straight away. It restores the
                // source inventory from Session['PageInvID'], which only btnClick writes, so the
                // session must already hold an earlier run. A missing session value or a
                // non-numeric page throws, and the catch below reports it.
                if (Request.QueryString.Get("page") != null)
                {
                    int page = Convert.ToInt32(Request.QueryString.Get("page"));
                    ddListInventory.SelectedValue = (Session["PageInvID"].ToString());
                    btnClick(page, langID);
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure while loading settings, building lists or running the report shows its
            // message and stack trace in lbError instead of breaking the page.
            lbError.Text = ex.Message + ":" + ex.StackTrace;
        }
    }
    /// <summary>
    /// Runs at the end of every request, after rendering. Export handlers that call Response.End
    /// also pass through here, so the connection from Page_Load is released.
    /// </summary>
    protected void Page_Unload(object sender, EventArgs e)
    {   // Close connection when exit page.
        conn.Close();
    }

    #region Default

    /// <summary>
    /// Only language 2 selects the Thai captions. Any other language ID, including unexpected
    /// values, falls to the English set.
    /// </summary>
    protected void setTheme(int lang)
    {
        if (lang == 2)
        {
            Label1.Text = "รายงานเอกสาร";
            Label2.Text = "สถานะรายงาน";
            Label3.Text = "กลุ่มวัตถุดิบ";
            Label4.Text = "เลือกคลัง";
            Label5.Text = "หมวดวัตถุดิบ";
            Label6.Text = "ประเภทรายงาน";
            Label7.Text = "วัตถุดิบ";
            Label8.Text = "รูปแบบรายงาน";
            Label9.Text = "วันที่เริ่มต้น";
            Label10.Text = "กลุ่มผู้จัดจำหน่าย";
            Label11.Text = "วันที่สิ้นสุด";
            Label12.Text = "ผู้จัดจำหน่าย";
            Label13.Text = "ค้นหาผู้จัดจำหน่าย";
            Label14.Text = "ลักษณะรายงาน";
            Label15.Text = "ไปยังคลัง";

            btnReport.Text = "เรียกดู";
        }
        else
        {
            Label1.Text = "Document Report";
            Label2.Text = "Document Status";
            Label3.Text = "Material Group";
            Label4.Text = "Inventory";
            Label5.Text = "Material Dept";
            Label6.Text = "Document Type";
            Label7.Text = "Material";
            Label8.Text = "Report View";
            Label9.Text = "Start Date";
            Label10.Text = "Vendor Group";
            Label11.Text = "End Date";
            Label12.Text = "Vendor";
            Label13.Text = "Search Vendor";
            Label14.Text = "Report Data Type";
            Label15.Text = "To Inventory";

            btnReport.Text = "Create Report";
        }
    }
    /// <summary>
    /// Fills the status list so that each item's value lists the status codes it stands for, and
    /// 'All Status' joins all of them. For document type '1' the values are '1,2,3,4', '1', '2' and
    /// '3,4'. For every other type they are '1,2', '1' and '2'. btnClick passes the selected value
    /// unchanged to the report module.
    /// </summary>
    protected void createDDListDocumentStatus(string docType)
    {
        string[] stat;
        string[] valStat;
        string allStatusValue;
        int loop;

        stat = new string[] { "Save", "Approved" };
        valStat = new string[] { "1", "2" };
        allStatusValue = "";


        // Only document type 1 gets the third status, and that item covers two codes at once.
        if (docType == "1")
        {
            stat = new string[] { "Save", "Approved", "Already Receive" };
            valStat = new string[] { "1", "2", "3,4" };
        }

        try
        {
            // Cleared first because this runs again on every document type change. Without the
            // clear, the items would pile up.
            ddListDocumentStatus.Items.Clear();
            for (loop = 0; loop < stat.Length; loop++)
            {
                ddListDocumentStatus.Items.Insert(loop, stat[loop]);
                ddListDocumentStatus.Items[loop].Value = (valStat[loop]);
                
                // A comma is added only between values, so statuses 1 and 2 join to '1,2' with no
                // trailing comma.
                if (loop != 0)
                    allStatusValue += ",";

                allStatusValue += valStat[loop];
            }

            // Inserted at index 0 after the loop, which moves the single statuses down one place
            // and makes the combined item the default selection.
            ddListDocumentStatus.Items.Insert(0, "All Status");
            ddListDocumentStatus.Items[0].Value = allStatusValue;
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
    }
    /// <summary>
    /// Item values are always '1' to '4' in the same order, whatever the captions. btnClick maps 1
    /// to By_Date, 2 to By_Material, 3 to By_Document_Key and 4 to By_Vendor. type only changes the
    /// caption of the fourth entry, from vendor to inventory.
    /// </summary>
    protected void createDDListReportView(int lang,int type)
    {
        string[] arrThai;
        string[] arrEng;
        string[] arrThai2;
        string[] arrEng2;
        string lang_text;
        int loop;

        arrThai = new string[] { "รายงานตามวันที่", "รายงานตามสินค้า", "รายงานตามเอกสาร", "รายงานตามผู้จัดจำหน่าย" };
        arrEng = new string[] { "View by Date", "View by Material", "View by Document", "View by Vendor" };
        arrThai2 = new string[] { "รายงานตามวันที่", "รายงานตามสินค้า", "รายงานตามเอกสาร", "รายงานตามคลังสินค้า" };
        arrEng2 = new string[] { "View by Date", "View by Material", "View by Document", "View by Inventory" };
        lang_text = "";

        try
        {
            // Cleared before refilling because the list is rebuilt whenever the document type
            // changes.
            ddListReportView.Items.Clear();
            // The loop bound comes from the English array. All four arrays hold four captions, and
            // with lang 2 the Thai caption at the same index replaces the English one.
            for (loop = 0; loop < arrEng.Length; loop++)
            {
                if (type == 1)
                {
                    lang_text = arrEng[loop];
                    if (lang == 2)
                        lang_text = arrThai[loop];
                }
                else
                {
                    lang_text = arrEng2[loop];
                    if (lang == 2)
                        lang_text = arrThai2[loop];
                }

                ddListReportView.Items.Insert(loop, lang_text);
                // The value is the 1-based position rather than the caption, so switching language
                // never changes what btnClick receives.
                ddListReportView.Items[loop].Value = (loop + 1).ToString();
            }
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
    }
    /// <summary>
    /// Binds every inventory the staff role may access; '-1' means no extra ID filter. It then
    /// seeds the destination list from the first row, which is also the item the source list shows
    /// as selected right after DataBind.
    /// </summary>
    protected void createDDListInventory()
    {
        DataTable rsInv = getInventoryData("-1");

        ddListInventory.DataSource = rsInv;
        ddListInventory.DataTextField = "ProductLevelName";
        ddListInventory.DataValueField = "ProductLevelID";
        ddListInventory.DataBind();

        // Rows[0] needs at least one accessible inventory, and an empty result throws here.
        createDDListToInventory(rsInv.Rows[0]["ProductLevelID"].ToString());
    }
    /// <summary>
    /// Lists the destinations whose ViewFromProductLevelID matches the source, limited to
    /// inventories the staff role may access. It prepends 'All Inventory', whose value is every
    /// listed InventoryID joined by commas, for example '4,7,9'. With no rows that value is an
    /// empty string. btnClick sends the selected value unchanged as the destination filter.
    /// </summary>
    protected void createDDListToInventory(string fromInvID)
    {
        string valList = "";
        int loop = 0;

        DataTable rsInv = getToInventoryData(fromInvID);

        // The joined list is built from the same rows that are bound below, so 'All Inventory'
        // covers exactly the listed items.
        for (loop = 0; loop < rsInv.Rows.Count; loop++)
        {
            if (loop != 0) { valList += ","; }
            valList += rsInv.Rows[loop]["InventoryID"].ToString();
        }

        ddListToInventory.DataSource = rsInv;
        ddListToInventory.DataTextField = "InventoryName";
        ddListToInventory.DataValueField = "InventoryID";
        ddListToInventory.DataBind();

        // Inserted after DataBind, because binding replaces the item collection. Index 0 makes it
        // the default selection.
        ddListToInventory.Items.Insert(0, "All Inventory");
        ddListToInventory.Items[0].Value = valList;
    }
    /// <summary>
    /// Keeps only the document types whose derived ViewType appears among the view types granted to
    /// the staff role in staffroleviewinventory. getDocumentTypeData derives ViewType as 3 for
    /// document type groups 2 and 3, and as 2 otherwise.
    /// </summary>
    protected void createDDListDocumentType(int lang)
    {
        string tmpSQL = "";
        string strExCondition = "";

        DataRow[] arrRow = null;

        // The role text passes through sqlIdList before it reaches the SQL, so only digits, commas
        // and hyphens remain.
        tmpSQL = @"SELECT DISTINCT StaffRoleID,ViewType FROM staffroleviewinventory WHERE StaffRoleID = " + sqlIdList(staffRoleId);

        DataTable rsViewType = db.List(tmpSQL, conn);
        DataTable rsDocType = getDocumentTypeData("-1", lang);

        // Builds a DataTable.Select filter such as 'ViewType = 2 OR ViewType = 3', one term per
        // distinct view type of the role.
        for (int row = 0; row < rsViewType.Rows.Count; row++)
        {
            if (row != 0) { strExCondition += " OR "; }
            strExCondition += @"ViewType = " + rsViewType.Rows[row]["ViewType"].ToString();
        }

        // When the role has no rows, the filter stays empty, and DataTable.Select with an empty
        // expression returns every row, so every document type returned by getDocumentTypeData is
        // listed.
        arrRow = rsDocType.Select(strExCondition);

        // Items are inserted without clearing the list, which is fine because this runs only on
        // the first request.
        for (int loop = 0; loop < arrRow.Length; loop++)
        {
            // DocumentTypeID becomes the item value. btnClick and the layout branches compare it
            // with '1', '2', '3', '25', '39', '46' and '47'.
            ddListDocumentType.Items.Insert(loop, arrRow[loop]["DocumentTypeName"].ToString());
            ddListDocumentType.Items[loop].Value = arrRow[loop]["DocumentTypeID"].ToString();
        }
    }
    /// <summary>
    /// Binds the non-deleted material groups and prepends 'All Material Group' with value '-1'. The
    /// department list is then filled with the departments of all listed groups, by joining their
    /// IDs into a list such as '1,2,5'.
    /// </summary>
    protected void createDDListMaterialGroup()
    {
        string  valList = "";
        int loop = 0;

        DataTable rsMatGroup = getMaterialGroupData();

        ddListMaterialGroup.DataSource = rsMatGroup;
        ddListMaterialGroup.DataTextField = "MaterialGroupName";
        ddListMaterialGroup.DataValueField = "MaterialGroupID";
        ddListMaterialGroup.DataBind();

        ddListMaterialGroup.Items.Insert(0, "All Material Group");
        ddListMaterialGroup.Items[0].Value = "-1";

        // The IDs are joined with commas only between values, giving the form
        // getMaterialDeptByGroupData places inside IN(...).
        for (loop = 0; loop < rsMatGroup.Rows.Count; loop++)
        {
            if (loop != 0) { valList += ","; }
            valList += rsMatGroup.Rows[loop]["MaterialGroupID"].ToString();
        }

        // An empty table would give an empty list, so '-1' is used instead and the department
        // query applies no group filter.
        if (valList == "") { valList = "-1"; }

        createDDListMaterialDept(valList);
    }
    /// <summary>
    /// groupId is either '-1' (no group filter) or one or more group IDs joined by commas. After
    /// binding, it cascades into the material list with the joined department IDs, or '-1' when no
    /// department is found.
    /// </summary>
    protected void createDDListMaterialDept(string groupId)
    {
        string valList = "";
        int loop = 0;

        DataTable rsMatDept = getMaterialDeptByGroupData(groupId);

        ddListMaterialDept.DataSource = rsMatDept;
        ddListMaterialDept.DataTextField = "MaterialDeptName";
        ddListMaterialDept.DataValueField = "MaterialDeptID";
        ddListMaterialDept.DataBind();

        // '-1' on the 'All' item means that later choosing it lists every department's materials.
        // btnClick turns it into the integer -1 for the report.
        ddListMaterialDept.Items.Insert(0, "All Material Dept");
        ddListMaterialDept.Items[0].Value = "-1";

        for (loop = 0; loop < rsMatDept.Rows.Count; loop++)
        {
            if (loop != 0) { valList += ","; }
            valList += rsMatDept.Rows[loop]["MaterialDeptID"].ToString();
        }

        if (valList == "") { valList = "-1"; }

        createDDListMaterial(valList);
    }
    /// <summary>
    /// A deptId of '-1' lists all non-deleted materials; otherwise only materials in the given
    /// departments are listed. The prepended 'All Material' item carries '-1', which btnClick
    /// passes on as the material ID.
    /// </summary>
    protected void createDDListMaterial(string deptId)
    {
        DataTable rsMat = getMaterialByDeptData(deptId);

        ddListMaterials.DataSource = rsMat;
        ddListMaterials.DataTextField = "MaterialName";
        ddListMaterials.DataValueField = "MaterialID";
        ddListMaterials.DataBind();

        ddListMaterials.Items.Insert(0, "All Material");
        ddListMaterials.Items[0].Value = "-1";
    }
    /// <summary>
    /// Each item value packs two IDs as 'VendorGroupID_ShopID', for example '3_1'.
    /// getVendorByGroupData and btnClick both split it on '_' into a group filter and a shop
    /// filter. 'All Vendor Group' is '-1_-1', which turns both filters off, and the vendor list
    /// starts from it.
    /// </summary>
    protected void createDDListVendorGroup()
    {
        int loop = 0;

        DataTable rsVendorGroup = getVendorGroupData();

        for (loop = 0; loop < rsVendorGroup.Rows.Count; loop++)
        {
            ddListVendorGroup.Items.Insert(loop, rsVendorGroup.Rows[loop]["VendorGroupName"].ToString());
            ddListVendorGroup.Items[loop].Value = (rsVendorGroup.Rows[loop]["VendorGroupID"].ToString()
                + "_" + rsVendorGroup.Rows[loop]["ShopID"].ToString());
        }

        // Inserted after the loop, so it pushes the groups down one place and becomes the default
        // selection.
        ddListVendorGroup.Items.Insert(0, "All Vendor Group");
        ddListVendorGroup.Items[0].Value = "-1_-1";

        createDDListVendor("-1_-1");
    }
    /// <summary>
    /// Expects the 'group_shop' form produced by createDDListVendorGroup. A value without '_' makes
    /// getVendorByGroupData throw when it reads the second part.
    /// </summary>
    protected void createDDListVendor(string groupId)
    {
        DataTable rsVendor = getVendorByGroupData(groupId);

        ddListVendor.DataSource = rsVendor;
        ddListVendor.DataTextField = "VendorName";
        ddListVendor.DataValueField = "VendorID";
        ddListVendor.DataBind();

        // '-1' stands for all vendors. btnClick converts it with Convert.ToInt32 when calling the
        // report.
        ddListVendor.Items.Insert(0, "All Vendor");
        ddListVendor.Items[0].Value = "-1";
    }
    /// <summary>
    /// Adds the two result views: value '0' for full detail and '1' for the summary. btnClick
    /// treats '0' as detail and any other value as summary. Items are inserted without clearing, so
    /// this must run only once, on the first request.
    /// </summary>
    protected void createRadioViewType(int lang)
    {
        string[] arrThai;
        string[] arrEng;
        string lang_text;
        int loop;

        arrThai = new string[] { "แสดงข้อมูลทั้งหมด", "แสดงข้อมูลสรุป" };
        arrEng  = new string[] { "All Data", "Summary Data" };
        lang_text = "";

        try
        {
            for (loop = 0; loop < arrEng.Length; loop++)
            {
                lang_text = arrEng[loop];
                if (lang == 2)
                    lang_text = arrThai[loop];

                // Values are the zero-based positions, '0' and '1'.
                radioViewType.Items.Insert(loop, lang_text);
                radioViewType.Items[loop].Value = loop.ToString();
            }
            // Full detail is the default selection.
            radioViewType.SelectedValue = "0";
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
    }
    #endregion

    #region Export
    /// <summary>
    /// Sends the HTML table saved in Session['ExportToExcel'] as a download. The file name carries
    /// an .xls extension and a ddMMyyyyHHmmss timestamp, and the body is the table markup itself in
    /// UTF-8. The session value exists only after a report was built in this session; without it,
    /// ToString throws on null.
    /// </summary>
    protected void LinkButton1_Click(object sender, EventArgs e)
    {
        string strPath = "";
        strPath = "NewMaterialTransferReceive_" + DateTime.Now.ToString("ddMMyyyyHHmmss", CultureInfo.InvariantCulture) + ".xls";

        Response.Clear(); //clear all existing contents before exporting
        Response.ContentType = "application/text";
        Response.AddHeader("Content-Disposition", "attachment; filename=" + strPath);
        Response.HeaderEncoding = System.Text.Encoding.UTF8;
        Response.ContentEncoding = System.Text.Encoding.UTF8;

        // Flush sends the status line and headers before the body. Response.End then stops the
        // page, so no page markup follows the table in the downloaded file.
        Response.Flush();
        Response.Write((Session["ExportToExcel"].ToString()));
        Response.End();
    }
    /// <summary>
    /// Works like the Excel download but sends the pipe-delimited text from Session['ExportToCSV'].
    /// createNewMaterialTransferReceiveTable writes that text only for feature type 1, which is
    /// also the only case in which this link is made visible.
    /// </summary>
    protected void lbtExportCSV_Click(object sender, EventArgs e)
    {

        string strPath = "";
        strPath = "TransferRecieveReportCSV_" + DateTime.Now.ToString("ddMMyyyyHHmmss", CultureInfo.InvariantCulture) + ".csv";

        Response.Clear();
        Response.ContentType = "application/text/csv";
        Response.AddHeader("Content-Disposition", "attachment; filename=" + strPath);
        Response.HeaderEncoding = System.Text.Encoding.UTF8;
        Response.ContentEncoding = System.Text.Encoding.UTF8;

        Response.Flush();
        Response.Write((Session["ExportToCSV"].ToString()));
        Response.End();

    }
    #endregion

    #region Event ListIndex
    /// <summary>
    /// Starts a fresh run at page 1 in the session language. The query-string path in Page_Load is
    /// the other caller of btnClick.
    /// </summary>
    protected void btnReport_Click(object sender, EventArgs e)
    {
        int langID = Convert.ToInt32(Session["LangID"]);
        int page = 1;
        btnClick(page, langID);
    }

    /// <summary>
    /// A selected value of '-1' lists every department. The change then cascades to the material
    /// list through createDDListMaterialDept.
    /// </summary>
    protected void ddListMaterialGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        string groupId = ddListMaterialGroup.SelectedValue;
        createDDListMaterialDept(groupId);
    }

    /// <summary>
    /// The selected department, or '-1' for all, reloads only the material list.
    /// </summary>
    protected void ddListMaterialDept_SelectedIndexChanged(object sender, EventArgs e)
    {
        string deptId = ddListMaterialDept.SelectedValue;
        createDDListMaterial(deptId);
    }

    /// <summary>
    /// The selected 'group_shop' pair reloads the vendor list, and the vendor choice resets to 'All
    /// Vendor'.
    /// </summary>
    protected void ddListVendorGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        string groupId = ddListVendorGroup.SelectedValue;
        createDDListVendor(groupId);
    }

    /// <summary>
    /// Applies the same layout rules as the first request to the newly chosen document type, then
    /// rebuilds the report view captions and status values for it. The material, vendor and
    /// inventory lists keep their current items and selections.
    /// </summary>
    protected void ddListDocumentType_SelectedIndexChanged(object sender, EventArgs e)
    {
        int viewType = 1;
        int langID = Convert.ToInt32(Session["LangID"]);
        string docTypeValue = ddListDocumentType.SelectedValue;

        //check sel doc type === savetransferfrom,transferfrom,savetransferto,transferto ?
        if (docTypeValue == "25" || docTypeValue == "3" || docTypeValue == "46" || docTypeValue == "47")
        {
            viewType = 2;

            Label10.Visible = false;
            Label12.Visible = false;
            Label13.Visible = false;
            Label15.Visible = true;

            ddListVendorGroup.Visible = false;
            ddListVendor.Visible = false;
            txtSearch.Visible = false;
            ddListToInventory.Visible = true;

            // Detail view is forced here. The branch below re-enables the choice only for types 46
            // and 47.
            radioViewType.SelectedValue = "0";
            radioViewType.Enabled = false;
           
            // In this handler, types 25 and 46 get the first Thai caption for Label15, and types 3
            // and 47 get the one setTheme uses.
            if (docTypeValue == "25" || docTypeValue == "46")
            {
                Label15.Text = "จากคลัง";
            }
            else
            {
                Label15.Text = "ไปยังคลัง";
            }

            if (docTypeValue == "46" || docTypeValue == "47")
            {
                radioViewType.Enabled = true;
            }
            else
            {
                radioViewType.Enabled = false;
            }
        }
        else
        {
            viewType = 1;
            Label10.Visible = true;
            Label12.Visible = true;
            Label13.Visible = true;
            Label15.Visible = false;

            ddListVendorGroup.Visible = true;
            ddListVendor.Visible = true;
            txtSearch.Visible = true;
            ddListToInventory.Visible = false;

            radioViewType.Enabled = true;
        }

        // Rebuilt last, so both lists match the new document type and the viewType chosen above.
        createDDListReportView(langID, viewType);
        createDDListDocumentStatus(docTypeValue);
    }

    /// <summary>
    /// Reloads the destinations reachable from the newly selected source inventory. The earlier
    /// destination choice is discarded and 'All Inventory' becomes selected again.
    /// </summary>
    protected void ddListInventory_SelectedIndexChanged(object sender, EventArgs e)
    {
        string fromInvID = ddListInventory.SelectedValue;
        createDDListToInventory(fromInvID);
    }
    #endregion

    #region creat new report
    /// <summary>
    /// Reads every filter control and copies each value into a Session key. It maps the document
    /// type and grouping selections to the report module's enums, parses the dates and calls
    /// DisplayInventoryReport. On success the returned lines are rendered; otherwise the module's
    /// error text is shown. Any exception, such as a non-numeric ID or a malformed date, ends in
    /// lbError with no table.
    /// </summary>
    protected void btnClick(int page, int lang)
    {
        // Cleared first so that a failed run does not leave a table from an earlier request on the
        // page.
        showReport.InnerHtml = "";
        string statusValue = "";
        string invIdValue = "";
        string toInvIdValue = "";
        string docTypeValue = "";
        string reportViewValue = "";

        string mGroupId = "";
        string mDeptId = "";
        string mMatId = "";
        string vGroupId = "";
        string vendorId = "";

        string strStartDate = "";
        string strEndDate = "";
        string strSearchText = "";
        string resultView = "";

        string[] arrSplitResult = null;
        string[] arrSplitDate = null;

        bool isViewSummary = true;
        bool isViewCost = false;

        DateTime startDate = new DateTime();
        DateTime endDate = new DateTime();

        // Defaults used when a selection matches no branch below. An unmapped document type
        // reports as a material receive, and an unmapped view value groups by date.
        ReportType enumDocType = ReportType.View_Material_Receive;
        ReportGroupBy enumReportView = ReportGroupBy.By_Date;
        List<InventoryReportModule.InventoryReport_Data> rs = new List<InventoryReportModule.InventoryReport_Data>();
        try
        {
            docTypeValue = ddListDocumentType.SelectedValue;
            // Session copies of the filters. Page_Load reads PageInvID back when the page is
            // opened with a 'page' query value.
            Session["PageDocType"] = docTypeValue;

            reportViewValue = ddListReportView.SelectedValue;
            Session["PageReportView"] = reportViewValue;

            statusValue = ddListDocumentStatus.SelectedValue;
            Session["PageDocStatus"] = statusValue;

            invIdValue = ddListInventory.SelectedValue;
            Session["PageInvID"] = invIdValue;

            mGroupId = ddListMaterialGroup.SelectedValue;
            Session["PageGroupID"] = mGroupId;

            mDeptId = ddListMaterialDept.SelectedValue;
            Session["PageDeptID"] = mDeptId;

            mMatId = ddListMaterials.SelectedValue;
            Session["PageProductID"] = mMatId;

            strStartDate = txtStartDate.Text;
            Session["PageStartDate"] = strStartDate;

            strEndDate = txtEndDate.Text;
            Session["PageEndDate"] = strEndDate;

            resultView = radioViewType.SelectedValue;
            Session["PageViewType"] = resultView;

            //check sel doc type === savetransferfrom,transferfrom,savetransferto,transferto ?
            if (docTypeValue == "25" || docTypeValue == "3" || docTypeValue == "47" || docTypeValue == "46")
            {
                vGroupId = "-1_-1";
                Session["PageVendorGroup"] = vGroupId;

                // Splitting gives ['-1', '-1'], which becomes group -1 and shop -1 in the module
                // call.
                arrSplitResult = vGroupId.Split('_');

                vendorId = "-1";
                Session["PageVendor"] = vendorId;

                toInvIdValue = ddListToInventory.SelectedValue;
                Session["PageToInvID"] = toInvIdValue;


                // Type 25 maps to View_Transfer, 3 to View_Save_Transfer, 47 to
                // View_Transfer_Issue, and 46, the only remaining transfer type, to
                // View_Save_Transfer_Issue.
                if (docTypeValue == "25") // TransferFrom
                {
                    enumDocType = ReportType.View_Transfer;
                }
                else if (docTypeValue == "3") // SaveTransferTo
                {
                    enumDocType = ReportType.View_Save_Transfer;
                }
                else if (docTypeValue == "47")
                {
                    enumDocType = ReportType.View_Transfer_Issue;
                }
                else
                {
                    enumDocType = ReportType.View_Save_Transfer_Issue;
                }
            }
            else
            {
                // Vendor layout. A selected pair such as '3_1' splits into group 3 and shop 1, and
                // the destination inventory is fixed at '-1'.
                vGroupId = ddListVendorGroup.SelectedValue;
                Session["PageVendorGroup"] = vGroupId;

                arrSplitResult = vGroupId.Split('_');

                vendorId = ddListVendor.SelectedValue;
                Session["PageVendor"] = vendorId;

                toInvIdValue = "-1";
                Session["PageToInvID"] = toInvIdValue;

                strSearchText = txtSearch.Text;
                Session["PageSearchText"] = strSearchText;
                Session["PageSearchText"] = null;

                // Only types 39, 2 and 1 are mapped here. Any other non-transfer type keeps the
                // initial View_Material_Receive.
                if (docTypeValue == "39") // Material Receive
                {
                    enumDocType = ReportType.View_Material_Receive;
                }
                else if (docTypeValue == "2") // Credit Note
                {
                    enumDocType = ReportType.View_Credit_Note;
                }
                else if (docTypeValue == "1") // Purchase Order
                {
                    enumDocType = ReportType.View_Purchase;
                }

            }
            // The view value is always '1' to '4' from createDDListReportView. For transfers, '4'
            // still maps to By_Vendor, which the table renders with a location column first.
            if (reportViewValue == "1") // By Document Date
            {
                enumReportView = ReportGroupBy.By_Date;
            }
            else if (reportViewValue == "2") // By Material
            {
                enumReportView = ReportGroupBy.By_Material;
            }
            else if (reportViewValue == "3") // By Document
            {
                enumReportView = ReportGroupBy.By_Document_Key;
            }
            else if (reportViewValue == "4") // By Vendor
            {
                enumReportView = ReportGroupBy.By_Vendor;
            }

            // '0' means detail rows. '1' and an empty selection both lead to the summary view.
            if (resultView == "0")
            {
                isViewSummary = false;
            }
            else
            {
                isViewSummary = true;
            }

            // Cost figures are requested only for the receive, credit note and purchase types. All
            // four transfer types run without them.
            if (enumDocType == ReportType.View_Material_Receive || enumDocType == ReportType.View_Credit_Note || enumDocType == ReportType.View_Purchase)
            {
                isViewCost = true;
            }
            else
            {
                isViewCost = false;
            }

            // The text is expected as year-month-day. Splitting on '-' gives three parts that feed
            // DateTime(year, month, day). Fewer than three parts, a non-numeric part or an
            // impossible day throws, and the run stops in the catch below. An empty box means now,
            // including the current time of day.
            if (txtStartDate.Text != "")
            {
                arrSplitDate = strStartDate.Split('-');
                startDate = new DateTime(Convert.ToInt32(arrSplitDate[0]), Convert.ToInt32(arrSplitDate[1]), Convert.ToInt32(arrSplitDate[2]));

            }
            else
            {
                startDate = DateTime.Now;
            }

            // The end date is parsed the same way and handed on without being compared to the
            // start date.
            if (txtEndDate.Text != "")
            {
                arrSplitDate = strEndDate.Split('-');
                endDate = new DateTime(Convert.ToInt32(arrSplitDate[0]), Convert.ToInt32(arrSplitDate[1]), Convert.ToInt32(arrSplitDate[2]));
                
            }
            else
            {
                endDate = DateTime.Now;
            }
            
            // Builds a fresh 10-character value for each run: the GUID's 32 hex digits with the
            // hyphens removed, cut to the first ten.
            string uid = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 10);
            string errorMsg = "";

            // The filter IDs are converted to integers here, and each '-1' stays -1. The status
            // and destination values go through as comma-joined text. The module reports through
            // the two ref parameters: errorMsg for failure and rs for the lines.
            InventoryReportModule.DisplayInventoryReport(
                db,
                conn,
                enumDocType,
                enumReportView,
                docTypeValue,
                statusValue,
                isViewSummary,
                isViewCost,
                Convert.ToInt32(mGroupId),
                Convert.ToInt32(mDeptId),
                Convert.ToInt32(mMatId),
                Convert.ToInt32(arrSplitResult[0]),
                Convert.ToInt32(arrSplitResult[1]),
                Convert.ToInt32(vendorId),
                Convert.ToInt32(invIdValue),
                toInvIdValue,
                startDate,
                endDate,
                uid,
                ref errorMsg,
                ref rs
                );

            // An empty errorMsg is the success signal. On error no table is rendered, so the
            // export links stay hidden for this request.
            if (errorMsg == "")
            {
                createNewMaterialTransferReceiveTable(rs, enumDocType, enumReportView, isViewSummary);
            }
            else
            {
                lbError.Text = errorMsg;
            }
        }
        catch (Exception ex)
        {
            lbError.Text = ex.Message + " : " + ex.StackTrace;
        }
    }
    /// <summary>
    /// Puts the rendered table into showReport and keeps the same HTML in Session['ExportToExcel']
    /// for LinkButton1_Click. The delimited text is stored, and its link shown, only for feature
    /// type 1, the only type for which genNewMaterialTransferReceiveTable returns non-empty text.
    /// </summary>
    protected void createNewMaterialTransferReceiveTable(List<InventoryReportModule.InventoryReport_Data> rs, ReportType enumDocType, ReportGroupBy enumReportView, bool viewSummary)
    {
        StringBuilder retTable = new StringBuilder();

        string strCSVData = "";

        retTable = genNewMaterialTransferReceiveTable(rs, enumDocType, enumReportView, viewSummary, ref strCSVData);

        showReport.InnerHtml = retTable.ToString();

        // The generated markup always contains at least the table tags, so this branch runs on
        // every render, including a table that only says 'No Data.'.
        if (showReport.InnerHtml != "")
        {
            LinkButton1.Visible = true;

            Session["ExportToExcel"] = showReport.InnerHtml;

            if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
            {
                lblExportTab.Visible = true;
                lbtExportCSV.Visible = true;

                Session["ExportToCSV"] = strCSVData;
            }
            else
            {
                lblExportTab.Visible = false;
                lbtExportCSV.Visible = false;
            }
        }
    }
    /// <summary>
    /// Keeps only digits, commas and hyphens: '3, 5' becomes '3,5' and '12;x' becomes '12', and
    /// null gives an empty string. Every ID that this page places into SQL text passes through it,
    /// except the integer language ID.
    /// </summary>
    private string sqlIdList(string idList)
    {
        if (idList == null)
            return "";

        return new string(idList.Where(ch => (ch >= '0' && ch <= '9') || ch == ',' || ch == '-').ToArray());
    }
    /// <summary>
    /// Returns productlevel rows flagged as inventories that the staff role is granted in
    /// staffroleaccessinventory. '-1' adds no further condition; any other value is an ID list
    /// added as a second IN(...).
    /// </summary>
    protected DataTable getInventoryData(string invId)
    {
        string strSQL = @"SELECT * FROM productlevel WHERE isinv = 1";
        strSQL += @"
AND ProductLevelID IN("; // Access Inventory auth
        strSQL += @"
	SELECT ProductLevelID FROM staffroleaccessinventory WHERE StaffRoleID = " + sqlIdList(staffRoleId);
        strSQL += @"
)";
        DataTable rs = new DataTable();

        if (invId != "-1")
        {
            strSQL += @"
AND ProductLevelID IN(" + sqlIdList(invId) + ")";
        }

        rs = db.List(strSQL, conn);
        return rs;
    }
    /// <summary>
    /// Filters inventoryview to the rows the staff role may access. A non-empty fromInvId keeps
    /// only rows whose ViewFromProductLevelID equals it; an empty one lists every accessible row.
    /// The '1=1' lets each added condition begin with AND.
    /// </summary>
    protected DataTable getToInventoryData(string fromInvId)
    {
        string strSQL = @"SELECT * FROM inventoryview WHERE 1=1";
        strSQL += @"
AND InventoryID IN("; // Access Inventory auth
        strSQL += @"
	SELECT ProductLevelID FROM staffroleaccessinventory WHERE StaffRoleID = " + sqlIdList(staffRoleId);
        strSQL += @"
)";
        DataTable rs = new DataTable();

        if (fromInvId != "")
        {
            // Compared with '=' rather than IN, so a single source inventory ID is expected here.
            strSQL += @"
AND ViewFromProductLevelID = " + sqlIdList(fromInvId);
        }

        rs = db.List(strSQL, conn);
        return rs;
    }
    /// <summary>
    /// Returns every non-deleted material group, with no access filter applied.
    /// </summary>
    protected DataTable getMaterialGroupData()
    {
        string strSQL = @"SELECT * FROM materialgroup WHERE deleted = 0";

        DataTable rs = new DataTable();

        rs = db.List(strSQL, conn);
        return rs;
    }
    /// <summary>
    /// '-1' turns the group filter off. Otherwise groupId may be one ID or a list such as '1,2,5',
    /// placed inside IN(...).
    /// </summary>
    protected DataTable getMaterialDeptByGroupData(string groupId)
    {
        string strSQL = @"SELECT * FROM materialdept WHERE deleted = 0";

        DataTable rs = new DataTable();

        if (groupId != "-1")
        {
            strSQL += @"
AND MaterialGroupID IN(" + sqlIdList(groupId) + ")";
        }

        rs = db.List(strSQL, conn);
        return rs;
    }
    /// <summary>
    /// '-1' turns the department filter off. Otherwise deptId is one or more department IDs joined
    /// by commas.
    /// </summary>
    protected DataTable getMaterialByDeptData(string deptId)
    {
        string strSQL = @"SELECT * FROM materials WHERE deleted = 0";

        DataTable rs = new DataTable();

        if (deptId != "-1")
        {
            strSQL += @"
AND MaterialDeptID IN(" + sqlIdList(deptId) + ")";
        }

        rs = db.List(strSQL, conn);
        return rs;
    }
    /// <summary>
    /// Joins each allowed document type (1, 2, 3, 25, 39, 46 and 47) to its groups through two LEFT
    /// JOINs and derives ViewType. Group 2 or 3 gives 3; any other group, or no group at all, gives
    /// 2. Only non-deleted rows of shop 1 in the given language are returned. A type linked to
    /// several groups comes back once per group.
    /// </summary>
    protected DataTable getDocumentTypeData(string docTypeId,int lang)
    {
        string strSQL = @"SELECT *,IFNULL((CASE WHEN dg.DocumentTypeGroupID=2 THEN 3 ELSE (CASE WHEN dg.DocumentTypeGroupID=3 THEN 3 ELSE 2 END) END),2) AS ViewType FROM DocumentType AS d";
        strSQL += @"
LEFT JOIN documenttypegroupvalue AS dgv ON(d.DocumentTypeID = dgv.DocumentTypeID)";
        strSQL += @"
LEFT JOIN documenttypegroup AS dg ON(dgv.DocumentTypeGroupID = dg.DocumentTypeGroupID)";
        strSQL += @"
WHERE d.DocumentTypeID IN(";
        strSQL += "1,2,3,25,39,46,47";
        strSQL += @"
)";
        strSQL += @"
AND d.deleted = 0";
        strSQL += @"
AND d.ShopID = 1";
        // lang is an int, so it is concatenated directly, without sqlIdList.
        strSQL += @"
AND d.langid = " + lang;
        

        DataTable rs = new DataTable();

        // The only call in this page passes '-1', which skips this filter.
        if (docTypeId != "-1")
        {
            strSQL += @"
AND DocumentTypeID IN(" + sqlIdList(docTypeId) + ")";
        }

        rs = db.List(strSQL, conn);
        return rs;
    }
    /// <summary>
    /// Returns every non-deleted vendor group. createDDListVendorGroup packs each row's
    /// VendorGroupID and ShopID into one list value.
    /// </summary>
    protected DataTable getVendorGroupData()
    {
        string strSQL = @"SELECT * FROM vendorgroup WHERE deleted = 0";

        DataTable rs = new DataTable();

        rs = db.List(strSQL, conn);
        return rs;
    }
    /// <summary>
    /// Splits 'group_shop' on '_', and each part equal to '-1' drops its filter. '-1_-1' lists
    /// every non-deleted vendor, while '3_1' lists those of group 3 in shop 1. The input must
    /// contain '_', because the second part is always read.
    /// </summary>
    protected DataTable getVendorByGroupData(string groupId)
    {
        string[] arrSplitResult = groupId.Split('_');

        string strSQL = @"SELECT * FROM vendors WHERE deleted = 0";

        DataTable rs = new DataTable();

        if (arrSplitResult[0] != "-1")
        {
            strSQL += @"
AND VendorGroupID IN(" + sqlIdList(arrSplitResult[0]) + ")";
        }

        if (arrSplitResult[1] != "-1")
        {
            strSQL += @"
AND ShopID IN(" + sqlIdList(arrSplitResult[1]) + ")";
        }

        rs = db.List(strSQL, conn);
        return rs;
    }
    #endregion


    /// <summary>
    /// Turns null into an empty string, so a missing field still leaves an empty slot between
    /// delimiters and the columns after it stay aligned.
    /// </summary>
    private string returnCSVString(string csvText)
    {
        if (csvText == null)
            return "";
        else
            return csvText;

    }
    /// <summary>
    /// Writes a header row and then one row per report line, in the same column order, into both
    /// the HTML table and the delimited text. Three switches choose the layout: summary or detail;
    /// View_Transfer, View_Save_Transfer or any other type; and the grouping. Feature types 1 and 2
    /// add extra columns. colCnt counts the header cells so that the 'No Data.' cell spans the full
    /// width. csvData is filled only for feature type 1.
    /// </summary>
    public StringBuilder genNewMaterialTransferReceiveTable
        (
            List<InventoryReportModule.InventoryReport_Data> listObj,
            ReportType enumDocType,
            ReportGroupBy enumReportView,
            bool viewSummary,
            ref string csvData
        )

    {
        StringBuilder reportTable = new StringBuilder();
        StringBuilder textData = new StringBuilder();
        string csvRow = "";

        string showSTR = "";
        int colCnt = 0;
        string rowType = "";
        bool bIsShowOverHeadCost = false;

        // Overhead columns appear only for View_Save_Transfer (document type 3) under feature type
        // 2, and only in the detail transfer layout.
        if (enumDocType == ReportType.View_Save_Transfer && reportFeatureType == FEATURETYPE_TORLELIN_OVERHEADCOST)
        {
            bIsShowOverHeadCost = true;
        }

        // Caption of the first summary column. The summary rows fill this column with each line's
        // MaterialName, whatever the grouping.
        if (enumReportView == ReportGroupBy.By_Date)
        {
            showSTR = "Document Date";
        }
        else if (enumReportView == ReportGroupBy.By_Material)
        {
            showSTR = "Material Name";
        }
        else if (enumReportView == ReportGroupBy.By_Document_Key)
        {
            showSTR = "Document Number";
        }

        else if (enumReportView == ReportGroupBy.By_Vendor)
        {
            showSTR = "Vendor Name";
        }

        reportTable.Append("<table border='1' style='background-color:White;border-color:#3366CC;border-width:1px;border-style:None;width:100%;border-collapse:collapse;'>");

        // Summary layout: six fixed columns, with no extras for any feature type.
        if (viewSummary == true)
        {
            colCnt = 6;
            reportTable.Append("<tr class='smallTdHeader' style='color: White; background-color: " + columnHeaderColor + ";font-weight: bold; height: 40px;'>");

            reportTable.Append("<th align='center' style='min-width: 200px;'>" + showSTR + "</th>");
            reportTable.Append("<th align='center' style='min-width: 80px;'>QTY</th>");
            reportTable.Append("<th align='center' style='min-width: 150px;'>Discount</th>");
            reportTable.Append("<th align='center' style='min-width: 150px;'>Total Cost(Exc.VAT)</th>");
            reportTable.Append("<th align='center' style='min-width: 150px;'>VAT</th>");
            reportTable.Append("<th align='center' style='min-width: 150px;'>Total Cost(Inc.VAT)</th>");
            reportTable.Append("</tr>");

            // The summary header line has no trailing delimiter, while each summary data line
            // below ends with one.
            csvRow = returnCSVString(showSTR) + strCSVDelimeter;
            csvRow += returnCSVString("QTY") + strCSVDelimeter;
            csvRow += returnCSVString("Discount") + strCSVDelimeter;
            csvRow += returnCSVString("Total Cost(Exc.VAT)") + strCSVDelimeter;
            csvRow += returnCSVString("VAT") + strCSVDelimeter;
            csvRow += returnCSVString("Total Cost(Inc.VAT)");

            textData.AppendLine(csvRow);
        }
        else
        {
            // Every type other than View_Transfer and View_Save_Transfer uses this layout with
            // invoice and vendor columns. That includes View_Material_Receive, View_Credit_Note,
            // View_Purchase and both issue types.
            if (enumDocType != ReportType.View_Transfer && enumDocType != ReportType.View_Save_Transfer)
            {
                // 16 columns in every grouping: six grouping columns plus ten trailing price
                // columns. For example, the date grouping for a purchase under feature type 1 adds
                // 1 for DeliveryDate and 3 for group, department and store code, giving 20.
                colCnt = 16;

                reportTable.Append("<tr class='smallTdHeader' style='color: White; background-color: " + columnHeaderColor + ";font-weight: bold; height: 40px;'>");

                csvRow = "";
                if (enumReportView == ReportGroupBy.By_Date)
                {
                    reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentDate</th>");
                    csvRow += returnCSVString("DocumentDate") + strCSVDelimeter;

                    // Feature type 1 places DeliveryDate (purchases only) right after the date,
                    // then group, department and store code. Each insertion raises colCnt by the
                    // number of cells it adds.
                    if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                    {
                        if (enumDocType == ReportType.View_Purchase)
                        {
                            reportTable.Append("<th align='center' style='min-width: 150px;'>DeliveryDate</th>");
                            csvRow += returnCSVString("DeliveryDate") + strCSVDelimeter;
                            colCnt += 1;
                        }

                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialGroup</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialDept</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>StoreCode</th>");

                        csvRow += returnCSVString("MaterialGroup") + strCSVDelimeter;
                        csvRow += returnCSVString("MaterialDept") + strCSVDelimeter;
                        csvRow += returnCSVString("StoreCode") + strCSVDelimeter;

                        colCnt += 3;

                    }

                    reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentNumber</th>");
                    reportTable.Append("<th align='center' style='min-width: 150px;'>InvoiceReference</th>");
                    reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialCode</th>");
                    reportTable.Append("<th align='center' style='min-width: 200px;'>MaterialName</th>");
                    reportTable.Append("<th align='center' style='min-width: 150px;'>VendorName</th>");

                    csvRow += returnCSVString("DocumentNumber") + strCSVDelimeter;
                    csvRow += returnCSVString("InvoiceReference") + strCSVDelimeter;
                    csvRow += returnCSVString("MaterialCode") + strCSVDelimeter;
                    csvRow += returnCSVString("MaterialName") + strCSVDelimeter;
                    csvRow += returnCSVString("VendorName") + strCSVDelimeter;
                }
                else if (enumReportView == ReportGroupBy.By_Material)
                {
                    // In the material grouping, the feature-type columns come first and
                    // DeliveryDate follows DocumentDate.
                    if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                    {
                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialGroup</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialDept</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>StoreCode</th>");

                        csvRow += returnCSVString("MaterialGroup") + strCSVDelimeter;
                        csvRow += returnCSVString("MaterialDept") + strCSVDelimeter;
                        csvRow += returnCSVString("StoreCode") + strCSVDelimeter;

                        colCnt += 3;
                    }

                    reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialCode</th>");
                    reportTable.Append("<th align='center' style='min-width: 200px;'>MaterialName</th>");
                    reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentNumber</th>");
                    reportTable.Append("<th align='center' style='min-width: 150px;'>InvoiceReference</th>");
                    reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentDate</th>");

                    csvRow += returnCSVString("MaterialCode") + strCSVDelimeter;
                    csvRow += returnCSVString("MaterialName") + strCSVDelimeter;
                    csvRow += returnCSVString("DocumentNumber") + strCSVDelimeter;
                    csvRow += returnCSVString("InvoiceReference") + strCSVDelimeter;
                    csvRow += returnCSVString("DocumentDate") + strCSVDelimeter;

                    if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE && enumDocType == ReportType.View_Purchase)
                    {
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DeliveryDate</th>");
                        csvRow += returnCSVString("DeliveryDate") + strCSVDelimeter;
                        colCnt += 1;
                    }

                    reportTable.Append("<th align='center' style='min-width: 150px;'>VendorName</th>");
                    csvRow += returnCSVString("VendorName") + strCSVDelimeter;

                }
                else if (enumReportView == ReportGroupBy.By_Document_Key)
                {
                    // In the document grouping, DeliveryDate follows DocumentDate and the three
                    // feature-type columns follow InvoiceReference.
                    reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentNumber</th>");
                    reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentDate</th>");

                    csvRow += returnCSVString("DocumentNumber") + strCSVDelimeter;
                    csvRow += returnCSVString("DocumentDate") + strCSVDelimeter;

                    if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE && enumDocType == ReportType.View_Purchase)
                    {
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DeliveryDate</th>");
                        csvRow += returnCSVString("DeliveryDate") + strCSVDelimeter;
                        colCnt += 1;
                    }

                    reportTable.Append("<th align='center' style='min-width: 150px;'>InvoiceReference</th>");
                    csvRow += returnCSVString("InvoiceReference") + strCSVDelimeter;
                    if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                    {
                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialGroup</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialDept</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>StoreCode</th>");

                        csvRow += returnCSVString("MaterialGroup") + strCSVDelimeter;
                        csvRow += returnCSVString("MaterialDept") + strCSVDelimeter;
                        csvRow += returnCSVString("StoreCode") + strCSVDelimeter;

                        colCnt += 3;
                    }

                    reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialCode</th>");
                    reportTable.Append("<th align='center' style='min-width: 200px;'>MaterialName</th>");
                    reportTable.Append("<th align='center' style='min-width: 150px;'>VendorName</th>");

                    csvRow += returnCSVString("MaterialCode") + strCSVDelimeter;
                    csvRow += returnCSVString("MaterialName") + strCSVDelimeter;
                    csvRow += returnCSVString("VendorName") + strCSVDelimeter;
                }
                else if (enumReportView == ReportGroupBy.By_Vendor)
                {
                    // In the vendor grouping, the vendor name comes first, then the dates,
                    // document number and invoice reference, then the feature-type columns and the
                    // material columns.
                    reportTable.Append("<th align='center' style='min-width: 150px;'>VendorName</th>");
                    reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentDate</th>");

                    csvRow += returnCSVString("VendorName") + strCSVDelimeter;
                    csvRow += returnCSVString("DocumentDate") + strCSVDelimeter;

                    if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE && enumDocType == ReportType.View_Purchase)
                    {
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DeliveryDate</th>");
                        csvRow += returnCSVString("DeliveryDate") + strCSVDelimeter;
                        colCnt += 1;
                    }

                    reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentNumber</th>");
                    reportTable.Append("<th align='center' style='min-width: 150px;'>InvoiceReference</th>");

                    csvRow += returnCSVString("DocumentNumber") + strCSVDelimeter;
                    csvRow += returnCSVString("InvoiceReference") + strCSVDelimeter;

                    if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE) {
                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialGroup</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialDept</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>StoreCode</th>");

                        csvRow += returnCSVString("MaterialGroup") + strCSVDelimeter;
                        csvRow += returnCSVString("MaterialDept") + strCSVDelimeter;
                        csvRow += returnCSVString("StoreCode") + strCSVDelimeter;

                        colCnt += 3;
                    }

                    reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialCode</th>");
                    reportTable.Append("<th align='center' style='min-width: 200px;'>MaterialName</th>");

                    csvRow += returnCSVString("MaterialCode") + strCSVDelimeter;
                    csvRow += returnCSVString("MaterialName") + strCSVDelimeter;
                }

                // Ten trailing columns shared by all four groupings. The data rows fill LastCost
                // from LastPricePerUnit and Cost from AveragePricePerUnit.
                reportTable.Append("<th align='center' style='min-width: 60px;'>UnitName</th>");
                reportTable.Append("<th align='center' style='min-width: 120px;'>LastCost(Exc.Vat)</th>");
                reportTable.Append("<th align='center' style='min-width: 120px;'>Cost</th>");
                reportTable.Append("<th align='center' style='min-width: 120px;'>PricePerUnit</th>");
                reportTable.Append("<th align='center' style='min-width: 60px;'>Qty</th>");
                reportTable.Append("<th align='center' style='min-width: 120px;'>Discount</th>");
                reportTable.Append("<th align='center' style='min-width: 120px;'>TotalCost(Exc.Vat)</th>");
                reportTable.Append("<th align='center' style='min-width: 60px;'>VAT</th>");
                reportTable.Append("<th align='center' style='min-width: 120px;'>TotalCost(Inc.Vat)</th>");
                reportTable.Append("<th align='center' style='min-width: 200px;'>Remark</th>");

                reportTable.Append("</tr>");

                // The text header repeats the ten trailing captions in the same order, each
                // followed by the delimiter.
                csvRow += returnCSVString("UnitName") + strCSVDelimeter;
                csvRow += returnCSVString("LastCost(Exc. Vat)") + strCSVDelimeter;
                csvRow += returnCSVString("Cost") + strCSVDelimeter;
                csvRow += returnCSVString("PricePerUnit") + strCSVDelimeter;
                csvRow += returnCSVString("Qty") + strCSVDelimeter;
                csvRow += returnCSVString("Discount") + strCSVDelimeter;
                csvRow += returnCSVString("TotalCost(Exc.Vat)") + strCSVDelimeter;
                csvRow += returnCSVString("VAT") + strCSVDelimeter;
                csvRow += returnCSVString("TotalCost(Inc. Vat)") + strCSVDelimeter;
                csvRow += returnCSVString("Remark") + strCSVDelimeter;

                textData.AppendLine(csvRow);
            }
            else
            {
                csvRow = "";
                // Transfer layouts start from the eight trailing columns: unit, cost, quantity,
                // discount, the two totals, VAT and remark. View_Transfer adds six leading columns
                // and View_Save_Transfer five, because only View_Transfer shows
                // ReferenceDocumentNumber.
                colCnt = 8;
                reportTable.Append("<tr class='smallTdHeader' style='color: White; background-color: " + columnHeaderColor + ";font-weight: bold; height: 40px;'>");

                // View_Transfer labels its location column 'From Location' and fills it with
                // FromInventoryName. The other branch uses 'To Location' with ToInventoryName.
                if (enumDocType == ReportType.View_Transfer)
                {
                    colCnt += 6;

                    if (enumReportView == ReportGroupBy.By_Date)
                    {

                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentDate</th>");
                        csvRow += returnCSVString("DocumentDate") + strCSVDelimeter;
                        if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                        {
                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialGroup</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialDept</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>StoreCode</th>");

                            csvRow += returnCSVString("MaterialGroup") + strCSVDelimeter;
                            csvRow += returnCSVString("MaterialDept") + strCSVDelimeter;
                            csvRow += returnCSVString("StoreCode") + strCSVDelimeter;

                            colCnt += 3;
                        }

                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentNumber</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>ReferenceDocumentNumber</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialCode</th>");
                        reportTable.Append("<th align='center' style='min-width: 200px;'>MaterialName</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>From Location</th>");

                        csvRow += returnCSVString("DocumentNumber") + strCSVDelimeter;
                        csvRow += returnCSVString("ReferenceDocumentNumber") + strCSVDelimeter;
                        csvRow += returnCSVString("MaterialCode") + strCSVDelimeter;
                        csvRow += returnCSVString("MaterialName") + strCSVDelimeter;
                        csvRow += returnCSVString("From Location") + strCSVDelimeter;

                    }
                    else if (enumReportView == ReportGroupBy.By_Material)
                    {
                        if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                        {
                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialGroup</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialDept</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>StoreCode</th>");

                            csvRow += returnCSVString("MaterialGroup") + strCSVDelimeter;
                            csvRow += returnCSVString("MaterialDept") + strCSVDelimeter;
                            csvRow += returnCSVString("StoreCode") + strCSVDelimeter;

                            colCnt += 3;
                        }

                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialCode</th>");
                        reportTable.Append("<th align='center' style='min-width: 200px;'>MaterialName</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentDate</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentNumber</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>ReferenceDocumentNumber</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>From Location</th>");

                        csvRow += returnCSVString("MaterialCode") + strCSVDelimeter;
                        csvRow += returnCSVString("MaterialName") + strCSVDelimeter;
                        csvRow += returnCSVString("DocumentDate") + strCSVDelimeter;
                        csvRow += returnCSVString("DocumentNumber") + strCSVDelimeter;
                        csvRow += returnCSVString("ReferenceDocumentNumber") + strCSVDelimeter;
                        csvRow += returnCSVString("From Location") + strCSVDelimeter;
                    }
                    else if (enumReportView == ReportGroupBy.By_Document_Key)
                    {
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentNumber</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>ReferenceDocumentNumber</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentDate</th>");

                        csvRow += returnCSVString("DocumentNumber") + strCSVDelimeter;
                        csvRow += returnCSVString("ReferenceDocumentNumber") + strCSVDelimeter;
                        csvRow += returnCSVString("DocumentDate") + strCSVDelimeter;

                        if ((reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE))
                        {
                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialGroup</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialDept</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>StoreCode</th>");

                            csvRow += returnCSVString("MaterialGroup") + strCSVDelimeter;
                            csvRow += returnCSVString("MaterialDept") + strCSVDelimeter;
                            csvRow += returnCSVString("StoreCode") + strCSVDelimeter;

                            colCnt += 3;
                        }

                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialCode</th>");
                        reportTable.Append("<th align='center' style='min-width: 200px;'>MaterialName</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>From Location</th>");

                        csvRow += returnCSVString("MaterialCode") + strCSVDelimeter;
                        csvRow += returnCSVString("MaterialName") + strCSVDelimeter;
                        csvRow += returnCSVString("From Location") + strCSVDelimeter;
                    }
                    else if (enumReportView == ReportGroupBy.By_Vendor)
                    {
                        // For transfers, the vendor grouping leads with the location column
                        // instead of a vendor name.
                        reportTable.Append("<th align='center' style='min-width: 150px;'>From Location</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentNumber</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>ReferenceDocumentNumber</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentDate</th>");

                        csvRow += returnCSVString("From Location") + strCSVDelimeter;
                        csvRow += returnCSVString("DocumentNumber") + strCSVDelimeter;
                        csvRow += returnCSVString("ReferenceDocumentNumber") + strCSVDelimeter;
                        csvRow += returnCSVString("DocumentDate") + strCSVDelimeter;

                        if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                        {

                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialGroup</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialDept</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>StoreCode</th>");

                            csvRow += returnCSVString("MaterialGroup") + strCSVDelimeter;
                            csvRow += returnCSVString("MaterialDept") + strCSVDelimeter;
                            csvRow += returnCSVString("StoreCode") + strCSVDelimeter;

                            colCnt += 3;
                        }

                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialCode</th>");
                        reportTable.Append("<th align='center' style='min-width: 200px;'>MaterialName</th>");

                        csvRow += returnCSVString("MaterialCode") + strCSVDelimeter;
                        csvRow += returnCSVString("MaterialName") + strCSVDelimeter;
                    }
                }
                else
                {
                    // View_Save_Transfer: five leading columns and no reference number. In its
                    // date grouping, the feature-type columns come before the date.
                    colCnt += 5;
                    if (enumReportView == ReportGroupBy.By_Date)
                    {
                        if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                        {
                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialGroup</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialDept</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>StoreCode</th>");

                            csvRow += returnCSVString("MaterialGroup") + strCSVDelimeter;
                            csvRow += returnCSVString("MaterialDept") + strCSVDelimeter;
                            csvRow += returnCSVString("StoreCode") + strCSVDelimeter;

                            colCnt += 3;
                        }

                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentDate</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentNumber</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialCode</th>");
                        reportTable.Append("<th align='center' style='min-width: 200px;'>MaterialName</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>To Location</th>");

                        csvRow += returnCSVString("DocumentDate") + strCSVDelimeter;
                        csvRow += returnCSVString("DocumentNumber") + strCSVDelimeter;
                        csvRow += returnCSVString("MaterialCode") + strCSVDelimeter;
                        csvRow += returnCSVString("MaterialName") + strCSVDelimeter;
                        csvRow += returnCSVString("To Location") + strCSVDelimeter;

                    }
                    else if (enumReportView == ReportGroupBy.By_Material)
                    {
                        if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                        {
                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialGroup</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialDept</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>StoreCode</th>");

                            csvRow += returnCSVString("MaterialGroup") + strCSVDelimeter;
                            csvRow += returnCSVString("MaterialDept") + strCSVDelimeter;
                            csvRow += returnCSVString("StoreCode") + strCSVDelimeter;
                            colCnt += 3;
                        }

                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialCode</th>");
                        reportTable.Append("<th align='center' style='min-width: 200px;'>MaterialName</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentDate</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentNumber</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>To Location</th>");

                        csvRow += returnCSVString("MaterialCode") + strCSVDelimeter;
                        csvRow += returnCSVString("MaterialName") + strCSVDelimeter;
                        csvRow += returnCSVString("DocumentDate") + strCSVDelimeter;
                        csvRow += returnCSVString("DocumentNumber") + strCSVDelimeter;
                        csvRow += returnCSVString("To Location") + strCSVDelimeter;
                    }
                    else if (enumReportView == ReportGroupBy.By_Document_Key)
                    {
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentNumber</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentDate</th>");

                        csvRow += returnCSVString("DocumentNumber") + strCSVDelimeter;
                        csvRow += returnCSVString("DocumentDate") + strCSVDelimeter;

                        if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                        {
                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialGroup</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialDept</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>StoreCode</th>");

                            csvRow += returnCSVString("MaterialGroup") + strCSVDelimeter;
                            csvRow += returnCSVString("MaterialDept") + strCSVDelimeter;
                            csvRow += returnCSVString("StoreCode") + strCSVDelimeter;
                            colCnt += 3;
                        }

                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialCode</th>");
                        reportTable.Append("<th align='center' style='min-width: 200px;'>MaterialName</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>To Location</th>");

                        csvRow += returnCSVString("MaterialCode") + strCSVDelimeter;
                        csvRow += returnCSVString("MaterialName") + strCSVDelimeter;
                        csvRow += returnCSVString("To Location") + strCSVDelimeter;
                    }
                    else if (enumReportView == ReportGroupBy.By_Vendor)
                    {
                        reportTable.Append("<th align='center' style='min-width: 150px;'>To Location</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentNumber</th>");
                        reportTable.Append("<th align='center' style='min-width: 150px;'>DocumentDate</th>");

                        csvRow += returnCSVString("To Location") + strCSVDelimeter;
                        csvRow += returnCSVString("DocumentNumber") + strCSVDelimeter;
                        csvRow += returnCSVString("DocumentDate") + strCSVDelimeter;

                        if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                        {
                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialGroup</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialDept</th>");
                            reportTable.Append("<th align='center' style='min-width: 150px;'>StoreCode</th>");

                            colCnt += 3;
                            csvRow += returnCSVString("MaterialGroup") + strCSVDelimeter;
                            csvRow += returnCSVString("MaterialDept") + strCSVDelimeter;
                            csvRow += returnCSVString("StoreCode") + strCSVDelimeter;
                        }

                        reportTable.Append("<th align='center' style='min-width: 150px;'>MaterialCode</th>");
                        reportTable.Append("<th align='center' style='min-width: 200px;'>MaterialName</th>");

                        csvRow += returnCSVString("MaterialCode") + strCSVDelimeter;
                        csvRow += returnCSVString("MaterialName") + strCSVDelimeter;
                    }
                }

                reportTable.Append("<th align='center' style='min-width: 60px;'>UnitName</th>");
                reportTable.Append("<th align='center' style='min-width: 120px;'>Cost</th>");
                reportTable.Append("<th align='center' style='min-width: 60px;'>Qty</th>");
                reportTable.Append("<th align='center' style='min-width: 120px;'>Discount</th>");
                reportTable.Append("<th align='center' style='min-width: 120px;'>TotalCost(Exc.Vat)</th>");
                reportTable.Append("<th align='center' style='min-width: 60px;'>VAT</th>");
                reportTable.Append("<th align='center' style='min-width: 120px;'>TotalCost(Inc.Vat)</th>");
                // Two extra overhead-cost header cells with Thai captions in the HTML; the text
                // header uses English names for the same two columns.
                if (bIsShowOverHeadCost)
                {
                    reportTable.Append("<th align='center' style='min-width: 120px;'>ค่าโสหุ้ย</th>");
                    reportTable.Append("<th align='center' style='min-width: 120px;'>รวมค่าโสหุ้ย</th>");

                    colCnt += 2;
                }

                reportTable.Append("<th align='center' style='min-width: 200px;'>Remark</th>");
                reportTable.Append("</tr>");

                csvRow += returnCSVString("UnitName") + strCSVDelimeter;
                csvRow += returnCSVString("Cost") + strCSVDelimeter;
                csvRow += returnCSVString("Qty") + strCSVDelimeter;
                csvRow += returnCSVString("Discount") + strCSVDelimeter;
                csvRow += returnCSVString("TotalCost(Exc. Vat)") + strCSVDelimeter;
                csvRow += returnCSVString("VAT") + strCSVDelimeter;
                csvRow += returnCSVString("TotalCost(Inc. Vat)") + strCSVDelimeter;
                if (bIsShowOverHeadCost)
                {
                    csvRow += returnCSVString("OverHeadCost") + strCSVDelimeter;
                    csvRow += returnCSVString("Total+OverHeadCost") + strCSVDelimeter;
                }
                csvRow += returnCSVString("Remark") + strCSVDelimeter;

                textData.AppendLine(csvRow);
            }
        }

        // กรณีค่าSelect เป็น 0
        if (listObj.Count == 0)
        {
            // A single cell spanning colCnt columns keeps the empty table aligned with its header.
            // The text gets one 'No Data.' line after its header line.
            reportTable.Append("<tr style='min-width:980px;height: 23px;'>");
            reportTable.Append("<td colspan='" + colCnt + "' align='center'>No Data.</td>");
            reportTable.Append("</tr>");

            csvRow = "No Data.";
            textData.AppendLine(csvRow);
        }
        else
        {
            // Each line first gets a style, then its cells in exactly the header order of the
            // current layout. Any column added to a header branch must be added at the same
            // position in the matching row branch.
            for (int row = 0; row < listObj.Count; row++)
            {
                // In the summary view, Normal and NetTotal lines are plain and any other line type
                // is bold on summaryColor. In the detail view, only Normal lines are plain.
                if (viewSummary == true)
                {
                    if (listObj[row].LineType == InventoryReportModule.InventoryReport_Data.ReportLineType.Normal)
                    {
                        rowType = "style='height: 23px;'";
                    }
                    else if (listObj[row].LineType == InventoryReportModule.InventoryReport_Data.ReportLineType.NetTotal)
                    {
                        rowType = "style='height: 23px;'";
                    }
                    else
                    {
                        rowType = "style='height: 23px;font-weight:bold;background-color:" + summaryColor + ";'";
                    }
                }
                else
                {
                    if (listObj[row].LineType == InventoryReportModule.InventoryReport_Data.ReportLineType.Normal)
                    {
                        rowType = "style='height: 23px;'";
                    }
                    else
                    {
                        rowType = "style='height: 23px;font-weight:bold;background-color:" + summaryColor + ";'";
                    }
                }

                if (viewSummary == true)
                {
                    // Summary rows put MaterialName in the first column whatever the grouping,
                    // under the caption chosen for showSTR.
                    reportTable.Append("<tr " + rowType + ">");
                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialName) + "</td>");

                    reportTable.Append("<td align='right'>" + listObj[row].Qty + "</td>");

                    reportTable.Append("<td align='right'>" + listObj[row].Discount + "</td>");

                    reportTable.Append("<td align='right'>" + listObj[row].TotalPriceExcludeVAT + "</td>");

                    reportTable.Append("<td align='right'>" + listObj[row].VAT + "</td>");

                    reportTable.Append("<td align='right'>" + listObj[row].TotalPriceIncludeVAT + "</td>");

                    reportTable.Append("</tr>");

                    csvRow = "";
                    csvRow += returnCSVString(listObj[row].MaterialName) + strCSVDelimeter;
                    csvRow += returnCSVString(listObj[row].Qty) + strCSVDelimeter;
                    csvRow += returnCSVString(listObj[row].Discount) + strCSVDelimeter;
                    csvRow += returnCSVString(listObj[row].TotalPriceExcludeVAT) + strCSVDelimeter;
                    csvRow += returnCSVString(listObj[row].VAT) + strCSVDelimeter;
                    csvRow += returnCSVString(listObj[row].TotalPriceIncludeVAT) + strCSVDelimeter;

                    textData.AppendLine(csvRow);
                }
                else
                {
                    // The same type split as the header: this branch covers all non-transfer
                    // types, the issue types included.
                    if (enumDocType != ReportType.View_Transfer && enumDocType != ReportType.View_Save_Transfer)
                    {
                        csvRow = "";
                        reportTable.Append("<tr " + rowType + ">");

                        if (enumReportView == ReportGroupBy.By_Date)
                        {
                            reportTable.Append("<td align='left'>" + listObj[row].DocumentDate + "</td>");
                            csvRow += returnCSVString(listObj[row].DocumentDate) + strCSVDelimeter;

                            // Matches the date-grouping header: DueDate fills the DeliveryDate
                            // column for purchases, followed by group, department and store code.
                            if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                            {
                                if (enumDocType == ReportType.View_Purchase)
                                {
                                    reportTable.Append("<td style='text-align:left;'>" + listObj[row].DueDate + "</td>");
                                    csvRow += returnCSVString(listObj[row].DueDate) + strCSVDelimeter;
                                }
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialGroupName) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialDeptName) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].StoreCode) + "</td>");

                                csvRow += returnCSVString(listObj[row].MaterialGroupName) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].MaterialDeptName) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].StoreCode) + strCSVDelimeter;
                            }

                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].DocumentNumber) + "</td>");
                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].InvoiceReference) + "</td>");
                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialCode) + "</td>");
                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialName) + "</td>");
                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].VendorName) + "</td>");

                            csvRow += returnCSVString(listObj[row].DocumentNumber) + strCSVDelimeter;
                            csvRow += returnCSVString(listObj[row].InvoiceReference) + strCSVDelimeter;
                            csvRow += returnCSVString(listObj[row].MaterialCode) + strCSVDelimeter;
                            csvRow += returnCSVString(listObj[row].MaterialName) + strCSVDelimeter;
                            csvRow += returnCSVString(listObj[row].VendorName) + strCSVDelimeter;
                        }
                        else if (enumReportView == ReportGroupBy.By_Material)
                        {
                            // Matches the material-grouping header: the feature-type columns
                            // first, then material, document, invoice and date, with DueDate after
                            // the date for purchases.
                            if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                            {
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialGroupName) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialDeptName) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].StoreCode) + "</td>");

                                csvRow += returnCSVString(listObj[row].MaterialGroupName) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].MaterialDeptName) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].StoreCode) + strCSVDelimeter;
                            }

                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialCode) + "</td>");
                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialName) + "</td>");

                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].DocumentNumber) + "</td>");
                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].InvoiceReference) + "</td>");
                            reportTable.Append("<td align='left'>" + listObj[row].DocumentDate + "</td>");

                            csvRow += returnCSVString(listObj[row].MaterialCode) + strCSVDelimeter;
                            csvRow += returnCSVString(listObj[row].MaterialName) + strCSVDelimeter;
                            csvRow += returnCSVString(listObj[row].DocumentNumber) + strCSVDelimeter;
                            csvRow += returnCSVString(listObj[row].InvoiceReference) + strCSVDelimeter;
                            csvRow += returnCSVString(listObj[row].DocumentDate) + strCSVDelimeter;

                            if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE && enumDocType == ReportType.View_Purchase)
                            {
                                reportTable.Append("<td align='left'>" + listObj[row].DueDate + "</td>");
                                csvRow += returnCSVString(listObj[row].DueDate) + strCSVDelimeter;

                            }

                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].VendorName) + "</td>");
                            csvRow += returnCSVString(listObj[row].VendorName) + strCSVDelimeter;

                        }
                        else if (enumReportView == ReportGroupBy.By_Document_Key)
                        {
                            // Matches the document-grouping header: the document number and date,
                            // DueDate for purchases, the invoice reference, then the feature-type
                            // columns.
                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].DocumentNumber) + "</td>");
                            reportTable.Append("<td align='left'>" + listObj[row].DocumentDate + "</td>");

                            csvRow += returnCSVString(listObj[row].DocumentNumber) + strCSVDelimeter;
                            csvRow += returnCSVString(listObj[row].DocumentDate) + strCSVDelimeter;

                            if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE && enumDocType == ReportType.View_Purchase)
                            {
                                reportTable.Append("<td align='left'>" + listObj[row].DueDate + "</td>");
                                csvRow += returnCSVString(listObj[row].DueDate) + strCSVDelimeter;
                            }

                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].InvoiceReference) + "</td>");

                            csvRow += returnCSVString(listObj[row].InvoiceReference) + strCSVDelimeter;

                            if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                            {
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialGroupName) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialDeptName) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].StoreCode) + "</td>");

                                csvRow += returnCSVString(listObj[row].MaterialGroupName) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].MaterialDeptName) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].StoreCode) + strCSVDelimeter;
                            }

                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialCode) + "</td>");
                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialName) + "</td>");
                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].VendorName) + "</td>");
                            csvRow += returnCSVString(listObj[row].MaterialCode) + strCSVDelimeter;
                            csvRow += returnCSVString(listObj[row].MaterialName) + strCSVDelimeter;
                            csvRow += returnCSVString(listObj[row].VendorName) + strCSVDelimeter;
                        }
                        else if (enumReportView == ReportGroupBy.By_Vendor)
                        {
                            // Matches the vendor-grouping header: the vendor name and date,
                            // DueDate for purchases, then the document number and invoice
                            // reference.
                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].VendorName) + "</td>");
                            reportTable.Append("<td align='left'>" + listObj[row].DocumentDate + "</td>");

                            csvRow += returnCSVString(listObj[row].VendorName) + strCSVDelimeter;
                            csvRow += returnCSVString(listObj[row].DocumentDate) + strCSVDelimeter;

                            if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE && enumDocType == ReportType.View_Purchase)
                            {
                                reportTable.Append("<td align='left'>" + listObj[row].DueDate + "</td>");

                                csvRow += returnCSVString(listObj[row].DueDate) + strCSVDelimeter;
                            }

                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].DocumentNumber) + "</td>");
                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].InvoiceReference) + "</td>");
                            csvRow += returnCSVString(listObj[row].DocumentNumber) + strCSVDelimeter;
                            csvRow += returnCSVString(listObj[row].InvoiceReference) + strCSVDelimeter;

                            if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                            {
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialGroupName) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialDeptName) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].StoreCode) + "</td>");

                                csvRow += returnCSVString(listObj[row].MaterialGroupName) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].MaterialDeptName) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].StoreCode) + strCSVDelimeter;
                            }

                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialCode) + "</td>");
                            reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialName) + "</td>");

                            csvRow += returnCSVString(listObj[row].MaterialCode) + strCSVDelimeter;
                            csvRow += returnCSVString(listObj[row].MaterialName) + strCSVDelimeter;
                        }


                        // Trailing cells in header order: LastPricePerUnit under LastCost,
                        // AveragePricePerUnit under Cost, then unit price, quantity, discount,
                        // both totals, VAT and remark.
                        reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].UnitName) + "</td>");
                        reportTable.Append("<td align='right'>" + listObj[row].LastPricePerUnit + "</td>");
                        reportTable.Append("<td align='right'>" + listObj[row].AveragePricePerUnit + "</td>");
                        reportTable.Append("<td align='right'>" + listObj[row].PricePerUnit + "</td>");
                        reportTable.Append("<td align='right'>" + listObj[row].Qty + "</td>");

                        reportTable.Append("<td align='right'>" + listObj[row].Discount + "</td>");

                        reportTable.Append("<td align='right'>" + listObj[row].TotalPriceExcludeVAT + "</td>");

                        reportTable.Append("<td align='right'>" + listObj[row].VAT + "</td>");

                        reportTable.Append("<td align='right'>" + listObj[row].TotalPriceIncludeVAT + "</td>");

                        reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].Remark) + "</td>");
                        reportTable.Append("</tr>");

                        // The text line repeats the cells in the same order, each followed by the
                        // delimiter.
                        csvRow += returnCSVString(listObj[row].UnitName) + strCSVDelimeter;
                        csvRow += returnCSVString(listObj[row].LastPricePerUnit) + strCSVDelimeter;
                        csvRow += returnCSVString(listObj[row].AveragePricePerUnit) + strCSVDelimeter;
                        csvRow += returnCSVString(listObj[row].PricePerUnit) + strCSVDelimeter;
                        csvRow += returnCSVString(listObj[row].Qty) + strCSVDelimeter;
                        csvRow += returnCSVString(listObj[row].Discount) + strCSVDelimeter;
                        csvRow += returnCSVString(listObj[row].TotalPriceExcludeVAT) + strCSVDelimeter;
                        csvRow += returnCSVString(listObj[row].VAT) + strCSVDelimeter;
                        csvRow += returnCSVString(listObj[row].TotalPriceIncludeVAT) + strCSVDelimeter;
                        csvRow += returnCSVString(listObj[row].Remark) + strCSVDelimeter;

                        textData.AppendLine(csvRow);
                    }
                    else
                    {
                        csvRow = "";
                        reportTable.Append("<tr " + rowType + ">");

                        // View_Transfer rows carry ReferenceDocumentNumber and FromInventoryName.
                        // The else branch is View_Save_Transfer, which uses ToInventoryName.
                        if (enumDocType == ReportType.View_Transfer)
                        {
                            if (enumReportView == ReportGroupBy.By_Date)
                            {
                                reportTable.Append("<td align='left'>" + listObj[row].DocumentDate + "</td>");
                                csvRow += returnCSVString(listObj[row].DocumentDate) + strCSVDelimeter;
                                if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                                {
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialGroupName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialDeptName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].StoreCode) + "</td>");

                                    csvRow += returnCSVString(listObj[row].MaterialGroupName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].MaterialDeptName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].StoreCode) + strCSVDelimeter;
                                }

                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].DocumentNumber) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].ReferenceDocumentNumber) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialCode) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialName) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].FromInventoryName) + "</td>");


                                csvRow += returnCSVString(listObj[row].DocumentNumber) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].ReferenceDocumentNumber) + strCSVDelimeter;

                                csvRow += returnCSVString(listObj[row].MaterialCode) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].MaterialName) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].FromInventoryName) + strCSVDelimeter;

                            }
                            else if (enumReportView == ReportGroupBy.By_Material)
                            {
                                if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                                {
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialGroupName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialDeptName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].StoreCode) + "</td>");

                                    csvRow += returnCSVString(listObj[row].MaterialGroupName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].MaterialDeptName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].StoreCode) + strCSVDelimeter;
                                }

                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialCode) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialName) + "</td>");

                                reportTable.Append("<td align='left'>" + listObj[row].DocumentDate + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].DocumentNumber) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].ReferenceDocumentNumber) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].FromInventoryName) + "</td>");


                                csvRow += returnCSVString(listObj[row].MaterialCode) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].MaterialName) + strCSVDelimeter;

                                csvRow += returnCSVString(listObj[row].DocumentDate) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].DocumentNumber) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].ReferenceDocumentNumber) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].FromInventoryName) + strCSVDelimeter;

                            }
                            else if (enumReportView == ReportGroupBy.By_Document_Key)
                            {
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].DocumentNumber) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].ReferenceDocumentNumber) + "</td>");
                                reportTable.Append("<td align='left'>" + listObj[row].DocumentDate + "</td>");

                                csvRow += returnCSVString(listObj[row].DocumentNumber) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].ReferenceDocumentNumber) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].DocumentDate) + strCSVDelimeter;

                                if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                                {
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialGroupName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialDeptName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].StoreCode) + "</td>");

                                    csvRow += returnCSVString(listObj[row].MaterialGroupName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].MaterialDeptName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].StoreCode) + strCSVDelimeter;

                                }

                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialCode) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialName) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].FromInventoryName) + "</td>");
                                csvRow += returnCSVString(listObj[row].MaterialCode) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].MaterialName) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].FromInventoryName) + strCSVDelimeter;
                            }
                            else if (enumReportView == ReportGroupBy.By_Vendor)
                            {
                                // The vendor grouping for transfers puts the source location
                                // first, matching its header.
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].FromInventoryName) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].DocumentNumber) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].ReferenceDocumentNumber) + "</td>");
                                reportTable.Append("<td align='left'>" + listObj[row].DocumentDate + "</td>");

                                csvRow += returnCSVString(listObj[row].FromInventoryName) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].DocumentNumber) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].ReferenceDocumentNumber) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].DocumentDate) + strCSVDelimeter;

                                if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                                {
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialGroupName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialDeptName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].StoreCode) + "</td>");

                                    csvRow += returnCSVString(listObj[row].MaterialGroupName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].MaterialDeptName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].StoreCode) + strCSVDelimeter;

                                }

                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialCode) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialName) + "</td>");

                                csvRow += returnCSVString(listObj[row].MaterialCode) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].MaterialName) + strCSVDelimeter;
                            }

                        }
                        else
                        {
                            // Save-transfer date grouping: the feature-type columns come before
                            // the date, as in its header.
                            if (enumReportView == ReportGroupBy.By_Date)
                            {
                                if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                                {
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialGroupName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialDeptName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].StoreCode) + "</td>");

                                    csvRow += returnCSVString(listObj[row].MaterialGroupName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].MaterialDeptName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].StoreCode) + strCSVDelimeter;
                                }

                                reportTable.Append("<td align='left'>" + listObj[row].DocumentDate + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].DocumentNumber) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialCode) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialName) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].ToInventoryName) + "</td>");


                                csvRow += returnCSVString(listObj[row].DocumentDate) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].DocumentNumber) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].MaterialCode) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].MaterialName) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].ToInventoryName) + strCSVDelimeter;


                            }
                            else if (enumReportView == ReportGroupBy.By_Material)
                            {
                                if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                                {
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialGroupName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialDeptName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].StoreCode) + "</td>");

                                    csvRow += returnCSVString(listObj[row].MaterialGroupName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].MaterialDeptName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].StoreCode) + strCSVDelimeter;
                                }

                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialCode) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialName) + "</td>");

                                reportTable.Append("<td align='left'>" + listObj[row].DocumentDate + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].DocumentNumber) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].ToInventoryName) + "</td>");


                                csvRow += returnCSVString(listObj[row].MaterialCode) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].MaterialName) + strCSVDelimeter;

                                csvRow += returnCSVString(listObj[row].DocumentDate) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].DocumentNumber) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].ToInventoryName) + strCSVDelimeter;

                            }
                            else if (enumReportView == ReportGroupBy.By_Document_Key)
                            {
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].DocumentNumber) + "</td>");
                                reportTable.Append("<td align='left'>" + listObj[row].DocumentDate + "</td>");

                                csvRow += returnCSVString(listObj[row].DocumentNumber) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].DocumentDate) + strCSVDelimeter;

                                if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                                {
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialGroupName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialDeptName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].StoreCode) + "</td>");

                                    csvRow += returnCSVString(listObj[row].MaterialGroupName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].MaterialDeptName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].StoreCode) + strCSVDelimeter;
                                }

                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialCode) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialName) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].ToInventoryName) + "</td>");
                                csvRow += returnCSVString(listObj[row].MaterialCode) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].MaterialName) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].ToInventoryName) + strCSVDelimeter;
                            }
                            else if (enumReportView == ReportGroupBy.By_Vendor)
                            {
                                // The vendor grouping for save transfers puts the destination
                                // location first, matching its header.
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].ToInventoryName) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].DocumentNumber) + "</td>");
                                reportTable.Append("<td align='left'>" + listObj[row].DocumentDate + "</td>");

                                csvRow += returnCSVString(listObj[row].ToInventoryName) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].DocumentNumber) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].DocumentDate) + strCSVDelimeter;

                                if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
                                {
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialGroupName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialDeptName) + "</td>");
                                    reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].StoreCode) + "</td>");

                                    csvRow += returnCSVString(listObj[row].MaterialGroupName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].MaterialDeptName) + strCSVDelimeter;
                                    csvRow += returnCSVString(listObj[row].StoreCode) + strCSVDelimeter;
                                }

                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialCode) + "</td>");
                                reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].MaterialName) + "</td>");

                                csvRow += returnCSVString(listObj[row].MaterialCode) + strCSVDelimeter;
                                csvRow += returnCSVString(listObj[row].MaterialName) + strCSVDelimeter;
                            }
                        }

                        // Eight trailing cells. Only PricePerUnit is shown as cost here, unlike
                        // the three price cells of the purchase layout.
                        reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].UnitName) + "</td>");
                        reportTable.Append("<td align='right'>" + listObj[row].PricePerUnit + "</td>");
                        reportTable.Append("<td align='right'>" + listObj[row].Qty + "</td>");

                        reportTable.Append("<td align='right'>" + listObj[row].Discount + "</td>");

                        reportTable.Append("<td align='right'>" + listObj[row].TotalPriceExcludeVAT + "</td>");
                        reportTable.Append("<td align='right'>" + listObj[row].VAT + "</td>");
                        reportTable.Append("<td align='right'>" + listObj[row].TotalPriceIncludeVAT + "</td>");

                        // Overhead cells appear only when bIsShowOverHeadCost is set, matching the
                        // two extra header cells and the colCnt increase of 2.
                        if (bIsShowOverHeadCost)
                        {
                            reportTable.Append("<td align='right'>" + listObj[row].OverHeadCost + "</td>");
                            reportTable.Append("<td align='right'>" + listObj[row].TotalPriceWithOverHeadCostIncludeVAT + "</td>");
                        }

                        reportTable.Append("<td align='left'>" + Server.HtmlEncode(listObj[row].Remark) + "</td>");
                        reportTable.Append("</tr>");

                        csvRow += returnCSVString(listObj[row].UnitName) + strCSVDelimeter;
                        csvRow += returnCSVString(listObj[row].PricePerUnit) + strCSVDelimeter;
                        csvRow += returnCSVString(listObj[row].Qty) + strCSVDelimeter;
                        csvRow += returnCSVString(listObj[row].Discount) + strCSVDelimeter;
                        csvRow += returnCSVString(listObj[row].TotalPriceExcludeVAT) + strCSVDelimeter;
                        csvRow += returnCSVString(listObj[row].VAT) + strCSVDelimeter;
                        csvRow += returnCSVString(listObj[row].TotalPriceIncludeVAT) + strCSVDelimeter;
                        if (bIsShowOverHeadCost)
                        {
                            csvRow += returnCSVString(listObj[row].OverHeadCost) + strCSVDelimeter;
                            csvRow += returnCSVString(listObj[row].TotalPriceWithOverHeadCostIncludeVAT) + strCSVDelimeter;
                        }
                        csvRow += returnCSVString(listObj[row].Remark) + strCSVDelimeter;

                        textData.AppendLine(csvRow);
                    }
                }
            }

        }
        reportTable.Append("</table>");

        // Text is returned only for feature type 1. Other types get an empty string even though
        // textData was built.
        if (reportFeatureType == FEATURETYPE_CYDEBEX_DUEDATE)
        {
            csvData = textData.ToString();
        }
        else
        {
            csvData = "";
        }

        return reportTable;
    }

    /// <summary>
    /// Reads the ReportFeatureSetting rows for permission item 40222, and a failing query counts as
    /// no rows. No rows gives type 0; otherwise the first row's ReportTypeID is used.
    /// </summary>
    private int SetReportFeatureType()
    {
        string strSQL = "";
        DataTable rsResult = new DataTable();

        strSQL = @"Select * From ReportFeatureSetting Where PermissionItemID = 40222";
        try
        {
            rsResult = db.List(strSQL, conn);
        }
        catch (Exception)
        {
            rsResult = new DataTable();
        }

        if (rsResult.Rows.Count == 0)
        {
            return FEATURETYPE_DEFAULT;
        }
        else
        {
            // The cast unboxes the cell directly, so the column must come back as a 32-bit
            // integer, or an InvalidCastException reaches the catch in Page_Load.
            return (int)(rsResult.Rows[0]["ReportTypeID"]);
        }
    }
}
