#pragma warning disable 1591
// Resource ids of the app, kept as Xamarin.Android generates them (const int, one class per kind).

[assembly: global::Android.Runtime.ResourceDesignerAttribute("DradaTra.LoveCleanStreets.Droid.Resource", IsApplication=true)]

namespace DradaTra.LoveCleanStreets.Droid
{
    public partial class Resource
    {
        public partial class Color
        {
            public const int green_strong_dark = 0x7f060000;
            public const int primary = 0x7f060001;
            public const int turqoise_dark = 0x7f060002;
        }

        public partial class Drawable
        {
            public const int admin_flag_notification = 0x7f020000;
            public const int button_ninety_light = 0x7f020001;
            public const int button_recent_light_tap = 0x7f020002;
            public const int button_seven_light = 0x7f020003;
            public const int button_thirty_light = 0x7f020004;
            public const int gradient = 0x7f020005;
            public const int ic_assistive_signal_bad = 0x7f020006;
            public const int ic_assistive_signal_disabled = 0x7f020007;
            public const int ic_assistive_signal_good = 0x7f020008;
            public const int ic_assistive_signal_mid = 0x7f020009;
            public const int ic_assistive_signal_static = 0x7f02000a;
            public const int layout_background = 0x7f02000b;
            public const int LcsGreen = 0x7f02000c;
            public const int LcsOrange = 0x7f02000d;
            public const int LcsRed = 0x7f02000e;
            public const int no_image = 0x7f02000f;
            public const int tabicon_home = 0x7f020010;
        }

        public partial class Id
        {
            public const int action_send = 0x7f0a0000;
            public const int btnBegin = 0x7f0a0001;
            public const int btnCommunityCleanUps = 0x7f0a0002;
            public const int btnLocalInfo = 0x7f0a0003;
            public const int btnNinetyDays = 0x7f0a0004;
            public const int btnRecent = 0x7f0a0005;
            public const int btnReports = 0x7f0a0006;
            public const int btnSettings = 0x7f0a0007;
            public const int btnThirtyDays = 0x7f0a0008;
            public const int button = 0x7f0a0009;
            public const int details_previewOne = 0x7f0a000a;
            public const int details_previewThree = 0x7f0a000b;
            public const int details_previewTwo = 0x7f0a000c;
            public const int fragmentContainer = 0x7f0a000d;
            public const int image = 0x7f0a000e;
            public const int imageScroll_imageView = 0x7f0a000f;
            public const int imageScroll_scrollView = 0x7f0a0010;
            public const int imgPicture = 0x7f0a0011;
            public const int layoutRoot = 0x7f0a0012;
            public const int layout_root = 0x7f0a0013;
            public const int lblNoReports = 0x7f0a0014;
            public const int listQuestion_button = 0x7f0a0015;
            public const int listQuestion_title = 0x7f0a0016;
            public const int llReports = 0x7f0a0017;
            public const int menu_open = 0x7f0a0018;
            public const int prgLoading = 0x7f0a0019;
            public const int refresher = 0x7f0a001a;
            public const int srlRefresher = 0x7f0a001b;
            public const int svWrapper = 0x7f0a001c;
            public const int textView = 0x7f0a001d;
            public const int txtText = 0x7f0a001e;
            public const int webView = 0x7f0a001f;
            public const int btnPublished = 0x7f0a0020;
            public const int btnSaved = 0x7f0a0021;
            public const int btnAssigned = 0x7f0a0022;
            public const int txtEmail = 0x7f0a0023;
            public const int txtMobile = 0x7f0a0024;
            public const int btnValidate = 0x7f0a0025;
            public const int tglEmailNotify = 0x7f0a0026;
            public const int tglSmsNotify = 0x7f0a0027;
            public const int tglPrivateService = 0x7f0a0028;
            public const int txtServiceAddress = 0x7f0a0029;
            public const int imgHeader = 0x7f0a0b00;
            public const int imgLarge = 0x7f0a0b01;
            public const int lblStatus = 0x7f0a0b02;
            public const int lstUpdates = 0x7f0a0b03;
            public const int btnUpdate = 0x7f0a0b04;
            public const int btnNudge = 0x7f0a0b05;
            public const int txtNudge = 0x7f0a0b06;
            public const int btnSendNudge = 0x7f0a0b07;
            public const int notificationSaved = 0x7f0a0b08;
            public const int lstPublished = 0x7f0a0b09;
            public const int lstSaved = 0x7f0a0b0a;
            public const int lstAssigned = 0x7f0a0b0b;
            public const int btnEdit = 0x7f0a0b0c;
            public const int btnDelete = 0x7f0a0b0d;
            public const int tglNearbyReports = 0x7f0a0c00;
            public const int tglLocationServices = 0x7f0a0c01;
            public const int spnMapMode = 0x7f0a0c02;
            public const int tglSafetyAlert = 0x7f0a0c03;
            public const int btnLanguage = 0x7f0a0c04;
            public const int btnHelpPage = 0x7f0a0c05;
            public const int btnPrivacyPage = 0x7f0a0c06;
            public const int lstLanguages = 0x7f0a0c07;
            public const int btnGerman = 0x7f0a0c08;
            public const int btnEnglish = 0x7f0a0c09;
            public const int btnDefault = 0x7f0a0c0a;
            public const int btnContinue = 0x7f0a0c0b;
            public const int action_search = 0x7f0a0800;
            public const int action_locate = 0x7f0a0801;
            public const int gpsStatus = 0x7f0a0802;
            public const int txtAddress = 0x7f0a0803;
            public const int lblNoNearby = 0x7f0a0804;
            public const int llNearby = 0x7f0a0805;
            public const int lstNearby = 0x7f0a0806;
            public const int btnNext = 0x7f0a0807;
            public const int btnReportAsset = 0x7f0a0808;
            public const int llCleanUps = 0x7f0a0d00;
            public const int btnAddUpdate = 0x7f0a0d01;
            public const int llUpdates = 0x7f0a0d02;
            public const int llFeeds = 0x7f0a0d03;
            public const int llFeedItems = 0x7f0a0d04;
            public const int llFeedSettings = 0x7f0a0d05;
            public const int imgPreviews = 0x7f0a0900;
            public const int btnTakePicture = 0x7f0a0901;
            public const int btnChoosePicture = 0x7f0a0902;
            public const int btnTakeVideo = 0x7f0a0903;
            public const int btnChooseVideo = 0x7f0a0904;
            public const int btnRotate = 0x7f0a0905;
            public const int btnClear = 0x7f0a0906;
            public const int btnCategory = 0x7f0a0a00;
            public const int btnRefreshCategories = 0x7f0a0a01;
            public const int llCategories = 0x7f0a0a02;
            public const int llQuestions = 0x7f0a0a03;
            public const int llAddresses = 0x7f0a0a04;
            public const int txtPostcode = 0x7f0a0a05;
            public const int btnAddresses = 0x7f0a0a06;
            public const int txtDescription = 0x7f0a0a07;
            public const int txtTags = 0x7f0a0a08;
            public const int tglCompleted = 0x7f0a0a09;
            public const int tglUnjustified = 0x7f0a0a0a;
            public const int txtAssignTo = 0x7f0a0a0b;
            public const int imageHeader = 0x7f0a0a0d;
            public const int lstErrors = 0x7f0a0a0e;
            public const int lstWarnings = 0x7f0a0a0f;
            public const int prgSending = 0x7f0a0a10;
            public const int btnCancelSend = 0x7f0a0a11;
            public const int btnSendNow = 0x7f0a0a12;
            public const int btnSendLater = 0x7f0a0a13;
            public const int btnAbandon = 0x7f0a0a14;
        }

