// File: AppContext.cs
//
// Description: Defines the global application context that can be imported across modules.
//     This provides a common place to add and use any objects that are global to all Modules.
//     For example add an ILogger or have an Export for an MVC Controller used by multiple modules. 

using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Regions;
using talnenia.SDKModels;

namespace talnenia.Infrastructure
{
    /// <summary>
    /// Exported as a shared MEF part, so the container builds a single instance. Its importing
    /// constructor fills the static region manager and logger that every static navigation method
    /// relies on, so it must run before any of them is called.
    /// </summary>
    [Export(typeof(AppContext))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AppContext
    {
        static IRegionManager regionManager;
        static ILoggerFacade logger; 
        /// <summary>
        /// m_isParentFull records whether the previous screen was shown full-window, and
        /// m_isCurrentFull whether the current one is; ShowPreviousView reads the first to decide
        /// how to go back.
        /// </summary>
        static bool m_isParentFull = false;
        static bool m_isCurrentFull = false;
        /// <summary>
        /// Both names start at the dashboard, so going back before any navigation leads to the
        /// dashboard.
        /// </summary>
        static string _currentViewName = "/Views/Home/Dashboard.xaml";
        static string m_previousViewName = "/Views/Home/Dashboard.xaml";
             
        [ImportingConstructor]
        public AppContext(ILoggerFacade logger, IRegionManager regionManager)
        {
            AppContext.regionManager = regionManager;
            
            AppContext.logger = logger;
        }

        public static void DisplayView(string viewName)
        {
            DisplayView(viewName, NavigationCallback, true);
        }

        public static void DisplayView(string viewName, Action<NavigationResult> navigationCallback, bool isKeepHistory = true)
        {
            // History shifts before navigating, and the full-window flag moves with it: going from
            // the full-window dashboard to a partial view X leaves previous = dashboard and
            // m_isParentFull = true.
            string savedPreviousName = m_previousViewName;
            string savedCurrentName = _currentViewName;
            bool savedParentFull = m_isParentFull;
            bool savedCurrentFull = m_isCurrentFull;
            m_previousViewName = _currentViewName;
            _currentViewName = viewName;

            m_isParentFull = m_isCurrentFull;
            m_isCurrentFull = false;

            // 스캔 삭제 메인화면으로 넘어가는 버튼이 동작하지않음. 뷰명이 없어서 가자동되지 않음. 원인은 아직 모름.
            // 기존 뷰에서 메인화면으로 넘어가면 중간 뷰화면으로 처리됨.
            // 따라서 강제로 전체화면으로 처리해줌.
            if (m_previousViewName.Equals("/Views/RemoveTrace.xaml") || m_previousViewName.Equals("/Views/ScanVirus.xaml"))
            {
                // With the parent forced to non-full, going back from here reaches the dashboard
                // through ShowMainControl instead of returning to these screens.
                m_previousViewName = "/Views/Home/Dashboard.xaml";
                m_isParentFull = false;
            }

            // Any exception from building the URI or requesting navigation is logged and the
            // history restored here, so callers of DisplayView see no error.
            try
            {
                var viewUri = new Uri(viewName, UriKind.Relative);
                // Partial views go into the AppContent region, while DisplayFullView targets
                // AppWindowContent.
                regionManager.RequestNavigate(RegionNames.AppContent, viewUri, navigationCallback);
            }
            catch (Exception ex)
            {
                m_previousViewName = savedPreviousName;
                _currentViewName = savedCurrentName;
                m_isParentFull = savedParentFull;
                m_isCurrentFull = savedCurrentFull;
                Logging.Log("DisplayView - " + ex.Message, Category.Exception, Priority.Low);
            }
        }

        public static void DisplayFullView(string viewName)
        {
            DisplayFullView(viewName, NavigationCallback, true);
        }

        public static void DisplayFullView(string viewName, Action<NavigationResult> navigationCallback, bool isKeepHistory = true)
        {
            m_previousViewName = _currentViewName;
            _currentViewName = viewName;

            m_isParentFull = m_isCurrentFull;
            m_isCurrentFull = true;

            // 스캔 삭제 메인화면으로 넘어가는 버튼이 동작하지않음. 뷰명이 없어서 가자동되지 않음. 원인은 아직 모름.
            // 기존 뷰에서 메인화면으로 넘어가면 중간 뷰화면으로 처리됨.
            // 따라서 강제로 전체화면으로 처리해줌.
            if (m_previousViewName.Equals("/Views/RemoveTrace.xaml") || m_previousViewName.Equals("/Views/ScanVirus.xaml"))
            {
                m_previousViewName = "/Views/Home/Dashboard.xaml";
                m_isParentFull = false;
            }

            var viewUri = new Uri(viewName, UriKind.Relative);
            regionManager.RequestNavigate(RegionNames.AppWindowContent, viewUri, navigationCallback);
        }
        public static void ShowMainControl()
        {
            // The dashboard is always opened full-window, with the default logging callback.
            DisplayFullView(@"/Views/Home/Dashboard.xaml", NavigationCallback);
        }
        public static void ShowPreviousView()
        {
            // Going back also passes through DisplayFullView, which shifts history again, so the
            // screen being left becomes the new previous view.
            if (string.IsNullOrEmpty(m_previousViewName) == false)
            {
                // 무조건 전체화면에서 중간화면으로 넘어가기 때문에 버튼 이벤트로 전체화면 -> 중간화면 처리는 불필요하다.
                if (m_isParentFull)
                    DisplayFullView(m_previousViewName, NavigationCallback, false);
                else
                    ShowMainControl();
            }
        }
        public static void NavigationCallback(NavigationResult result)
        {
            // Only failed navigations are logged, with their error text, under the exception
            // category at low priority.
            if (result.Result != true)
            {
                Logging.Log("NavigationResult - " + result.Error, Category.Exception, Priority.Low);
            }
        }
    }
}
