/*
 * Reads the incinerator tool's status and switches it on or off through the Quick profile. Each
 * call runs one action on that profile and casts the result to the incinerator result type, which
 * GetResultModel builds from raw results.
 */
using talnenia.Common;
using talnenia.SDK.Interop;
using System;

namespace talnenia.SDKModels
{
    public class IncineratorModel : ToolModelBase
    {
        public IncineratorModel(Object toolResult)
            : base(toolResult)
        {
        }

        #region IncineratorModel Protected Methods Override

        internal override ToolResultModelBase GetResultModel(Object RawResult)
        {
            return new IncineratorResultModel(RawResult);
        }

        #endregion IncineratorModel Protected Methods Override

        #region IncineratorModel Public APIs

        public IncineratorResultModel GetStatus()
        {
            IncineratorResultModel result = (IncineratorResultModel)(Profiles[ProfileEnum.Quick.ToString()].PerformAction(ActionEnum.GetIncineratorStatus));
            return result;
        }

        public Boolean EnableIncinerator(Boolean Enable)
        {
            // True picks the enable action and false picks the disable action.
            ActionEnum actionToTake = Enable ? ActionEnum.EnableIncinerator : ActionEnum.DisableIncinerator;
            IncineratorResultModel result = (IncineratorResultModel)(Profiles[ProfileEnum.Quick.ToString()].PerformAction(actionToTake));

            // Any error code other than SUCCESS returns false, and the error details are not
            // passed on.
            return result.ErrorCode == ErrorEnum.SUCCESS;
        }

        #endregion IncineratorModel Public APIs

    }
}
