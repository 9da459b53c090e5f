/*
 * How a view reaches its region. [ViewExport(RegionName = "...")] exports the view under one
 * contract with its region name as metadata. A region is an element in the window that the start
 * registers with the region manager under a name: RegionHost.RegionName on a ContentControl (or
 * ItemsControl) in XAML, or RegionHost.Register in code. When a region is registered it is filled
 * with the views exported for it (all join the region; a ContentControl shows the first, an
 * ItemsControl all, in ViewSortHint order); AppContext's navigation later replaces what a region
 * shows with the view whose MEF contract name the Uri gives (RegionManager.RequestNavigate), the
 * region's own view of that type name where it has one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;

namespace talnenia.Infrastructure
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ViewExportAttribute : ExportAttribute
    {
        public const string ViewContract = "talnenia.Infrastructure.ViewExport";

        public ViewExportAttribute() : base(ViewContract, typeof(object))
        {
        }

        public string RegionName { get; set; }

        /// <summary>
        /// The views exported for a region, ordered by their ViewSortHint (views without one
        /// first); each is created (or, for a shared part, reused) by the container. A view that
        /// can't be created is logged and left out, so one broken view doesn't keep the window
        /// from loading.
        /// </summary>
        public static IList<object> GetViews(ExportProvider exports, string regionName)
        {
            return exports.GetExports<object, IViewExportMetadata>(ViewContract)
                .Where(e => e.Metadata.RegionName == regionName)
                .Select(e =>
                {
                    try { return e.Value; }
                    catch (Exception ex) { talnenia.SDKModels.Logging.Log("View for " + regionName + " not created.", ex); return null; }
                })
                .Where(v => v != null)
                .OrderBy(v => ((ViewSortHintAttribute)Attribute.GetCustomAttribute(v.GetType(), typeof(ViewSortHintAttribute)))?.Hint ?? "", StringComparer.Ordinal)
                .ToList();
        }
    }

    public interface IViewExportMetadata
    {
        string RegionName { get; }
    }

    /// <summary>
    /// Registers window elements as named regions. The start calls Initialize with the region
    /// manager and the container; elements that set RegionName before that are registered then.
    /// </summary>
    public static class RegionHost
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionHost), new PropertyMetadata(null, (d, e) => Register((string)e.NewValue, d)));

        private static RegionManager regionManager;
        private static ExportProvider exports;
        private static readonly List<KeyValuePair<string, DependencyObject>> pending = new List<KeyValuePair<string, DependencyObject>>();

        public static string GetRegionName(DependencyObject element)
        {
            return (string)element.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject element, string value)
        {
            element.SetValue(RegionNameProperty, value);
        }

        public static void Initialize(RegionManager manager, ExportProvider container)
        {
            regionManager = manager;
            exports = container;
            foreach (var region in pending)
            {
                Register(region.Key, region.Value);
            }
            pending.Clear();
        }

        public static void Register(string regionName, DependencyObject host)
        {
            if (regionManager == null)
            {
                pending.Add(new KeyValuePair<string, DependencyObject>(regionName, host));
                return;
            }
            var items = host as ItemsControl;
            Action<object> show = view =>
            {
                if (items == null)
                    ((ContentControl)host).Content = view;
                else if (!items.Items.Contains(view))
                    items.Items.Add(view);
            };
            regionManager.RegisterRegion(regionName, show);
            var views = ViewExportAttribute.GetViews(exports, regionName);
            foreach (object view in views)
            {
                regionManager.AddToRegion(regionName, view);
            }
            foreach (object view in views.Take(items == null ? 1 : int.MaxValue))
            {
                show(view);
            }
        }
    }
}
