namespace Lorvinix.Mobile.Accounts.ViewModels.Android.Bootstrap
{
    using MvvmCross.Plugin.Messenger;

    /// <summary>
    /// Ensures the messenger plugin is included.
    /// </summary>
    public class MessengerPluginBootstrap
    {
        /// <summary>
        /// Includes the specified plugin.
        /// </summary>
        /// <param name="p">
        /// The plugin.
        /// </param>
        public void Include(Plugin p)
        {
            // This is never called to do work. Its reference to the plugin type is what keeps the
            // messenger plugin included.
            var plugin = p;
        }
    }
}
