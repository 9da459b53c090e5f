/*
 * The system's folder and file pickers for the view models (the tools page picks what System
 * Shield scans). Each returns the chosen path, or "" when the user cancels.
 */
using System.ComponentModel.Composition;
using System.Windows.Forms;
using Microsoft.Practices.Prism.Events;

namespace talnenia.Infrastructure
{
    public interface IWindowsDialogs
    {
        string OpenFolderDialog(IEventAggregator eventAggregator, string selectedPath);

        string OpenFile(IEventAggregator eventAggregator, string fileName);
    }

    [Export]
    [Export(typeof(IWindowsDialogs))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WindowsDialogs : IWindowsDialogs
    {
        public string OpenFolderDialog(IEventAggregator eventAggregator, string selectedPath)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = selectedPath })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : "";
            }
        }

        public string OpenFile(IEventAggregator eventAggregator, string fileName)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { FileName = fileName };
            return dialog.ShowDialog() == true ? dialog.FileName : "";
        }
    }
}
