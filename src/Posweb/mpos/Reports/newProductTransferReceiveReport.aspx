<%@ Page Language="C#" AutoEventWireup="true" CodeFile="newProductTransferReceiveReport.aspx.cs" Inherits="Reports_newProductTransferReceiveReport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Document Report</title>
</head>
<body>
    <form id="form1" runat="server">
        <h2><asp:Label ID="Label1" runat="server" /></h2>
        <table>
            <tr>
                <td><asp:Label ID="Label6" runat="server" /></td>
                <td><asp:DropDownList ID="ddListDocumentType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddListDocumentType_SelectedIndexChanged" /></td>
                <td><asp:Label ID="Label2" runat="server" /></td>
                <td><asp:DropDownList ID="ddListDocumentStatus" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label4" runat="server" /></td>
                <td><asp:DropDownList ID="ddListInventory" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddListInventory_SelectedIndexChanged" /></td>
                <td><asp:Label ID="Label15" runat="server" /></td>
                <td><asp:DropDownList ID="ddListToInventory" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label3" runat="server" /></td>
                <td><asp:DropDownList ID="ddListMaterialGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddListMaterialGroup_SelectedIndexChanged" /></td>
                <td><asp:Label ID="Label5" runat="server" /></td>
                <td><asp:DropDownList ID="ddListMaterialDept" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddListMaterialDept_SelectedIndexChanged" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label7" runat="server" /></td>
                <td><asp:DropDownList ID="ddListMaterials" runat="server" /></td>
                <td><asp:Label ID="Label8" runat="server" /></td>
                <td><asp:DropDownList ID="ddListReportView" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label10" runat="server" /></td>
                <td><asp:DropDownList ID="ddListVendorGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddListVendorGroup_SelectedIndexChanged" /></td>
                <td><asp:Label ID="Label12" runat="server" /></td>
                <td><asp:DropDownList ID="ddListVendor" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label13" runat="server" /></td>
                <td><asp:TextBox ID="txtSearch" runat="server" /></td>
                <td><asp:Label ID="Label14" runat="server" /></td>
                <td><asp:RadioButtonList ID="radioViewType" runat="server" RepeatDirection="Horizontal" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label9" runat="server" /></td>
                <td><asp:TextBox ID="txtStartDate" runat="server" /></td>
                <td><asp:Label ID="Label11" runat="server" /></td>
                <td><asp:TextBox ID="txtEndDate" runat="server" /></td>
            </tr>
        </table>
        <asp:Button ID="btnReport" runat="server" OnClick="btnReport_Click" />
        <asp:Label ID="lbError" runat="server" ForeColor="Red" />
        <div>
            <asp:LinkButton ID="LinkButton1" runat="server" OnClick="LinkButton1_Click">Export to Excel</asp:LinkButton>
            <asp:Label ID="lblExportTab" runat="server" Text=" | " />
            <asp:LinkButton ID="lbtExportCSV" runat="server" OnClick="lbtExportCSV_Click">Export CSV</asp:LinkButton>
        </div>
        <div id="showReport" runat="server"></div>
    </form>
</body>
</html>
