/*
 * Stand-in for Prism 4's Microsoft.Practices.Prism.Regions (Prism 4 is not served). Own code: the
 * shell registers each named region with the action that shows a view in it; RequestNavigate takes
 * the view's MEF contract name from the Uri (its text up to any query), gets that export (or, as
 * Prism does, the view the region already holds under that name or whose type has that name), shows
 * it in the region and reports the outcome to the callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;

namespace Microsoft.Practices.Prism.Regions
{
    public class NavigationResult
    {
        public NavigationResult(bool? result, Exception error)
        {
            Result = result;
            Error = error;
        }

        public bool? Result { get; private set; }

        public Exception Error { get; private set; }
    }

    public interface IRegionManager
    {
        void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback);
    }

    public class RegionManager : IRegionManager
    {
        private readonly ExportProvider views;
        private readonly Dictionary<string, Action<object>> regions = new Dictionary<string, Action<object>>();
        private readonly Dictionary<string, object> regionViews = new Dictionary<string, object>();

        public RegionManager(ExportProvider views)
        {
            this.views = views;
        }

        public void RegisterRegion(string regionName, Action<object> showView)
        {
            regions[regionName] = showView;
        }

        /// <summary>Adds a view to the region's views, where navigation to its type's name finds it.</summary>
        public void AddToRegion(string regionName, object view)
        {
            regionViews[regionName + "/" + view.GetType().Name] = view;
        }

        public void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback)
        {
            NavigationResult result;
            try
            {
                if (!regions.TryGetValue(regionName, out var showView))
                    throw new InvalidOperationException("Region " + regionName + " is not registered.");
                var contractName = source.OriginalString.Split('?')[0];
                var key = regionName + "/" + contractName;
                if (!regionViews.TryGetValue(key, out var view))
                {
                    var import = new ContractBasedImportDefinition(contractName, null, null, ImportCardinality.ZeroOrMore, false, false, CreationPolicy.Any);
                    var export = views.GetExports(import).FirstOrDefault();
                    if (export == null)
                        throw new InvalidOperationException("No view is exported as " + contractName + ".");
                    view = regionViews[key] = export.Value;
                }
                showView(view);
                result = new NavigationResult(true, null);
            }
            catch (Exception ex)
            {
                result = new NavigationResult(false, ex);
            }
            navigationCallback?.Invoke(result);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ViewSortHintAttribute : Attribute
    {
        public ViewSortHintAttribute(string hint)
        {
            Hint = hint;
        }

        public string Hint { get; private set; }
    }
}
