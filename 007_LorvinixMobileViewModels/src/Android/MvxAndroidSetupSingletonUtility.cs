/*
 * Shares a single setup attempt among all callers. While an attempt is running, the waiter list is
 * non-null. Later callers add a completion source to the list and await it, and the caller that
 * started the attempt keeps retrying. For example, A gets an MvxException and waits one second; B
 * arrives and is queued; A's retry succeeds and posts the result to 1 waiter.
 */
namespace Lorvinix.Mobile.ViewModels.Android
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using global::Android.App;
    using global::Android.Util;
    using global::MvvmCross.Core;
    using global::MvvmCross.Exceptions;
    using global::MvvmCross.Platforms.Android.Core;

    /// <summary>
    /// Serializes calls into MvvmCross setup initialization and retries while another one is under way.
    /// </summary>
    public static class MvxAndroidSetupSingletonUtility
    {
        private static readonly string Tag = typeof (MvxAndroidSetupSingletonUtility).Name;
        private static List<TaskCompletionSource<bool>> s_awaitingInitializers;

        public static async Task SafeEnsureInitialized()
        {
            // A non-null list means an attempt is already in progress.
            if (s_awaitingInitializers != null)
            {
                TaskCompletionSource<bool> completionSource = new TaskCompletionSource<bool>();
                s_awaitingInitializers.Add(completionSource);
                Log.Debug(Tag, $"SafeEnsureInitialized: Adding waiter, waiting count = {s_awaitingInitializers.Count}");
                await completionSource.Task;
                return;
            }

            Log.Debug(Tag, "SafeEnsureInitialized: No current waiters");

            // Creating the list marks this caller as the one running the attempt.
            s_awaitingInitializers = new List<TaskCompletionSource<bool>>();
            while (true)
            {
                try
                {
                    Log.Debug(Tag, "SafeEnsureInitialized: Trying EnsureInitialized()");
                    MvxAndroidSetupSingleton
                        .EnsureSingletonAvailable(Application.Context)
                        .EnsureInitialized();

                    if (s_awaitingInitializers != null)
                    {
                        var copy = s_awaitingInitializers;
                        // Cleared before waiters are released, so any caller that arrives later
                        // starts a new attempt. That attempt finishes at once if setup has already
                        // been done.
                        s_awaitingInitializers = null;
                        Log.Debug(Tag, $"SafeEnsureInitialized: Success, posting completion result to {copy.Count} waiters");
                        // Results are posted to the application's synchronization context, so
                        // waiters' continuations resume there and not inside this loop.
                        Application.SynchronizationContext.Post(
                            ignored =>
                            {
                                foreach (var item in copy)
                                {
                                    item.SetResult(true);
                                }
                            },
                            null);
                    }

                    return;
                }
                catch (MvxException ex)
                {
                    // Swallowed so that the one-second delay below is followed by another attempt.
                    // The loop has no limit on retries.
                    Log.Debug(Tag, "Caught MvxException, assuming it is 'Multiple initialize calls made': " + ex);
                }
                catch (Exception ex)
                {
                    // Any other failure ends the attempt: the queued callers get it too, and later
                    // callers start a fresh attempt.
                    var copy = s_awaitingInitializers;
                    s_awaitingInitializers = null;
                    // Waiters are failed with the same exception, and this caller gets it
                    // rethrown.
                    Application.SynchronizationContext.Post(ignored => copy.ForEach(x => x.SetException(ex)), null);
                    throw;
                }

                await Task.Delay(TimeSpan.FromSeconds(1));
            }
        }
    }
}
