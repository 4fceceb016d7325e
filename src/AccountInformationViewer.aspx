<%@ Page Language="C#" Inherits="Welririx.UI.Web.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:EditBox ID="ebAccountNumber" runat="server" />
<wx:EditBox ID="ebCustomer" runat="server" />
<wx:EditBox ID="ebServiceAddress" runat="server" />
