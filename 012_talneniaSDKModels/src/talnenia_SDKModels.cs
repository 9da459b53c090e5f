/*
 * Routes log messages from internal and external callers through one filter into a Prism logger,
 * and files a bug report for every high-priority message it logs. It also lets a network booster
 * tool run repair and TCP or DNS tuning actions, passing options as JSON. The logger must be
 * assigned through Logging.Logger before any Log call; until then every call returns 1 and records
 * nothing.
 */
namespace talnenia.SDKModels
{
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

    using talnenia.Common;
    using talnenia.Controller;
    using Microsoft.Practices.Prism.Logging;
    using Newtonsoft.Json.Linq;
    using talnenia.SDK.Interop;

    public class Logging
    {
        /// <summary>
        /// Written from outside but read only inside this class; when it is null, both Log
        /// overloads return 1 at once.
        /// </summary>
        public static ILoggerFacade Logger { [MethodImpl(MethodImplOptions.NoInlining)] private get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Casts the integer codes to enums unchecked, so an int with no matching member passes
        /// through as that raw value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ExternalLog(string message, int category, int priority)
        {
            return Log(message, (Category) category, (Priority) priority);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ExternalExceptionLog(string message, Exception ex, int category, int priority, bool isSilent = true)
        {
            return Log(message, ex, (Category) category, (Priority) priority, isSilent);
        }

        /// <summary>The short forms the tool screens call: an exception, or a message of a category, at low priority.</summary>
        public static int Log(string message, Exception ex) => Log(message, ex, Category.Exception, Priority.Low);

        public static int Log(string message, Category category) => Log(message, category, Priority.Low);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Log(string message, Category category, Priority priority)
        {
            if (Logger == null)
            {
                return 1;
            }

            // A message passes this filter when it is high priority, when debug logging is on, or
            // when its category is Exception. Low-priority messages in other categories are
            // dropped unless debug logging is on.
            if (priority == Priority.High || Controller.IsDebugLog || category == Category.Exception)
            {
                // Null or empty text is skipped, and the method still returns 0.
                if (! string.IsNullOrEmpty(message))
                {
                    Logger.Log(message, category, priority);
                    if (priority == Priority.High)
                    {
                        ProductBugReport.CreateBugReport(new Exception(message), message, MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(3912), true);
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns 1 when there is no logger, 2 when the exception's message contains a set marker,
        /// and 0 otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Log(string message, Exception ex, Category category, Priority priority, bool isSilent = true)
        {
            if (Logger == null)
            {
                return 1;
            }

            // A null exception is replaced so that the message and stack reads below cannot fail.
            if (ex == null)
            {
                ex = new Exception(MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(3938));
            }

            if (ex.Message.Contains(MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(3976)))
            {
                return 2;
            }

            // Each of these three calls goes through the filter above. A null stack trace is
            // skipped there, and at high priority each non-empty line files its own bug report as
            // well as the one filed below.
            Log(message, category, priority);
            Log(ex.Message, category, priority);
            Log(ex.StackTrace, category, priority);

            if (priority == Priority.High)
            {
                // Frame 0 is where the exception was thrown. An exception that was never thrown
                // has no frames, so this frame is null and the report falls back to the exception
                // type's name.
                var strace = new StackTrace(ex, true);
                var frame = strace.GetFrame(0);
                if (frame == null)
                {
                    ProductBugReport.CreateBugReport(ex, message, ex.GetType().FullName, isSilent);
                }
                else if (frame.GetMethod().ReflectedType != null)
                {
                    ProductBugReport.CreateBugReport(ex, message, frame.GetMethod().ReflectedType.FullName, isSilent);
                }
                else
                {
                    ProductBugReport.CreateBugReport(ex, message, frame.GetMethod().ToString(), isSilent);
                }
            }

            return 0;
        }
    }

    public class NetBoosterToolModel : ToolModelBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NetBoosterToolModel(object toolResult) : base(toolResult)
        {
        }

        /// <summary>
        /// Hook for the base class: it wraps raw tool output in the NetBooster result type, and the
        /// public methods cast their results to that type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override ToolResultModelBase GetResultModel(object RawResult)
        {
            return new NetBoosterToolResult(RawResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override ToolOptionsBase ParseOptions(object options)
        {
            return new NetBoosterOptions(options);
        }

        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NetBoosterToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult)
        {
            return (NetBoosterToolResult) PerformAction(action, Profile, SaveResult, "");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NetBoosterToolResult PerformRepair(string ProfileName, bool SaveResult)
        {
            return (NetBoosterToolResult) PerformAction(ActionEnum.ATO_CMD_REPAIR, ProfileName, SaveResult, "");
        }

        /// <summary>
        /// Wraps the settings in a JSON object under one key and runs the action on the
        /// PROFILE_WINOPTIMIZEDDEFAULTS profile, which it looks up by enum name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NetBoosterToolResult PerformNetTunerTCPAction(ActionEnum action, object settings, bool SaveResult)
        {
            var profile = ProfileEnum.PROFILE_WINOPTIMIZEDDEFAULTS.ToString();
            var options = new JObject { [MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(4016)] = JToken.FromObject(settings) };
            return (NetBoosterToolResult) Profiles[profile].PerformAction(action, options.ToString(), SaveResult, "");
        }

        /// <summary>
        /// Like the TCP action, but the JSON holds a single flag set to true rather than caller
        /// settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NetBoosterToolResult PerformNetTunerDNSAction(ActionEnum action, bool SaveResult)
        {
            var profile = ProfileEnum.PROFILE_WINOPTIMIZEDDEFAULTS.ToString();
            var options = new JObject { [MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(4072)] = true };
            return (NetBoosterToolResult) Profiles[profile].PerformAction(action, options.ToString(), SaveResult, "");
        }
        #endregion
    }
}
