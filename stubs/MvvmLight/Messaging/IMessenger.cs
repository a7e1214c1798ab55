// A stand-in for MvvmLight (not served by the registry here), own code.
using System;

namespace GalaSoft.MvvmLight.Messaging
{
    /// <summary>
    /// Delivers messages to the recipients registered for their type.
    /// </summary>
    public interface IMessenger
    {
        /// <summary>
        /// Registers the recipient for messages of exactly TMessage; the action is called for each one sent.
        /// </summary>
        void Register<TMessage>(object recipient, Action<TMessage> action);

        /// <summary>
        /// Sends the message, synchronously, to every living recipient registered for TMessage.
        /// </summary>
        void Send<TMessage>(TMessage message);

        /// <summary>
        /// Removes every action the recipient registered for TMessage.
        /// </summary>
        void Unregister<TMessage>(object recipient);
    }
}
