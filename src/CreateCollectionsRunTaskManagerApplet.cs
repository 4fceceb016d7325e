using System;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI;

namespace Welririx.Billing
{
    /// <summary>
    /// Batch task applet for collection runs. It exposes no configuration: TaskConfig is always
    /// empty and incoming values are ignored.
    /// </summary>
    public class CreateCollectionsRunTaskManagerApplet : ContainedVisualApplet, ITaskApplet
    {
        private string m_COLLECTIONSRUNTASKCONDITIONAscx = "CreateCollectionsRunTaskManager.ascx";

        #region "Constructors and Destructors"

        public CreateCollectionsRunTaskManagerApplet()
        {

        }

        #endregion

        /// <summary>
        /// PageUrl
        /// </summary>
        /// <!-- SUMMARY: Based Virtual Applet overridden property. This is the page url. Used for loading -->
        protected override string PageUrl
        {
            get { return PagePath + "/" + m_COLLECTIONSRUNTASKCONDITIONAscx; }
        }

        #region ITaskApplet implementation

        #region TaskConfig property
        /// <summary>
        /// Gets configuration string as supports TaskApplet execution
        /// </summary>
        public string TaskConfig
        {
            get
            {
                //just return Task info data (return an empty string)
                return string.Empty;
            }
            set
            {
                //just receive an empty string
            }
        }
        #endregion TaskConfig property

        #region TaskConfigPageName property
        /// <summary>
        /// Gets name of page to collect configuration info (TaskConfig) as supports TaskApplet execution
        /// </summary>
        public string TaskConfigPageName
        {
            // The configuration page is the same .ascx that PageUrl loads.
            get { return m_COLLECTIONSRUNTASKCONDITIONAscx; }
        }
        #endregion TaskConfigPageName property

        #region InitViewEx function
        /// <summary>
        /// Initializes this VA for use in the Task Configuration Page (supports TaskApplet execution)
        /// </summary>
        /// <param name="p_Key">Object Key for current Object</param>
        /// <param name="p_Id">Object Id for current Object</param>
        /// <param name="p_sConfig">Configuration data from Task Definition</param>
        /// <returns>Result Object indicating success/failure</returns>
        public Result InitViewEx(object p_Key, string p_Id, string p_sConfig)
        {
            Result result = Result.Success;

            result += this.InitViewEx(p_Key, p_Id);

            return result;
        }
        #endregion InitViewEx function

        #endregion ITaskApplet implementation

        #region InitialLoad function
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            return result;
        }
        #endregion
    }
}
