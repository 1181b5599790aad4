namespace Torbevex.TVApp.Android
{
	public partial class Resource
	{
		public class Color
		{
			public const int app_background = 2131099648;
			public const int colorPrimary = 2131099649;
			public const int darkgrey = 2131099650;
			public const int details_rating = 2131099651;
			public const int details_rating_user = 2131099652;
			public const int detailsbackground = 2131099653;
			public const int goldStar = 2131099654;
			public const int greyStar = 2131099655;
			public const int rating_selected = 2131099656;
			public const int relatedHeaderColor = 2131099657;
			public const int theme_button = 2131099658;
			public const int theme_selected = 2131099659;
			public const int TorbevexTvTeal = 2131099660;
			public const int TransparentCharcoal = 2131099661;
			public const int tvapp_bg_kids = 2131099662;

			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color()
			{
			}
		}

		public class Dimension
		{
			public const int body_line_spacing = 2131165184;
			public const int carousel_item_spacing = 2131165185;
			public const int detail_title_container_top_padding = 2131165186;
			public const int title_line_spacing = 2131165187;
			public const int under_subtitle_baseline_margin = 2131165188;
			public const int under_title_baseline_margin = 2131165189;

			static Dimension()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Dimension()
			{
			}
		}

		public class Drawable
		{
			public const int Add = 2131230720;
			public const int AppIcon = 2131230721;
			public const int ic_action_search = 2131230722;
			public const int ic_action_settings = 2131230723;
			public const int icon = 2131230724;
			public const int KidsModeMainSettingImage = 2131230725;
			public const int logo_kids = 2131230726;
			public const int LogoKids = 2131230727;
			public const int LorvinixSplash = 2131230728;
			public const int plus_badge = 2131230729;
			public const int Remove = 2131230730;
			public const int Share = 2131230731;
			public const int SignInOutMainSettingImage = 2131230732;

			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable()
			{
			}
		}

		public class Id
		{
			public const int badge = 2131362048;
			public const int BadgeImage = 2131362049;
			public const int cancelButton = 2131362050;
			public const int cancelSearchButton = 2131362051;
			public const int categoriesNoNetworkText = 2131362052;
			public const int CategoriesRecyclerView = 2131362053;
			public const int CategoryTitle = 2131362054;
			public const int container_layout = 2131362055;
			public const int container_progress_bar = 2131362056;
			public const int content = 2131362057;
			public const int content_frame = 2131362058;
			public const int contentRecyclerView = 2131362059;
			public const int cover_image = 2131362060;
			public const int cover_image_view = 2131362061;
			public const int CoverImage = 2131362062;
			public const int coverImageView = 2131362063;
			public const int coverLayout = 2131362064;
			public const int descriptionText = 2131362065;
			public const int detail_body = 2131362066;
			public const int detail_rating_text_view = 2131362067;
			public const int detail_subtitle = 2131362068;
			public const int detail_title = 2131362069;
			public const int detailsList = 2131362070;
			public const int durationText = 2131362071;
			public const int introDevelopmentToolsLink = 2131362072;
			public const int introMessageContent = 2131362073;
			public const int introMessageTitle = 2131362074;
			public const int introRegisterButton = 2131362075;
			public const int introSignInButton = 2131362076;
			public const int introSkipButton = 2131362077;
			public const int ItemsRecyclerView = 2131362078;
			public const int labelLayout = 2131362079;
			public const int large_row_imageview = 2131362080;
			public const int lb_search_bar_speech_orb = 2131362081;
			public const int loading_indicator = 2131362082;
			public const int mainGroup = 2131362083;
			public const int maximizeButton = 2131362084;
			public const int media_route_button = 2131362085;
			public const int media_route_menu_item = 2131362086;
			public const int minimizeButton = 2131362087;
			public const int nextButton = 2131362088;
			public const int overlayLower = 2131362089;
			public const int overlayUpper = 2131362090;
			public const int pauseButton = 2131362091;
			public const int playButton = 2131362092;
			public const int price = 2131362093;
			public const int PriceText = 2131362094;
			public const int progress_bar = 2131362095;
			public const int progressBar = 2131362096;
			public const int purchaseButton = 2131362097;
			public const int purchaseLoadingIndicator = 2131362098;
			public const int rateButton = 2131362099;
			public const int rateNotNowButton = 2131362100;
			public const int ratingbar = 2131362101;
			public const int ratingBar = 2131362102;
			public const int ratingText = 2131362103;
			public const int remotePlaybackLabel = 2131362104;
			public const int rewindButton = 2131362105;
			public const int searchNoNetworkText = 2131362106;
			public const int searchNoResultsText = 2131362107;
			public const int searchText = 2131362108;
			public const int seekBar = 2131362109;
			public const int settingsAccountText = 2131362110;
			public const int settingsHelpButton = 2131362111;
			public const int settingsKidsModeCaption = 2131362112;
			public const int settingsKidsModeSwitch = 2131362113;
			public const int settingsNoNetworkText = 2131362114;
			public const int settingsPrivacyButton = 2131362115;
			public const int settingsRestorePurchasesButton = 2131362116;
			public const int settingsSignInOutButton = 2131362117;
			public const int settingsVersionText = 2131362118;
			public const int shareButton = 2131362119;
			public const int shareRatingButton = 2131362120;
			public const int shareRatingCancelButton = 2131362121;
			public const int small_row_title = 2131362122;
			public const int SubscriptionTab = 2131362123;
			public const int timeElapsed = 2131362124;
			public const int timeRemaining = 2131362125;
			public const int title = 2131362126;
			public const int titleText = 2131362127;
			public const int titleTextView = 2131362128;
			public const int videoPlaybackContainer = 2131362129;
			public const int videoView = 2131362130;
			public const int watchlistButton = 2131362131;
			public const int web_view = 2131362132;

			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id()
			{
			}
		}

		public class Integer
		{
			public const int columns = 2131492864;
			public const int details_fragment_body_max_lines = 2131492865;
			public const int details_fragment_body_max_lines_on_multiline_title = 2131492866;

			static Integer()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Integer()
			{
			}
		}

		public class Menu
		{
			public const int expanded_controller = 2131427328;

			static Menu()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Menu()
			{
			}
		}

		public class Layout
		{
			public const int abc_action_bar_title_item = 2131558400;
			public const int abc_action_bar_up_container = 2131558401;
			public const int abc_action_menu_item_layout = 2131558402;
			public const int abc_action_menu_layout = 2131558403;
			public const int abc_action_mode_bar = 2131558404;
			public const int abc_action_mode_close_item_material = 2131558405;
			public const int abc_activity_chooser_view = 2131558406;
			public const int abc_activity_chooser_view_list_item = 2131558407;
			public const int abc_alert_dialog_button_bar_material = 2131558408;
			public const int abc_alert_dialog_material = 2131558409;
			public const int abc_alert_dialog_title_material = 2131558410;
			public const int abc_cascading_menu_item_layout = 2131558411;
			public const int abc_dialog_title_material = 2131558412;
			public const int abc_expanded_menu_layout = 2131558413;
			public const int abc_list_menu_item_checkbox = 2131558414;
			public const int abc_list_menu_item_icon = 2131558415;
			public const int abc_list_menu_item_layout = 2131558416;
			public const int abc_list_menu_item_radio = 2131558417;
			public const int abc_popup_menu_header_item_layout = 2131558418;
			public const int abc_popup_menu_item_layout = 2131558419;
			public const int abc_screen_content_include = 2131558420;
			public const int abc_screen_simple = 2131558421;
			public const int abc_screen_simple_overlay_action_mode = 2131558422;
			public const int abc_screen_toolbar = 2131558423;
			public const int abc_search_dropdown_item_icons_2line = 2131558424;
			public const int abc_search_view = 2131558425;
			public const int abc_select_dialog_material = 2131558426;
			public const int abc_tooltip = 2131558427;
			public const int AuthenticationDialogView = 2131558428;
			public const int CastMenu = 2131558435;
			public const int cast_expanded_controller_activity = 2131558429;
			public const int cast_help_text = 2131558430;
			public const int cast_intro_overlay = 2131558431;
			public const int cast_mini_controller = 2131558432;
			public const int cast_tracks_chooser_dialog_layout = 2131558433;
			public const int cast_tracks_chooser_dialog_row_layout = 2131558434;
			public const int Categories = 2131558436;
			public const int Category = 2131558437;
			public const int CategoryListItem = 2131558438;
			public const int design_bottom_navigation_item = 2131558439;
			public const int design_bottom_sheet_dialog = 2131558440;
			public const int design_layout_snackbar = 2131558441;
			public const int design_layout_snackbar_include = 2131558442;
			public const int design_layout_tab_icon = 2131558443;
			public const int design_layout_tab_text = 2131558444;
			public const int design_menu_item_action_area = 2131558445;
			public const int design_navigation_item = 2131558446;
			public const int design_navigation_item_header = 2131558447;
			public const int design_navigation_item_separator = 2131558448;
			public const int design_navigation_item_subheader = 2131558449;
			public const int design_navigation_menu = 2131558450;
			public const int design_navigation_menu_item = 2131558451;
			public const int design_text_input_password_icon = 2131558452;
			public const int expand_button = 2131558453;
			public const int FragmentFlipperView = 2131558454;
			public const int Intro = 2131558455;
			public const int ItemDetails = 2131558456;
			public const int ItemDetailsHeader = 2131558457;
			public const int ItemDetailsListItem = 2131558458;
			public const int ItemDetailsListItemGroupHeader = 2131558459;
			public const int lb_action_1_line = 2131558460;
			public const int lb_action_2_lines = 2131558461;
			public const int lb_background_window = 2131558462;
			public const int lb_browse_fragment = 2131558463;
			public const int lb_browse_title = 2131558464;
			public const int lb_control_bar = 2131558465;
			public const int lb_control_button_primary = 2131558466;
			public const int lb_control_button_secondary = 2131558467;
			public const int lb_details_description = 2131558468;
			public const int lb_details_fragment = 2131558469;
			public const int lb_details_overview = 2131558470;
			public const int lb_divider = 2131558471;
			public const int lb_error_fragment = 2131558472;
			public const int lb_fullwidth_details_overview = 2131558473;
			public const int lb_fullwidth_details_overview_logo = 2131558474;
			public const int lb_guidance = 2131558475;
			public const int lb_guidedactions = 2131558476;
			public const int lb_guidedactions_datepicker_item = 2131558477;
			public const int lb_guidedactions_item = 2131558478;
			public const int lb_guidedbuttonactions = 2131558479;
			public const int lb_guidedstep_background = 2131558480;
			public const int lb_guidedstep_fragment = 2131558481;
			public const int lb_header = 2131558482;
			public const int lb_headers_fragment = 2131558483;
			public const int lb_image_card_view = 2131558484;
			public const int lb_image_card_view_themed_badge_left = 2131558485;
			public const int lb_image_card_view_themed_badge_right = 2131558486;
			public const int lb_image_card_view_themed_content = 2131558487;
			public const int lb_image_card_view_themed_title = 2131558488;
			public const int lb_list_row = 2131558489;
			public const int lb_list_row_hovercard = 2131558490;
			public const int lb_media_item_number_view_flipper = 2131558491;
			public const int lb_media_list_header = 2131558492;
			public const int lb_onboarding_fragment = 2131558493;
			public const int lb_picker = 2131558494;
			public const int lb_picker_column = 2131558495;
			public const int lb_picker_item = 2131558496;
			public const int lb_picker_separator = 2131558497;
			public const int lb_playback_controls = 2131558498;
			public const int lb_playback_controls_row = 2131558499;
			public const int lb_playback_fragment = 2131558500;
			public const int lb_playback_now_playing_bars = 2131558501;
			public const int lb_playback_transport_controls = 2131558502;
			public const int lb_playback_transport_controls_row = 2131558503;
			public const int lb_rows_fragment = 2131558508;
			public const int lb_row_container = 2131558504;
			public const int lb_row_header = 2131558505;
			public const int lb_row_media_item = 2131558506;
			public const int lb_row_media_item_action = 2131558507;
			public const int lb_search_bar = 2131558509;
			public const int lb_search_fragment = 2131558510;
			public const int lb_search_orb = 2131558511;
			public const int lb_section_header = 2131558512;
			public const int lb_shadow = 2131558513;
			public const int lb_speech_orb = 2131558514;
			public const int lb_title_view = 2131558515;
			public const int lb_vertical_grid = 2131558516;
			public const int lb_vertical_grid_fragment = 2131558517;
			public const int lb_video_surface = 2131558518;
			public const int LeanbackCategoryItem = 2131558529;
			public const int LeanbackIntro = 2131558530;
			public const int LeanbackItemDetailsDescription = 2131558531;
			public const int LeanbackItemDetailsListItem = 2131558532;
			public const int LeanbackMain = 2131558533;
			public const int LeanbackPurchaseConfirmationDialog = 2131558534;
			public const int LeanbackRatingDialog = 2131558535;
			public const int LeanbackShareRatingDialog = 2131558536;
			public const int LeanbackVideo = 2131558537;
			public const int leanback_list_preference_fragment = 2131558519;
			public const int leanback_list_preference_item_multi = 2131558520;
			public const int leanback_list_preference_item_single = 2131558521;
			public const int leanback_preference = 2131558522;
			public const int leanback_preferences_list = 2131558527;
			public const int leanback_preference_category = 2131558523;
			public const int leanback_preference_fragment = 2131558524;
			public const int leanback_preference_information = 2131558525;
			public const int leanback_preference_widget_seekbar = 2131558526;
			public const int leanback_settings_fragment = 2131558528;
			public const int Main = 2131558538;
			public const int mr_cast_dialog = 2131558539;
			public const int mr_cast_group_item = 2131558540;
			public const int mr_cast_group_volume_item = 2131558541;
			public const int mr_cast_media_metadata = 2131558542;
			public const int mr_cast_route_item = 2131558543;
			public const int mr_chooser_dialog = 2131558544;
			public const int mr_chooser_list_item = 2131558545;
			public const int mr_controller_material_dialog_b = 2131558546;
			public const int mr_controller_volume_item = 2131558547;
			public const int mr_dialog_header_item = 2131558548;
			public const int mr_picker_dialog = 2131558549;
			public const int mr_picker_route_item = 2131558550;
			public const int mr_playback_control = 2131558551;
			public const int mr_volume_control = 2131558552;
			public const int mtrl_layout_snackbar = 2131558553;
			public const int mtrl_layout_snackbar_include = 2131558554;
			public const int notification_action = 2131558555;
			public const int notification_action_tombstone = 2131558556;
			public const int notification_media_action = 2131558557;
			public const int notification_media_cancel_action = 2131558558;
			public const int notification_template_big_media = 2131558559;
			public const int notification_template_big_media_custom = 2131558560;
			public const int notification_template_big_media_narrow = 2131558561;
			public const int notification_template_big_media_narrow_custom = 2131558562;
			public const int notification_template_custom_big = 2131558563;
			public const int notification_template_icon_group = 2131558564;
			public const int notification_template_lines_media = 2131558565;
			public const int notification_template_media = 2131558566;
			public const int notification_template_media_custom = 2131558567;
			public const int notification_template_part_chronometer = 2131558568;
			public const int notification_template_part_time = 2131558569;
			public const int preference = 2131558570;
			public const int preference_category = 2131558571;
			public const int preference_category_material = 2131558572;
			public const int preference_dialog_edittext = 2131558573;
			public const int preference_dropdown = 2131558574;
			public const int preference_dropdown_material = 2131558575;
			public const int preference_information = 2131558576;
			public const int preference_information_material = 2131558577;
			public const int preference_list_fragment = 2131558578;
			public const int preference_material = 2131558579;
			public const int preference_recyclerview = 2131558580;
			public const int preference_widget_checkbox = 2131558581;
			public const int preference_widget_seekbar = 2131558582;
			public const int preference_widget_seekbar_material = 2131558583;
			public const int preference_widget_switch = 2131558584;
			public const int preference_widget_switch_compat = 2131558585;
			public const int PrivacyPolicy = 2131558586;
			public const int RatingDialog = 2131558587;
			public const int SearchResultItem = 2131558588;
			public const int SearchResults = 2131558589;
			public const int select_dialog_item_material = 2131558590;
			public const int select_dialog_multichoice_material = 2131558591;
			public const int select_dialog_singlechoice_material = 2131558592;
			public const int Settings = 2131558593;
			public const int ShareRatingDialog = 2131558594;
			public const int support_simple_spinner_dropdown_item = 2131558595;
			public const int Video = 2131558596;
			public const int VideoNoGooglePlayServices = 2131558598;
			public const int video_surface_fragment = 2131558597;
			public const int activity_video = 2131558599;
			public const int Browse_Video = 2131558600;
			public const int Browse_Video_NoGooglePlayServices = 2131558601;
			public const int CategoriesFragment = 2131558602;
			public const int CategoryImage = 2131558603;
			public const int CategoryRow = 2131558604;
			public const int details_description = 2131558605;
			public const int fragment_privacy_policy = 2131558606;
			public const int fragment_search_grid_item = 2131558607;
			public const int introduction_layout = 2131558608;
			public const int ItemDetailsFragment = 2131558609;
			public const int ItemDetailsGroupHeader = 2131558610;
			public const int ItemDetailsItem = 2131558611;
			public const int main_activity = 2131558612;
			public const int MainActivity = 2131558613;
			public const int purchase_confirmation = 2131558614;
			public const int rating = 2131558615;
			public const int rating_fragment = 2131558616;
			public const int search_results_fragment = 2131558617;
			public const int SettingsFragment = 2131558618;
			public const int share_rating = 2131558619;
			public const int share_rating_fragment = 2131558620;
			public const int tv1_home_small_row_card = 2131558621;
			public const int tv1_large_row_card = 2131558622;

			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout()
			{
			}
		}

		public class Raw
		{
			public const int lb_voice_failure = 2131623936;
			public const int lb_voice_no_input = 2131623937;
			public const int lb_voice_open = 2131623938;
			public const int lb_voice_success = 2131623939;

			static Raw()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Raw()
			{
			}
		}

		public class String
		{
			public const int abc_action_bar_home_description = 2131689472;
			public const int abc_action_bar_up_description = 2131689473;
			public const int abc_action_menu_overflow_description = 2131689474;
			public const int abc_action_mode_done = 2131689475;
			public const int abc_activitychooserview_choose_application = 2131689477;
			public const int abc_activity_chooser_view_see_all = 2131689476;
			public const int abc_capital_off = 2131689478;
			public const int abc_capital_on = 2131689479;
			public const int abc_font_family_body_1_material = 2131689480;
			public const int abc_font_family_body_2_material = 2131689481;
			public const int abc_font_family_button_material = 2131689482;
			public const int abc_font_family_caption_material = 2131689483;
			public const int abc_font_family_display_1_material = 2131689484;
			public const int abc_font_family_display_2_material = 2131689485;
			public const int abc_font_family_display_3_material = 2131689486;
			public const int abc_font_family_display_4_material = 2131689487;
			public const int abc_font_family_headline_material = 2131689488;
			public const int abc_font_family_menu_material = 2131689489;
			public const int abc_font_family_subhead_material = 2131689490;
			public const int abc_font_family_title_material = 2131689491;
			public const int abc_menu_alt_shortcut_label = 2131689492;
			public const int abc_menu_ctrl_shortcut_label = 2131689493;
			public const int abc_menu_delete_shortcut_label = 2131689494;
			public const int abc_menu_enter_shortcut_label = 2131689495;
			public const int abc_menu_function_shortcut_label = 2131689496;
			public const int abc_menu_meta_shortcut_label = 2131689497;
			public const int abc_menu_shift_shortcut_label = 2131689498;
			public const int abc_menu_space_shortcut_label = 2131689499;
			public const int abc_menu_sym_shortcut_label = 2131689500;
			public const int abc_prepend_shortcut_label = 2131689501;
			public const int abc_searchview_description_clear = 2131689503;
			public const int abc_searchview_description_query = 2131689504;
			public const int abc_searchview_description_search = 2131689505;
			public const int abc_searchview_description_submit = 2131689506;
			public const int abc_searchview_description_voice = 2131689507;
			public const int abc_search_hint = 2131689502;
			public const int abc_shareactionprovider_share_with = 2131689508;
			public const int abc_shareactionprovider_share_with_application = 2131689509;
			public const int abc_toolbar_collapse_description = 2131689510;
			public const int appbar_scrolling_view_behavior = 2131689512;
			public const int app_name = 2131689511;
			public const int bottom_sheet_behavior = 2131689513;
			public const int cast_ad_label = 2131689514;
			public const int cast_casting_to_device = 2131689515;
			public const int cast_closed_captions = 2131689516;
			public const int cast_closed_captions_unavailable = 2131689517;
			public const int cast_connecting_to_device = 2131689518;
			public const int cast_disconnect = 2131689519;
			public const int cast_expanded_controller_ad_image_description = 2131689520;
			public const int cast_expanded_controller_ad_in_progress = 2131689521;
			public const int cast_expanded_controller_background_image = 2131689522;
			public const int cast_expanded_controller_live_stream_indicator = 2131689523;
			public const int cast_expanded_controller_loading = 2131689524;
			public const int cast_expanded_controller_skip_ad_label = 2131689525;
			public const int cast_forward = 2131689526;
			public const int cast_forward_10 = 2131689527;
			public const int cast_forward_30 = 2131689528;
			public const int cast_intro_overlay_button_text = 2131689529;
			public const int cast_invalid_stream_duration_text = 2131689530;
			public const int cast_invalid_stream_position_text = 2131689531;
			public const int cast_mute = 2131689532;
			public const int cast_notification_connected_message = 2131689533;
			public const int cast_notification_connecting_message = 2131689534;
			public const int cast_notification_disconnect = 2131689535;
			public const int cast_pause = 2131689536;
			public const int cast_play = 2131689537;
			public const int cast_rewind = 2131689538;
			public const int cast_rewind_10 = 2131689539;
			public const int cast_rewind_30 = 2131689540;
			public const int cast_seek_bar = 2131689541;
			public const int cast_skip_next = 2131689542;
			public const int cast_skip_prev = 2131689543;
			public const int cast_stop = 2131689544;
			public const int cast_stop_live_stream = 2131689545;
			public const int cast_tracks_chooser_dialog_audio = 2131689546;
			public const int cast_tracks_chooser_dialog_cancel = 2131689547;
			public const int cast_tracks_chooser_dialog_closed_captions = 2131689548;
			public const int cast_tracks_chooser_dialog_default_track_name = 2131689549;
			public const int cast_tracks_chooser_dialog_none = 2131689550;
			public const int cast_tracks_chooser_dialog_ok = 2131689551;
			public const int cast_tracks_chooser_dialog_subtitles = 2131689552;
			public const int cast_unmute = 2131689553;
			public const int character_counter_content_description = 2131689554;
			public const int character_counter_pattern = 2131689555;
			public const int common_google_play_services_enable_button = 2131689556;
			public const int common_google_play_services_enable_text = 2131689557;
			public const int common_google_play_services_enable_title = 2131689558;
			public const int common_google_play_services_install_button = 2131689559;
			public const int common_google_play_services_install_text = 2131689560;
			public const int common_google_play_services_install_title = 2131689561;
			public const int common_google_play_services_notification_ticker = 2131689562;
			public const int common_google_play_services_unknown_issue = 2131689563;
			public const int common_google_play_services_unsupported_text = 2131689564;
			public const int common_google_play_services_update_button = 2131689565;
			public const int common_google_play_services_update_text = 2131689566;
			public const int common_google_play_services_update_title = 2131689567;
			public const int common_google_play_services_updating_text = 2131689568;
			public const int common_google_play_services_wear_update_text = 2131689569;
			public const int common_open_on_phone = 2131689570;
			public const int common_signin_button_text = 2131689571;
			public const int common_signin_button_text_long = 2131689572;
			public const int expand_button_title = 2131689573;
			public const int fab_scroll_shrink_grow_autohide_behavior = 2131689574;
			public const int fab_transformation_scrim_behavior = 2131689575;
			public const int fab_transformation_sheet_behavior = 2131689576;
			public const int hide_bottom_view_on_scroll_behavior = 2131689577;
			public const int lb_control_display_fast_forward_multiplier = 2131689578;
			public const int lb_control_display_rewind_multiplier = 2131689579;
			public const int lb_guidedaction_continue_title = 2131689580;
			public const int lb_guidedaction_finish_title = 2131689581;
			public const int lb_media_player_error = 2131689582;
			public const int lb_navigation_menu_contentDescription = 2131689583;
			public const int lb_onboarding_accessibility_next = 2131689584;
			public const int lb_onboarding_get_started = 2131689585;
			public const int lb_playback_controls_closed_captioning_disable = 2131689586;
			public const int lb_playback_controls_closed_captioning_enable = 2131689587;
			public const int lb_playback_controls_fast_forward = 2131689588;
			public const int lb_playback_controls_fast_forward_multiplier = 2131689589;
			public const int lb_playback_controls_hidden = 2131689590;
			public const int lb_playback_controls_high_quality_disable = 2131689591;
			public const int lb_playback_controls_high_quality_enable = 2131689592;
			public const int lb_playback_controls_more_actions = 2131689593;
			public const int lb_playback_controls_pause = 2131689594;
			public const int lb_playback_controls_picture_in_picture = 2131689595;
			public const int lb_playback_controls_play = 2131689596;
			public const int lb_playback_controls_repeat_all = 2131689597;
			public const int lb_playback_controls_repeat_none = 2131689598;
			public const int lb_playback_controls_repeat_one = 2131689599;
			public const int lb_playback_controls_rewind = 2131689600;
			public const int lb_playback_controls_rewind_multiplier = 2131689601;
			public const int lb_playback_controls_shown = 2131689602;
			public const int lb_playback_controls_shuffle_disable = 2131689603;
			public const int lb_playback_controls_shuffle_enable = 2131689604;
			public const int lb_playback_controls_skip_next = 2131689605;
			public const int lb_playback_controls_skip_previous = 2131689606;
			public const int lb_playback_controls_thumb_down = 2131689607;
			public const int lb_playback_controls_thumb_down_outline = 2131689608;
			public const int lb_playback_controls_thumb_up = 2131689609;
			public const int lb_playback_controls_thumb_up_outline = 2131689610;
			public const int lb_playback_time_separator = 2131689611;
			public const int lb_search_bar_hint = 2131689612;
			public const int lb_search_bar_hint_speech = 2131689613;
			public const int lb_search_bar_hint_with_title = 2131689614;
			public const int lb_search_bar_hint_with_title_speech = 2131689615;
			public const int library_name = 2131689616;
			public const int mr_button_content_description = 2131689617;
			public const int mr_cast_button_connected = 2131689618;
			public const int mr_cast_button_connecting = 2131689619;
			public const int mr_cast_button_disconnected = 2131689620;
			public const int mr_cast_dialog_title_view_placeholder = 2131689621;
			public const int mr_chooser_searching = 2131689622;
			public const int mr_chooser_title = 2131689623;
			public const int mr_controller_album_art = 2131689624;
			public const int mr_controller_casting_screen = 2131689625;
			public const int mr_controller_close_description = 2131689626;
			public const int mr_controller_collapse_group = 2131689627;
			public const int mr_controller_disconnect = 2131689628;
			public const int mr_controller_expand_group = 2131689629;
			public const int mr_controller_no_info_available = 2131689630;
			public const int mr_controller_no_media_selected = 2131689631;
			public const int mr_controller_pause = 2131689632;
			public const int mr_controller_play = 2131689633;
			public const int mr_controller_stop = 2131689634;
			public const int mr_controller_stop_casting = 2131689635;
			public const int mr_controller_volume_slider = 2131689636;
			public const int mr_dialog_device_header = 2131689637;
			public const int mr_dialog_route_header = 2131689638;
			public const int mr_system_route_name = 2131689639;
			public const int mr_user_route_category_name = 2131689640;
			public const int mtrl_chip_close_icon_content_description = 2131689641;
			public const int orb_search_action = 2131689642;
			public const int password_toggle_content_description = 2131689643;
			public const int path_password_eye = 2131689644;
			public const int path_password_eye_mask_strike_through = 2131689645;
			public const int path_password_eye_mask_visible = 2131689646;
			public const int path_password_strike_through = 2131689647;
			public const int search_menu_title = 2131689648;
			public const int status_bar_notification_info_overflow = 2131689649;
			public const int summary_collapsed_preference_list = 2131689650;
			public const int v7_preference_off = 2131689651;
			public const int v7_preference_on = 2131689652;
			public const int view_scroll_translation_autohide_behavior = 2131689653;
			public const int cancel_caption = 2131755008;
			public const int development_tools_caption = 2131755009;
			public const int media_route_menu_title = 2131755010;
			public const int no_network_message = 2131755011;
			public const int register_caption = 2131755012;
			public const int search_no_results_text = 2131755013;
			public const int search_placeholder = 2131755014;
			public const int settings_account_caption = 2131755015;
			public const int settings_help_caption = 2131755016;
			public const int settings_kids_mode_caption = 2131755017;
			public const int settings_privacy_caption = 2131755018;
			public const int settings_restore_purchases_caption = 2131755019;
			public const int settings_version_caption = 2131755020;
			public const int sign_in_caption = 2131755021;
			public const int skip_sign_in_caption = 2131755022;

			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String()
			{
			}
		}
	}
}
