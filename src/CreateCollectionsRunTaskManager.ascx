<%@ Control Language="C#" Inherits="Welririx.Billing.CreateCollectionsRunTaskManager" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:GroupArea ID="gaBlank" runat="server">
	<wx:Label ID="lblMessage" runat="server" Text="This task has no settings." />
</wx:GroupArea>
