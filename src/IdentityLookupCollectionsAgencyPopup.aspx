<%@ Page Language="C#" Inherits="Welririx.UI.Web.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid ID="grdCollectionsAgencies" runat="server" KeyColumn="ContactIdentity.IdentityKey" />
