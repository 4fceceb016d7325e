/*
 * Code-behind for a page whose Page_Load handler is empty, so the page adds no behavior.
 */
using System;
using Welririx.Core;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	public class CollectionsAccountLineItemsAssignTo : Page
	{
		protected void Page_Load(object sender, EventArgs e)
		{
		}
	}
}
