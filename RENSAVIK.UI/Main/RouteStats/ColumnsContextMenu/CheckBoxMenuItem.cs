using System;
using System.ComponentModel;
using RENSAVIK.Foundation.BaseObjects;
using RENSAVIK.UI.Foundation.Definitions;

namespace RENSAVIK.UI.Main.RouteStats.ColumnsContextMenu
{
    /// <summary>
    /// Menu item that shows or hides a grid column.
    /// </summary>
    internal class CheckBoxMenuItem : ObservableObject
    {
        /// <summary>
        /// IsChecked change args.
        /// </summary>
        private static readonly PropertyChangedEventArgs IsCheckedChangeArgs = PropertyHelper.CreateArgs<CheckBoxMenuItem>(x => x.IsChecked);

        private bool _isChecked;

        /// <summary>
        /// Initializes a new instance of the CheckBoxMenuItem class.
        /// </summary>
        /// <param name="columnId">ID of the column.</param>
        public CheckBoxMenuItem(ColumnID columnId)
        {
            ColumnId = columnId;
        }

        /// <summary>
        /// Gets the column ID.
        /// </summary>
        public ColumnID ColumnId { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the column is shown.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged(IsCheckedChangeArgs);
                    RaiseIsCheckedChanged();
                }
            }
        }

        /// <summary>
        /// Occurs when IsChecked changes, by the user or from code.
        /// </summary>
        public event EventHandler IsCheckedChanged;

        private void RaiseIsCheckedChanged()
        {
            var handler = IsCheckedChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
