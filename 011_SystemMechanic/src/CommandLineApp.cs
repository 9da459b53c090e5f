/*
 * Runs an unattended analyze or repair pass from the command line and saves the result as text.
 * The constructor does all the work. It opens a console and picks a default output path under the
 * app data folder, which the trimmed second argument replaces when given. It then hooks console
 * progress output to the SystemAV tool model and dispatches on the first argument. Analyze runs a
 * fresh analysis under the activecare profile, while Repair reads the stored analysis result for
 * that profile and passes it to repair. Both print any exception to the console instead of
 * rethrowing it.
 */
using System;
using System.Windows;
using System.IO;
using System.Runtime.CompilerServices;
using talnenia.SDK.Interop;
using talnenia.Common;
using talnenia.SDKModels;

namespace SystemMechanic
{
    public class CommandLineApp
    {
        /// <summary>
        /// Set in the constructor before any action runs; PerformAnalyze and PerformRepair return
        /// null while it is null.
        /// </summary>
        private HomePageToolModel AnalayzeToolModel = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CommandLineApp(StartupEventArgs e)
        {
            AFADBNNFGIEMJAKJOKMJKAPFINHAKFPMJDMH.GILDHMPEPAMPHDJCMAAJNJHADJEFCPMEHEPD.KBMBIBKMIJCIJLACGEACOJHGBNAMMOOCPIJP();
            AnalayzeToolModel = null;
            NativeMethods.AllocConsole();
            var logFilePath = Path.Combine(AppProperties.Instance.AppDataFolder, MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(266));
            Console.WriteLine(MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(296));

            // Example: arguments X and "  out.txt " make logFilePath "out.txt"; a blank second
            // argument keeps the default path.
            if (e.Args.Length >= 2 && e.Args[1].Trim().Length > 0)
            {
                logFilePath = e.Args[1].Trim();
            }

            // The cast and subscription run outside any try block, so a failure here escapes the
            // constructor.
            AnalayzeToolModel = (HomePageToolModel) SDKModel.Tools[ToolEnum.SystemAV];
            AnalayzeToolModel.ActionProgress += new ToolProgressEventHandler(ProgressCallback);

            // e.Args[0] is read without a length check, so callers must pass at least one
            // argument; a first argument matching neither command does nothing further.
            if (e.Args[0].Equals(StartupCommands.AutoAnalyzeCommand, StringComparison.CurrentCultureIgnoreCase))
            {
                Analyze(logFilePath);
            }
            else if (e.Args[0].Equals(StartupCommands.AutoRepairCommand, StringComparison.CurrentCultureIgnoreCase))
            {
                Repair(logFilePath);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Analyze(string outputFileName)
        {
            try
            {
                HomePageToolResult AnayzeResult = PerformAnalyze();

                // A null result or empty path skips writing, so neither the file nor the
                // confirmation line is produced.
                if (!string.IsNullOrEmpty(outputFileName) && AnayzeResult != null)
                {
                    File.WriteAllText(outputFileName, AnayzeResult.ToString());
                    Console.WriteLine(MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(346) + outputFileName);
                }
            }
            catch (Exception ex2)
            {
                Console.WriteLine(ex2.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Repair(string outputFileName)
        {
            try
            {
                // Repair works from a previously saved analysis result rather than a new one; if
                // the read yields null, PerformRepair returns null and nothing is written.
                HomePageToolResult AnalyzeResult = (HomePageToolResult)AnalayzeToolModel.ReadToolResult(ActionEnum.Analyze, ProfileEnum.activecare.ToString());
                HomePageToolResult RepairResult = PerformRepair(AnalyzeResult);

                if (!string.IsNullOrEmpty(outputFileName) && RepairResult != null)
                {
                    File.WriteAllText(outputFileName, RepairResult.ToString());
                    Console.WriteLine(MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(346) + outputFileName);
                }
            }
            catch (Exception ex2)
            {
                Console.WriteLine(ex2.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private HomePageToolResult PerformAnalyze()
        {
            if (AnalayzeToolModel == null)
                return null;

            HomePageToolResult toolresult = (HomePageToolResult)AnalayzeToolModel.PerformAnalysis(ProfileEnum.activecare.ToString(), true, "");

            return toolresult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private HomePageToolResult PerformRepair(HomePageToolResult analyzeResult)
        {
            if (AnalayzeToolModel == null || analyzeResult == null)
                return null;

            HomePageToolResult toolresult = (HomePageToolResult)AnalayzeToolModel.PerformRepair(analyzeResult, true, "");

            return toolresult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProgressCallback(ToolModelBase tool, ProgressEventArgs e)
        {
            // Uses the Console.Write format overload, so e.Completed is substituted into the
            // returned format string.
            Console.Write(MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(404), e.Completed);
        }

    }
}
