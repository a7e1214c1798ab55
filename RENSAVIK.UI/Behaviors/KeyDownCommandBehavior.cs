using System.Windows;
using System.Windows.Input;

namespace RENSAVIK.UI.Behaviors
{
    /// <summary>
    /// Runs a command on each key pressed in the element, with the KeyEventArgs as the parameter.
    /// </summary>
    public static class KeyDownCommandBehavior
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
            "Command", typeof(ICommand), typeof(KeyDownCommandBehavior), new PropertyMetadata(null, CommandChanged));

        public static ICommand GetCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(CommandProperty, value);
        }

        private static void CommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as UIElement;
            if (element == null)
            {
                return;
            }

            element.RemoveHandler(UIElement.KeyDownEvent, (KeyEventHandler)ElementKeyDown);
            if (e.NewValue != null)
            {
                // also the keys the element has handled itself (an editable ComboBox handles Enter)
                element.AddHandler(UIElement.KeyDownEvent, (KeyEventHandler)ElementKeyDown, true);
            }
        }

        private static void ElementKeyDown(object sender, KeyEventArgs e)
        {
            var command = GetCommand((DependencyObject)sender);
            if (command != null && command.CanExecute(e))
            {
                command.Execute(e);
            }
        }
    }
}
