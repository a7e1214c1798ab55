/*
 * Code-behind for a view that shows and hides columns of the dgHops data grid to match check-box
 * menu items from its view model, and keeps the loss slider's gradient background in step with the
 * slider's value. When the view loads, it takes its DataContext as a RouteStatsViewModel, applies
 * the state of every check-box item once, and then follows ColumnStateChanged events. Hiding a
 * column removes it from the grid and stores it, with its display index, in a dictionary keyed by
 * ColumnID. Showing it adds the stored column back and restores that index when the index still
 * fits. Columns are found by the ColumnID held in the Tag of their TextBlock header.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml.Linq;
using GalaSoft.MvvmLight.Messaging;
using RENSAVIK.UI.Foundation.Definitions;
using RENSAVIK.UI.Foundation.Messages;
using RENSAVIK.UI.Main.RouteStats.ColumnsContextMenu;
using RENSAVIK.UI.Main.RouteStats.ThresholdOptions;
using CheckBoxMenuItem = RENSAVIK.UI.Main.RouteStats.ColumnsContextMenu.CheckBoxMenuItem;

namespace RENSAVIK.UI.Main.RouteStats {
    public partial class RouteStatsView {
        /// <summary>
        /// Assigned only in the Loaded handler, and only when DataContext is a RouteStatsViewModel;
        /// otherwise it stays null.
        /// </summary>
        private RouteStatsViewModel _viewModel;


        /// <summary>
        /// Keeps each column removed by HideColumn with its display index at the moment it was
        /// removed. Entries are overwritten but never deleted, so ShowColumn can bring back only a
        /// column that has been hidden at least once.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<ColumnID, HiddenColumn>
            _hiddenColumnsDisplayIndexes;
        public RouteStatsView() {
            InitializeComponent();

            _hiddenColumnsDisplayIndexes = new System.Collections.Generic.Dictionary<ColumnID, HiddenColumn>();

            Loaded += RouteStatsViewLoaded;
            Messenger.Default.Register<FocusDefaultButtonMessage>(this, FocusDefaultControl);
            // Runs after InitializeComponent because it reads lossSlider's range and Background
            // brush, which exist only once the XAML is built.
            UpdateLossSlider();
        }

        private void FocusDefaultControl(FocusDefaultButtonMessage obj) {
            TraceHost.Focus();
        }

        private void RouteStatsViewLoaded(object sender, RoutedEventArgs e) {
            var viewModel = DataContext as RouteStatsViewModel;
            if (viewModel != null) {
                _viewModel = viewModel;
                // Applies every item's current state before subscribing, so the grid matches the
                // menu before any change event arrives.
                SetHopsGridColumnsVisibilityState();
                viewModel.ColumnContextMenuItems.ColumnStateChanged += ColumnContextMenuItemsColumnStateChanged;
            }
        }

        private void ColumnContextMenuItemsColumnStateChanged(object sender, ColumnStateChangedEventArgs e) {
            SetColumnState(e.ColumnId, e.NewState);
        }

        private void SetHopsGridColumnsVisibilityState() {
            foreach (var item in _viewModel.ColumnContextMenuItems.MenuItems.OfType<CheckBoxMenuItem>()) {
                SetColumnState(item.ColumnId, item.IsChecked);
            }
        }

        private void SetColumnState(ColumnID id, bool isVisible) {
            if (isVisible) {
                ShowColumn(id);
            }
            else {
                HideColumn(id);
            }
        }

        private void ShowColumn(ColumnID id) {
            // A column that was never hidden has no entry, so this call does nothing for it.
            if (_hiddenColumnsDisplayIndexes.ContainsKey(id)) {
                // check if column is currently visible
                var column = GetColumnByID(id);
                // Keeps the same column from being added twice when it is shown while it is still
                // in the grid.
                if (column == null) {
                    // column is currently hidden - restorre column and display index
                    var hiddenColumn = _hiddenColumnsDisplayIndexes[id];
                    CopyColumnHeader(hiddenColumn.Column);
                    var colToShow = hiddenColumn.Column;
                    dgHops.Columns.Add(colToShow);
                    // Add puts the column last. The old index is applied only if it lies within 0
                    // to Count-1 of the grid as it is now. For example, with 5 columns after the
                    // add, a stored index of 6 is skipped and the column stays at index 4.
                    if (CheckDisplayIndexRange(hiddenColumn.OldIndex)) {
                        colToShow.DisplayIndex = hiddenColumn.OldIndex;
                    }
                }
            }
        }

        private void HideColumn(ColumnID id) {
            var column = GetColumnByID(id);
            if (column != null) {
                // The indexer overwrites any earlier entry for this id, so the most recent display
                // index is kept.
                _hiddenColumnsDisplayIndexes[id] = new HiddenColumn {Column = column, OldIndex = column.DisplayIndex};
                dgHops.Columns.Remove(column);
            }
        }

        private DataGridColumn GetColumnByID(ColumnID id) {
            DataGridColumn foundColumn = null;
            foreach (DataGridColumn column in dgHops.Columns) {
                // Columns whose header is not a TextBlock are skipped.
                var header = column.Header as TextBlock;
                if (header != null) {
                    try {
                        // The unboxing cast throws when Tag is null or not a ColumnID. The catch
                        // then stops the whole search, so null is returned even if the wanted
                        // column comes later.
                        var columnId = (ColumnID) header.Tag;
                        if (columnId == id) {
                            foundColumn = column;
                            break;
                        }
                    }
                    catch (Exception) {
                        break;
                    }
                }
            }
            return foundColumn;
        }

        private bool CheckDisplayIndexRange(int displayIndex) {
            return (displayIndex >= 0) && (displayIndex < dgHops.Columns.Count);
        }

        /// <summary>
        /// XamlWriter.Save turns the header into XAML text, and XamlReader.Parse builds a new
        /// object from that text. The column then gets this copy, after first being set to null, in
        /// place of the header it held before it was removed.
        /// </summary>
        private void CopyColumnHeader(DataGridColumn column) {
            var oldHeader = column.Header;
            var oldHeaderAsString = XamlWriter.Save(oldHeader);
            var newHeader = XamlReader.Parse(oldHeaderAsString);
            column.Header = null;
            column.Header = newHeader;
        }

        private void LossSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            UpdateLossSlider();
        }

        private void UpdateLossSlider() {
            // This is the position of the value within the range, from 0 to 1. For example, with
            // Minimum 0, Maximum 100 and Value 25, ratio is 0.25. If Maximum equals Minimum, the
            // division gives NaN or infinity.
            var ratio = (lossSlider.Value - lossSlider.Minimum)/(lossSlider.Maximum - lossSlider.Minimum);
            // The cast throws unless Background is a LinearGradientBrush, and the brush needs at
            // least three stops. Stops 1 and 2 both move to ratio, which gives a sharp colour
            // change at the slider's value.
            var background = (System.Windows.Media.LinearGradientBrush) lossSlider.Background;
            background.GradientStops[1].Offset = ratio;
            background.GradientStops[2].Offset = ratio;
        }

        /// <summary>
        /// As a struct, each dictionary entry is a copy. Changing a value read from the dictionary
        /// does not change the stored entry.
        /// </summary>
        private struct HiddenColumn {
            public DataGridColumn Column {
                get; set;
            }
            public int OldIndex {
                get; set;
            }
        }
    }
}
