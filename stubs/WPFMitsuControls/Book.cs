// Stand-in for the WPFMitsuControls library (its Book and BookPage controls), which no package
// registry serves. It holds only what Reader calls and shows the pages like an open book, one
// sheet at a time, with no page-turn animation.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WPFMitsuControls
{
    public class BookPage : ContentControl
    {
    }

    /// <summary>
    /// Sheet 0 shows item 0 alone on the right; sheet k shows item 2k-1 on the left and item 2k on
    /// the right, the way Manga.FillImageList lays the pages out.
    /// </summary>
    public class Book : ItemsControl
    {
        UniformGrid sheetPanel;

        public int CurrentSheetIndex { get; private set; }

        public Book()
        {
            var panel = new FrameworkElementFactory(typeof(UniformGrid));
            panel.SetValue(UniformGrid.RowsProperty, 1);
            panel.SetValue(UniformGrid.ColumnsProperty, 2);
            // Reader adds every page before the window is shown, so the first sheet is laid out
            // once the panel has loaded.
            panel.AddHandler(LoadedEvent, new RoutedEventHandler((sender, e) =>
            {
                sheetPanel = (UniformGrid)sender;
                ShowSheet();
            }));
            ItemsPanel = new ItemsPanelTemplate(panel);
        }

        public void AnimateToNextPage(bool fromTop, int duration)
        {
            CurrentSheetIndex = Math.Min(CurrentSheetIndex + 1, Items.Count / 2);
            ShowSheet();
        }

        public void AnimateToPreviousPage(bool fromTop, int duration)
        {
            CurrentSheetIndex = Math.Max(CurrentSheetIndex - 1, 0);
            ShowSheet();
        }

        private void ShowSheet()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                var page = Items[i] as UIElement;
                if (page != null)
                    page.Visibility = (i == 2 * CurrentSheetIndex - 1 || i == 2 * CurrentSheetIndex) ? Visibility.Visible : Visibility.Collapsed;
            }
            // The collapsed pages take no cell, so on sheet 0 the left cell is skipped.
            if (sheetPanel != null) sheetPanel.FirstColumn = CurrentSheetIndex == 0 ? 1 : 0;
        }
    }
}
