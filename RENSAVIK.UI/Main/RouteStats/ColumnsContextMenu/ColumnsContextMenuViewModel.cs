/*
 * Builds a context menu with one checkbox per grid column, a separator and two preset commands,
 * and keeps the checkboxes and a GridColumnsSettings object in step. Initialize loads the settings
 * from the configuration manager and rebuilds the items. Toggling a checkbox raises
 * ColumnStateChanged, edits the shown-column list and saves the settings straight back through the
 * configuration manager. The two presets reset the settings to the default or the full column set
 * and push that state back onto the checkboxes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RENSAVIK.Foundation.BaseObjects;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.UI.Foundation.Definitions;

namespace RENSAVIK.UI.Main.RouteStats.ColumnsContextMenu
{
	internal class ColumnsContextMenuViewModel
	{
		private readonly IConfigurationManager _configurationManager;
		private readonly ObservableCollection<object> _menuItems;
		private GridColumnsSettings _columnSettings;

		public ColumnsContextMenuViewModel(IConfigurationManager configurationManager)
		{
			_menuItems = new ObservableCollection<object>();
			ColumnSettings = new GridColumnsSettings();
			_configurationManager = configurationManager;
		}

		public ObservableCollection<object> MenuItems
		{
			get { return _menuItems; }
		}

		public GridColumnsSettings ColumnSettings
		{
			get { return _columnSettings; }
			set
			{
				// This is a reference comparison, so edits made in place on the same instance skip
				// the refresh and must call UpdateColumnsState themselves, as SetDefaultColumns
				// and SetAllColumns do.
				if (_columnSettings == value)
					return;

				_columnSettings = value;
				UpdateColumnsState();
			}
		}

		public event EventHandler<ColumnStateChangedEventArgs> ColumnStateChanged;
		private void RaiseColumnStateChanged(ColumnID columnId, bool newState)
		{
			var columnStateChangedEvent = ColumnStateChanged;
			if (columnStateChangedEvent != null)
				columnStateChangedEvent(this, new ColumnStateChangedEventArgs(columnId, newState));
		}

		private ICommand _defaultColumnsSetCommand;

		public ICommand DefaultColumnsSetCommand
		{
			get { return _defaultColumnsSetCommand ?? (_defaultColumnsSetCommand = new RelayCommand(DefaultColumnsSetExecute, null, "Default")); }
		}

		private void DefaultColumnsSetExecute()
		{
			SetDefaultColumns();
		}

		private ICommand _allColumnsSetCommand;

		public ICommand AllColumnsSetCommand
		{
			get { return _allColumnsSetCommand ?? (_allColumnsSetCommand = new RelayCommand(AllColumnsSetExecute, null, "All")); }
		}

		private void AllColumnsSetExecute()
		{
			SetAllColumns();
		}

		public void Initialize()
		{
			// The setter refreshes the checkboxes that exist before the rebuild, which are then
			// cleared, so UpdateColumnsState is called again once the new items exist.
			ColumnSettings = _configurationManager.GetConfiguration<GridColumnsSettings>();
			// Clearing first keeps repeated Initialize calls from duplicating the menu items.
			_menuItems.Clear();
			AddColumnItems();
			AddSeparator();
			AddColumnPresetsItems();
			UpdateColumnsState();
		}

		public void Save()
		{
			_configurationManager.SetConfiguration(ColumnSettings);
		}

		public void AddColumnItems()
		{
			AddColumnItem(ColumnID.Hop);
			AddColumnItem(ColumnID.HostIP);
			AddColumnItem(ColumnID.HostName);
			AddColumnItem(ColumnID.ASNumber);
			AddColumnItem(ColumnID.ASName);
			AddColumnItem(ColumnID.Sent);
			AddColumnItem(ColumnID.Received);
			AddColumnItem(ColumnID.Last);
			AddColumnItem(ColumnID.Average);
			AddColumnItem(ColumnID.Best);
			AddColumnItem(ColumnID.Worst);
			AddColumnItem(ColumnID.StdDev);
			AddColumnItem(ColumnID.Lost);
			AddColumnItem(ColumnID.LossPercent);
			AddColumnItem(ColumnID.ReceiptPercent);
		}

		private void AddColumnItem(ColumnID columnId)
		{
			var newItem = new CheckBoxMenuItem(columnId);
			newItem.IsCheckedChanged += MenuItemIsCheckedChanged;
			_menuItems.Add(newItem);
		}

		public void AddSeparator()
		{
			_menuItems.Add(new Separator());
		}

		public void AddColumnPresetsItems()
		{
			_menuItems.Add(new CommandMenuItem(DefaultColumnsSetCommand));
			_menuItems.Add(new CommandMenuItem(AllColumnsSetCommand));
		}

		private void MenuItemIsCheckedChanged(object sender, EventArgs e)
		{
			var item = sender as CheckBoxMenuItem;
			if (item != null)
			{
				// The event fires before ShownColumns changes, so listeners still see the previous
				// list.
				RaiseColumnStateChanged(item.ColumnId, item.IsChecked);
				if (item.IsChecked)
				{
					if (!ColumnSettings.ShownColumns.Contains(item.ColumnId))
						ColumnSettings.ShownColumns.Add(item.ColumnId);
				}
				else
				{
					if (ColumnSettings.ShownColumns.Contains(item.ColumnId))
						ColumnSettings.ShownColumns.Remove(item.ColumnId);
				}
			}

			// Every checkbox change is persisted immediately, even when the sender is not a
			// CheckBoxMenuItem.
			Save();
		}

		private void SetDefaultColumns()
		{
			ColumnSettings.SetDefault();
			UpdateColumnsState();
		}

		private void SetAllColumns()
		{
			ColumnSettings.SetAll();
			UpdateColumnsState();
		}

		private void UpdateColumnsState()
		{
			foreach (var item in _menuItems.OfType<CheckBoxMenuItem>())
			{
				// A checkbox is checked exactly when its column id is in ShownColumns.
				item.IsChecked = ColumnSettings.ShownColumns.Contains(item.ColumnId);
			}
		}
	}
}
