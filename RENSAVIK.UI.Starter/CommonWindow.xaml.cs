namespace RENSAVIK.UI.Starter
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;

    using GalaSoft.MvvmLight.Messaging;

    using RENSAVIK.UI.Foundation.Messages;

    /// <summary>
    /// Interaction logic for CommonWindow.xaml
    /// </summary>
    public partial class CommonWindow
    {
        #region Constructors and Destructors

        /// <summary>
        /// The constructor.
        /// </summary>
        public CommonWindow()
        {
            InitializeComponent();
            RegisterMessages();
            this.Closed += this.CommonWindowClosed;
            this.StateChanged += this.HandleStateChanged;
            this._currentState = this.WindowState;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Resets the content at close to help GC.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The arguments.</param>
        private void CommonWindowClosed(object sender, EventArgs e)
        {
            this.Content = null;
        }

        /// <summary>
        /// Registers the messages.
        /// </summary>
        private void RegisterMessages()
        {
            Messenger.Default.Register<CloseWindowMessage>(this, this.Close);
            Messenger.Default.Register<HideWindowMessage>(this, this.Hide);
            Messenger.Default.Register<ShowWindowMessage>(this, this.Show);
            Messenger.Default.Register<WireClosingCommandMessage>(this, this.WireClosingCommand);
        }

        #endregion
    }

    /// <summary>
    /// Interaction logic for CommonWindow.xaml
    /// </summary>
    public partial class CommonWindow
    {
        /// <summary>
        /// Closes the current window.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        internal void Close(CloseWindowMessage message)
        {
            if (this.Content == null || message.ViewName != this.Content.GetType().Name)
            {
                return;
            }

            Messenger.Default.Unregister<CloseWindowMessage>(this);
            this.Content = null;
            this.DialogResult = message.DialogResult;
            this.Close();
        }

        /// <summary>
        /// Hides the current window.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        internal void Hide(HideWindowMessage message)
        {
            if (this.Content == null || message.ViewName != this.Content.GetType().Name)
            {
                return;
            }

            this.Hide();
        }

        /// <summary>
        /// Shows the current window.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        internal void Show(ShowWindowMessage message)
        {
            if (this.Content == null || message.ViewName != this.Content.GetType().Name)
            {
                return;
            }

            this.SetWindowState();

            this.Show();
            this.Activate();
        }

        #region State

        /// <summary>The _current state.</summary>
        private WindowState _currentState;

        /// <summary>The _previous state.</summary>
        private WindowState? _previousState;

        /// <summary>
        /// Sets the window state regarding to current and previous states.
        /// </summary>
        private void SetWindowState()
        {
            var windowState = this._currentState;
            if (this._previousState != null)
            {
                switch (this._previousState.Value)
                {
                    case WindowState.Normal:
                        if (this._currentState == WindowState.Minimized)
                        {
                            windowState = WindowState.Normal;
                        }

                        break;
                    case WindowState.Minimized:
                        windowState = this._currentState;
                        break;
                    case WindowState.Maximized:
                        if (this._currentState == WindowState.Minimized)
                        {
                            windowState = WindowState.Maximized;
                        }
                        else if (this._currentState == WindowState.Normal)
                        {
                            windowState = WindowState.Normal;
                        }

                        break;
                    default:
                        throw new ArgumentException();
                }
            }
            else if (this._currentState == WindowState.Minimized)
            {
                windowState = WindowState.Normal;
            }

            this.WindowState = windowState;
        }

        /// <summary>
        /// Handles the state changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        internal void HandleStateChanged(object sender, EventArgs e)
        {
            this._previousState = this._currentState;
            this._currentState = this.WindowState;
        }

        #endregion
    }

    /// <summary>
    /// Interaction logic for CommonWindow.xaml
    /// </summary>
    public partial class CommonWindow
    {
        /// <summary>
        /// Gets or sets the closing command.
        /// </summary>
        internal ICommand ClosingCommand { get; set; }

        /// <summary>
        /// Wires the command to be executed on the first 
        /// attempt to close the window.
        /// </summary>
        /// <param name="message">The message.</param>
        internal void WireClosingCommand(WireClosingCommandMessage message)
        {
            if (this.Content == null || message.ViewName != this.Content.GetType().Name)
            {
                return;
            }

            Messenger.Default.Unregister<WireClosingCommandMessage>(this);
            this.ClosingCommand = message.Command;
        }

        /// <summary>
        /// Handles the WindowClosing event of the CommonWindow control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs" /> instance containing the event data.</param>
        private void WindowClosing(object sender, CancelEventArgs e)
        {
            if (this.ClosingCommand != null)
            {
                e.Cancel = true;
                this.ClosingCommand.Execute(null);
            }
        }

        /// <summary>
        /// Resets the content at close to help GC.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The arguments.</param>
        private void WindowClosed(object sender, EventArgs e)
        {
            this.Content = null;
        }
    }
}
