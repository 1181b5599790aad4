namespace Lorvinix.Mobile.ViewModels
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Libronix.Utility;
    using Libronix.Utility.Logging;
    using MvvmCross.Commands;

    /// <summary>
    /// Base class for view models that render a web page in a web view.
    /// </summary>
    public abstract class WebViewModelBase<TParams> : ViewModelBase<TParams> where TParams : class
    {
        /// <summary>
        /// Name of <see cref="RequestedUri"/> property.
        /// </summary>
        public static string RequestedUriProperty = "RequestedUri";

        /// <summary>
        /// Name of <see cref="ActualUri" /> property.
        /// </summary>
        public static string ActualUriProperty = "ActualUri";

        /// <summary>
        /// Name of <see cref="Title"/> property.
        /// </summary>
        public static string TitleProperty = "Title";

        /// <summary>
        /// Name of <see cref="IsLoading"/> property.
        /// </summary>
        public static string IsLoadingProperty = "IsLoading";

        /// <summary>
        /// Name of <see cref="ShowLoading"/> property.
        /// </summary>
        public static string ShowLoadingProperty = "ShowLoading";

        /// <summary>
        /// Name of <see cref="HasError"/> property.
        /// </summary>
        public static string HasErrorProperty = "HasError";

        /// <summary>
        /// Name of event fired when <see cref="NavigateForward"/> is called.
        /// </summary>
        public static string NavigateForwardRequestedEvent = "NavigateForwardRequested";

        /// <summary>
        /// Name of event fired when <see cref="NavigateBack"/> is called.
        /// </summary>
        public static string NavigateBackRequestedEvent = "NavigateBackRequested";

        /// <summary>
        /// Name of event fired when <see cref="Reload"/> is called.
        /// </summary>
        public static string ReloadRequestedEvent = "ReloadRequested";

        private static readonly Logger Log = LogManager.GetLogger(typeof(WebViewModelBase<TParams>).Name);
        private readonly DelayedTaskCaller m_stopShowLoading;
        private Uri m_requestedUri;
        private Uri m_loadingRequestedUri;
        private Uri m_actualUri;
        private string m_title;
        private bool m_isLoading;
        private bool m_showLoading;
        private bool m_hasError;
        private bool m_shouldLoadTitle;
        private MvxCommand m_navigateForwardCommand;
        private MvxCommand m_navigateBackCommand;
        private MvxCommand m_reloadCommand;

        /// <summary>
        /// Initializes an instance of <see cref="WebViewModelBase{TParams}"/>.
        /// </summary>
        protected WebViewModelBase()
        {
            // Hides the loading indicator 500 ms after loading stops, which avoids flicker when a
            // new load starts quickly. The callback runs on the synchronization context of the
            // thread that built this object.
            m_stopShowLoading = new DelayedTaskCaller(
                TimeSpan.FromMilliseconds(500),
                () =>
                {
                    // Writes the field and raises the change directly, because the ShowLoading
                    // setter would only schedule this callback again.
                    m_showLoading = false;
                    RaisePropertyChanged(ShowLoadingProperty);
                },
                TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Uri that was requested.
        /// </summary>
        public Uri RequestedUri
        {
            get { return m_requestedUri; }
        }

        /// <summary>
        /// Uri that was actually loaded.
        /// </summary>
        public Uri ActualUri
        {
            get { return m_actualUri; }
            set
            {
                Log.Info("Setting ActualUri to {0}, requested = {1}", value, m_requestedUri);
                // The requested address is cleared only when the view has reported loading that
                // same request. Otherwise a newer RequestUri made while an older page was still
                // loading would be lost.
                if (m_loadingRequestedUri != null && m_loadingRequestedUri == m_requestedUri)
                {
                    Log.Info("Clearing requested uri");
                    SetPropertyField(RequestedUriProperty, null, ref m_requestedUri);
                    // Resetting this stops a later ActualUri change from clearing a RequestedUri
                    // that was set after this load.
                    m_loadingRequestedUri = null;
                }

                SetPropertyField(ActualUriProperty, value, ref m_actualUri);
            }
        }

        /// <summary>
        /// Title of the web page.
        /// </summary>
        public string Title
        {
            get
            {
                // If the title needs to be loaded, let's load it
                if (m_shouldLoadTitle && !m_isLoading && !m_hasError)
                {
                    m_title = EvaluateScript("document.title");
                    m_shouldLoadTitle = false;
                }

                // A null title falls back to the loading text while loading, and to an empty
                // string otherwise.
                return m_title ?? (m_isLoading ? OurResources.BrowserLoadingTitle : "");
            }

            set { SetPropertyField(TitleProperty, value, ref m_title); }
        }

        /// <summary>
        /// Whether the page is loading.
        /// </summary>
        public bool IsLoading
        {
            get { return m_isLoading; }
            set
            {
                // ShowLoading is set even when IsLoading does not change, so a repeated true still
                // cancels any pending hide.
                var changed = SetPropertyField(IsLoadingProperty, value, ref m_isLoading);
                ShowLoading = value;

                if (changed)
                {
                    // True only when loading has just ended and there is no error. That is the
                    // moment a title can be read and the page counts as finished.
                    var titleVisibilityChanged = !m_isLoading && !m_hasError;
                    if (titleVisibilityChanged && m_title == null)
                    {
                        // Only a null title is fetched from the page, so a title that was set
                        // explicitly is kept.
                        m_shouldLoadTitle = true;
                    }

                    // Raised on every change, because the fallback text in Title depends on the
                    // loading state.
                    RaisePropertyChanged(TitleProperty);

                    if (titleVisibilityChanged)
                    {
                        FinishedLoading();
                    }
                }
            }
        }

        /// <summary>
        /// Whether the loading indicator should be shown.
        /// </summary>
        public bool ShowLoading
        {
            get { return m_showLoading; }
            private set
            {
                if (value)
                {
                    // A pending hide must be cancelled; otherwise it would turn the indicator off
                    // in the middle of a new load.
                    m_stopShowLoading.Cancel();
                    SetPropertyField(ShowLoadingProperty, true, ref m_showLoading);
                }
                else if (m_showLoading)
                {
                    // A false value only schedules the hide, and nothing is scheduled when the
                    // indicator is already off.
                    m_stopShowLoading.CallSoon();
                }
            }
        }

        /// <summary>
        /// Whether the error view is shown.
        /// </summary>
        public bool HasError
        {
            get { return m_hasError; }
            set { SetPropertyField(HasErrorProperty, value, ref m_hasError); }
        }

        /// <summary>
        /// Command that navigates forward in the navigation history.
        /// </summary>
        public ICommand NavigateForwardCommand
        {
            get
            {
                return m_navigateForwardCommand ?? (m_navigateForwardCommand = new MvxCommand(NavigateForward));
            }
        }

        /// <summary>
        /// Command that goes back one step in the navigation history.
        /// </summary>
        public ICommand NavigateBackCommand
        {
            get
            {
                return m_navigateBackCommand ?? (m_navigateBackCommand = new MvxCommand(NavigateBack));
            }
        }

        /// <summary>
        /// Command that reloads the last loaded page.
        /// </summary>
        public ICommand ReloadCommand
        {
            get
            {
                return m_reloadCommand ?? (m_reloadCommand = new MvxCommand(Reload));
            }
        }

        /// <summary>
        /// Delegate to evaluate javascript on the view.
        /// </summary>
        public Func<string, string> ScriptEvaluator { get; set; }

        /// <summary>
        /// Delegate to execute javascript on the view.
        /// </summary>
        public Action<string> ScriptExecutor { get; set; }

        /// <summary>
        /// Event that fires when <see cref="NavigateForward"/> is called.
        /// </summary>
        public event EventHandler<NavigationStatusEventArgs> NavigateForwardRequested;

        /// <summary>
        /// Event that fires when <see cref="NavigateBack"/> is called.
        /// </summary>
        public event EventHandler<NavigationStatusEventArgs> NavigateBackRequested;

        /// <summary>
        /// Event that fires when <see cref="Reload"/> is called.
        /// </summary>
        public event EventHandler ReloadRequested;

        /// <summary>
        /// Requests to set the Uri on the web page being rendered. Does not guarantee that the Uri will be loaded.
        /// </summary>
        public void RequestUri(Uri uri)
        {
            Log.Info("Requesting to set uri to {0}, actual = {1}", uri, m_actualUri);
            // Skips the change only when uri matches both the requested and the loaded address.
            // Equality here is Uri value equality, so requesting the page already shown does
            // nothing.
            if (uri != m_requestedUri ||
                uri != m_actualUri)
            {
                m_requestedUri = uri;
                RaisePropertyChanged(RequestedUriProperty);
            }
        }

        /// <summary>
        /// To be called by the view when it decides to load the current <see cref="RequestedUri"/>.
        /// </summary>
        public void OnLoadingRequestedUri()
        {
            Log.Info("OnLoadingRequestedUri, requested = {0}", m_requestedUri);
            // ActualUri compares against this snapshot to decide whether the load it reports
            // belongs to the current request.
            m_loadingRequestedUri = m_requestedUri;
        }

        /// <summary>
        /// Triggers navigation forward. Fires <see cref="NavigateForwardRequested"/>.
        /// </summary>
        public void NavigateForward()
        {
            NavigateForwardCore();
        }

        /// <summary>
        /// Triggers navigation forward. Fires <see cref="NavigateForwardRequested"/>.
        /// </summary>
        /// <returns>true if the navigation was handled.</returns>
        public bool NavigateForwardWithStatus()
        {
            return NavigateForwardCore();
        }

        /// <summary>
        /// Triggers navigation back. Fires <see cref="NavigateBackRequested"/>.
        /// </summary>
        public void NavigateBack()
        {
            NavigateBackCore();
        }

        /// <summary>
        /// Triggers navigation back. Fires <see cref="NavigateBackRequested"/>.
        /// </summary>
        /// <returns>true if the navigation was handled.</returns>
        public bool NavigateBackWithStatus()
        {
            return NavigateBackCore();
        }

        /// <summary>
        /// Reloads the last loaded page. Fires <see cref="ReloadRequested"/>.
        /// </summary>
        public void Reload()
        {
            ReloadCore();
        }

        /// <summary>
        /// To be called when the view receives a navigation request. Determines how the request should be handled.
        /// </summary>
        public NavigationRequestStatus HandleNavigationRequest(HttpMethod method, Uri uri, NavigationRequestType navigationRequestType)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }

            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            return HandleNavigationRequestCore(method, uri, navigationRequestType);
        }

        /// <summary>
        /// Calls the script evaluator with the given script.
        /// </summary>
        protected string EvaluateScript(string script)
        {
            // EvaluateScript returns null when no evaluator is attached, which leaves the Title
            // getter with its fallback.
            if (ScriptEvaluator != null)
            {
                return ScriptEvaluator(script);
            }

            Log.Warn("ScriptEvaluator not set");
            return null;
        }

        /// <summary>
        /// Calls the script executor with the given script.
        /// </summary>
        protected void ExecuteScript(string script)
        {
            if (ScriptExecutor != null)
            {
                ScriptExecutor(script);
            }
            else
            {
                Log.Warn("ScriptExecutor not set");
            }
        }

        /// <summary>
        /// Called when the view has finished loading <see cref="RequestedUri"/>. Default implementation does nothing.
        /// </summary>
        protected virtual void FinishedLoading()
        {
        }

        /// <summary>
        /// Called when the view receives a navigation request. Default implementation decides which link loads should be intercepted.
        /// </summary>
        protected virtual NavigationRequestStatus HandleNavigationRequestCore(HttpMethod method, Uri uri, NavigationRequestType navigationRequestType)
        {
            // GET requests to any scheme other than http and https (for example custom app links)
            // are marked Handled, so the web view does not load them. All other requests are left
            // to the web view.
            if (method == HttpMethod.Get &&
                uri.Scheme != "http" &&
                uri.Scheme != "https")
            {
                return NavigationRequestStatus.Handled;
            }
            else
            {
                return NavigationRequestStatus.NotHandled;
            }
        }

        /// <summary>
        /// Fires <see cref="NavigateForwardRequested"/>.
        /// </summary>
        protected virtual bool NavigateForwardCore()
        {
            // Success starts as true, so with no subscribers, or when no handler sets it to false,
            // the navigation counts as handled.
            var args = new NavigationStatusEventArgs { Success = true };
            NavigateForwardRequested.Raise(this, args);
            return args.Success;
        }

        /// <summary>
        /// Fires <see cref="NavigateBackRequested"/>.
        /// </summary>
        protected virtual bool NavigateBackCore()
        {
            var args = new NavigationStatusEventArgs { Success = true };
            NavigateBackRequested.Raise(this, args);
            return args.Success;
        }

        /// <summary>
        /// Fires <see cref="ReloadRequested"/>.
        /// </summary>
        protected virtual void ReloadCore()
        {
            ReloadRequested.Raise(this);
        }

        /// <summary>
        /// EventArgs for navigation events.
        /// </summary>
        public class NavigationStatusEventArgs : EventArgs
        {
            /// <summary>
            /// Indicates whether the navigation was successful.
            /// </summary>
            public bool Success;
        }
    }
}
