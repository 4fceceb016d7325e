/*
 * Lets a user assign either a collections credit officer or a collections agency to one or more
 * collections records from a modal page. InitView stores the record key or keys in applet state
 * and opens the modal. The change handlers resolve the entered officer ID or agency key to a
 * display name and clear the other pair of boxes. OnClickSave reads the stored keys back, checks
 * the entries again, and writes the choice to each record before closing the modal. The agency
 * popup sends its selection through OnCollectionsAgencyChange, so a popup pick takes the same path
 * as a typed value.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Billing;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.Billing
{
  /// <summary>
  /// Accounts AssignTo Collections Applet
  /// </summary>
  public class CollectionsAccountLineItemsAssignToApplet : ChildVisualApplet
  {
    #region Constants

    /// <summary>
    /// Title and page file of the modal window that InitView opens; PageUrl joins the page file
    /// onto the base page path.
    /// </summary>
    private const string m_ACCOUNTBILLSASSIGNTO_PageTitle = "Collections Account LineItems Assign To";
    private const string m_ACCOUNTBILLSASSIGNTOPage = "CollectionsAccountLineItemsAssignTo.aspx";
    /// <summary>
    /// Raw control IDs of the four edit boxes. Two hold the entered officer ID and agency key, and
    /// two show the names resolved from them. GetFormControlValue decorates these IDs before
    /// reading them.
    /// </summary>
    private const string m_COLLECTIONSCREDITOFFICEREditBox = "ebCollectionsCreditOfficer";
    private const string m_COLLECTIONSAGENCYEditBox = "ebCollectionsAgency";
    private const string m_COLLECTIONSCREDITOFFICERNAMEEditBox = "ebCollectionsCreditOfficerName";
    private const string m_COLLECTIONSAGENCYNAMEEditBox = "ebCollectionsAgencyName";
    //monikers
    private const string m_COLLECTIONSMoniker = "Welririx.Billing.Collections";

    /// <summary>
    /// Child applet that OnClickCollectionsAgencyPopup opens to pick an agency; its result comes
    /// back through OnCollectionsAgencyPopupClose.
    /// </summary>
    private const string m_COLLECTIONSAGENCYPOPUPAPPLET_Moniker = "Welririx.Billing.IdentityLookupCollectionsAgencyPopupApplet";  

    //state variables
    private const string m_SVCollectionsKey = "CollectionsKey";

    /// <summary>
    /// Size of the modal window passed to OpenModalWindow by both InitView overloads.
    /// </summary>
    private const int m_WIDTHPage = 525;
    private const int m_HEIGHTPage = 340;

    #endregion Constants


    #region Overrides

    /// <summary>
    /// Codes attached to the error results this applet builds. FAILEDOperation covers both a
    /// missing state value and a record that loaded with no data.
    /// </summary>
    public struct ResultCodesApplet
    {
      public const long FAILEDLoad = 1L;
      public const long NOTFOUNDControl = 2L;
      public const long FAILEDOperation = 3L;      
      public const long NULLComponent = 4L;
    }

    protected override string PageUrl
    {
      get
      {
        return base.PagePath + "/" + m_ACCOUNTBILLSASSIGNTOPage;
      }
    }

    /// <summary>
    /// The base cleanup runs first, then this applet's key entry is removed.
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();
      // Removes the stored collections keys so a later open of the view cannot save to accounts from
      // an earlier open.
      this.ClearStateValue(m_SVCollectionsKey);
    }

    #endregion Overrides

    #region Methods

    /// <summary>
    /// Open the view.
    /// </summary>
    /// <param name="p_iCollectionsKey">The Collections Key</param>
    /// <returns></returns>
    public Result InitView(int p_iCollectionsKey)
    {
      // The key has to be in state before the modal opens, because OnClickSave later reads it from
      // there. A single int is wrapped into a list at save time.
      Result result = Result.Success;

      this.SaveStateValue(m_SVCollectionsKey, p_iCollectionsKey);

      result = base.OpenModalWindow(PageUrl, m_WIDTHPage, m_HEIGHTPage, m_ACCOUNTBILLSASSIGNTO_PageTitle);

      return result;
    }

    /// <summary>
    /// Overload for many records at once; the ArrayList is stored as given and OnClickSave walks it
    /// in order.
    /// </summary>
    public Result InitView(System.Collections.ArrayList p_alCollectionsKeys)
    {
      Result result = Result.Success;

      this.SaveStateValue(m_SVCollectionsKey, p_alCollectionsKeys);

      result = base.OpenModalWindow(PageUrl, m_WIDTHPage, m_HEIGHTPage, m_ACCOUNTBILLSASSIGNTO_PageTitle);

      return result;
    }

    /// <summary>
    /// InitialLoad
    /// </summary>
    /// <returns></returns>
    protected override Result InitialLoad()
    {
      // Adds no defaults of its own, so the edit boxes start however the base load leaves them.
      Result result = Result.Success;
      result = base.InitialLoad();
      return result;
    }

    /// <summary>
    /// Save Assign To control 
    /// </summary>
    /// <returns></returns>
    public Result OnClickSave()
    {
      // Saves only when exactly one of officer or agency is entered and resolves to a name. A
      // message is shown when neither or both are entered, or when an entry is invalid. Errors
      // from any step are added into the returned result.
      Result result = Result.Success;

      // Holds whatever InitView stored: a single int key or an ArrayList of keys.
      object objCollectionsKeys = this.GetStateValue(m_SVCollectionsKey);

      if (objCollectionsKeys != null)
      {
        ArrayList  arryCollectionsKeys = objCollectionsKeys as ArrayList;
        // A value that is not an ArrayList is taken as one key and wrapped in a one-item list, so
        // the save loop below handles both overloads the same way.
        if (arryCollectionsKeys == null)
        {
          arryCollectionsKeys = new ArrayList();
          arryCollectionsKeys.Add(objCollectionsKeys);
        }

        // Resource Identifiers
        string CollectionsCreditOfficerID = NullDefault.StringDefault;
        // An agency key of 1 or less counts as no agency here and in OnCollectionsAgencyChange.
        // For example, 0 means nothing was chosen.
        int CollectionsAgencyKey = NullDefault.IntDefault;

        result += GetFormControlValue(m_COLLECTIONSCREDITOFFICEREditBox, ref CollectionsCreditOfficerID);

        if (result.IsSuccess)
        {
          // The agency box is read only if the officer box was read, so one missing control stops
          // the save before any validation.
          result += GetFormControlValue(m_COLLECTIONSAGENCYEditBox, ref CollectionsAgencyKey);
        }

        if (result.IsSuccess)
        {
          // Neither box is filled. Passing the default string as the control ID makes
          // DisplayMessage open a message box rather than a field message.
          if ((CollectionsCreditOfficerID.Trim().Equals(NullDefault.StringDefault)) && (CollectionsAgencyKey <= 1))
          {
            result += DisplayMessage(NullDefault.StringDefault, "CreditOfficerNotSelected"); //Issue: 12321
          }
          else
          {
            #region Validating for new Billing of CollectionsCreditOfficerID and CollectionsAgencyKey

            // The names stay at their default unless the lookups find a record. A name of length 0
            // after a successful lookup is what marks an entry as invalid.
            string sNewCollectionsCreditOfficerName = NullDefault.StringDefault;
            string sNewCollectionsAgencyName = NullDefault.StringDefault;
            // Set when a validation message has been shown. Showing the message can itself
            // succeed, so result may still be a success, and this flag is what stops the save.
            bool blCancel = false;

            //Validate new Collections Credit Officer.
            if (!CollectionsCreditOfficerID.Trim().Equals(NullDefault.StringDefault))
            {
              result += ValidateCollectionsCreditOfficer(CollectionsCreditOfficerID, out sNewCollectionsCreditOfficerName);
              // Success with no name means the employee lookup ran but found no record with that
              // ID.
              if ((result.IsSuccess) && (sNewCollectionsCreditOfficerName.Length == 0))
              {
                result += DisplayMessage(m_COLLECTIONSCREDITOFFICEREditBox, "InvalidCollectionsCreditOfficer");
                blCancel = true;
              }
            }

            if (result.IsSuccess)
            {
              //Validate new Collections Agency.
              if (CollectionsAgencyKey > 1)
              {
                result += ValidateCollectionsAgency(CollectionsAgencyKey, out sNewCollectionsAgencyName);
                // Same rule for the agency: the load succeeded but no contact identity exists for
                // the key.
                if ((result.IsSuccess) && (sNewCollectionsAgencyName.Length == 0))
                {
                  result += DisplayMessage(m_COLLECTIONSAGENCYEditBox, "InvalidCollectionsAgency");
                  blCancel = true;
                }
              }

              if (result.IsSuccess)
              {
                if (!blCancel)
                {
                  // Both the officer and the agency resolved to names. Only one may be assigned,
                  // so the user gets the same message as when nothing was chosen.
                  if ((sNewCollectionsCreditOfficerName.Length > 0) && (sNewCollectionsAgencyName.Length > 0))
                  {
                    result += DisplayMessage(NullDefault.StringDefault, "CreditOfficerNotSelected");  //Issue: 12321
                  }
                  else if  (( (sNewCollectionsCreditOfficerName.Length > 0) 
                           || (sNewCollectionsAgencyName.Length > 0) )
                            && (( (CollectionsCreditOfficerID.Length > 0) && (CollectionsAgencyKey <= 1) )
                              || ((CollectionsCreditOfficerID.Length == 0) && (CollectionsAgencyKey > 1))) )
                  {
                    // Reached only when exactly one side is entered and resolved. Officer "E1"
                    // with agency 0 saves the officer; an empty officer with agency 57 saves the
                    // agency. One component is created and reused for every key.
                    ICollections colComponent = NewComponent(m_COLLECTIONSMoniker, this.CurrentUser) as ICollections;

                    if (colComponent != null)
                    {
                      for (int i = 0; i < arryCollectionsKeys.Count; i++)
                      {
                        // Clear resets the component from the previous key before the next
                        // CollectionsKey is set and loaded.
                        result += colComponent.Clear();
                        colComponent.CollectionsKey = Converter.CastToInt(arryCollectionsKeys[i]);

                        // Each account is judged by its own load, and every failure is kept.
                        Result resultLoad = colComponent.LoadByKey();
                        result += resultLoad;

                        if (resultLoad.IsSuccess)
                        {
                          if (!(resultLoad.IsNoDataFound))
                          {
                            // Both fields are written. The unused side gets whatever its box held
                            // (an empty ID or an agency key of 1 or less), so the record carries
                            // only the chosen assignment.
                            colComponent.CollectionsCreditOfficer.EmployeeID = CollectionsCreditOfficerID;
                            colComponent.CollectionsAgency.IdentityKey = CollectionsAgencyKey;
                            result += colComponent.Update();
                          }
                          else
                          {
                            // The load succeeded but found no record for this key. The loop goes
                            // on with the remaining keys.
                            result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Collections component data NOT FOUND in OnClickSave.");
                          }
                        }
                        else
                        {
                          result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "Collections component Load FAILED in OnClickSave.");
                        }
                      }

                      // The modal closes, passing true to the opener, only if every key loaded and
                      // updated without error. Otherwise it stays open.
                      if (result.IsSuccess)
                      {
                        result += CloseModalView(true, new object[]{true});
                      }
                    }
                    else
                    {
                      result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Collections component is NULL in OnClickSave.");
                    }
                  }
                }
              }
            }
            #endregion Validating for new Billing of CollectionsCreditOfficerID and CollectionsAgencyKey
          }
        }
      }
      else
      {
        // No key was found in state, for example when the page is reached without InitView or
        // after CleanUpStateSettings has run.
        result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "FAIL to get BillKeys value from session in OnClickSave.");
      }

      return result;
    }

    #region popup
    /// <summary>
    /// Open the Collections Agency popup applet
    /// </summary>
    /// <returns></returns>
    public Result OnClickCollectionsAgencyPopup()
    {
      Result result = Result.Success;

      int edbCollectionsAgencyControlValue = NullDefault.IntDefault;

      // The current agency box value is handed to the popup as its starting argument. The popup
      // opens only if the box could be read.
      result = GetFormControlValue(m_COLLECTIONSAGENCYEditBox, ref edbCollectionsAgencyControlValue);

      if (result.IsSuccess)
      {
        // OnCollectionsAgencyPopupClose is registered as the close callback and gets the popup's
        // grid state.
        result += CallChildApplet(m_COLLECTIONSAGENCYPOPUPAPPLET_Moniker,
                                         new Welririx.UI.Web.Events.EventDelegate(OnCollectionsAgencyPopupClose),
                                         new object[]{edbCollectionsAgencyControlValue});
      }

      return result;
    }

    /// <summary>
    /// Handle OnClose from Collections Agency popup applet
    /// </summary>
    /// <param name="p_CollectionsAgency">The grid state</param>
    /// <returns></returns>
    public Result OnCollectionsAgencyPopupClose(params object[] p_CollectionsAgency)
    {
      Result result = Result.Success;

      // No arguments, or an empty array, means the popup closed without a choice, and the form is
      // left unchanged.
      if (p_CollectionsAgency != null) 
      {
        if (p_CollectionsAgency.Length > 0)
        {
          // The first argument is taken as the popup's GridState. Only the first selected row is
          // used, through its ContactIdentity.IdentityKey cell.
          Welririx.UI.Web.Controls.GridState state = p_CollectionsAgency[0] as GridState;

          if (state.SelectedRows.Count > 0)
          {
            // Putting the key into the box and then calling OnCollectionsAgencyChange fills the
            // agency name and clears the officer boxes, as when a key is typed.
            result = base.SetControlValueContaining(m_COLLECTIONSAGENCYEditBox, 
                                            Converter.CastToInt(state.SelectedRows[0].Cells["ContactIdentity.IdentityKey"].Value));

            if (result.IsSuccess)
            {
              result += OnCollectionsAgencyChange();
            }
            
            if (result.IsSuccess)
            {
              // Focus goes back to the agency box once the value and name are set.
              result += this.Page.AddCommand(new CmdSetFocus(this.GetDecoratedName(m_COLLECTIONSAGENCYEditBox)));
            }
          }
        }
      }

      return result;
    }        
    #endregion popup

    /// <summary>
    /// This method sets the new Collections Credit Officer.
    /// </summary>
    /// <returns></returns>
    public Result OnCollectionsCreditOfficerChange()
    {
      // Resolves the typed officer ID to a name for the name box. A valid officer clears the
      // agency boxes, so OnClickSave sees only one choice.
      Result result = Result.Success;
      string sNewCollectionsCreditOfficerID = NullDefault.StringDefault;

      // Assigned rather than added, so this read starts the result afresh.
      result = GetFormControlValue(m_COLLECTIONSCREDITOFFICEREditBox, ref sNewCollectionsCreditOfficerID);
      // An empty ID clears the name box without any lookup.
      if (sNewCollectionsCreditOfficerID.Length > 0)
      {
        string sNewCollectionsCreditOfficerName;

        result += ValidateCollectionsCreditOfficer(sNewCollectionsCreditOfficerID,
                                                                       out sNewCollectionsCreditOfficerName); 
        if (result.IsSuccess)
        {
          if (sNewCollectionsCreditOfficerName.Length > 0)
          {
            // Valid officer: its name is shown, then the agency key and name are cleared, each
            // step only if the one before it succeeded.
            result += base.SetControlValueContaining(m_COLLECTIONSCREDITOFFICERNAMEEditBox, sNewCollectionsCreditOfficerName);

            if (result.IsSuccess)
            {
              result += base.SetControlValueContaining(m_COLLECTIONSAGENCYEditBox, NullDefault.StringDefault);

              if (result.IsSuccess)
              {
                result += base.SetControlValueContaining(m_COLLECTIONSAGENCYNAMEEditBox, NullDefault.StringDefault);
              }
            }
          }
          else
          {
            // The lookup ran but found no employee. The stale name is cleared and a field message
            // is set on the officer box.
            result += base.SetControlValueContaining(m_COLLECTIONSCREDITOFFICERNAMEEditBox, NullDefault.StringDefault);

            if (result.IsSuccess)
            {
              result += DisplayMessage(m_COLLECTIONSCREDITOFFICEREditBox, "InvalidCollectionsCreditOfficer");
            }
          }
        }
      }
      else
      {
        result += base.SetControlValueContaining(m_COLLECTIONSCREDITOFFICERNAMEEditBox, NullDefault.StringDefault);
      }

      // After any failure the name box is cleared so no name from an earlier entry stays beside
      // the ID.
      if (!result.IsSuccess)
      {
        result += base.SetControlValueContaining(m_COLLECTIONSCREDITOFFICERNAMEEditBox, NullDefault.StringDefault);
      }

      // When the result carries code 2016, it is logged and replaced by a success. A system search
      // popup then opens on the collections credit officer field.
      if (result.Code == 2016L)
      {
        ServerApplication.LogEntry("OnCollectionsCreditOfficerChange", result);
        result = Result.Success;
        result += base.SystemPopupSearch(m_COLLECTIONSMoniker, "Collections.CollectionsCreditOfficer.EmployeeID");
      }

      return result;
    }

    /// <summary>
    /// This method sets the new Collections Agency
    /// </summary>
    /// <returns></returns>
    public Result OnCollectionsAgencyChange()
    {
      // Mirror of OnCollectionsCreditOfficerChange for the agency key. A valid agency clears the
      // officer boxes.
      Result result = Result.Success;
      int iNewCollectionsAgencyKey = NullDefault.IntDefault;

      result = GetFormControlValue(m_COLLECTIONSAGENCYEditBox, ref iNewCollectionsAgencyKey);
      // Keys of 1 or less count as no agency and only clear the name. For example, a box holding 0
      // clears the name without a lookup.
      if (iNewCollectionsAgencyKey > 1)
      {
        string sNewCollectionsAgencyName;

        result += ValidateCollectionsAgency(iNewCollectionsAgencyKey, out sNewCollectionsAgencyName);

        if (result.IsSuccess)
        {
          if (sNewCollectionsAgencyName.Length > 0)
          {
            result += base.SetControlValueContaining(m_COLLECTIONSAGENCYNAMEEditBox, sNewCollectionsAgencyName);

            if (result.IsSuccess)
            {
              // Clearing the officer ID and name keeps the two assignments exclusive for
              // OnClickSave.
              result += base.SetControlValueContaining(m_COLLECTIONSCREDITOFFICEREditBox, NullDefault.StringDefault);

              if (result.IsSuccess)
              {
                result += base.SetControlValueContaining(m_COLLECTIONSCREDITOFFICERNAMEEditBox, NullDefault.StringDefault);
              }
            }
          }
          else
          {
            result += base.SetControlValueContaining(m_COLLECTIONSAGENCYNAMEEditBox, NullDefault.StringDefault);

            if (result.IsSuccess)
            {
              result += DisplayMessage(m_COLLECTIONSAGENCYEditBox, "InvalidCollectionsAgency");
            }
          }
        }
      }
      else
      {
        result += base.SetControlValueContaining(m_COLLECTIONSAGENCYNAMEEditBox, NullDefault.StringDefault);
      }

      // After any failure the agency name is cleared so it cannot disagree with the key.
      if (!result.IsSuccess)
      {
        result += base.SetControlValueContaining(m_COLLECTIONSAGENCYNAMEEditBox, NullDefault.StringDefault);
      }

      // Same handling of code 2016 as for the officer, with the search aimed at the agency key
      // field.
      if (result.Code == 2016L)
      {
        ServerApplication.LogEntry("OnCollectionsAgencyChange", result);
        result = Result.Success;
        result += base.SystemPopupSearch(m_COLLECTIONSMoniker, "Collections.CollectionsAgency.IdentityKey");
      }

      return result;
    }

    #endregion Methods

    #region Helpers

    /// <summary>
    /// Get full name of the passed contactidentity
    /// </summary>
    /// <param name="p_objContactIdentity">ContactIdentity object</param>
    /// <param name="p_sName">Name of the ContactIdentity</param>
    private void GetIdentityFullName(IContactIdentity p_objContactIdentity, ref string p_sName)
    {
      // Joins the non-blank first, middle and last names with single spaces. A part is checked
      // after trimming but added untrimmed. For example, "Ann", a blank middle name and "Lee" give
      // "Ann Lee". With a blank last name, "Ann " is trimmed to "Ann".
      string sName = NullDefault.StringDefault;

      if (p_objContactIdentity.FirstName.Trim().Length > 0)
        sName = p_objContactIdentity.FirstName + " ";
      if (p_objContactIdentity.MiddleName.Trim().Length > 0)
        sName = sName + p_objContactIdentity.MiddleName + " ";
      if (p_objContactIdentity.LastName.Trim().Length > 0)
        sName = sName + p_objContactIdentity.LastName;
      else
        sName = sName.TrimEnd(' ');

      p_sName = sName;
    }
    /// <summary>
    /// This method gets the form control value (as integer)
    /// </summary>
    /// <param name="p_sControlID"></param>
    /// <param name="p_iControlValue"></param>
    /// <returns></returns>
    private Result GetFormControlValue(string p_sControlID, ref int p_iControlValue)
    {
      Result result = Result.Success;
      // If the control is not found, a NOTFOUNDControl error is returned and the ref value is set
      // to the int default. If it is found, its value is converted with Converter.CastToInt.
      int iControlValue = NullDefault.IntDefault;

      object objControlValue = base.GetControlValue(this.GetDecoratedName(p_sControlID));
      if (objControlValue != null)
      {
        iControlValue = Converter.CastToInt(objControlValue);
      }
      else
      {
        result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                                                      "Control " + p_sControlID + " NOT FOUND in GetFormControlValue.");
      }

      p_iControlValue = iControlValue;
      return result;
    }

    /// <summary>
    /// This method gets the form control value (as string)
    /// </summary>
    /// <param name="p_sControlID"></param>
    /// <param name="p_sControlValue"></param>
    /// <returns></returns>
    private Result GetFormControlValue(string p_sControlID, ref string p_sControlValue)
    {
      Result result = Result.Success;
      // String version of the same read. A missing control returns NOTFOUNDControl and the string
      // default.
      string sControlValue = NullDefault.StringDefault;

      object objControlValue = base.GetControlValue(this.GetDecoratedName(p_sControlID));
      if (objControlValue != null)
      {
        sControlValue = Converter.CastToString(objControlValue);
      }
      else
      {
        result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                                                      "Control " + p_sControlID + " NOT FOUND in GetFormControlValue.");
      }

      p_sControlValue = sControlValue;
      return result;
    }

    /// <summary>
    /// This method displays the passed message using validation or a dialog box.
    /// </summary>
    /// <param name="p_sControlID"></param>
    /// <param name="p_sMessageID"></param>
    /// <returns></returns>
    private Result DisplayMessage(string p_sControlID, string p_sMessageID)
    {
      Result result = Result.Success;
      // Starts as the message ID and is passed by reference to LoadLocalString, which loads the
      // localized text into it.
      string sReturnMessage = p_sMessageID;

      result += ServerApplication.Strings.LoadLocalString(ref sReturnMessage, this, p_sMessageID);

      if (sReturnMessage.Length > 0)
      {
        // The default control ID means a message box is wanted. Any other ID gets a validation
        // message on that control, which is added only if the string load succeeded.
        if (p_sControlID.Trim().Equals(NullDefault.StringDefault))
        {
          result += OpenMessageBox(sReturnMessage);
        }
        else if (result.IsSuccess)
        {
          result += this.Page.AddCommand(new CmdSetValidationMsg(p_sControlID, sReturnMessage));
        }
      }

      return result;
    }

    /// <summary>
    /// Validate the passed new Collections Agency
    /// </summary>
    /// <param name="p_iCollectionsAgencyKey"></param>
    /// <param name="p_sCollectionsAgencyName"></param>
    /// <returns></returns>
    private Result ValidateCollectionsAgency(int p_iCollectionsAgencyKey, out string p_sCollectionsAgencyName)
    {
      Result result = Result.Success;
      string sCollectionsAgencyName = NullDefault.StringDefault;

      // Loads a contact identity by key and returns its full name. The name stays at the default
      // when no record is found, which callers take as an invalid agency. A failed load adds
      // FAILEDLoad on top of the load's own result.
      IContactIdentity CollectionsAgency = (Welririx.Resources.IContactIdentity)
                                                            this.NewComponent("Welririx.Resources.ContactIdentity", this.CurrentUser);

      if (CollectionsAgency != null)
      {
        CollectionsAgency.IdentityKey = p_iCollectionsAgencyKey;
        result += ((Welririx.Core.Business.IComponent)CollectionsAgency).LoadByKey();
        if (result.IsSuccess)
        {
          if (!(result.IsNoDataFound))
          {
            this.GetIdentityFullName(CollectionsAgency, ref sCollectionsAgencyName);
          }
        }
        else
        {
          result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "ContactIdentity load  FAILED in ValidateCollectionsAgency");
        }
      }
      else
      {
        result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "ContactIdentity component is NULL in ValidateCollectionsAgency");
      }

      p_sCollectionsAgencyName = sCollectionsAgencyName;
      return result;
    }

    /// <summary>
    /// Validate the passed new Collections Credit Officer
    /// </summary>
    /// <param name="p_sCollectionsCreditOfficerId"></param>
    /// <param name="p_sCollectionsCreditOfficerName"></param>
    /// <returns></returns>
    private Result ValidateCollectionsCreditOfficer(string p_sCollectionsCreditOfficerId, out string p_sCollectionsCreditOfficerName)
    {
      Result result = Result.Success;
      string sCollectionsCreditOfficerName = NullDefault.StringDefault;

      // Loads an employee through LoadByID using the entered EmployeeID and returns Name. The name
      // stays at the default when no record is found. A failed load adds FAILEDLoad, and a null
      // component adds NULLComponent.
      Welririx.Resources.IEmployee CollectionsCreditOfficer = (Welririx.Resources.IEmployee)
                                                            this.NewComponent("Welririx.Resources.Employee", this.CurrentUser);
      if (CollectionsCreditOfficer != null)
      {
        CollectionsCreditOfficer.EmployeeID = p_sCollectionsCreditOfficerId;
        result += ((Welririx.Core.Business.IComponent)CollectionsCreditOfficer).LoadByID();
        if (result.IsSuccess)
        {
          if (!(result.IsNoDataFound))
          {
            sCollectionsCreditOfficerName = CollectionsCreditOfficer.Name;
          }
        }
        else
        {
          result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "Employee load  FAILED in ValidateCollectionsCreditOfficer");
        }
      }
      else
      {
        result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Employee component is NULL in ValidateCollectionsCreditOfficer");
      }

      p_sCollectionsCreditOfficerName = sCollectionsCreditOfficerName;
      return result;
    }

    #endregion Helpers
  }
}
