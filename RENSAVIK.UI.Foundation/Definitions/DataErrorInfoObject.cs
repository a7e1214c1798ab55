using System;
using System.Collections.Generic;
using System.ComponentModel;
using RENSAVIK.Foundation.BaseObjects;

namespace RENSAVIK.UI.Foundation.Definitions
{
    /// <summary>
    /// Observable object reporting validation errors per property (IDataErrorInfo).
    /// </summary>
    public class DataErrorInfoObject : ObservableObject, IDataErrorInfo
    {
        private static readonly PropertyChangedEventArgs ErrorChangeArgs = PropertyHelper.CreateArgs<DataErrorInfoObject>(x => x.Error);
        private static readonly PropertyChangedEventArgs HasErrorsChangeArgs = PropertyHelper.CreateArgs<DataErrorInfoObject>(x => x.HasErrors);

        /// <summary>
        /// Error text by property name.
        /// </summary>
        private readonly Dictionary<string, string> _errors = new Dictionary<string, string>();

        /// <summary>
        /// Gets the errors of the object, one a line; empty when there is none.
        /// </summary>
        public virtual string Error
        {
            get { return string.Join(Environment.NewLine, _errors.Values); }
        }

        /// <summary>
        /// Gets the error of the property; empty when there is none.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string error;
                return columnName != null && _errors.TryGetValue(columnName, out error) ? error : string.Empty;
            }
        }

        /// <summary>
        /// Gets a value indicating whether any property has an error.
        /// </summary>
        public bool HasErrors
        {
            get { return _errors.Count > 0; }
        }

        /// <summary>
        /// Sets the error of the property.
        /// </summary>
        protected void SetError(string propertyName, string error)
        {
            string old;
            if (_errors.TryGetValue(propertyName, out old) && old == error)
            {
                return;
            }

            _errors[propertyName] = error;
            OnErrorsChanged();
        }

        /// <summary>
        /// Removes the error of the property.
        /// </summary>
        protected void RemoveError(string propertyName)
        {
            if (_errors.Remove(propertyName))
            {
                OnErrorsChanged();
            }
        }

        private void OnErrorsChanged()
        {
            OnPropertyChanged(ErrorChangeArgs);
            OnPropertyChanged(HasErrorsChangeArgs);
        }
    }
}
