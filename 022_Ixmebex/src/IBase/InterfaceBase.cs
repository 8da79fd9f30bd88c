#region Using Directives


#endregion Using Directives

namespace Ixmebex.IBase
{
    /// <summary>
    /// This interface describes core methods that are uniform across all of the
    /// Ship Technology PC software.
    /// </summary>
    public interface InterfaceBase
    {
        /// <summary>
        /// A specific implementation of reset of all settings that is specific to the
        /// chosen software application. Generally should convert the software application to an "unlogged"
        /// state.
        /// eg: a multi user flush session tag capability
        /// </summary>
        void Reset();


        /// <summary>
        /// A specific implementation that is specific towards closing down communications layers and 
        /// sockets without actually closing the software and/or unloading from memory
        /// eg:
        /// a stop capability invoked when the user presses a Stop Button
        /// </summary>
        void Shutdown();


        /// <summary>
        /// This method is used to determine if the software application is in a functioning state 'thinks' 
        /// the COM ports etc are functioning.. ie its open by Windows.
        /// </summary>
        bool IsReady();
				
				/// <summary>
				/// Used by application manager to request a process stack suspend.
				/// At the point of called the process stack can then answers yes or no
				/// </summary>
				void RequestPermissionToSuspend();

    }

}
