<%@ Page Language="C#" Inherits="Welririx.Billing.CollectionsAccountBills" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid ID="grdCollectionsAccountBills" runat="server" KeyColumn="gcBillKey" OnSelect="OnSelectCollectionsBill" />
<wx:Grid ID="grdCollectionsLineItems" runat="server" KeyColumn="gcLineItemKey" />