        public partial class Layout
        {
            public const int ApiImageHeader = 0x7f030000;
            public const int ApiImageScroll = 0x7f030001;
            public const int community_clean_up = 0x7f030002;
            public const int community_clean_up_update = 0x7f030003;
            public const int community_clean_ups = 0x7f030004;
            public const int end_of_life = 0x7f030005;
            public const int GpsStatusView = 0x7f030006;
            public const int item_clean_up_update = 0x7f030007;
            public const int item_community_clean_up = 0x7f030008;
            public const int item_published_report = 0x7f030009;
            public const int item_saved_report = 0x7f03000a;
            public const int LocalImageHeader = 0x7f03000b;
            public const int profile = 0x7f03000c;
            public const int Question_List = 0x7f03000d;
            public const int report_published = 0x7f03000e;
            public const int report_saved = 0x7f03000f;
            public const int reports = 0x7f030010;
            public const int web_view = 0x7f030011;
            public const int welcome = 0x7f030012;
            public const int report_assigned = 0x7f030013;
            public const int report_info = 0x7f030b00;
            public const int item_report_update = 0x7f030b01;
            public const int nudge = 0x7f030b02;
            public const int saved_report_info = 0x7f030b03;
            public const int language_select = 0x7f030c00;
            public const int item_language = 0x7f030c01;
            public const int deprecated = 0x7f030c02;
            public const int location = 0x7f030800;
            public const int item_nearby = 0x7f030801;
            public const int asset_details = 0x7f030802;
            public const int photo = 0x7f030900;
            public const int local_info = 0x7f030d00;
            public const int item_feed = 0x7f030d01;
            public const int local_info_list = 0x7f030d02;
            public const int local_info_calendar = 0x7f030d03;
            public const int local_info_map = 0x7f030d04;
            public const int item_feed_list = 0x7f030d05;
            public const int item_feed_calendar = 0x7f030d06;
            public const int item_feed_map = 0x7f030d07;
            public const int feed_item = 0x7f030d08;
            public const int item_feed_setting = 0x7f030d09;
            public const int details = 0x7f030a00;
            public const int send = 0x7f030a01;
            public const int item_report_issue = 0x7f030a02;
        }

        public partial class Menu
        {
            public const int create_update = 0x7f0b0000;
            public const int web_page = 0x7f0b0001;
            public const int location = 0x7f0b0800;
        }

        public partial class String
        {
            public const int application_name = 0x7f050000;
            public const int saved_report_edit = 0x7f050b00;
            public const int saved_report_delete = 0x7f050b01;
        }

        public partial class Style
        {
            public const int Theme_App = 0x7f0c0000;
            public const int Theme_Main = 0x7f0c0001;
        }
    }
}
#pragma warning restore 1591
