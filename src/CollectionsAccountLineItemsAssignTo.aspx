<%@ Page Language="C#" Inherits="Welririx.Billing.CollectionsAccountLineItemsAssignTo" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:EditBox ID="ebCollectionsCreditOfficer" runat="server" OnChange="OnCollectionsCreditOfficerChange" />
<wx:EditBox ID="ebCollectionsCreditOfficerName" runat="server" />
<wx:EditBox ID="ebCollectionsAgency" runat="server" OnChange="OnCollectionsAgencyChange" />
<wx:EditBox ID="ebCollectionsAgencyName" runat="server" />
