/*
 * Code-behind for a three-band threshold control with low, medium and high colors and low and high
 * integer thresholds inside a Minimum to Maximum range. Coercion keeps the low threshold at or
 * below the high one by dragging the other value along. Any change to either threshold or to
 * either range bound recomputes the gradient stop offsets of the slider background, so the color
 * bands line up with the thresholds. The control also opens a Windows Forms color dialog to pick a
 * color, and it shows a tooltip on a text box while that box has a validation error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using Telerik.Windows.Controls;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.UI.Properties;
using Color = System.Windows.Media.Color;

namespace RENSAVIK.UI.Main.RouteStats.ThresholdOptions
{
	/// <summary>
	/// Interaction logic for ColorLevelPicker.xaml
	/// </summary>
	public partial class ColorLevelPicker
	{
		public static readonly DependencyProperty LowLevelColorProperty
			= DependencyProperty.Register("LowLevelColor", typeof (Color), typeof (ColorLevelPicker), new UIPropertyMetadata(Colors.Green));

		public Color LowLevelColor
		{
			get { return (Color) GetValue(LowLevelColorProperty); }
			set { SetValue(LowLevelColorProperty, value); }
		}

		public static readonly DependencyProperty MediumLevelColorProperty
			= DependencyProperty.Register("MediumLevelColor", typeof (Color), typeof (ColorLevelPicker), new UIPropertyMetadata(Colors.Yellow));

		public Color MediumLevelColor
		{
			get { return (Color) GetValue(MediumLevelColorProperty); }
			set { SetValue(MediumLevelColorProperty, value); }
		}

		public static readonly DependencyProperty HighLevelColorProperty
			= DependencyProperty.Register("HighLevelColor", typeof (Color), typeof (ColorLevelPicker), new UIPropertyMetadata(Colors.Red));

		public Color HighLevelColor
		{
			get { return (Color) GetValue(HighLevelColorProperty); }
			set { SetValue(HighLevelColorProperty, value); }
		}

		public static readonly DependencyProperty LowLevelValueProperty =
			DependencyProperty.Register("LowLevelValue", typeof (int), typeof (ColorLevelPicker), new UIPropertyMetadata(0, null, CoerceLowLevelValue));

		public int LowLevelValue
		{
			get { return (int) GetValue(LowLevelValueProperty); }
			set { SetValue(LowLevelValueProperty, value); }
		}

		public static readonly DependencyProperty HighLevelValueProperty
			= DependencyProperty.Register("HighLevelValue", typeof (int), typeof (ColorLevelPicker), new UIPropertyMetadata(0, null, CoerceHighLevelValue));

		public int HighLevelValue
		{
			get { return (int) GetValue(HighLevelValueProperty); }
			set { SetValue(HighLevelValueProperty, value); }
		}

		public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof (int), typeof (ColorLevelPicker), new UIPropertyMetadata(Constants.UI.DefaultLatencyThresholdsMaximum));

		public int Maximum
		{
			get { return (int) GetValue(MaximumProperty); }
			set { SetValue(MaximumProperty, value); }
		}

		public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof (int), typeof (ColorLevelPicker), new UIPropertyMetadata(0));

		public int Minimum
		{
			get { return (int) GetValue(MinimumProperty); }
			set { SetValue(MinimumProperty, value); }
		}

		/// <summary>
		/// The incoming value is never altered; instead, the low value is pulled down to match. For
		/// example, with low 5 and high 10, setting high to 3 first sets low to 3, whose own
		/// coercion passes against the old high of 10, and then high becomes 3.
		/// </summary>
		static object CoerceHighLevelValue(DependencyObject sender, object value)
		{
			var picker = (ColorLevelPicker) sender;
			var highValue = (int) value;
			if (highValue < picker.LowLevelValue)
				picker.LowLevelValue = highValue;
			return value;
		}

		/// <summary>
		/// This mirrors CoerceHighLevelValue: a low value above the current high raises the high
		/// value to it, and the low value is returned unchanged.
		/// </summary>
		private static object CoerceLowLevelValue(DependencyObject sender, object value)
		{
			var picker = (ColorLevelPicker) sender;
			var lowValue = (int) value;
			if (lowValue > picker.HighLevelValue)
				picker.HighLevelValue = lowValue;
			return value;
		}

		public ColorLevelPicker()
		{
			InitializeComponent();
			// Handlers are attached after InitializeComponent, so no offset update runs before the
			// XAML content is loaded.
			AddChangedHandlers();
		}

		private void AddChangedHandlers()
		{
			// All four watched properties route to UpdateBackgroundOffsets. The three color
			// properties are not watched here.
			var descriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(HighLevelValueProperty, typeof (ColorLevelPicker));
			descriptor.AddValueChanged(this, HandleHighLevelChanged);
			descriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(LowLevelValueProperty, typeof (ColorLevelPicker));
			descriptor.AddValueChanged(this, HandleLowLevelChanged);
			descriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(MinimumProperty, typeof (ColorLevelPicker));
			descriptor.AddValueChanged(this, HandleMinimumChanged);
			descriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(MaximumProperty, typeof (ColorLevelPicker));
			descriptor.AddValueChanged(this, HandleMaximumChanged);
		}

		private void HandleHighLevelChanged(object sender, EventArgs e)
		{
			UpdateBackgroundOffsets();
		}

		private void HandleLowLevelChanged(object sender, EventArgs e)
		{
			UpdateBackgroundOffsets();
		}

		private void HandleMinimumChanged(object sender, EventArgs e)
		{
			UpdateBackgroundOffsets();
		}

		private void HandleMaximumChanged(object sender, EventArgs e)
		{
			UpdateBackgroundOffsets();
		}

		public Color PickColor(Color oldColor)
		{
			// The WPF color, including alpha, is copied into a System.Drawing color so the dialog
			// opens on the current choice.
			var colorDialog = new ColorDialog
			                  	{
			                  		AnyColor = true,
			                  		AllowFullOpen = true,
			                  		FullOpen = true,
			                  		Color = System.Drawing.Color.FromArgb(oldColor.A, oldColor.R, oldColor.G, oldColor.B)
			                  	};
			// On OK, the chosen ARGB channels are copied back into a WPF color. Any other result
			// returns oldColor unchanged.
			if (colorDialog.ShowDialog() == DialogResult.OK)
			{
				var newColor = new Color();
				newColor.A = colorDialog.Color.A;
				newColor.R = colorDialog.Color.R;
				newColor.G = colorDialog.Color.G;
				newColor.B = colorDialog.Color.B;
				return newColor;
			}
			return oldColor;
		}

		void HighValueError(object sender, ValidationErrorEventArgs e)
		{
			UpdateValidationTooltip((FrameworkElement) sender, e.Action);
		}

		void LowValueError(object sender, ValidationErrorEventArgs e)
		{
			UpdateValidationTooltip((FrameworkElement) sender, e.Action);
		}

		private void UpdateValidationTooltip(FrameworkElement textBox, ValidationErrorEventAction action)
		{
			// An added error sets the resource text as the tooltip, and a removed error clears it.
			textBox.ToolTip = action == ValidationErrorEventAction.Added
			                  	? Properties.Resources.ColorLevelPickerUpdateValidationTooltipText
			                  	: null;
		}

		private void UpdateBackgroundOffsets()
		{
			// Positions are taken relative to Minimum and scaled by the range width. For example,
			// with Minimum 0, Maximum 200, low 50 and high 150, the offsets are 0.25 and 0.75.
			var low = LowLevelValue - Minimum;
			var high = HighLevelValue - Minimum;
			var total = Maximum - Minimum;
			var highOffset = (double) high / total;
			var lowOffset = (double) low / total;
			// since sliders doesn't support handles locking,
			// then update offsets as close as possible

			if (lowOffset < 0.01)
				lowOffset = 0.01;
			// Together with the low clamp above, this keeps both offsets inside the 0.01 to 0.99
			// range.
			if (highOffset > 0.99)
				highOffset = 0.99;

			// Clamping can leave low above high. For example, with Minimum 0, Maximum 100 and both
			// thresholds at 0, low is clamped to 0.01 while high stays at 0, so high is set to
			// 0.02. When high was clamped to 0.99, low becomes 0.98. Otherwise low is placed 0.01
			// below high.
			if (lowOffset > highOffset)
				if (lowOffset == 0.01)
					highOffset = 0.02;
				else if (highOffset == 0.99)
					lowOffset = 0.98;
				else
					lowOffset = highOffset - 0.01;

			// The background must be a LinearGradientBrush with at least five stops. Stops 1 and 2
			// share lowOffset and stops 3 and 4 share highOffset, which gives hard edges between
			// the bands.
			var background = (LinearGradientBrush) slider.Background;
			background.GradientStops[1].Offset = lowOffset;
			background.GradientStops[2].Offset = lowOffset;
			background.GradientStops[3].Offset = highOffset;
			background.GradientStops[4].Offset = highOffset;
		}
	}
}
