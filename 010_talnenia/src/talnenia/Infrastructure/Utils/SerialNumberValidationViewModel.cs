/*
 * Runs the product activation screen as a view model whose boolean properties decide which entry
 * panel and which single message the bound view shows. OnActivateNowEvent clears the typed values,
 * fills the product-specific texts and picks the e-mail, product key or retail panel from the
 * product name and a stored setting. Each activation command shows the searching state on the
 * calling thread, then runs its worker on a pool thread. The worker validates input, asks the
 * entitlement controller through CheckSerialNumberThread and CheckForSerialNumber, and turns the
 * numeric reply into a display state with SetViewState(int). The link commands open help, renewal
 * and privacy pages in the browser.
 */
using talnenia.Controller;
using talnenia.Common;
using talnenia.Controller.EntitlementLib;
using talnenia.Controller.SQLite;
using talnenia.EntitlementDefinitions;
using talnenia.EntitlementDefinitions.Entitlements;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace talnenia.Infrastructure.Utils
{
    /// <summary>
    /// With the Shared creation policy, MEF hands out one instance per container, so typed values
    /// and display flags carry over between openings; OnActivateNowEvent resets the three text
    /// inputs but not every flag.
    /// </summary>
    [Export(typeof(SerialNumberValidationViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SerialNumberValidationViewModel : NotificationObject
    {
        /// <summary>
        /// First e-mail entry. ValidateEmail compares it with m_emailAddress2 through
        /// CommonUtil.IsEmailAddressValid, and the e-mail and retail paths send it as the lookup
        /// value.
        /// </summary>
        private string m_emailAddress;
        /// <summary>
        /// Confirmation e-mail entry. It is only used in the comparison inside ValidateEmail and in
        /// the both-empty test of RetailActivationThread.
        /// </summary>
        private string m_emailAddress2;
        /// <summary>
        /// Product key as typed. The key and retail workers overwrite it directly with a trimmed,
        /// dash-free copy before the online check, bypassing the setter, so no change notification
        /// is raised for the cleaned value.
        /// </summary>
        private string m_serialNumber;
        private bool m_emailDisplayState;
        /// <summary>
        /// Set only by OnActivateNowEvent, which picks the free or scan wording for the e-mail
        /// panel.
        /// </summary>
        private bool m_showFreeMsg;
        /// <summary>
        /// Besides choosing the wording, a true value makes EmailActivationThread take the
        /// lookup-and-close path instead of the normal validation path.
        /// </summary>
        private bool m_showScanMsg;
        /// <summary>
        /// ShowFreeScanMsg and ShowStdProMsg are kept opposite by the constructor and the e-mail
        /// and key panel methods, using IsFreeOrScan. Both are set false on the retail panel and
        /// whenever a worker receives a positive error code.
        /// </summary>
        private bool m_showFreeScanMsg;
        private bool m_showStdProMsg;
        /// <summary>
        /// The three entry panel flags. The Show*Click methods set exactly one of them true.
        /// CheckSerialNumberThread hides all three while a check runs and restores them afterwards.
        /// </summary>
        private bool m_serialNumberDisplayState;
        private bool m_retailDisplayState;
        private bool m_successDisplayState;
        /// <summary>
        /// SetViewState clears this flag for every state except SEARCHING, so any result or error
        /// replaces the searching display.
        /// </summary>
        private bool m_searchingDisplayState;
        /// <summary>
        /// Raised only by INVALID_SN_ON_I_HAVE_SN, which is the one error state that also hides all
        /// three entry panels.
        /// </summary>
        private bool m_serialNumberEntryErrorState3;
        private bool m_mismatchEmailErrorState;
        /// <summary>
        /// E-mail entry panel flag. After a successful e-mail check it is set false again, because
        /// CheckSerialNumberThread restores it at the end of the check.
        /// </summary>
        private bool m_emailEntryState;
        private bool m_invalidEmailState;
        /// <summary>
        /// Error flags. Each is switched on by exactly one EntitlementErrorState, and SetViewState
        /// clears all of them before setting one.
        /// </summary>
        private bool m_errorOneState;
        private bool m_errorTwoState;
        private bool m_errorFourState;
        private bool m_errorSixState;
        private bool m_errorSevenState;
        private bool m_emailErrorNineState;
        /// <summary>
        /// Enable state for activation. It goes true when TextBoxEntered reports non-empty text, false
        /// while ValidateEmail or a worker runs, and true again when the worker finishes.
        /// </summary>
        private bool m_isActivationEnabled;
        /// <summary>
        /// Texts formatted with the product display name in OnActivateNowEvent. Until that runs
        /// they stay empty strings.
        /// </summary>
        private string m_snMsgText;
        private string m_snActivatedText;
        private string m_showEmailMsgText;
        private string m_nameOfInstalledProduct;
        private string m_emailNotFoundError;
        private string m_reactivateService;


        /// <summary>
        /// Matched as a substring of the lower-cased product name with an ordinal Contains, so a
        /// keyword with any upper-case letter could never match.
        /// </summary>
        private static string scanProductKeyword;
        private static string freeProductKeyword;

        /// <summary>
        /// The closeSerialNumberUI delegate handler
        /// </summary>
        private OnCloseRequestEvent closeSerialNumberUI;

        /// <summary>
        /// EmailActivationCommand
        /// </summary>
        private ICommand m_emailActivationCommand;

        /// <summary>
        /// SerialNumberActivationCommand
        /// </summary>
        private ICommand m_serialNumberActivationCommand;
        /// <summary>
        /// RetailActivationCommand
        /// </summary>
        private ICommand m_retailActivationCommand;
        /// <summary>
        /// ShowEmailScreenCommand
        /// </summary>
        private ICommand m_showEmailScreenCommand;
        /// <summary>
        /// Backing store for ShowSerialNumberScreenCommand, which switches to the product key
        /// panel.
        /// </summary>
        private ICommand m_showSerialNumberScreenCommand;
        /// <summary>
        /// ShowRetailActivationCommand
        /// </summary>
        private ICommand m_showRetailActivationCommand;
        /// <summary>
        /// Link commands. Each opens a browser on an address supplied by EntitlementController, and
        /// none changes view state.
        /// </summary>
        private ICommand m_whyDoesNotEmailWorkCommand;
        private ICommand m_iLostMyActivationKeyCommand;
        private ICommand m_needHelpEnteringActivationKeyCommand;
        private ICommand m_cannotActivateSoftwareCommand;
        private ICommand m_reactivateNowCommand;
        private ICommand m_privacyPolicyCommand;

        /// <summary>
        /// Runs once before any instance exists, so the keywords are already set when the
        /// constructor calls IsFreeOrScan.
        /// </summary>
        static SerialNumberValidationViewModel()
        {
            scanProductKeyword = "scan-product-keyword";
            freeProductKeyword = "free-product-keyword";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventAggregator"></param>
        [ImportingConstructor]
        public SerialNumberValidationViewModel(IEventAggregator eventAggregator)
        {

            // Text fields start as empty strings rather than null. This keeps bindings and the
            // String.IsNullOrEmpty tests consistent before OnActivateNowEvent fills them.
            m_emailAddress = "";
            m_emailAddress2 = "";
            m_serialNumber = "";
            m_snMsgText = "";
            m_snActivatedText = "";
            m_showEmailMsgText = "";
            m_nameOfInstalledProduct = "";
            m_emailNotFoundError = "";
            m_reactivateService = "";
            // The DelegateCommands carry no can-execute predicate, so IsActivationEnabled is the
            // only enable state this class exposes for the buttons.
            EmailActivationCommand = new DelegateCommand(EmailActivationClick);
            SerialNumberActivationCommand = new DelegateCommand(SerialNumberActivationClick);
            RetailActivationCommand = new DelegateCommand(RetailActivationClick);
            ShowSerialNumberScreenCommand = new DelegateCommand(ShowSerialNumberScreenClick);
            ShowEmailScreenCommand = new DelegateCommand(ShowEmailScreenClick);
            ShowRetailActivationCommand = new DelegateCommand(ShowRetailScreenClick);
            WhyDoesNotEmailWorkCommand = new DelegateCommand(WhyDoesNotEmailWorkClick);
            ILostMyActivationKeyCommand = new DelegateCommand(ILostMyActivationKeyClick);
            NeedHelpEnteringActivationKeyCommand = new DelegateCommand(NeedHelpEnteringActivationKeyClick);
            CannotActivateSoftwareCommand = new DelegateCommand(CannotActivateSoftwareClick);
            ReactivateNowCommand = new DelegateCommand(ReactivateNowClick);
            PrivacyPolicyCommand = new DelegateCommand(PrivacyPolicyClick);

            // The handler receives only a text length. Activation is therefore enabled by any
            // non-empty entry that raises TextEntered, whichever field it comes from.
            TextBoxEnteredEvents.TextBoxEntered += new TextBoxEnteredlHandler(NotifyEvents_TextEntered);
            // Initial wording choice before any panel is picked. The e-mail and key panel methods
            // recompute it each time they run.
            this.ShowFreeScanMsg = IsFreeOrScan();
            this.ShowStdProMsg = !this.ShowFreeScanMsg;


        }
        /// <summary>
        /// Maps the reported length to the enable flag. For example, typing one character gives
        /// length 1 and enables activation, and deleting it gives 0 and disables it again.
        /// </summary>
        void NotifyEvents_TextEntered(int textLength)
        {
            if (textLength > 0)
            {
                IsActivationEnabled = true;
            }
            else
            {
                IsActivationEnabled = false;
            }
        }
        /// <summary>
        /// Gets or sets the panel state CloseRequest
        /// </summary>
        public OnCloseRequestEvent CloseSerialNumberUI
        {
            get
            {
                return closeSerialNumberUI;
            }
            set
            {
                // Assigned by whoever hosts the screen. EmailActivationThread calls it with
                // ?.Invoke, so an unassigned handler is simply skipped.
                closeSerialNumberUI = value;
            }
        }
        /// <summary>
        /// Gets or sets EmailActivationCommand
        /// </summary>
        public ICommand EmailActivationCommand
        {
            get
            {
                return m_emailActivationCommand;
            }
            set
            {
                m_emailActivationCommand = value;
            }
        }
        /// <summary>
        /// Gets or sets SerialNumberActivationCommand
        /// </summary>
        public ICommand SerialNumberActivationCommand
        {
            get
            {
                return m_serialNumberActivationCommand;
            }
            set
            {
                m_serialNumberActivationCommand = value;
            }
        }
        /// <summary>
        /// Gets or sets RetailActivationCommand
        /// </summary>
        public ICommand RetailActivationCommand
        {
            get
            {
                return m_retailActivationCommand;
            }
            set
            {
                m_retailActivationCommand = value;
            }
        }
        /// <summary>
        /// Gets or sets ShowEmailScreenCommand
        /// </summary>
        public ICommand ShowEmailScreenCommand
        {
            get
            {
                return m_showEmailScreenCommand;
            }
            set
            {
                m_showEmailScreenCommand = value;
            }
        }
        /// <summary>
        /// Gets or sets SerialNumberScreenCommand
        /// </summary>
        public ICommand ShowSerialNumberScreenCommand
        {
            get
            {
                return m_showSerialNumberScreenCommand;
            }
            set
            {
                m_showSerialNumberScreenCommand = value;
            }
        }
        /// <summary>
        /// Gets or sets ShowRetailActivationCommand
        /// </summary>
        public ICommand ShowRetailActivationCommand
        {
            get
            {
                return m_showRetailActivationCommand;
            }
            set
            {
                m_showRetailActivationCommand = value;
            }
        }
        /// <summary>
        /// Gets or sets WhyDoesNotEmailWorkCommand
        /// </summary>
        public ICommand WhyDoesNotEmailWorkCommand
        {
            get
            {
                return m_whyDoesNotEmailWorkCommand;
            }
            set
            {
                m_whyDoesNotEmailWorkCommand = value;
            }
        }
        /// <summary>
        /// Gets or sets ILostMyActivationKeyCommand
        /// </summary>
        public ICommand ILostMyActivationKeyCommand
        {
            get
            {
                return m_iLostMyActivationKeyCommand;
            }
            set
            {
                m_iLostMyActivationKeyCommand = value;
            }
        }
        /// <summary>
        /// Gets or sets NeedHelpEnteringActivationKeyCommand
        /// </summary>
        public ICommand NeedHelpEnteringActivationKeyCommand
        {
            get
            {
                return m_needHelpEnteringActivationKeyCommand;
            }
            set
            {
                m_needHelpEnteringActivationKeyCommand = value;
            }
        }
        /// <summary>
        /// Gets or sets CannotActivateSoftwareCommand
        /// </summary>
        public ICommand CannotActivateSoftwareCommand
        {
            get
            {
                return m_cannotActivateSoftwareCommand;
            }
            set
            {
                m_cannotActivateSoftwareCommand = value;
            }
        }
        /// <summary>
        /// Gets or sets ReactivateNowCommand
        /// </summary>
        public ICommand ReactivateNowCommand
        {
            get
            {
                return m_reactivateNowCommand;
            }
            set
            {
                m_reactivateNowCommand = value;
            }
        }

        /// <summary>
        /// Gets or sets PrivacyPolicyCommand
        /// </summary>
        public ICommand PrivacyPolicyCommand
        {
            get
            {
                return m_privacyPolicyCommand;
            }
            set
            {
                m_privacyPolicyCommand = value;
            }
        }

        /// <summary>
        /// Called when ActivateNowEvent is raised 
        /// </summary>
        public void OnActivateNowEvent()
        {
            // Cleared through the setters so that the bound fields empty visibly on every opening
            // of the shared instance.
            EmailAddress = String.Empty;
            EmailAddress2 = String.Empty;
            SerialNumber = String.Empty;

            // Each resource text below is used as a format string whose only argument is this
            // display name.
            NameOfInstalledProduct = AppProperties.Instance.ApplicationDisplayName;
            SNMsgText = String.Format(talnenia.Resources.Resources.Resources.SerialNumberValidation_To_enjoy_the_full_benefits, NameOfInstalledProduct);
            SNActivatedText = String.Format(talnenia.Resources.Resources.Resources.SerialNumberValidation_SM_has_been_activated, NameOfInstalledProduct);
            ShowEmailMsgText = String.Format(talnenia.Resources.Resources.Resources.To_Activate_SM_please_enter_your, NameOfInstalledProduct);
            EmailNotFoundError = String.Format(talnenia.Resources.Resources.Resources.E_mail_not_found_error, NameOfInstalledProduct);
            ReactivateService = String.Format(talnenia.Resources.Resources.Resources.re_activate_your_service_msg, NameOfInstalledProduct);

            // When the controller returns no product name, no panel is chosen, and the panel flags
            // keep whatever values they had before.
            String productName = EntitlementController.GetProductName();
            if (!String.IsNullOrEmpty(productName))
            {
                String emailAddress = EntitlementController.EmailAddress;
                // Lower-cased so that the keyword tests below are independent of letter case in
                // the product name.
                productName = productName.ToLower();
                // isEmailActivation is true when selected a file and exit expanded mode and came back again.
                if (UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, ControllerConstants.IsEmailActivation))
                {
                    ShowFreeMsg = false;
                    ShowScanMsg = false;
                    ShowEmailScreenClick();
                    return;
                }
                // product name is the scan edition and no email id has been provided yet.
                else if (productName.Contains(scanProductKeyword) && String.IsNullOrEmpty(emailAddress))
                {
                    ShowFreeMsg = false;
                    ShowScanMsg = true;
                    ShowEmailScreenClick();
                    return;
                }
                // product name is the free edition and no serial number is available.
                else if (productName.Contains(freeProductKeyword) && String.IsNullOrEmpty(EntitlementController.SerialNumber))
                {
                    //validation screen is to allow the user to enter a serial number if none was found during install                    
                    ShowFreeMsg = true;
                    ShowScanMsg = false;
                    ShowEmailScreenClick();
                    return;
                }
                else if (EntitlementController.IsRetailProduct)
                {
                    ShowFreeMsg = false;
                    ShowScanMsg = false;
                    ShowRetailScreenClick();
                    return;
                }
                else
                {
                    // Fallback product key panel. Unlike the branches above, this one leaves
                    // ShowFreeMsg and ShowScanMsg as they are.
                    ShowSerialNumberScreenClick();
                }
            }

        }

        /// <summary>
        /// Is it free product or scan ?
        /// </summary>
        /// <returns></returns>
        private bool IsFreeOrScan()
        {
            // Result is true when either keyword appears. For example, a name of "Suite
            // free-product-keyword" lower-cases to "suite free-product-keyword", contains the free
            // keyword, and returns true. A null or empty name returns false.
            bool freeOrScan = false;
            String productName = EntitlementController.GetProductName();
            if (!String.IsNullOrEmpty(productName))
            {
                productName = productName.ToLower();
                if (productName.Contains(scanProductKeyword) || productName.Contains(freeProductKeyword))
                {
                    freeOrScan = true;
                }
            }
            return freeOrScan;
        }

        /// <summary>
        /// Email address validation
        /// </summary>
        /// <returns></returns>
        private bool ValidateEmail()
        {
            // The return code is read as follows: EmailMismatchErrorCode gives MISMATCH_EMAIL, any
            // other positive value gives INVALID_EMAIL, and zero or a negative value counts as
            // valid. A valid result sets no state, so the searching display stays on.
            bool emailIsValid = true;
            //Check Both EmailIds are same and Validate email address format
            int retVal = CommonUtil.IsEmailAddressValid(EmailAddress, EmailAddress2);
            // Activation is disabled on every call, including valid ones. Both callers are
            // responsible for turning it back on.
            IsActivationEnabled = false;
            //Both Email address are not matched.
            if (retVal == CommonConstants.EmailMismatchErrorCode)
            {
                emailIsValid = false;
                SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.MISMATCH_EMAIL);
            }
            else if (retVal > 0)
            {
                emailIsValid = false;
                SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.INVALID_EMAIL);
            }
            return emailIsValid;
        }
        /// <summary>
        /// Email activation button click event
        /// </summary>
        /// <returns></returns>
        public async void EmailActivationClick()
        {
            // Shows the searching state on the calling thread before the worker starts. Exceptions
            // thrown inside the worker are absorbed by the empty catch, leaving whatever state the
            // worker had reached.
            this.SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.SEARCHING);
            try
            {
                // Task.Run keeps the blocking .Result calls inside the worker off the calling
                // thread.
                await Task.Run(() => this.EmailActivationThread());
            }
            catch
            {
            }

        }
        /// <summary>
        /// Email activation Thread
        /// </summary>
        /// <returns></returns>
        private void EmailActivationThread()
        {       // validate email address
            // On validation failure, ValidateEmail has already set the mismatch or invalid-email
            // state, and only the final re-enable runs.
            if (ValidateEmail())
            {
                int errorCode = 0;

                // Scan path, chosen by OnActivateNowEvent. It looks up a key by e-mail and never
                // sets a success or error state.
                if (ShowScanMsg)
                {
                    // Sends an empty key and the typed e-mail, and blocks this pool thread until
                    // the controller's task finishes.
                    String serialNumber = EntitlementController.Instance.CheckSerialNumber("", EmailAddress).Result;
                    // The reply counts as a key only when it is longer than 15 characters and an
                    // e-mail was typed. A numeric error code or "None" fails this test and opens
                    // the add-time page instead.
                    if (!String.IsNullOrEmpty(serialNumber) && (serialNumber.Length > 15) && !String.IsNullOrEmpty(EmailAddress))
                    {
                        // The setter notifies the view of the found key. EntitlementFound then
                        // re-initialises the controller with it.
                        this.SerialNumber = serialNumber;
                        EntitlementFound();
                    }
                    else
                    {
                        // Opens the add-time page for the current SerialNumber, which after
                        // OnActivateNowEvent is empty unless something has set it since.
                        ReactivateNowClick();
                    }
                    // The close request is made after either branch has run.
                    closeSerialNumberUI?.Invoke();
                }
                else
                {
                    //Validate Serial Number
                    if ((errorCode = CheckSerialNumberThread("", EmailAddress).Result) > 0)
                    {
                        // Hides both product wordings so that only the error message remains
                        // visible.
                        ShowFreeScanMsg = false;
                        ShowStdProMsg = false;
                        SetViewState(errorCode);
                    }
                    else
                    {
                        SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.VALIDATION_SUCCESS);
                        // Needed because CheckSerialNumberThread restores the e-mail panel flag
                        // after the check. Without this line the entry panel would show next to
                        // the success message.
                        EmailEntryState = false;
                    }
                }
            }
            // Reached on every path out of the worker, including failed validation, so activation
            // is always re-enabled.
            IsActivationEnabled = true;

        }

        /// <summary>
        /// serial number activation button click event
        /// </summary>
        /// <returns></returns>
        public async void SerialNumberActivationClick()
        {
            // Same pattern as EmailActivationClick: searching state first, then the worker on a
            // pool thread, with exceptions absorbed.
            this.SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.SEARCHING);
            try
            {
                await Task.Run(() => this.SerialNumberActivationThread());
            }
            catch
            {
            }

        }
        /// <summary>
        /// Serial number activation thread
        /// </summary>
        public void SerialNumberActivationThread()
        {
            // An empty key returns at once with the invalid-key message in place of the searching
            // state, and the enable state unchanged.
            if (String.IsNullOrEmpty(SerialNumber))
            {
                SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.INVALID_SN);
                return;
            }
            IsActivationEnabled = false;
            // A key made only of whitespace skips the check, so activation is simply disabled and
            // then re-enabled.
            if (SerialNumber.Trim().Length > 0)
            {
                // Trim runs first, then dashes are removed from the trimmed value, because the
                // getter reads the field written on the line before. For example, " 1234-5678 "
                // becomes "1234-5678" and then "12345678".
                m_serialNumber = SerialNumber.Trim();
                m_serialNumber = SerialNumber.Replace("-", String.Empty);

                int errorCode = 0;
                //Validate Serial Number
                if ((errorCode = CheckSerialNumberThread(SerialNumber, "").Result) > 0)
                {
                    ShowFreeScanMsg = false;
                    ShowStdProMsg = false;
                    SetViewState(errorCode);
                }
                else
                {
                    // just to be safe lets do a renewal call if the partner PSN is present
                    if (EntitlementController.AlvovioPSN != null)
                    {
                        SOLLATIARenevalCall();
                    }
                    SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.VALIDATION_SUCCESS);
                    // The key panel is hidden again here because CheckSerialNumberThread has just
                    // restored it.
                    SerialNumberDisplayState = false;
                }
            }
            IsActivationEnabled = true;

        }

        /// <summary>
        /// Builds a request object from AlvovioPSN and serialises it to JSON. It creates an
        /// authorisation string from a SOLLATIAReneval built with the same PSN and the cleaned
        /// SerialNumber, posts both to "prodVerifyRenewal" through CommLayer, and deserialises the
        /// reply into SOLLATIARenevalResponseMessage.
        /// </summary>
        private void SOLLATIARenevalCall()
        {
            var sollatia_reneval = new Selsarex.SOLLATIAReneval(EntitlementController.AlvovioPSN, SerialNumber);
            string renevalRequest = JsonConvert.SerializeObject(new Selsarex.SOLLATIARenevalRequest(EntitlementController.AlvovioPSN));
            string authString = sollatia_reneval.GenerateAuthorizationString();
            var renevalResult = JsonConvert.DeserializeObject<Selsarex.SOLLATIARenevalResponseMessage>(CommLayer.PostSOLLATIARequest("prodVerifyRenewal", renevalRequest, authString));

        }

        /// <summary>
        /// Retails activation button click event
        /// </summary>
        public async void RetailActivationClick()
        {
            // Same pattern as the other click handlers, running RetailActivationThread on a pool
            // thread.
            this.SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.SEARCHING);
            try
            {
                await Task.Run(() => this.RetailActivationThread());
            }
            catch
            {
            }
        }

        /// <summary>
        /// retail activation thread
        /// </summary>
        private void RetailActivationThread()
        {
            //refreshes email validation
            if (!ValidateEmail() || String.IsNullOrEmpty(SerialNumber))
            {
                // ValidateEmail always runs first because of the short-circuit order, and it has
                // disabled activation, so activation is re-enabled before returning.
                IsActivationEnabled = true;
                // A missing key takes precedence over the e-mail message. For example, mismatched
                // e-mails with an empty key end in INVALID_SN, which replaces MISMATCH_EMAIL. If
                // the key is present and only the e-mail failed, the state ValidateEmail set
                // stays, unless both e-mails are empty.
                if (String.IsNullOrEmpty(SerialNumber))
                {

                    this.SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.INVALID_SN);
                }
                else if (String.IsNullOrEmpty(EmailAddress) && String.IsNullOrEmpty(EmailAddress2))
                {
                    this.SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.INVALID_EMAIL);
                }
                return;
            }
            //triming serial number
            m_serialNumber = this.SerialNumber.Trim();
            // Same clean-up as the key path: trim first, then remove dashes from the trimmed
            // value.
            m_serialNumber = this.SerialNumber.Replace("-", String.Empty);

            int errorCode = 0;
            //Validate Serial Number
            if ((errorCode = CheckSerialNumberThread(this.SerialNumber, this.EmailAddress).Result) > 0)
            {
                ShowFreeScanMsg = false;
                ShowStdProMsg = false;
                this.SetViewState(errorCode);
            }
            else
            {
                // just to be safe lets do a renewal call if the partner PSN is present
                if (EntitlementController.AlvovioPSN != null)
                {
                    // The renewal call runs only after a successful check. As in the key path, an
                    // exception here skips the success state.
                    SOLLATIARenevalCall();
                }
                this.SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.VALIDATION_SUCCESS);
                // The retail panel is hidden after success because the check restored its flag.
                RetailDisplayState = false;
            }
            // Only the success and error paths reach this line; the early return above re-enabled
            // activation itself.
            IsActivationEnabled = true;
        }

        /// <summary>
        /// Activation Error state
        /// </summary>
        private void SetViewState(int errorCode)
        {
            // Maps the small codes produced by CheckForSerialNumber to display states. Values 0,
            // 5, 8 and any unlisted value fall to the default case and change nothing, so the
            // current state, often searching, stays.
            switch (errorCode)
            {
                case 1:
                    {
                        SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.NO_VALIDATION);
                        break;
                    }
                case 2:
                    {
                        SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.INVALID_SN);
                        break;
                    }
                // Code 3 comes from an e-mail mismatch reported by the service. It maps to the
                // state that also hides every entry panel.
                case 3:
                    {
                        SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.INVALID_SN_ON_I_HAVE_SN);
                        break;
                    }
                case 4:
                    {
                        SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.EXPIRED_SN);
                        break;
                    }
                case 6:
                    {
                        SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.MISMATCH_SN);
                        break;
                    }
                case 7:
                    {
                        SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.ERROR_VALIDATION);
                        break;
                    }
                // Code 9 comes from an inactive key or a server error and shows the
                // e-mail-not-found message.
                case 9:
                    {
                        SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.EMAIL_NOTFOUND_ERROR);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Check Serial Number
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="email"></param>
        /// <returns>0=equals or greater success, !0 = error code</returns>
        private async Task<int> CheckSerialNumberThread(string sn, string email)
        {
            // Starts at 0, the success code. It is changed by the offline branch, by the value the
            // check task returns, or to 1 when the check does not end in time.
            int errorCode = 0;

            // When no internet is detected, the service is not contacted and code 1 is returned,
            // which SetViewState shows as NO_VALIDATION.
            if (CommonUtil.IsInternetAvailable())
            {
                // Saves the three panel flags, hides the panels while searching, and puts the
                // saved values back afterwards. This is why callers hide their panel again after a
                // success.
                bool[] displaystates = { SerialNumberDisplayState, EmailEntryState, RetailDisplayState };
                SerialNumberDisplayState = false;
                EmailEntryState = false;
                RetailDisplayState = false;
                SetViewState(SerialNumberValidationViewModel.EntitlementErrorState.SEARCHING);
                try
                {
                    // The check runs on another task while this thread blocks for up to 180000 ms,
                    // three minutes. errorCode receives the task's return value through the
                    // closure; a check still running then counts as NO_VALIDATION.
                    if (!Task.Factory.StartNew(() => errorCode = CheckForSerialNumber(sn, email)).Wait(180000))
                        errorCode = 1;
                }
                catch (Exception e)
                {
                    // CheckForSerialNumber catches its own exceptions, so this handler mainly logs
                    // failures raised by starting or waiting on the task.
                    Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
                }
                // Restoring the flags here means a success or error state set by the caller
                // afterwards is what decides the final panel visibility.
                SerialNumberDisplayState = displaystates[0];
                EmailEntryState = displaystates[1];
                RetailDisplayState = displaystates[2];

            }
            else
            {
                errorCode = 1;
            }

            // There is no await in this method, so callers receive an already completed task and
            // read .Result without waiting further.
            return errorCode;
        }

        /// <summary>
        /// Turns the controller's reply into a display code. A positive number is mapped through
        /// the table below, an empty string gives 2, and any other text counts as a found
        /// entitlement and gives 0. A null reply throws on Equals, is caught below and also gives
        /// 2.
        /// </summary>
        private int CheckForSerialNumber(string sn, string email)
        {
            try
            {
                String result = EntitlementController.Instance.CheckSerialNumber(sn, email).Result;
                // have to set to a valid value for the error code
                if (result.Equals("None"))
                {
                    result = "0";
                }
                int err = 0;
                // A negative or non-numeric reply skips the mapping and goes on to the empty and
                // found tests.
                if (Int32.TryParse(result, out err) && (err > 0))
                {
                    // The parsed value is compared against service error codes. A value not listed
                    // below is returned unchanged and may hit the default case of
                    // SetViewState(int).
                    EntitlementErrorCode error = (EntitlementErrorCode)err;
                    // Several service codes collapse onto one display code. For example, exceeded
                    // activation count, invalid key and missing customer data all become 2, and an
                    // inactive key and a server error both become 9.
                    if (error == EntitlementErrorCode.EC_ACTIVATION_COUNT_EXCEEDED)
                        err = 2;
                    else if (error == EntitlementErrorCode.EC_INACTIVE_KEY)
                        err = 9;
                    else if (error == EntitlementErrorCode.EC_EMAIL_MISMATCH)
                        err = 3;
                    else if (error == EntitlementErrorCode.EC_NO_RECORD_FOUND)
                        err = 6;
                    else if (error == EntitlementErrorCode.EC_SERVER_REJECTED)
                        err = 1;
                    else if (error == EntitlementErrorCode.EC_INVALID_KEY)
                        err = 2;
                    else if (error == EntitlementErrorCode.EC_UNBILLED_ORDER)
                        err = 7;
                    else if (error == EntitlementErrorCode.EC_CUSTOMER_DATA_NOT_FOUND)
                        err = 2;
                    else if (error == EntitlementErrorCode.EC_SERVER_ERROR)
                        err = 9;
                    else if (error == EntitlementErrorCode.EC_EXPIRED_KEY)
                        err = 4;
                    SDKModels.Logging.Log("After error code conversion errorCode ::" + err, Category.Info, Priority.Low);
                    return err;
                }
                else if (String.IsNullOrEmpty(result))
                {
                    // An empty reply is treated as an invalid key, code 2.
                    return 2;
                }
                else
                {
                    // Any other non-numeric text, such as a returned key, counts as a found
                    // entitlement.
                    return EntitlementFound();
                }

            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);

            }
            // Reached only after an exception, which is logged above and reported as an invalid
            // key, code 2.
            return 2;
        }

        /// <summary>
        /// Controller has found the entitlment
        /// </summary>
        /// <returns></returns>
        private int EntitlementFound()
        {
            //will be handled in "entitlementFoundHandler" event in control          
            EntitlementController.Instance.Initialize(true);
            // Always returns 0, the success code. An exception from Initialize propagates instead;
            // inside CheckForSerialNumber it is caught and becomes 2.
            return 0;
        }
        /// <summary>
        /// Handle Entitlement error response from Entitlement service API
        /// </summary>
        /// <param name="o"></param>
        /// <param name="errors"></param>
        private void EntitlementErrorResponse(object o, EventArgs<Dictionary<string, string>> errors)
        {
            // Joins every key and value into one log line. For example, {a:1, b:2} gives "a:1  b:2
            // ", in the dictionary's enumeration order.
            string errorResponse = "";

            foreach (string key in errors.Item.Keys)
            {
                errorResponse += key + ":" + errors.Item[key] + "  ";
            }
            Logging.Log(CommonUtil.GetCurrentMethodName() + errorResponse, Category.Info, Priority.Low);
        }



        /// <summary>
        /// Show SerialNumber Screen Click
        /// </summary>
        private void ShowSerialNumberScreenClick()
        {
            // Recomputes the product wording and shows only the key panel.
            this.ShowFreeScanMsg = IsFreeOrScan();
            this.ShowStdProMsg = !this.ShowFreeScanMsg;
            SerialNumberDisplayState = true;
            EmailEntryState = false;
            RetailDisplayState = false;
        }
        /// <summary>
        /// Show email screen click
        /// </summary>
        private void ShowEmailScreenClick()
        {
            // Recomputes the product wording and shows only the e-mail panel.
            this.ShowFreeScanMsg = IsFreeOrScan();
            this.ShowStdProMsg = !this.ShowFreeScanMsg;
            SerialNumberDisplayState = false;
            EmailEntryState = true;
            RetailDisplayState = false;
        }
        /// <summary>
        /// Show Retail Screen Click Event.
        /// </summary>
        private void ShowRetailScreenClick()
        {
            // The retail panel shows neither product wording.
            this.ShowFreeScanMsg = false;
            this.ShowStdProMsg = false;
            SerialNumberDisplayState = false;
            EmailEntryState = false;
            RetailDisplayState = true;
        }
        /// <summary>
        /// Why does e-mail not Work URL click event
        /// </summary>

        private void WhyDoesNotEmailWorkClick()
        {
            // The page address comes from EntitlementController, and CommonUtil opens it in the
            // browser.
            CommonUtil.StartBrowserProcess(EntitlementController.WhyDoesNotEmailWork());
        }

        /// <summary>
        /// I have lost activation link handler
        /// </summary>
        private void ILostMyActivationKeyClick()
        {
            CommonUtil.StartBrowserProcess(EntitlementController.ILostMyActivationKey());
        }

        /// <summary>
        /// Need help entering activation key click event
        /// </summary>
        private void NeedHelpEnteringActivationKeyClick()
        {
            // While the invalid-key error is showing, the help link leads to the
            // key-not-recognised page instead of the general help page.
            if (ErrorTwoState)
            {
                CommonUtil.StartBrowserProcess(EntitlementController.KeyNoRecognized());
            }
            else
            {
                CommonUtil.StartBrowserProcess(EntitlementController.NeedHelpEnteringActivationKey());
            }
        }

        /// <summary>
        /// Cannot activate software click event
        /// </summary>
        private void CannotActivateSoftwareClick()
        {
            CommonUtil.StartBrowserProcess(EntitlementController.CannotActivateSoftware());
        }

        /// <summary>
        /// Quick check Link click event
        /// </summary>
        public void SMScanClick()
        {
            // Opens the address returned by GetFixNowLink in the browser.
            CommonUtil.StartBrowserProcess(EntitlementController.GetFixNowLink());
        }

        /// <summary>
        /// Builds the add-time address from the current SerialNumber. It is also called directly by
        /// the scan path of EmailActivationThread.
        /// </summary>
        private void ReactivateNowClick()
        {
            CommonUtil.StartBrowserProcess(EntitlementController.GetAddTimeLink(SerialNumber));
        }

        /// <summary>
        /// Opens the privacy page address supplied by EntitlementController.
        /// </summary>
        private void PrivacyPolicyClick()
        {
            CommonUtil.StartBrowserProcess(EntitlementController.GetPrivacyPolicy());
        }

        /// <summary>
        /// Gets or sets EmailAddress 
        /// </summary>
        public String EmailAddress
        {
            get
            {
                return (m_emailAddress);
            }
            set
            {
                // All setters in this class notify on every assignment, with no equality check, so
                // assigning the same value still raises PropertyChanged.
                m_emailAddress = value;
                RaisePropertyChanged(() => this.EmailAddress);
            }
        }
        /// <summary>
        /// Gets or sets EmailAddress2
        /// </summary>
        public String EmailAddress2
        {
            get
            {
                return (m_emailAddress2);
            }
            set
            {
                m_emailAddress2 = value;
                RaisePropertyChanged(() => this.EmailAddress2);
            }
        }
        /// <summary>
        /// Gets or sets SerialNumber
        /// </summary>
        public String SerialNumber
        {
            get
            {
                return (m_serialNumber);
            }
            set
            {
                m_serialNumber = value;
                // Only assignments through this setter notify the view. The workers' direct field
                // writes of the cleaned key do not.
                RaisePropertyChanged(() => this.SerialNumber);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether EmailDisplayState
        /// </summary>
        public bool EmailDisplayState
        {
            get
            {
                return (m_emailDisplayState);
            }
            set
            {
                m_emailDisplayState = value;
                RaisePropertyChanged(() => this.EmailDisplayState);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether ShowFreeMsg
        /// </summary>
        public bool ShowFreeMsg
        {
            get
            {
                return (m_showFreeMsg);
            }
            set
            {
                m_showFreeMsg = value;
                RaisePropertyChanged(() => this.ShowFreeMsg);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether ShowScanMsg
        /// </summary>
        public bool ShowScanMsg
        {
            get
            {
                return (m_showScanMsg);
            }
            set
            {
                m_showScanMsg = value;
                RaisePropertyChanged(() => this.ShowScanMsg);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether ShowFreeScanMsg
        /// </summary>
        public bool ShowFreeScanMsg
        {
            get
            {
                return (m_showFreeScanMsg);
            }
            set
            {
                m_showFreeScanMsg = value;
                RaisePropertyChanged(() => this.ShowFreeScanMsg);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether ShowStdProMsg
        /// </summary>
        public bool ShowStdProMsg
        {
            get
            {
                return (m_showStdProMsg);
            }
            set
            {
                m_showStdProMsg = value;
                RaisePropertyChanged(() => this.ShowStdProMsg);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether SerialNumberDisplayState
        /// </summary>
        public bool SerialNumberDisplayState
        {
            get
            {
                return (m_serialNumberDisplayState);
            }
            set
            {
                m_serialNumberDisplayState = value;
                RaisePropertyChanged(() => this.SerialNumberDisplayState);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether RetailDisplayState
        /// </summary>
        public bool RetailDisplayState
        {
            get
            {
                return (m_retailDisplayState);
            }
            set
            {
                m_retailDisplayState = value;
                RaisePropertyChanged(() => this.RetailDisplayState);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether SuccessDisplayState
        /// </summary>
        public bool SuccessDisplayState
        {
            get
            {
                return (m_successDisplayState);
            }
            set
            {
                m_successDisplayState = value;
                RaisePropertyChanged(() => this.SuccessDisplayState);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether SearchingDisplayState
        /// </summary>
        public bool SearchingDisplayState
        {
            get
            {
                return (m_searchingDisplayState);
            }
            set
            {
                m_searchingDisplayState = value;
                RaisePropertyChanged(() => this.SearchingDisplayState);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether SerialNumberEntryErrorState3
        /// </summary>
        public bool SerialNumberEntryErrorState3
        {
            get
            {
                return (m_serialNumberEntryErrorState3);
            }
            set
            {
                m_serialNumberEntryErrorState3 = value;
                RaisePropertyChanged(() => this.SerialNumberEntryErrorState3);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether MismatchEmailErrorState
        /// </summary>
        public bool MismatchEmailErrorState
        {
            get
            {
                return (m_mismatchEmailErrorState);
            }
            set
            {
                m_mismatchEmailErrorState = value;
                RaisePropertyChanged(() => this.MismatchEmailErrorState);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether EmailEntryState
        /// </summary>
        public bool EmailEntryState
        {
            get
            {
                return (m_emailEntryState);
            }
            set
            {
                m_emailEntryState = value;
                RaisePropertyChanged(() => this.EmailEntryState);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether InvalidEmailState
        /// </summary>
        public bool InvalidEmailState
        {
            get
            {
                return (m_invalidEmailState);
            }
            set
            {
                m_invalidEmailState = value;
                RaisePropertyChanged(() => this.InvalidEmailState);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether ErrorOneState
        /// </summary>
        public bool ErrorOneState
        {
            get
            {
                return (m_errorOneState);
            }
            set
            {
                m_errorOneState = value;
                RaisePropertyChanged(() => this.ErrorOneState);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether ErrorTwoState
        /// </summary>
        public bool ErrorTwoState
        {
            get
            {
                return (m_errorTwoState);
            }
            set
            {
                m_errorTwoState = value;
                RaisePropertyChanged(() => this.ErrorTwoState);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether ErrorFourState
        /// </summary>
        public bool ErrorFourState
        {
            get
            {
                return (m_errorFourState);
            }
            set
            {
                m_errorFourState = value;
                RaisePropertyChanged(() => this.ErrorFourState);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether ErrorSixState
        /// </summary>
        public bool ErrorSixState
        {
            get
            {
                return (m_errorSixState);
            }
            set
            {
                m_errorSixState = value;
                RaisePropertyChanged(() => this.ErrorSixState);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether ErrorSevenState
        /// </summary>
        public bool ErrorSevenState
        {
            get
            {
                return (m_errorSevenState);
            }
            set
            {
                m_errorSevenState = value;
                RaisePropertyChanged(() => this.ErrorSevenState);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether EmailErrorNineState
        /// </summary>
        public bool EmailErrorNineState
        {
            get
            {
                return (m_emailErrorNineState);
            }
            set
            {
                m_emailErrorNineState = value;
                RaisePropertyChanged(() => this.EmailErrorNineState);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether IsActivationEnabled
        /// </summary>
        public bool IsActivationEnabled
        {
            get
            {
                return (m_isActivationEnabled);
            }
            set
            {
                // Changed from the e-mail handler, from ValidateEmail and at the end of each
                // worker.
                m_isActivationEnabled = value;
                RaisePropertyChanged(() => this.IsActivationEnabled);
            }
        }

        /// <summary>
        /// Gets or sets SNMsgText
        /// </summary>
        public String SNMsgText
        {
            get
            {
                return (m_snMsgText);
            }
            set
            {
                m_snMsgText = value;
                RaisePropertyChanged(() => this.SNMsgText);
            }
        }
        /// <summary>
        /// Gets or sets SNActivatedText
        /// </summary>
        public String SNActivatedText
        {
            get
            {
                return (m_snActivatedText);
            }
            set
            {
                m_snActivatedText = value;
                RaisePropertyChanged(() => this.SNActivatedText);
            }
        }
        /// <summary>
        /// Gets or sets ShowEmailMsgText
        /// </summary>
        public String ShowEmailMsgText
        {
            get
            {
                return (m_showEmailMsgText);
            }
            set
            {
                m_showEmailMsgText = value;
                RaisePropertyChanged(() => this.ShowEmailMsgText);
            }
        }
        /// <summary>
        /// Gets or sets NameOfInstalledProduct
        /// </summary>
        public String NameOfInstalledProduct
        {
            get
            {
                return (m_nameOfInstalledProduct);
            }
            set
            {
                m_nameOfInstalledProduct = value;
                RaisePropertyChanged(() => this.NameOfInstalledProduct);
            }
        }

        /// <summary>
        /// Gets or sets EmailNotFoundError
        /// </summary>
        public String EmailNotFoundError
        {
            get
            {
                return (m_emailNotFoundError);
            }
            set
            {
                m_emailNotFoundError = value;
                RaisePropertyChanged(() => this.EmailNotFoundError);
            }
        }

        /// <summary>
        /// Gets or sets ReactivateService
        /// </summary>
        public String ReactivateService
        {
            get
            {
                return (m_reactivateService);
            }
            set
            {
                m_reactivateService = value;
                RaisePropertyChanged(() => this.ReactivateService);
            }
        }


        /// <summary>
        /// Activation Error state
        /// </summary>
        private void SetViewState(EntitlementErrorState state)
        {
            // Every message flag is cleared first, so each call leaves at most one of them set.
            // The panel flags are left alone except in the INVALID_SN_ON_I_HAVE_SN and default
            // cases.
            SuccessDisplayState = false;
            // The searching flag is not cleared for SEARCHING, so repeated SEARCHING calls never
            // switch it off in between.
            if (state != EntitlementErrorState.SEARCHING)
                SearchingDisplayState = false;

            MismatchEmailErrorState = false;
            SerialNumberEntryErrorState3 = false;
            InvalidEmailState = false;
            ErrorOneState = false;
            ErrorTwoState = false;
            ErrorFourState = false;
            ErrorSixState = false;
            ErrorSevenState = false;
            EmailErrorNineState = false;

            switch (state)
            {
                case EntitlementErrorState.VALIDATION_SUCCESS:
                    SuccessDisplayState = true;
                    break;
                case EntitlementErrorState.SEARCHING:
                    SearchingDisplayState = true;
                    break;
                case EntitlementErrorState.NO_VALIDATION:
                    ErrorOneState = true;
                    break;
                case EntitlementErrorState.INVALID_SN:
                    ErrorTwoState = true;
                    break;
                case EntitlementErrorState.EXPIRED_SN:
                    ErrorFourState = true;
                    break;
                case EntitlementErrorState.MISMATCH_SN:
                    ErrorSixState = true;
                    break;
                case EntitlementErrorState.ERROR_VALIDATION:
                    ErrorSevenState = true;
                    break;
                case EntitlementErrorState.EMAIL_NOTFOUND_ERROR:
                    EmailErrorNineState = true;
                    break;
                case EntitlementErrorState.INVALID_EMAIL:
                    InvalidEmailState = true;
                    break;
                case EntitlementErrorState.MISMATCH_EMAIL:
                    MismatchEmailErrorState = true;
                    break;
                case EntitlementErrorState.INVALID_SN_ON_I_HAVE_SN:
                    // Hiding the panels sticks, because this runs after CheckSerialNumberThread
                    // has already restored the saved panel flags.
                    SerialNumberDisplayState = false;
                    EmailEntryState = false;
                    RetailDisplayState = false;
                    SerialNumberEntryErrorState3 = true;
                    break;
                // Any state without its own case shows the key panel and no message.
                default:
                    SerialNumberDisplayState = true;
                    break;
            }
        }

        /// <summary>
        /// Display states used only inside this class. Their numbers are unrelated to the codes
        /// taken by SetViewState(int); for example, code 4 means EXPIRED_SN, while the enum value 4
        /// is INVALID_SN_ON_I_HAVE_SN.
        /// </summary>
        private enum EntitlementErrorState
        {
            VALIDATION_SUCCESS = 1,
            SEARCHING = 2,
            MISMATCH_EMAIL = 3,
            INVALID_SN_ON_I_HAVE_SN = 4,
            SERVER_CONNECTIVITY_ERROR = 5,
            INVALID_EMAIL = 6,
            NO_VALIDATION = 7,
            INVALID_SN = 8,
            EXPIRED_SN = 9,
            MISMATCH_SN = 10,
            ERROR_VALIDATION = 11,
            EMAIL_NOTFOUND_ERROR = 12
        }

    }
}
