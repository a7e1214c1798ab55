/*
 * Holds one chart data point: a fixed X value, two optional Y values, a min/max range, a standard
 * deviation, a host name and tooltip text. Each settable property raises PropertyChanged only when
 * its value really changes. Each notification reuses a cached static event-args instance for that
 * property. Items sort by X first, then YValue, MinValue and MaxValue, and numbers closer than a
 * set precision count as equal.
 */
using RENSAVIK.Foundation.BaseObjects;
using RENSAVIK.Foundation.Definitions;
using System;
using System.ComponentModel;

namespace RENSAVIK.UI.Main.RouteStats
{
    public class UIChartItem : ObservableObject, IComparable<UIChartItem>
    {
        /// <summary>
        /// Only the constructor assigns XValue, because its setter is private. An item therefore
        /// keeps its X position for life.
        /// </summary>
        public UIChartItem(int xValue)
        {
            XValue = xValue;
        }

        public int XValue { get; private set; }

        /// <summary>
        /// The field is static, so one args instance is built and shared by every item's YValue
        /// notifications.
        /// </summary>
        private static readonly PropertyChangedEventArgs YValuePropertyChangedArgs = PropertyHelper.CreateArgs<UIChartItem>(p => p.YValue);
        private int? _yval;
        public int? YValue
        {
            get { return _yval; }
            set
            {
                // The comparison is nullable. A change between null and a number counts as a
                // change. Setting the same value again raises no event.
                if (_yval != value)
                {
                    _yval = value;
                    OnPropertyChanged(YValuePropertyChangedArgs);
                }
            }
        }

        private static readonly PropertyChangedEventArgs YValue1PropertyChangedArgs = PropertyHelper.CreateArgs<UIChartItem>(p => p.YValue1);
        private int? _yval1;
        public int? YValue1
        {
            get { return _yval1; }
            set
            {
                if (_yval1 != value)
                {
                    _yval1 = value;
                    OnPropertyChanged(YValue1PropertyChangedArgs);
                }
            }
        }

        private static readonly PropertyChangedEventArgs MinValueChangeArgs = PropertyHelper.CreateArgs<UIChartItem>(x => x.MinValue);
        private int? _minValue;
        public int? MinValue
        {
            get { return _minValue; }
            set
            {
                if (_minValue != value)
                {
                    _minValue = value;
                    OnPropertyChanged(MinValueChangeArgs);
                }
            }
        }

        private static readonly PropertyChangedEventArgs MaxValueChangeArgs = PropertyHelper.CreateArgs<UIChartItem>(x => x.MaxValue);
        private int? _maxValue;
        public int? MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (_maxValue != value)
                {
                    _maxValue = value;
                    OnPropertyChanged(MaxValueChangeArgs);
                }
            }
        }

        /// <summary>
        /// Read-only and never notifies. It gives bindings the platform line break as a property
        /// value.
        /// </summary>
        public string NewLine { get { return Environment.NewLine; }}

        private static readonly PropertyChangedEventArgs HostChangeArgs = PropertyHelper.CreateArgs<UIChartItem>(x => x.Host);
        private string _host;
        public string Host
        {
            get { return _host; }
            set
            {
                if (_host != value)
                {
                    _host = value;
                    OnPropertyChanged(HostChangeArgs);
                }
            }
        }

        private static readonly PropertyChangedEventArgs StdDevChangeArgs = PropertyHelper.CreateArgs<UIChartItem>(x => x.StdDev);
        private double? _stdDev;
        public double? StdDev
        {
            get { return _stdDev; }
            set
            {
                if (_stdDev != value)
                {
                    _stdDev = value;
                    OnPropertyChanged(StdDevChangeArgs);
                }
            }
        }

        private static readonly PropertyChangedEventArgs ToolTipChangeArgs = PropertyHelper.CreateArgs<UIChartItem>(x => x.ToolTip);
        private string _toolTip;
        public string ToolTip
        {
            get { return _toolTip; }
            set
            {
                if (_toolTip != value)
                {
                    _toolTip = value;
                    OnPropertyChanged(ToolTipChangeArgs);
                }
            }
        }

        /// <summary>
        /// The sort key is XValue, then YValue, MinValue and MaxValue. YValue1, Host, StdDev and
        /// ToolTip play no part. For example, two items at X=3 with Y=5 and Y=null are decided by
        /// Y, and the null one sorts first.
        /// </summary>
        public int CompareTo(UIChartItem other)
        {
            var result = XValue.CompareTo(other.XValue);
            if (result == 0)
                result = CompareNullableDoubles(YValue, other.YValue);
            if (result == 0)
                result = CompareNullableDoubles(MinValue, other.MinValue);
            if (result == 0)
                result = CompareNullableDoubles(MaxValue, other.MaxValue);

            return result;
        }

        private int CompareNullableDoubles(double? a, double? b)
        {
            if (a == null && b == null)
                return 0;
            if (a != null && b != null)
                return CompareDouble(a.Value, b.Value, Constants.UI.DefaultDoublePrecision);
            // Exactly one side is null at this point, and null orders before any number.
            return a == null ? -1 : 1;
        }

        private int CompareDouble(double a, double b, double precision)
        {
            var result = a.CompareTo(b);
            // A difference below the precision overrides the CompareTo result with equality.
            // Int-backed inputs differ by at least 1, so a precision under 1 only matches exact
            // equality.
            if (Math.Abs(a - b) < precision)
                result = 0;
            return result;
        }
    }
}
