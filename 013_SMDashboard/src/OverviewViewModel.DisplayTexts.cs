/*
 * Turns the counts already held by this view model into the text the overview screen shows.
 * set_display_values reads TotalProblems, TotalRecommendations, StoredPasswordsCount and both
 * startup optimizer counts, and writes one text property per count. It also reloads the last
 * analysis time from the user settings table. EntitlementController's expiry and paid state pick
 * the reactivation and stored password wording. The counts must be set before the method runs,
 * because it only reads them.
 */
using Microsoft.Practices.Prism.ViewModel;
using MP = talnenia.Resources.Resources.Resources;
using System.ComponentModel.Composition;
using talnenia.Controller;
using talnenia.Resources;
using System.Windows;
using talnenia.Controller.SQLite;
using talnenia.SDKModels;
using talnenia.SDK.Interop;
using talnenia.Infrastructure;


namespace SM.Dashboard
{
    public partial class OverviewViewModel : NotificationObject
    {
        #region Private_Variables


        #endregion Private_Variables

        #region Public_Properties

        #region DisplayValues
        /// <summary>
        /// Rebuilds every display string in one pass. A count of zero gives an empty string, or a
        /// fixed message with no number. Any other count fills a resource template with the count
        /// and a singular or plural word. showUnknown controls only the stored passwords text.
        /// </summary>
        void set_display_values(bool showUnknown)
        {
            // The issues tab is shown when there is at least one problem or at least one
            // recommendation.
            IsIssueTabVisible = TotalProblems != 0 || TotalRecommendations != 0;
            // The stored run time is read again on every call, so the minutes-ago value is current
            // as of this call.
            LastAnalyzedMinutesAgo = ParseLastAnalyzed(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.LastAnalyzeRunTime));

            if (TotalProblems == 0)
            {
                // ReactivateText is assigned only when the service has expired and is never
                // cleared here. A value from an earlier call therefore stays when the service is
                // active.
                TotalProblemsText = string.Format(talnenia.Resources.Resources.Resources.String_Template_HPT_No_issues_found);
                if (EntitlementController.IsServiceExpired)
                    ReactivateText = talnenia.Resources.Resources.Resources.Re_activate_now;

            }
            else
            {
                // A count of exactly 1 picks the singular word and template, for example 1 gives
                // the issue-found template. Any other count, such as 3, picks the plural pair.
                var plurelCheck = TotalProblems == 1 ? talnenia.Resources.Resources.Resources.issue :
                    talnenia.Resources.Resources.Resources.Lowercase_issues;
                var stringTemplate = TotalProblems == 1 ? talnenia.Resources.Resources.Resources.String_Template_HPT_issue_found :
                      talnenia.Resources.Resources.Resources.String_Template_HPT_issues_found;

                TotalProblemsText = string.Format(stringTemplate,
                    TotalProblems,
                    plurelCheck);
                if (EntitlementController.IsServiceExpired)
                    ReactivateText = talnenia.Resources.Resources.Resources.Reactivate_now_to_repair;
            }
            TotalRecommendationsText = TotalRecommendations.ToString();
            // With no recommendations the text is empty, so the screen shows no recommendation
            // count.
            if (TotalRecommendations == 0)
                TotalRecommendationsText = string.Empty;
            else
            {
                var plurelCheck = TotalRecommendations == 1 ? talnenia.Resources.Resources.Resources.Recommendation :
                      talnenia.Resources.Resources.Resources.Recommendations; ;

                TotalRecommendationsText = string.Format(talnenia.Resources.Resources.Resources.String_Template_HPT_recommendations,
                    TotalRecommendations,
                    plurelCheck);
            }
            // The unnecessary or dangerous startup text stays empty when no such programs were
            // found.
            if (StartupOptimizerIssueCount == 0)
                StringTemplateHPTunnecessaryDangerousStartup = string.Empty;
            else
            {
                var plurelCheck = StartupOptimizerIssueCount == 1 ? talnenia.Resources.Resources.Resources.program :
                     talnenia.Resources.Resources.Resources.programs;
                StringTemplateHPTunnecessaryDangerousStartup = string.Format(talnenia.Resources.Resources.Resources.String_Template_HPT_unnecessary_dangerous_startup,
                    StartupOptimizerIssueCount,
                    plurelCheck);
            }
            // Stored passwords text is built only when the caller passes showUnknown and the
            // section is visible. In every other case it is empty.
            if (showUnknown && IsStoredPasswordsVisible)
            {
                if (StoredPasswordsCount == 0)
                {
                    // With zero passwords the message has no number, and the wording depends only
                    // on IsPaidByePass.
                    if (EntitlementController.IsPaidByePass)
                        StringTemplateStoredPasswordsDetected = talnenia.Resources.Resources.Resources.String_Template_0StoredPasswordsDetectedPaid;
                    else
                        StringTemplateStoredPasswordsDetected = talnenia.Resources.Resources.Resources.String_Template_0StoredPasswordsDetectedFree;
                }
                else
                {
                    // The paid and free branches choose the same singular or plural word and
                    // differ only in the template they fill.
                    if (EntitlementController.IsPaidByePass)
                    {
                        var plurelCheck = StoredPasswordsCount == 1 ? talnenia.Resources.Resources.Resources.plurar_password :
                      talnenia.Resources.Resources.Resources.plurar_passwords;

                        StringTemplateStoredPasswordsDetected = string.Format(talnenia.Resources.Resources.Resources.String_Template_StoredPasswordsDetectedPaid,
                            StoredPasswordsCount, plurelCheck);

                    }
                    else
                    {
                        var plurelCheck = StoredPasswordsCount == 1 ? talnenia.Resources.Resources.Resources.plurar_password :
                    talnenia.Resources.Resources.Resources.plurar_passwords;

                        StringTemplateStoredPasswordsDetected = string.Format(talnenia.Resources.Resources.Resources.String_Template_StoredPasswordsDetectedFree,
                            StoredPasswordsCount, plurelCheck);
                    }

                }
            }
            else
                StringTemplateStoredPasswordsDetected = string.Empty;
            // Potentially unwanted startup programs use the same zero-empty and 1-singular rule as
            // the unnecessary startup text above.
            if (StartupOptimizerPotentialIssueCount == 0)
                StringTemplateHPTpotentiallyUnwantedStartup = string.Empty;
            else
            {
                var plurelCheck = StartupOptimizerPotentialIssueCount == 1 ? talnenia.Resources.Resources.Resources.program :
                     talnenia.Resources.Resources.Resources.programs;
                StringTemplateHPTpotentiallyUnwantedStartup = string.Format(talnenia.Resources.Resources.Resources.String_Template_HPT_potentially_unwanted_startup,
                                    StartupOptimizerPotentialIssueCount,
                                    plurelCheck);
            }


        }

        #endregion DisplayValues
        #endregion Public_Properties
    }
}
