// Stand-in for the Windows API Code Pack's TaskbarManager, which no package registry serves. It
// holds only what Reader calls and shows the progress through WPF's own TaskbarItemInfo.
using System.Linq;
using System.Windows;
using System.Windows.Shell;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public class TaskbarManager
    {
        static readonly TaskbarManager instance = new TaskbarManager();

        public static TaskbarManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Shows currentValue / maximumValue as progress on the taskbar button of the
        /// application's active window.
        /// </summary>
        public void SetProgressValue(int currentValue, int maximumValue)
        {
            Window window = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
            if (window == null) return;
            if (window.TaskbarItemInfo == null) window.TaskbarItemInfo = new TaskbarItemInfo();
            window.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Normal;
            // TaskbarItemInfo keeps the value within 0 .. 1, and NaN (0 / 0) as 0.
            window.TaskbarItemInfo.ProgressValue = (double)currentValue / maximumValue;
        }
    }
}
