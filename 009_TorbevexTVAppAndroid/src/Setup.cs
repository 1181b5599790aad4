/*
 * Configures the MvvmCross Android app for either an Android TV (Leanback) device or a phone or
 * tablet, and supplies the small platform classes that configuration plugs into the IoC container.
 * The UI mode is read once in InitializeFirstChance and kept in a field; the analytics factory,
 * the view lookup filter and the reauthentication receiver all read that field later. Services are
 * registered in two waves: most in InitializeServices during first chance, and those needing
 * resolved dependencies or a live activity in InitializeLastChance. The helper classes log
 * navigation, refresh lists after a details screen closes, turn view-model caching off, send
 * analytics hits and turn media route callbacks into events.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Gms.Analytics;
using Android.Gms.Cast.Framework;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Media;
using Android.Support.V7.Widget;
using Torbevex.TVApp.Android.Views;
using Torbevex.TVApp.Core;
using OurResources = Torbevex.TVApp.Core.OurResources;
using Torbevex.TVApp.Core.Amplitude;
using Torbevex.TVApp.Core.ViewModels;
using Torbevex.TVApp.Core.ViewModels.Main;
using Libronix.Utility;
using Libronix.Utility.Logging;
using Libronix.Utility.Platform;
using Lorvinix.Mobile;
using Lorvinix.Mobile.Accounts.ViewModels;
using Lorvinix.Mobile.Accounts;
using Lorvinix.Mobile.Accounts.ViewModels.Android;
using Lorvinix.Mobile.Accounts.ViewModels.Android.Reauthentication;
using Lorvinix.Mobile.Android;
using Lorvinix.Mobile.Android.Utility.NetworkConnectivity;
using Lorvinix.Mobile.ViewModels;
using Lorvinix.Mobile.ViewModels.Android;
using Lorvinix.Mobile.ViewModels.Browser;
using Lorvinix.Mobile.ViewModels.Services;
using Lorvinix.Mobile.ViewModels.Util;
using MvvmCross;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Plugin.Visibility;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;

namespace Torbevex.TVApp.Android
{
    public class Setup : MvxAppCompatSetup
    {
        public Setup()
        {
            // The logger factory is installed in the constructor so that every later setup step
            // that logs already has an Android-backed logger behind LogManager.
            LogManager.Initialize(logger => new AndroidLogger(logger));
            Log.Info($"Creating Setup");
        }

        public override void InitializePrimary()
        {
            base.InitializePrimary();
            Log.Info($"{nameof(InitializePrimary)}");
        }

        protected override IMvxApplication CreateApp()
        {
            Log.Info($"{nameof(CreateApp)}");
            return new AppModel();
        }

        protected override MvxAndroidLifetimeMonitor CreateLifetimeMonitor()
        {
            return AndroidSetupUtility.CreateLifetimeMonitor();
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            IMvxAndroidViewPresenter presenter = null;
            // The presenter is chosen from the Leanback package feature, not from the UI mode
            // field, which is not yet set when this runs in the normal setup order.
            if (Application.Context.PackageManager.HasSystemFeature(global::Android.Content.PM.PackageManager.FeatureLeanback))
            {
                presenter = new LeanbackViewPresenter(AndroidViewAssemblies);
            }
            else
            {
                presenter = new OurViewPresenter(AndroidViewAssemblies);
            }

            // Registering the chosen instance means any code that resolves
            // IMvxAndroidViewPresenter gets this same presenter rather than a fresh one.
            Mvx.IoCProvider.RegisterSingleton<IMvxAndroidViewPresenter>(presenter);
            return presenter;
        }

        protected override void InitializeFirstChance()
        {
            base.InitializeFirstChance();

            Log.Info($"{nameof(InitializeFirstChance)}");

            // Determine the current UI mode type.
            UiModeManager uiModeManager = (UiModeManager)ApplicationContext.GetSystemService(Context.UiModeService);
            // This field must be set before InitializeServices runs, because the analytics factory
            // registered there reads it, as do the lookup filter and the reauthentication
            // receiver.
            m_currentUiModeType = uiModeManager.CurrentModeType;

            // Services are registered before the configuration assembly is added and before the
            // shared utility's first-chance step, which may resolve some of them.
            InitializeServices();

            // Configuration stuff
            ConfigurationLocator.RegisterConfigurationAssembly(typeof(AppModel).Assembly.GetName());

            AndroidSetupUtility.InitializeFirstChance(this);
        }

        protected void InitializeServices()
        {
            Log.Info($"{nameof(InitializeServices)}");

            AndroidSetupUtility.InitializePlatformServices(this);
            AccountsAndroidSetupUtility.InitializePlatformServices(this);

            // Both caches are no-op implementations, so view models are never handed back from a
            // cache: GetAndClear always yields null or default and a fresh view model is built
            // instead.
            Mvx.IoCProvider.RegisterSingleton<IMvxSingleViewModelCache>(new OurSingleViewModelCache());
            Mvx.IoCProvider.RegisterSingleton<IMvxMultipleViewModelCache>(new OurMultipleViewModelCache());

            // HACK: this should not be in framework (makes framework melt when not registered)
            Mvx.IoCProvider.RegisterSingleton(new KidsModeService());

            // Registered through a factory rather than an instance, so the ProductManager is built
            // by the lambda and not here during setup.
            Mvx.IoCProvider.RegisterSingleton<ProductManagerBase>(() => new ProductManager(true));

            // Register the main feature list provider
            Mvx.IoCProvider.RegisterType<IMainFeatureListProvider, PlatformMainFeatureListProvider>();

            // Lazy registration defers building the connectivity service until something first
            // asks for it.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<INetworkConnectivityService, NetworkConnectivityService>();

            // Set up the analytics service
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<AnalyticsService>(() => new GAAnalyticsService(m_currentUiModeType));

            Mvx.IoCProvider.CallbackWhenRegistered<IMvxMessenger>(
                messenger =>
                {
                });

            // Amplitude Service
            AmplitudeClient.SetPlatform("Android");
            AmplitudeClient.SetOperatingSystem("Android");
            // The ?? "" guards mean each Amplitude device field receives an empty string rather
            // than null when the platform leaves a Build value unset.
            AmplitudeClient.SetOperatingSystemVersion(global::Android.OS.Build.VERSION.Release ?? "");
            AmplitudeClient.SetDeviceModel(global::Android.OS.Build.Model ?? "");
            AmplitudeClient.SetDeviceManufacturer(global::Android.OS.Build.Manufacturer ?? "");
        }

        protected override IDictionary<Type, Type> InitializeLookupDictionary()
        {
            // Under an Android TV, the UiMode is UI_MODE_TYPE_TELEVISION.  For some reason, we also
            // cannot compare using UiModeManager.DEFAULT_UI_MODE_TYPE, because it's set to 0, which
            // indicates an "undefined UI mode", and not the "normal UI mode".  Since we can't tell for
            // sure, we'll just assume that if it's not UI_MODE_TYPE_TELEVISION that it's
            // the "normal UI mode" (whatever it is).
            bool isAndroidTv = false;
            // Only the exact television mode counts as TV; every other value, including an
            // undefined mode, takes the mobile path.
            if (m_currentUiModeType == UiMode.TypeTelevision)
                isAndroidTv = true;

            // Each candidate view type is mapped to its view model type by the registered finder;
            // types it cannot map return null and are skipped.
            var viewModelTypeFinder = Mvx.IoCProvider.Resolve<IMvxViewModelTypeFinder>();

            var pairs = new List<KeyValuePair<Type, Type>>();

            // View types come from every view assembly, so the namespace filter below is the only
            // thing keeping Leanback and mobile views for the same view model apart.
            foreach (var type in GetViewAssemblies()
                .SelectMany(assembly => assembly.ExceptionSafeGetTypes()))
            {
                var viewModelType = viewModelTypeFinder.FindTypeOrNull(type);
                if (viewModelType == null)
                    continue;

                if (isAndroidTv)
                {
                    // For Android TV, we only want to find views that are in the Namespace of LeanbackViews.
                    // Since we don't know if it will be in "Torbevex.TVApp.Android.LeanbackViews" or
                    // "Lorvinix.Mobile.Accounts.ViewModels.Android.LeanbackViews", we should just look for reversed
                    // to "LeanbackViews."
                    if (type.Namespace.Contains("LeanbackViews"))
                        pairs.Add(new KeyValuePair<Type, Type>(viewModelType, type));
                }
                else
                {
                    // If this is not an Android TV, we don't want LeanbackViews.
                    if (!(type.Namespace.Contains("LeanbackViews")))
                        pairs.Add(new KeyValuePair<Type, Type>(viewModelType, type));
                }
            }

            // ToDictionary throws ArgumentException on a repeated key, so after filtering each
            // view model type must be matched by exactly one view type for the current device
            // kind.
            var viewTypesByViewModelType = pairs.ToDictionary(x => x.Key, v => v.Value);

            if (viewTypesByViewModelType == null)
                return null;

            return viewTypesByViewModelType;
        }

        protected override void InitializeLastChance()
        {
            base.InitializeLastChance();

            // This is the last chance for IoC registrations - it's more likely to be safe for delayed
            // registrations after plugins etc are loaded
            Mvx.IoCProvider.RegisterSingleton<Com.Android.Volley.Toolbox.ImageLoader>(CreateImageLoader);

            Mvx.IoCProvider.RegisterSingleton<IStringResourcesService>(new StringResourceService());

            // Credentials the services no longer accept (a 401) bring the person back to sign in.
            UserReauthenticationServiceProvider.RegisterService(new AndroidUserReauthenticationService(Mvx.IoCProvider.Resolve<AuthenticationManager>()));
            // The receiver is registered with the local broadcast manager, so it only hears
            // reauthenticate intents sent within this app; the TV flag it receives is computed
            // from the same UI mode as the lookup filter.
            global::Android.Support.V4.Content.LocalBroadcastManager.GetInstance(ApplicationContext).RegisterReceiver(
                new ReauthenticateReceiver(m_currentUiModeType == UiMode.TypeTelevision), new IntentFilter(AndroidUserReauthenticationService.ActionReauthenticate));
        }

        public override IEnumerable<Assembly> GetViewModelAssemblies()
        {
            // The base assemblies are extended with those of the sign-in, main and browser view
            // models; Distinct drops an assembly that appears twice, for example when two of these
            // types share one assembly.
            var assemblies = base.GetViewModelAssemblies().ToList();

            assemblies.Add(typeof(SignInViewModel).Assembly);

            assemblies.Add(typeof(MainViewModel).Assembly);

            assemblies.Add(typeof(BrowserViewModel).Assembly);

            return assemblies.Distinct().ToArray();
        }

        public override IEnumerable<Assembly> GetViewAssemblies()
        {
            // The accounts package's view assemblies and this app's assembly are added, so
            // InitializeLookupDictionary scans views from both.
            var assemblies = base.GetViewAssemblies().ToList();

            assemblies.AddRange(AccountsAndroidSetupUtility.GetViewAssemblies());

            assemblies.Add(typeof(Torbevex.TVApp.Android.Views.MainActivity).Assembly);

            return assemblies.Distinct().ToArray();
        }

        protected override IEnumerable<Assembly> AndroidViewAssemblies
        {
            get
            {
                var assemblyList = base.AndroidViewAssemblies.ToList();

                // The RecyclerView assembly is added so the presenter and view inflation can find
                // that support widget type by name.
                assemblyList.Add(typeof(RecyclerView).Assembly);
                return assemblyList.Distinct().ToList();
            }
        }

        protected override IEnumerable<Assembly> ValueConverterAssemblies
        {
            get
            {
                var list = base.ValueConverterAssemblies.ToList();
                // Adding the Visibility plugin assembly makes its value converters available to
                // bindings.
                list.Add(typeof(MvxVisibilityValueConverter).Assembly);
                return list.Distinct().ToList();
            }
        }

        private Com.Android.Volley.Toolbox.ImageLoader CreateImageLoader()
        {
            Com.Android.Volley.Toolbox.ImageLoader imageLoader = null;
            var currentTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
            // With no current top activity the factory returns null, and that null is what the
            // singleton registration holds.
            if (currentTopActivity.Activity != null)
                imageLoader = new Com.Android.Volley.Toolbox.ImageLoader(Com.Android.Volley.Toolbox.Volley.NewRequestQueue(currentTopActivity.Activity), new NoCache());
            return imageLoader;
        }

        /// <summary>
        /// NoCache makes every bitmap lookup a miss and discards every bitmap offered, so Volley
        /// fetches each image through its request queue on every request.
        /// </summary>
        private class NoCache : Java.Lang.Object, Com.Android.Volley.Toolbox.ImageLoader.IImageCache
        {
            public global::Android.Graphics.Bitmap GetBitmap(string url)
            {
                return null;
            }

            public void PutBitmap(string url, global::Android.Graphics.Bitmap bitmap)
            {
            }
        }

        /// <summary>
        /// A static logger is shared by every Setup instance and is named after the class.
        /// </summary>
        private static readonly Logger Log = LogManager.GetLogger(nameof(Setup));

        private global::Android.Content.Res.UiMode m_currentUiModeType;
    }

    public class PlatformMainFeatureListProvider : IMainFeatureListProvider
    {
        public System.Collections.ObjectModel.ReadOnlyCollection<MainFeature> SupportedFeatures => s_features;

        private static readonly System.Collections.ObjectModel.ReadOnlyCollection<MainFeature> s_features;

        /// <summary>
        /// The order of the list is the order exposed to callers: Home, Settings, then
        /// Search.
        /// </summary>
        static PlatformMainFeatureListProvider()
        {
            var features = new List<MainFeature>();
            features.Add(MainFeature.Home);
            features.Add(MainFeature.Settings);
            features.Add(MainFeature.Search);
            s_features = features.ToReadOnlyCollection();
        }
    }

    public class StringResourceService : IStringResourcesService
    {
        /// <summary>
        /// The resources wrap OurResources.ResourceManager, so strings resolve through the core
        /// project's resource tables for the current culture.
        /// </summary>
        public StringResources StringResources => m_resources;
        private readonly StringResources m_resources;

        public StringResourceService()
        {
            m_resources = new StringResources(OurResources.ResourceManager);
        }
    }

    public class OurViewPresenter : MvxAndroidViewPresenter
    {
        public OurViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
            : base(androidViewAssemblies)
        {

        }

        public override Task<bool> Show(MvxViewModelRequest request)
        {
            // Each navigation request is logged with its view model type before the base presenter
            // handles it.
            Log.Info($"OurPresenter.{nameof(Show)}({request.ViewModelType})");
            return base.Show(request);
        }

        public override Task<bool> Close(IMvxViewModel viewModel)
        {
            // Closing an item details screen may have changed watchlist or viewing state, so
            // reload messages for both lists are published before the close is handed to the base
            // presenter; every other view model closes with no messages.
            if (viewModel is ItemDetailsViewModel)
            {
                var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                messenger.Publish(new ReloadWatchlistMessage(this));
                messenger.Publish(new ReloadRecentlyWatchedMessage(this));
                return base.Close(viewModel);
            }
            else
            {
                return base.Close(viewModel);
            }
        }

        /// <summary>
        /// This logger is named after Setup, so presenter log lines appear under the Setup logger
        /// name.
        /// </summary>
        private static readonly Logger Log = LogManager.GetLogger(nameof(Setup));
    }

    public class OurSingleViewModelCache : IMvxSingleViewModelCache
    {
        public void Cache(IMvxViewModel toCache, Bundle bundle)
        {
        }

        public IMvxViewModel GetAndClear(Bundle bundle)
        {
            return null;
        }
    }

    public class OurMultipleViewModelCache : IMvxMultipleViewModelCache
    {
        public void Cache(IMvxViewModel toCache)
        {

        }

        /// <summary>
        /// Every Cache overload discards its view model, and every GetAndClear overload returns
        /// null or default regardless of type or tag.
        /// </summary>
        public void Cache(IMvxViewModel toCache, string viewModelTag = "singleInstanceCache")
        {
        }

        public IMvxViewModel GetAndClear(Type viewModelType, string viewModelTag = "singleInstanceCache")
        {
            return null;
        }

        public T GetAndClear<T>(string viewModelTag = "singleInstanceCache")
            where T : IMvxViewModel
        {
            return default(T);
        }

        public IMvxViewModel GetAndClear(Type viewModelType)
        {
            return null;
        }

        public T GetAndClear<T>()
            where T : IMvxViewModel
        {
            return default(T);
        }
    }

    /// <summary>
    /// The adapter turns MediaRouter callback overrides into .NET events, passing the router as
    /// sender and the route wrapped in GenericEventArgs; the null-conditional invoke makes each
    /// callback a no-op when nothing is subscribed.
    /// </summary>
    public class MediaRouterCallbackAdapter : MediaRouter.Callback
    {
        /// <summary>
        /// Raised when a route is added to the associated media router.
        /// </summary>
        public event EventHandler<GenericEventArgs<MediaRouter.RouteInfo>> RouteAdded;

        /// <summary>
        /// Raised when a route is removed from the associated media router.
        /// </summary>
        public event EventHandler<GenericEventArgs<MediaRouter.RouteInfo>> RouteRemoved;

        /// <summary>
        /// Raised when a route's properties have changed.
        /// </summary>
        public event EventHandler<GenericEventArgs<MediaRouter.RouteInfo>> RouteChanged;

        /// <summary>
        /// Raised when the given route has become selected in the associated media router.
        /// </summary>
        public event EventHandler<GenericEventArgs<MediaRouter.RouteInfo>> RouteSelected;

        /// <summary>
        /// Raised when the given route is no longer selected in the associated media router.
        /// </summary>
        public event EventHandler<GenericEventArgs<MediaRouter.RouteInfo>> RouteUnselected;

        /// <summary>
        /// Called when a route is added.
        /// </summary>
        public override void OnRouteAdded(MediaRouter router, MediaRouter.RouteInfo route)
        {
            RouteAdded?.Invoke(router, new GenericEventArgs<MediaRouter.RouteInfo>(route));
        }

        /// <summary>
        /// Called when a route is removed.
        /// </summary>
        public override void OnRouteRemoved(MediaRouter router, MediaRouter.RouteInfo route)
        {
            RouteRemoved?.Invoke(router, new GenericEventArgs<MediaRouter.RouteInfo>(route));
        }

        /// <summary>
        /// Called when a route's properties change.
        /// </summary>
        public override void OnRouteChanged(MediaRouter router, MediaRouter.RouteInfo route)
        {
            RouteChanged?.Invoke(router, new GenericEventArgs<MediaRouter.RouteInfo>(route));
        }
        /// <summary>
        /// Called when a route has become selected and it becomes the active route.
        /// </summary>
        public override void OnRouteSelected(MediaRouter router, MediaRouter.RouteInfo route)
        {
            RouteSelected?.Invoke(router, new GenericEventArgs<MediaRouter.RouteInfo>(route));
        }
        /// <summary>
        /// Called when the currently active route was unselected.
        /// </summary>
        public override void OnRouteUnselected(MediaRouter router, MediaRouter.RouteInfo route)
        {
            RouteUnselected?.Invoke(router, new GenericEventArgs<MediaRouter.RouteInfo>(route));
        }
    }

    /// <summary>
    /// Implementation of <see cref="AnalyticsService"/> that communicates with the Android Google Analytics SDK.
    /// </summary>
    public class GAAnalyticsService : AnalyticsService
    {
        public GAAnalyticsService(global::Android.Content.Res.UiMode currentMode)
        {
            var analytics = GoogleAnalytics.GetInstance(global::Android.App.Application.Context);
            // DispatchInterval comes from the base service and the int cast truncates fractional
            // seconds, for example 90.5 seconds becomes a local dispatch period of 90.
            analytics.SetLocalDispatchPeriod((int)DispatchInterval.TotalSeconds);

            // Initialize tracker
            m_tracker = analytics.NewTracker(Core.ProductConfiguration.Instance.GoogleAnalyticsTrackingId);
            // Custom dimension 1 tags every hit with the device kind, using the same television
            // test as the rest of setup.
            if (currentMode == global::Android.Content.Res.UiMode.TypeTelevision)
            {
                m_tracker.Set("&cd1", "Android TV");
            }
            else
            {
                m_tracker.Set("&cd1", "Mobile - Android");
            }
        }

        protected override void SetParameterCore(string key, string value)
        {
            // Parameters are set on the tracker, not on a single hit, so they persist and are
            // attached to every later hit until overwritten.
            m_tracker.Set(key, value);
        }


        protected override void SendScreenViewCore(string page, string title)
        {
            // Page, title and screen name are stored on the tracker first, because the screen view
            // builder adds no fields of its own and the hit picks them up from the tracker.
            m_tracker.SetPage(page);
            m_tracker.SetTitle(title);
            m_tracker.SetScreenName(title);
            m_tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
        }

        protected override void SendEventCore(string category, string action, string label, int value)
        {
            // Category, action, label and value all go into a single event hit; the value is
            // always set, so callers with no meaningful value still send one.
            HitBuilders.EventBuilder builder = new HitBuilders.EventBuilder(category, action);
            builder.SetLabel(label);
            builder.SetValue(value);
            m_tracker.Send(builder.Build());
        }

        private readonly Tracker m_tracker;

    }
}
