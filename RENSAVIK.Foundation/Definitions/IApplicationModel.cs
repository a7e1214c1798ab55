using System.Collections.Generic;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Contract for the application's list of sessions. Creating or closing a session is paired
    /// with the SessionAdded or SessionClosed event that carries that session.
    /// </summary>
    public interface IApplicationModel
    {        
        int SessionsCount { get; }
        List<ISessionModel> Sessions { get; }

        ISessionModel CreateSession();
        void CloseSession(ISessionModel sessionModel);

        event System.EventHandler<ItemEventArgs<ISessionModel>> SessionAdded;
        event System.EventHandler<ItemEventArgs<ISessionModel>> SessionClosed;  
    }
}
