/*
 * Observable range of levels for a region. A new region defaults to level 1 through
 * Int32.MaxValue, so it covers every level. The level setters check the new pair before storing it
 * and raise PropertyChanged only on a real change, while Title and Subtitle raise nothing.
 */
using System;
using System.ComponentModel;
using RENSAVIK.Foundation.BaseObjects;

namespace RENSAVIK.TopologyMap.Logic
{
    public class Region: ObservableObject
    {
        public Region(uint id)
        {
            _startLevel = 1;
            _endLevel = Int32.MaxValue;
            Id = id;
        }

        #region StartLevel

        /// <summary>
        /// The event args are created once and reused for every StartLevel notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs StartLevelPropertyChangedEventArgs = PropertyHelper.CreateArgs<Region>(p => p.StartLevel);
        private int _startLevel;
        public int StartLevel
        {
            get { return _startLevel; }
            set
            {
                if (_startLevel != value)
                {
                    // The check runs before assignment, so a rejected value leaves the region
                    // unchanged. Order matters when moving a range: to go from 1..10 to 20..30,
                    // set EndLevel first, because StartLevel 20 with EndLevel 10 throws.
                    CheckIsLevelsCorrect(value, _endLevel);
                    _startLevel = value;
                    OnPropertyChanged(StartLevelPropertyChangedEventArgs);
                }
            }
        }

        #endregion

        #region EndLevel

        private static readonly PropertyChangedEventArgs EndLevelPropertyChangedEventArgs = PropertyHelper.CreateArgs<Region>(p => p.EndLevel);
        private int _endLevel;
        public int EndLevel
        {
            get { return _endLevel; }
            set
            {
                if (_endLevel != value)
                {
                    CheckIsLevelsCorrect(_startLevel, value);
                    _endLevel = value;
                    OnPropertyChanged(EndLevelPropertyChangedEventArgs);
                }
            }
        }

        #endregion

        public uint Id { get; private set; }

        public string Title { get; set; }

        public string Subtitle { get; set; }

        /// <summary>
        /// Equal start and end levels pass, and both levels must be at least 1.
        /// </summary>
        private void CheckIsLevelsCorrect(int startLevel, int endLevel)
        {
            if (startLevel > endLevel)
            {
                throw new ArgumentException("Start level should be less than end level");
            }
            if (startLevel < 1 || endLevel < 1)
            {
                throw new ArgumentException("Levels should be greater than 1");
            }
        }
    }
}
