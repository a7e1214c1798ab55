using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media;
using System.Xml.Linq;
using RENSAVIK.Foundation.BaseObjects;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.UI.Foundation.Definitions
{
    /// <summary>
    /// Latency and loss thresholds by which the grid colours its cells.
    /// </summary>
    public class ThresholdsSettings : DataErrorInfoObject, IComponentSetting
    {
        private const int DefaultLowLatency = 100;
        private const int DefaultHighLatency = 200;
        private const int DefaultLossValue = 10;
        private const int MaxLossValue = 100;

        private static readonly PropertyChangedEventArgs LowLatencyChangeArgs = PropertyHelper.CreateArgs<ThresholdsSettings>(x => x.LowLatency);
        private static readonly PropertyChangedEventArgs HighLatencyChangeArgs = PropertyHelper.CreateArgs<ThresholdsSettings>(x => x.HighLatency);
        private static readonly PropertyChangedEventArgs LowColorChangeArgs = PropertyHelper.CreateArgs<ThresholdsSettings>(x => x.LowColor);
        private static readonly PropertyChangedEventArgs MediumColorChangeArgs = PropertyHelper.CreateArgs<ThresholdsSettings>(x => x.MediumColor);
        private static readonly PropertyChangedEventArgs HighColorChangeArgs = PropertyHelper.CreateArgs<ThresholdsSettings>(x => x.HighColor);
        private static readonly PropertyChangedEventArgs IsLatencyEnabledChangeArgs = PropertyHelper.CreateArgs<ThresholdsSettings>(x => x.IsLatencyEnabled);
        private static readonly PropertyChangedEventArgs IsLossEnabledChangeArgs = PropertyHelper.CreateArgs<ThresholdsSettings>(x => x.IsLossEnabled);
        private static readonly PropertyChangedEventArgs LossValueChangeArgs = PropertyHelper.CreateArgs<ThresholdsSettings>(x => x.LossValue);

        private int _lowLatency;
        private int _highLatency;
        private Color _lowColor;
        private Color _mediumColor;
        private Color _highColor;
        private bool _isLatencyEnabled;
        private bool _isLossEnabled;
        private int _lossValue;

        public ThresholdsSettings()
        {
            SetDefault();
        }

        /// <summary>
        /// Gets or sets the latency (ms) below which a hop is fast.
        /// </summary>
        public int LowLatency
        {
            get { return _lowLatency; }
            set { if (Set(ref _lowLatency, value, LowLatencyChangeArgs)) Validate(); }
        }

        /// <summary>
        /// Gets or sets the latency (ms) above which a hop is slow.
        /// </summary>
        public int HighLatency
        {
            get { return _highLatency; }
            set { if (Set(ref _highLatency, value, HighLatencyChangeArgs)) Validate(); }
        }

        /// <summary>
        /// Gets or sets the colour of a fast hop.
        /// </summary>
        public Color LowColor
        {
            get { return _lowColor; }
            set { Set(ref _lowColor, value, LowColorChangeArgs); }
        }

        /// <summary>
        /// Gets or sets the colour of a hop between the thresholds.
        /// </summary>
        public Color MediumColor
        {
            get { return _mediumColor; }
            set { Set(ref _mediumColor, value, MediumColorChangeArgs); }
        }

        /// <summary>
        /// Gets or sets the colour of a slow hop (and of a hop losing too much).
        /// </summary>
        public Color HighColor
        {
            get { return _highColor; }
            set { Set(ref _highColor, value, HighColorChangeArgs); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether latencies are coloured.
        /// </summary>
        public bool IsLatencyEnabled
        {
            get { return _isLatencyEnabled; }
            set { Set(ref _isLatencyEnabled, value, IsLatencyEnabledChangeArgs); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether losses are coloured.
        /// </summary>
        public bool IsLossEnabled
        {
            get { return _isLossEnabled; }
            set { Set(ref _isLossEnabled, value, IsLossEnabledChangeArgs); }
        }

        /// <summary>
        /// Gets or sets the loss (percent) from which a hop is coloured.
        /// </summary>
        public int LossValue
        {
            get { return _lossValue; }
            set { if (Set(ref _lossValue, value, LossValueChangeArgs)) Validate(); }
        }

        public void Initialize(XElement xml)
        {
            SetDefault();
            if (xml == null)
            {
                return;
            }

            int number;
            bool enabled;
            Color color;
            if (int.TryParse(Read(xml, LowLatencyChangeArgs), NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) LowLatency = number;
            if (int.TryParse(Read(xml, HighLatencyChangeArgs), NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) HighLatency = number;
            if (int.TryParse(Read(xml, LossValueChangeArgs), NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) LossValue = number;
            if (bool.TryParse(Read(xml, IsLatencyEnabledChangeArgs), out enabled)) IsLatencyEnabled = enabled;
            if (bool.TryParse(Read(xml, IsLossEnabledChangeArgs), out enabled)) IsLossEnabled = enabled;
            if (TryParseColor(Read(xml, LowColorChangeArgs), out color)) LowColor = color;
            if (TryParseColor(Read(xml, MediumColorChangeArgs), out color)) MediumColor = color;
            if (TryParseColor(Read(xml, HighColorChangeArgs), out color)) HighColor = color;
        }

        public XElement SettingsXml
        {
            get
            {
                return new XElement(GetType().Name,
                    new XElement(LowLatencyChangeArgs.PropertyName, LowLatency.ToString(CultureInfo.InvariantCulture)),
                    new XElement(HighLatencyChangeArgs.PropertyName, HighLatency.ToString(CultureInfo.InvariantCulture)),
                    new XElement(LossValueChangeArgs.PropertyName, LossValue.ToString(CultureInfo.InvariantCulture)),
                    new XElement(IsLatencyEnabledChangeArgs.PropertyName, IsLatencyEnabled),
                    new XElement(IsLossEnabledChangeArgs.PropertyName, IsLossEnabled),
                    new XElement(LowColorChangeArgs.PropertyName, ToHex(LowColor)),
                    new XElement(MediumColorChangeArgs.PropertyName, ToHex(MediumColor)),
                    new XElement(HighColorChangeArgs.PropertyName, ToHex(HighColor)));
            }
        }

        public void SetDefault()
        {
            LowLatency = DefaultLowLatency;
            HighLatency = DefaultHighLatency;
            LossValue = DefaultLossValue;
            IsLatencyEnabled = true;
            IsLossEnabled = true;
            LowColor = Colors.Green;
            MediumColor = Colors.Yellow;
            HighColor = Colors.Red;
        }

        public bool IsDefault
        {
            get { return CompareTo(new ThresholdsSettings()) == 0; }
        }

        /// <summary>
        /// Compares the settings value by value.
        /// </summary>
        /// <returns>0 when all values are equal.</returns>
        public int CompareTo(ThresholdsSettings other)
        {
            if (other == null)
            {
                return 1;
            }

            // the saved form holds every value
            return string.CompareOrdinal(SettingsXml.ToString(), other.SettingsXml.ToString());
        }

        private bool Set<TValue>(ref TValue field, TValue value, PropertyChangedEventArgs args)
        {
            if (EqualityComparer<TValue>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(args);
            return true;
        }

        /// <summary>
        /// Checks the thresholds: 0 &lt;= low &lt;= high &lt;= maximum, loss 0..100 %.
        /// </summary>
        private void Validate()
        {
            CheckRange(LowLatencyChangeArgs.PropertyName, _lowLatency, 0, Constants.UI.DefaultLatencyThresholdsMaximum, "Low latency");
            CheckRange(HighLatencyChangeArgs.PropertyName, _highLatency, Math.Max(0, _lowLatency), Constants.UI.DefaultLatencyThresholdsMaximum, "High latency");
            CheckRange(LossValueChangeArgs.PropertyName, _lossValue, 0, MaxLossValue, "Loss");
        }

        private void CheckRange(string propertyName, int value, int minValue, int maxValue, string name)
        {
            if (value < minValue || value > maxValue)
            {
                SetError(propertyName, string.Format("{0} must be between {1} and {2}.", name, minValue, maxValue));
            }
            else
            {
                RemoveError(propertyName);
            }
        }

        private static string Read(XElement xml, PropertyChangedEventArgs property)
        {
            var element = xml.Element(property.PropertyName);
            return element == null ? null : element.Value;
        }

        /// <summary>
        /// Writes the colour as #AARRGGBB.
        /// </summary>
        private static string ToHex(Color color)
        {
            return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
        }

        private static bool TryParseColor(string text, out Color color)
        {
            uint argb;
            color = default(Color);
            if (text == null || text.Length != 9 || text[0] != '#' ||
                !uint.TryParse(text.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out argb))
            {
                return false;
            }

            color = Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
            return true;
        }
    }
}
