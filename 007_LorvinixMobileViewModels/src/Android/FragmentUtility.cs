/*
 * Connects fragments that raise lifecycle events to MvvmCross view-model handling.
 * AddEventListeners attaches an adapter that, when the fragment is created, restores saved state
 * and any serialized view-model request. When the fragment saves state, the adapter writes the
 * view model's state and caches the view model. Only fragment types marked with
 * OurMvxOwnedViewModelFragmentAttribute get this handling. AttachLifecycleEvents separately links
 * the fragment's start and stop events to the view model's Suspend and Resume.
 */
namespace Lorvinix.Mobile.ViewModels.Android
{
    using System;
    using global::Android.OS;
    using Lorvinix.Mobile.ViewModels.Android;
    using global::MvvmCross;
    using global::MvvmCross.Base;
    using global::MvvmCross.Logging;
    using global::MvvmCross.Platforms.Android.Core;
    using global::MvvmCross.Platforms.Android.Views;
    using global::MvvmCross.Platforms.Android.Views.Fragments;
    using global::MvvmCross.Platforms.Android.Views.Fragments.EventSource;
    using global::MvvmCross.ViewModels;
    using global::MvvmCross.Views;

    public static class FragmentUtility
    {
        public static void AttachLifecycleEvents(this IMvxEventSourceFragment fragment, ViewModelBase viewModel)
        {
            if (fragment == null)
            {
                throw new ArgumentNullException("fragment");
            }

            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            // Captured by both handlers. It is never reset, so once the first stop has happened
            // every later start calls Resume. The very first start does nothing: start (no call),
            // stop (Suspend), start (Resume), stop (Suspend), start (Resume).
            bool isSuspended = false;

            fragment.StartCalled +=
                (sender, e) =>
                {
                    if (isSuspended)
                    {
                        viewModel.Resume();
                    }
                };

            fragment.StopCalled +=
                (sender, e) =>
                {
                    viewModel.Suspend();
                    isSuspended = true;
                };
        }

        /// <summary>
        /// Fragments that are not IMvxFragmentView are skipped without any error.
        /// </summary>
        public static void AddEventListeners(IMvxEventSourceFragment fragment)
        {
            IMvxFragmentView view = fragment as IMvxFragmentView;
            if (view != null)
            {
                // The instance is not stored; it takes effect through the event handlers its base
                // class attaches to the fragment.
                new NonCachingFragmentAdapter(fragment);
            }
        }

        private class NonCachingFragmentAdapter : MvxBaseFragmentAdapter
        {
            /// <summary>
            /// Resolved when the class is first used, so the IoC container and a log provider must
            /// already exist by the first fragment creation.
            /// </summary>
            private static readonly IMvxLog MvxTrace = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor("FragmentUtility");

            public NonCachingFragmentAdapter(IMvxEventSourceFragment eventSource)
                : base(eventSource)
            {
                if (!(eventSource is IMvxFragmentView))
                {
                    throw new ArgumentException("eventSource must be an IMvxFragmentView");
                }
            }

            public IMvxFragmentView FragmentView
            {
                get { return Fragment as IMvxFragmentView; }
            }

            protected override void HandleCreateCalled(object sender, MvxValueEventArgs<Bundle> bundleArgs)
            {
                // Runs before the attribute check, so even unmarked fragments make sure setup has
                // completed.
                FragmentView.EnsureSetupInitialized();

                if (!FragmentView.GetType().HasOurMvxOwnedViewModelFragmentAttribute())
                {
                    return;
                }

                // A saved-state bundle from a re-creation takes priority. In that case the
                // arguments are not read and request stays null.
                var reallyBundle = bundleArgs != null ? bundleArgs.Value : null;
                MvxViewModelRequest request = null;
                if (reallyBundle == null)
                {
                    // Fragment arguments are only checked on support-library fragments.
                    var fragment = FragmentView as global::Android.Support.V4.App.Fragment;
                    if (fragment != null && fragment.Arguments != null)
                    {
                        reallyBundle = fragment.Arguments;

                        // Reads the key written by MvxViewModelUtility.SerializeFragmentRequest.
                        var requestText = reallyBundle.GetString("__mvxViewModelRequest");
                        if (!string.IsNullOrEmpty(requestText))
                        {
                            IMvxNavigationSerializer serializer;
                            if (!Mvx.IoCProvider.TryResolve(out serializer))
                            {
                                // The request stays null, but the arguments bundle is still
                                // converted below.
                                MvxTrace.Warn("Navigation Serializer not available, deserializing ViewModel Request will be hard");
                            }
                            else
                            {
                                request = serializer.Serializer.DeserializeObject<MvxViewModelRequest>(requestText);
                            }
                        }
                    }
                }

                IMvxSavedStateConverter converter;
                if (!Mvx.IoCProvider.TryResolve(out converter))
                {
                    MvxTrace.Warn("Saved state converter not available - saving state will be hard");
                    // Without a converter no state is passed on and OnCreate is not called, even
                    // when a request was deserialized.
                    return;
                }

                // A fragment that has neither saved state nor arguments gets no OnCreate call from
                // this handler.
                if (reallyBundle != null)
                {
                    // convert from OS bundle to .Net bundle
                    var mvxBundle = converter.Read(reallyBundle);
                    FragmentView.OnCreate(mvxBundle, request);
                }
            }

            protected override void HandleSaveInstanceStateCalled(object sender, MvxValueEventArgs<Bundle> bundleArgs)
            {
                if (!FragmentView.GetType().HasOurMvxOwnedViewModelFragmentAttribute())
                {
                    return;
                }

                var saveStateBundle = FragmentView.CreateSaveStateBundle();
                if (saveStateBundle != null)
                {
                    IMvxSavedStateConverter converter;
                    if (!Mvx.IoCProvider.TryResolve(out converter))
                    {
                        MvxTrace.Warn("Saved state converter not available - saving state will be hard");
                    }
                    else
                    {
                        // Writes into the bundle that Android will keep for the fragment.
                        converter.Write(bundleArgs.Value, saveStateBundle);
                    }
                }

                // Resolve is used instead of TryResolve, so this requires a registered cache.
                // Caching happens even when there was no state to save.
                var cache = Mvx.IoCProvider.Resolve<IMvxMultipleViewModelCache>();
                cache.Cache(FragmentView.ViewModel, FragmentView.UniqueImmutableCacheTag);
            }
        }
    }
}
