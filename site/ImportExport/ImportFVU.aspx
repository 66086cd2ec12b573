<%@ Page Language="C#" Inherits="ImportExport_ImportFVU" MasterPageFile="~/Site.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:HiddenField ID="hdnFinYear" runat="server" />
    <asp:Timer ID="timer1" runat="server" OnTick="timer1_OnTick" Enabled="false" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:RadioButton ID="rdbTds" runat="server" GroupName="FileType" Text=".tds / .fvu file" Checked="true" />
            <asp:RadioButton ID="rdbZip" runat="server" GroupName="FileType" Text=".zip file" />
            <br />
            Form
            <asp:DropDownList ID="ddlForm" runat="server">
                <asp:ListItem Value="1" Text="24Q" />
                <asp:ListItem Value="2" Text="26Q" />
                <asp:ListItem Value="3" Text="27Q" />
                <asp:ListItem Value="4" Text="27EQ" />
            </asp:DropDownList>
            Quarter
            <asp:DropDownList ID="ddlQuarter" runat="server">
                <asp:ListItem Value="1" Text="Q1" />
                <asp:ListItem Value="2" Text="Q2" />
                <asp:ListItem Value="3" Text="Q3" />
                <asp:ListItem Value="4" Text="Q4" />
            </asp:DropDownList>
            <br />
            <asp:FileUpload ID="fupFvuFile" runat="server" />
            <asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" />
        </ContentTemplate>
        <Triggers>
            <asp:PostBackTrigger ControlID="btnUpload" />
        </Triggers>
    </asp:UpdatePanel>
</asp:Content>
