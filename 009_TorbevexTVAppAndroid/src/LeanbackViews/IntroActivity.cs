using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Torbevex.TVApp.Core.ViewModels;
using Libronix.Utility;
using Libronix.Utility.Logging;
using Libronix.Utility.Net;
using Lorvinix.AccountServices.OAuth.Client.Client;
using Lorvinix.AccountServices.OAuth.Client.Dtos;
using Lorvinix.AccountServices.V1.Client.Dtos.Users;
using UserDto = Lorvinix.AccountServices.V1.Client.Dtos.Users.UserDto;
using Lorvinix.Mobile;
using Lorvinix.Mobile.Accounts;
using Lorvinix.Mobile.ViewModels;
using Lorvinix.Mobile.ViewModels.Util;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Torbevex.TVApp.Android.LeanbackViews
{
	[Activity(Theme = "@style/Theme.Leanback", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
	public class IntroActivity : MvxFragmentActivity
	{
		public new IntroViewModel ViewModel
		{
			get { return (IntroViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		public override void OnBackPressed()
		{
			// if we are going back to the first fragment, pop backstack so we don't end up with the welcome fragment being displayed
			if (SupportFragmentManager.BackStackEntryCount == 1)
				SupportFragmentManager.PopBackStack();

			base.OnBackPressed();
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.LeanbackIntro);
			m_mainThreadDispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadDispatcher>();
			var authenticationManagerSettings = CreateAuthenticationManagerSettings();
			m_oAuthClient = AuthenticationManagerSettingsUtility.CreateOAuthClient(authenticationManagerSettings);

			SupportFragmentManager.BackStackChanged += OnBackStackChanged;

			// After a restore the intro fragment already exists, so it is found again rather than
			// added; its choices are subscribed either way.
			if (savedInstanceState == null)
			{
				m_introGuidedStepFragment = new IntroGuidedStepFragment();
				global::Android.Support.V17.Leanback.App.GuidedStepSupportFragment.Add(SupportFragmentManager, m_introGuidedStepFragment);
			}
			else
			{
				m_introGuidedStepFragment = SupportFragmentManager.Fragments.OfType<IntroGuidedStepFragment>().FirstOrDefault();
			}

			if (m_introGuidedStepFragment != null)
			{
				m_disposables.Add(EventUtility.WeakSubscribe<IntroGuidedStepFragment>(m_introGuidedStepFragment, nameof(m_introGuidedStepFragment.SkipSelected), OnSkipSelected));
				m_disposables.Add(EventUtility.WeakSubscribe<IntroGuidedStepFragment>(m_introGuidedStepFragment, nameof(m_introGuidedStepFragment.SignInSelected), OnSignInSelected));
			}

			// create a timer to periodically retry getting access credentials using the current authentication code
			m_authCodeTimer = new System.Timers.Timer(1500);
			// The handler is attached here but the timer only runs between the code screen
			// becoming ready and the back stack emptying or the viewer continuing; Elapsed fires
			// on a thread-pool thread, so UI work is posted through the main thread dispatcher.
			m_authCodeTimer.Elapsed += AuthCodeTimer_Elapsed;
		}

		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			// Created here and added to in OnCreate, so OnCreate relies on the view model being
			// set before it subscribes; OnDestroy disposes all subscriptions together.
			m_disposables = new Disposables
			{
				EventUtility.WeakSubscribe<IntroViewModel>(ViewModel, nameof(IntroViewModel.ShowingNextViewModel), OnShowNextViewModel),
			};
		}
	
		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (m_authCodeTimer != null)
			{
				m_authCodeTimer.Elapsed -= AuthCodeTimer_Elapsed;
				m_authCodeTimer.Dispose();
				m_authCodeTimer = null;
			}

			DisposableUtility.Dispose(ref m_disposables);
		}

		/// <summary>
		/// An empty back stack means the viewer has left the sign-in steps, so polling stops and
		/// the old code is dropped, and reopening sign-in starts with a fresh code.
		/// </summary>
		private void OnBackStackChanged(object sender, EventArgs e)
		{
			if (SupportFragmentManager.BackStackEntryCount == 0)
			{
				StopAuthCodeTimer();
				m_authCode = null;
			}
		}

		private void OnShowNextViewModel(object sender, EventArgs e)
		{
			StartActivity(typeof(MainActivity));
		}

		private void OnSkipSelected(object sender, EventArgs e)
		{
			if (ViewModel.SkipCommand.CanExecute())
				ViewModel.SkipCommand.Execute();
		}

		private void OnSignInSelected(object sender, EventArgs e)
		{
			m_authCodeGuidedStepFragment = new AuthCodeGuidedStepFragment();
			global::Android.Support.V17.Leanback.App.GuidedStepSupportFragment.Add(SupportFragmentManager, m_authCodeGuidedStepFragment);

			m_disposables.Add(EventUtility.WeakSubscribe<AuthCodeGuidedStepFragment>(m_authCodeGuidedStepFragment, nameof(m_authCodeGuidedStepFragment.Ready), AuthCode_OnReady));
			m_disposables.Add(EventUtility.WeakSubscribe<AuthCodeGuidedStepFragment>(m_authCodeGuidedStepFragment, nameof(m_authCodeGuidedStepFragment.CancelSelected), AuthCode_OnCancel));
			m_disposables.Add(EventUtility.WeakSubscribe<AuthCodeGuidedStepFragment>(m_authCodeGuidedStepFragment, nameof(m_authCodeGuidedStepFragment.ContinueSelected), AuthCode_OnContinue));
		}

		private void UpdateAuthCodeDisplay()
		{
			if (m_authCodeGuidedStepFragment != null)
				m_authCodeGuidedStepFragment.UpdateAuthCode(m_authCode);
		}

		private void ShowAuthCodeSuccess()
		{
			if (m_authCodeGuidedStepFragment != null)
				m_authCodeGuidedStepFragment.ShowSuccess();
		}

		/// <summary>
		/// The code is requested as polling starts; ticks skip until it has arrived.
		/// </summary>
		private void AuthCode_OnReady(object sender, EventArgs e)
		{
			UpdateAuthCode();
			StartAuthCodeTimer();
		}

		private void AuthCode_OnCancel(object sender, EventArgs e)
		{
			SupportFragmentManager.PopBackStack();
		}

		/// <summary>
		/// Polling stops before leaving so no more sign-in requests are sent from this screen; the
		/// intro is done once signed in.
		/// </summary>
		private void AuthCode_OnContinue(object sender, EventArgs e)
		{
			StopAuthCodeTimer();
			StartActivity(typeof(MainActivity));
			Finish();
		}

		/// <summary>
		/// Runs every 1.5 seconds off the UI thread, one tick at a time. Once sign-in succeeds,
		/// later ticks do nothing, so the user is set only once even if the timer keeps firing.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void AuthCodeTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (m_authSuccess)
				return;

			// no auth code, don't update
			if (m_authCode == null)
				return;

			// A blocking network call on the timer thread; a slow reply holds the next tick back
			// until this one finishes.
			var indirectAuthenticationResult = m_oAuthClient.GetAccessCredentialsForIndirectAuthenticationKey(m_authCode);
			var userCredentials = indirectAuthenticationResult.Ok?.UserAccessCredentials;

			// Credentials arrive only after the code has been confirmed on another device; until
			// then each tick just asks again.
			if (userCredentials != null)
			{
				var authenticationManager = Mvx.IoCProvider.Resolve<AuthenticationManager>();

				try
				{
					var result = authenticationManager.SetSignedInUser(new UserDto { Id = userCredentials.UserId, Email = new PrivacyPairDto<string>("") }, true, userCredentials, "");
					Log.Info("AuthenticationManager.SetSignedInUser(UserDto, bool, UserAccessCredentialsDto, string) returned {0}".FormatInvariant(result));

					if (result)
					{
						m_authSuccess = true;
						m_mainThreadDispatcher.RequestMainThreadAction(ShowAuthCodeSuccess);
					}
				}
				catch (Exception ex)
				{
					Log.Error("{0}", ex);
				}
				// Returns after any attempt with credentials, so the expiry check below applies
				// only to replies without them.
				return;
			}

			// An expired code can never be confirmed, so a new one is requested and shown, and
			// polling continues with it.
			if (indirectAuthenticationResult.Ok is { IsKeyExpired: true })
			{
				// invalidate our stored code if the server has expired it
				m_authCode = null;
				UpdateAuthCode();
			}
		}

		/// <summary>
		/// The request runs off the UI thread. A failed request is logged and leaves the code null,
		/// which makes the timer skip its ticks until a new code is set.
		/// </summary>
		private async Task UpdateAuthCode()
		{
			try
			{
				var authKeyResponse = await Task.Run(() => m_oAuthClient.CreateIndirectAuthenticationKey());
				m_authCode = authKeyResponse.OK?.Key;
			}
			catch (WebServiceException ex)
			{
				Log.Error("{0}", ex);
			}
			// The display update must run on the main thread because this can be called from the
			// timer thread.
			m_mainThreadDispatcher.RequestMainThreadAction(UpdateAuthCodeDisplay);
		}

		private void StartAuthCodeTimer()
		{
			m_authCodeTimer.Start();
		}

		private void StopAuthCodeTimer()
		{
			m_authCodeTimer.Stop();
		}

		private static AuthenticationManagerSettings CreateAuthenticationManagerSettings()
		{
			var applicationInfo = Mvx.IoCProvider.Resolve<ApplicationInfo>();
			var consumerInfo = applicationInfo.GetConsumerInfo();

			return new AuthenticationManagerSettings
			{
				ApplicationName = applicationInfo.ApplicationName,
				ConsumerToken = consumerInfo.Token,
				ConsumerSecret = consumerInfo.Secret,
				UserAgent = applicationInfo.UserAgent,
				CookieManager = Mvx.IoCProvider.Resolve<CookieManager>()
			};
		}

		private static readonly Logger Log = LogManager.GetLogger(typeof(IntroActivity).Name);

		private AuthCodeGuidedStepFragment m_authCodeGuidedStepFragment;
		private IMvxMainThreadDispatcher m_mainThreadDispatcher;
		private IntroGuidedStepFragment m_introGuidedStepFragment;
		private string m_authCode;
		private Timer m_authCodeTimer;
		private bool m_authSuccess;
		private Disposables m_disposables;

		private OAuthClient m_oAuthClient;
	}
}
