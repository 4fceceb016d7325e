/*
 * Code-behind for the collections account bills page; its Page_Load handler does nothing.
 */
using System;
using Welririx.Core;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	public class CollectionsAccountBills : Page
	{
		protected void Page_Load(object sender, EventArgs e)
		{
		}
	}
}
