using System.ComponentModel;

namespace RENSAVIK.Foundation.BaseObjects
{
    /// <summary>
    /// Базовый объект, сообщающий об изменении своих свойств
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, e);
        }
    }
}
