/*
 * Code-behind for a user control that declares a group area and a message label; its Page_Load
 * handler does nothing.
 */
using Welririx.Core;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
    public class CreateCollectionsRunTaskManager : UserControl
    {
        protected GroupArea gaBlank;
        protected Welririx.UI.Web.Controls.Label lblMessage;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
