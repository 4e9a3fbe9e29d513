namespace CSServiceProvider.Common
{
    /// <summary>
    /// Shared keys and values. Many of these strings are read from the store or exchanged with
    /// other apps, so changing one here breaks the match unless the other side changes too.
    /// </summary>
    public static class CommonDefines
    {
        /// <summary>
        /// Vconf key
        /// </summary>
        public const string Vconf_Key_CountryCode = "db/comss/countrycode";
        /// <summary>
        /// Keys under "db/" are persistent vconf entries. Keys under "memory/" are volatile and are
        /// lost on reboot.
        /// </summary>
        public const string Vconf_Key_ModelId = "db/comss/modelid";
        public const string Vconf_Key_InfolinkVersion = "db/comss/infolinkversion";
        public const string Vconf_Key_Enlarge = "db/menu/system/accessibility/focuszoom";
        public const string Vconf_Key_HighContrast = "db/menu/system/accessibility/highcontrast";
        public const string Vconf_Key_DisclaimerAgree = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";
        public const string Vconf_Key_Atoken = "db/comss/atoken";
        public const string Vconf_Key_Duid = "db/comss/duid";
        public const string Vconf_Key_InternetStatus = "db/menu/network/internet_status";
        public const string Vconf_Key_MenuLanguage = "db/menu_widget/language";
        public const string Vconf_Key_AccessibilityTts = "db/setting/accessibility/tts";
        public const string Vconf_Key_Support_Setting = "db/ontv/support_setting";
        public const string Vconf_Key_ZipCode = "db/menu/system/zip_code";
        public const string Vconf_Key_SmartHub_SetupProvider = "db/menu/smarthub/setup_provider";
        public const string Vconf_Key_Ontv_SetupProvider = "db/menu/smart_hub/ontvsetting/setupprovider";
        public const string Vconf_Key_Provider_SetupInfor = "db/provider_setup/info";
        public const string Vconf_Key_Entered_Zipcode = "db/provider_setup/entered_zipcode";
        public const string Vconf_Key_Menu_Entry_Support = "db/ontv/menu_entry_support";
        public const string Vconf_Key_Isf_Input_Panel_Port_Geometry = "memory/isf/input_panel_port_geometry";
        public const string Vconf_Key_Isf_Input_Panel_Land_Geometry = "memory/isf/input_panel_land_geometry";

        /// <summary>
        /// One status key per HDMI input, numbered 1 through 8.
        /// </summary>
        public const string Vconf_Key_Sysman_Hdmi1 = "memory/sysman/hdmi1";
        public const string Vconf_Key_Sysman_Hdmi2 = "memory/sysman/hdmi2";
        public const string Vconf_Key_Sysman_Hdmi3 = "memory/sysman/hdmi3";
        public const string Vconf_Key_Sysman_Hdmi4 = "memory/sysman/hdmi4";
        public const string Vconf_Key_Sysman_Hdmi5 = "memory/sysman/hdmi5";
        public const string Vconf_Key_Sysman_Hdmi6 = "memory/sysman/hdmi6";
        public const string Vconf_Key_Sysman_Hdmi7 = "memory/sysman/hdmi7";
        public const string Vconf_Key_Sysman_Hdmi8 = "memory/sysman/hdmi8";

        public const string Vconf_Key_Wizard_PnpSource = "db/wizard/pnp_source";
        public const string Vconf_Key_Mbr_PnpSource = "db/mbr/pnpsource";
        public const string Vconf_Key_Mbr_PnpMsoName = "db/mbr/pnpmsoname";

        public const string Vconf_Key_Ontv_GuideKey = "db/ontv/guidekey_action";

        /// <summary>
        /// Lineup keys exist only for the antenna and HDMI 1 to 4, fewer than the eight HDMI status
        /// keys above.
        /// </summary>
        public const string Vconf_Key_ProviderSetup_AntennaLineup = "db/provider_setup/antenna_lineup_info";
        public const string Vconf_Key_ProviderSetup_Hdmi1Lineup = "db/provider_setup/hdmi1_lineup_info";
        public const string Vconf_Key_ProviderSetup_Hdmi2Lineup = "db/provider_setup/hdmi2_lineup_info";
        public const string Vconf_Key_ProviderSetup_Hdmi3Lineup = "db/provider_setup/hdmi3_lineup_info";
        public const string Vconf_Key_ProviderSetup_Hdmi4Lineup = "db/provider_setup/hdmi4_lineup_info";

        //Vconf value
        public const string Vconf_Value_Online = "ONLINE";
        /// <summary>
        /// Exact strings "Yes" and "No". String comparison with == in C# is case-sensitive.
        /// </summary>
        public const string Vconf_Value_Support_Setting_Yes = "Yes";
        public const string Vconf_Value_Support_Setting_No = "No";
        /// <summary>
        /// Disclaimer agreement is an integer flag: 1 means agreed, 0 means not agreed.
        /// </summary>
        public const int Vconf_Value_Disclaimer_Agree = 1;
        public const int Vconf_Value_Disclaimer_Disagree = 0;

        //The Vconf key of setup status
        public const string Vconf_Key_ProviderSetup_Status = "db/provider_setup/status";

        //Setup Status
        public const string Status_Initialized = "initialized_value";                                   //The initialization status when start Provider Setup
        /// <summary>
        /// Values for the setup status key declared above. This group describes why setup stopped
        /// or could not continue.
        /// </summary>
        public const string Status_Network_Disconnect = "network_disconnect";                           //No internet connect case when start HBO
        public const string Status_Disclaimer_Disagree = "disclaimer_disagree";                         //Disclaimer Disagress case when start HBO
        public const string Status_Zipcode_Not_Support = "zipcode_not_support";                         //The case of not recommend provider and don't has manual provider case
        public const string Status_Only_Support_Zipcode = "only_support_zipcode";                       //The case of not recommend provider but has manual provider case
        public const string Status_No_Valid_Provider = "no_valid_provider";                             //invalid providers case
        public const string Status_Invalid_Source = "invalid_source";                                   //Last tv source is not antenna or cable case when start selecting provider in OOBE with mono model

        //Action
        public const string Status_User_Only_Set_Zipcode = "user_only_set_zipcode";                     //User only selects a valid zipcode
        /// <summary>
        /// User action values share the status key with the states above, so every string across
        /// both groups must stay distinct.
        /// </summary>
        public const string Status_User_Select_Skip_Zipcode = "user_select_skip_zipcode";               //User selects a skip zipcode
        public const string Status_User_Select_Valid_Provider = "user_select_valid_provider";           //User selects a valid provider
        public const string Status_User_Select_Skip_Provider = "user_select_skip_provider";             //User selects Skip
        public const string Status_User_Select_Provider_Not_Listed = "user_select_provider_not_listed"; //User selects Provider not listed
        public const string Status_User_Select_Have_No_Provider = "user_select_have_no_provider";       //User selects I don't have a provider

        /// <summary>
        /// App ID
        /// </summary>
        public const string CsSp_Package_Name = "com.quavilor.tv.CSSP";              //C# ServiceProvider Package Name
        /// <summary>
        /// The package name and app ID are the same string. CommonData looks up the package using
        /// the app ID, so keep them equal.
        /// </summary>
        public const string CsSp_AppID = "com.quavilor.tv.CSSP";                     //C# ServiceProvider AppID
        public const string Wizard_AppID = "org.tizen.wizard";                      //Native Wizard Setup AppID
        public const string CSharpWizard_AppID = "com.quavilor.tv.wizard";           //C# Wizard Setup AppID
        public const string Menu_AppID = "org.tizen.menu";                          //Menu AppId

        /// <summary>
        /// App Key
        /// </summary>
        public const string Launch_Type = "Launch_Type";                            //Key name of App's extra data [Launch_Type]
        /// <summary>
        /// Key names and values for launch extra data. They must match, character for character,
        /// what the launching app puts into the request.
        /// </summary>
        public const string Launch_Type_Oobe_Restart = "Oobe_Restart";              //The value of Launch_Type_Oobe_Restart
        public const string Page_Direction = "Page_Direction";                     //Key name of App's extra data [Page_Direction]
        public const string Total_Step_Count = "Total_Step_Count";                  //Key name of App's extra data [Total_Step]
        public const string Current_Step_Num = "Current_Step_Num";                 //Key name of App's extra data [Current_Step_Num]
        public const string Wizard_Entry_Type = "Wizard_Entry_Type";                //Key name of App's extra data [Wizard_Entry_Type]
        public const string Native_AppID = "Native_AppID";                          //Key name of App's extra data [Native_AppID]
        public const string CSharp_AppID = "CSharp_AppID";                          //Key name of App's extra data [CSharp_AppID]
        public const string First_Showing_Page = "First_Showing_Page";              //Key name of App's extra data [First_Showing_Page]
        public const string Oobe_Restart_Case = "Oobe_Restart_Case";                //OobeRestart Case
        public const string Wizard_Pnp = "WIZARD_PNP";                              //PNP wizard entry
        public const string Wizard_Init_Setup = "WIZARD_INIT_SETUP";                //Init Setup Wizard entry
        public const string Wizard_SmartHub_Setup = "WIZARD_SMARTHUB_SETUP";        //SmartHub Setup Wizard entry
        public const string Wizard_Tv_Setup = "WIZARD_TV_SETUP";                    //TV Setup Wizard entry
        public const string Wizard_Hotplug_Setup = "WIZARD_HOTPLUG_SETUP";          //Hotplug Setup wizard entry
        public const string Wizard_Universal_Remote_Setup = "WIZARD_UNIVERSAL_REMOTE_SETUP";    //Universal Remote Setup
        public const string Wizard_Provider_Setup = "WIZARD_PROVIDER_SETUP";        //Provider Setup Wizard entry
        public const string Wizard_Mobile_Initial_Setup = "WIZARD_MOBILE_INITIAL_SETUP";        //Mobile Initial Setup
        public const string Wizard_Provider_Recommend_Setup = "WIZARD_PROVIDER_RECOMMEND_SETUP";    //Provider Recommend Setup

        /// <summary>
        /// Allowed values for the Page_Direction key.
        /// </summary>
        public const string Page_Direction_Next = "next";               //Go to Next Page
        public const string Page_Direction_Previous = "previous";       //Go to Previous Page

        /// <summary>
        /// MessagePort Cmd Value
        /// </summary>
        public const string MessagePort_Cmd_Skip = "Skip_Page";                                  //MessagePort cmd value:Skip
        /// <summary>
        /// Command strings sent over the message port. The receiving side compares them as exact
        /// text.
        /// </summary>
        public const string MessagePort_Cmd_Show = "Show_Page";                                  //MessagePort cmd value:Show
        public const string MessagePort_Cmd_Goto_Prev = "Goto_Prev";                             //MessagePort cmd value:Goto previous page
        public const string MessagePort_Cmd_Goto_Next = "Goto_Next";                             //MessagePort cmd value:Goto next page
        public const string MessagePort_Cmd_Exit_App = "Exit_App";                               //MessagePort cmd value:Exit App
        public const string MessagePort_Cmd_Show_Next_Btn = "Show_Next_Btn";                     //MessagePort cmd value:Show Next Button
        public const string MessagePort_Cmd_Show_Skip_Btn = "Show_Skip_Btn";                     //MessagePort cmd value:Show Skip Button
        public const string MessagePort_Cmd_Hide_Loading = "Hide_Loading";                       //MessagePort cmd value:Hide Loading

        /// <summary>
        /// The two possible replies to a support query.
        /// </summary>
        public const string MessagePort_Cmd_Support = "Support";                                 //MessagePort cmd value:response MessagePort_Cmd_Support
        public const string MessagePort_Cmd_NotSupport = "NotSupport";                           //MessagePort cmd value:response MessagePort_Cmd_NotSupport

        /// <summary>
        /// MessagePort Key
        /// </summary>
        public const string Message_From_Csharp = "Message_From_Csharp";                         //MessagePort key name
        /// <summary>
        /// MessagePort_From and MessagePort_To are port names. Renaming either one stops delivery
        /// unless the other app registers the same name.
        /// </summary>
        public const string Current_Csharp_Page = "Current_Csharp_Page";                         //MessagePort value about current c# page
        public const string MessagePort_From = "CSServiceProvider_MessagePort";                  //MessagePort Sender: CSSP
        public const string MessagePort_To = "UGProviderSetup_MessagePort";                      //MessagePort Receiver:UGProviderSetup
        public const string Message_Type = "Message_Type";                                       //MessagePort key name
        public const string Exit_Csharp_App = "Exit_Csharp_App";                                 //MessagePort value about Exit C# App
        public const string Init_Csharp_App = "Init_Csharp_App";                                 //MessagePort value about Init C# App
        public const string Hide_Csharp_App = "Hide_Csharp_App";                                 //MessagePort value about Hide C# App
        public const string Show_Page_Name = "Show_Page_Name";                                   //MessagePort value about Show C# App page
        public const string Hide_Page_Name = "Hide_Page_Name";                                   //MessagePort value about Hide C# App page
        public const string Init_Bnr_For_Oobe = "Init_Bnr_For_Oobe";                            //MessagePort value about OOBE need init bnr
        public const string Need_Ontv_Setting = "Need_Ontv_Setting";                             //MessagePort value about OOBE need setting
        public const string Mobile_Oobe_Setup = "Mobile_Oobe_Setup";                             //MessagePort value about mobile oobe setup entry
        public const string Wizard_Step_Visible = "Wizard_Step_Visible";                         //MessagePort value about wizard step visibility

        /// <summary>
        /// Remote key
        /// </summary>
        public const string Key_Left = "Left";                                                  //Remote key left
        /// <summary>
        /// Names follow X key symbols. "Return" is the main Enter key, "KP_Enter" is the keypad
        /// Enter, and the XF86 names are remote keys such as Back and Exit.
        /// </summary>
        public const string Key_Right = "Right";                                                //Remote key right
        public const string Key_Exit = "XF86Exit";                                              //Remote key Exit
        public const string Key_Return = "XF86Back";                                            //Remote key Return
        public const string Key_Enter = "Return";                                               //Remote key Enter
        public const string Key_Enter_InDigital = "KP_Enter";                                   //Remote key Enter in Digital Media
        public const string Key_Up = "Up";                                                      //Remote key Up
        public const string Key_Down = "Down";                                                  //Remote key Down
        public const string Key_More = "XF86More";                                              //Remote key More
        public const string Key_Color = "XF86Color";                                            //Remote key Color

        /// <summary>
        /// This is a vconf key in the volatile "memory/" space, not a value.
        /// </summary>
        public static readonly string NUMBERPAD_STATUS = "memory/function-osd/number_pad_show"; //vconf value about hide number
        public const string Source_Display_Only = "DISPLAY_ONLY";

        public const string MenuitemAboutServiceProvider = "about-service-provider";

        /// <summary>
        /// Upper bound on text field input length, counted in characters.
        /// </summary>
        public static readonly int MAX_TEXT_LEN = 20; // Textfield max length

        //page name Id
        public const string ZipCodePage = "ZipCodePage";
        /// <summary>
        /// Page identifiers reported to the other app, so they must match its expected names.
        /// </summary>
        public const string ProviderSelPage = "ProviderSelPage";
        public const string ProviderCompletePage = "ProviderCompletePage";
        public const string Floating_Menu_Support = "wm.cursormanager.floating.menu.support";

        /// <summary>
        /// Error text matched as exact strings, including spaces and lower case.
        /// </summary>
        public const string InvalidZipcode = "invalid zipcode";
        public const string InvalidParameter = "invalid parameter";
        public const string DataNotFound = "data not found";

        //Conditional rendering eg: Tablet
        public const int SCREEN_W_240 = 240;
        /// <summary>
        /// 240 by 135 is a 16:9 ratio, since 240 / 135 = 16 / 9.
        /// </summary>
        public const int SCREEN_H_135 = 135;
        public const int TOP_H_LANDSCAPE = 13;
        public const int TOP_H_PORTRAIT = 30;
        public const int Btn_Width_In_TopPart = 25;

        /// <summary>
        /// EwbsUtil compares the FMS value against this. Any other value means EWBS is not
        /// supported.
        /// </summary>
        public const int Int_EWBS_Support = 1;
        public const string Bnr_ProviderSetup_Cid = "BNTtrMBlP3";
        public const string Bnr_ProviderSetup_AppName = "OOBEProvider";

        //Http
        public const int Response_HttpCode_Invalid = -1;
        /// <summary>
        /// Response_HttpCode_Invalid is -1, outside the HTTP status range 100 to 599, so it cannot
        /// clash with a real status code.
        /// </summary>
        public const int Response_HttpCode_200 = 200;
        public const int Response_HttpCode_400 = 400;
        public const int Response_HttpCode_500 = 500;
        public const int Response_HttpCode_503 = 503;
        public const int Response_HttpCode_404 = 404;
        /// <summary>
        /// A retry count of 3, followed by two timeouts whose unit is set by the code that uses
        /// them.
        /// </summary>
        public const int Hsc_Http_Connect_Retry = 3;
        public const int Hsc_Http_Connect_Timeout = 3;
        public const int Hsc_Http_Response_Timeout = 32;

        //kliff page timer waiting
        public const int Timer_Waiting_Sec = 12;
        /// <summary>
        /// Waiting times: 12 for the normal case, 32 when OOBE is restarted.
        /// </summary>
        public const int Timer_Waiting_Sec_OobeRestart = 32;

        //FMS key
        public const string Fms_Key_Ewbs_Support = "com.quavilor/featureconf/ewbs_support";
        /// <summary>
        /// Feature configuration keys, read through FMS rather than vconf.
        /// </summary>
        public const string Fms_Key_Rf_Tuner_Support = "com.quavilor/featureconf/product.connectivity.rf_tuner_support";
        public const string Fms_Key_Mbr_Support = "com.quavilor/featureconf/mbr_support";
        public const string Fms_Key_Projector_Support = "com.quavilor/featureconf/projector_feature_support";
        public const string Fms_Key_SmartMonitor_Support = "com.quavilor/featureconf/product.smart_monitor_feature_support";
        public const string Fms_Key_Flip_Support = "com.quavilor/featureconf/pensee_support";
        public const string Fms_Key_Kiosk_Support = "com.quavilor/featureconf/product.kiosk_feature_support";
        public const string Fms_Key_Product_Type = "com.quavilor/featureconf/product.product_type";
        public const string Fms_Key_TheWall_Version = "com.quavilor/featureconf/the_wall_version";
        public const string Fms_Key_Mvpd_Support = "com.quavilor/featureconf/autodetection.mvpd_support";
        public const string Fms_Key_Osd_Resolution_Height = "com.quavilor/featureconf/product.osd_resolution_height";
        public const string Fms_Key_Device_Sid = "com.quavilor/featureconf/product.device_sid";
        public const string Fms_Key_Product_Manufaturer = "com.quavilor/featureconf/product.manufacturer";
        public const string Fms_Key_Android_On_Tizen_Support = "com.quavilor/featureconf/android_on_tizen.support";

        public const string LOEWE_Model = "LOEWE";
        // setZipcode or setProvider data filed
        public const string Mobile_Oobe_Step = "step";
        /// <summary>
        /// Field names and action values used in mobile setup messages.
        /// </summary>
        public const string Mobile_Oobe_Request = "request";
        public const string Mobile_Oobe_Submit = "submit";
        public const string Mobile_Oobe_Action = "action";
        public const string Mobile_Oobe_GetUiData = "getUiData";
        public const string Mobile_Oobe_SetAddress = "setAddress";
        public const string Mobile_Oobe_SetProvider = "setProvider";

        public const string FOCUSIN = "FOCUSIN";
        public const string FOCUSOUT = "FOCUSOUT";
        /// <summary>
        /// The two zip code entry types: a picked list entry or a typed zip code.
        /// </summary>
        public const string ZipCode_Type_List = "list";
        public const string ZipCode_Type_Zipcode = "zipcode";
        public const string All_Location_Case = "all_location_case";

        /// <summary>
        /// Popup history values stored in strPopupMethod. SetCacheMsoConfig treats second_yes
        /// specially and updates only that field.
        /// </summary>
        public const string Change_Provider_FirstPopup_Yes = "first_yes";      // Used to save the history of the First popup.

        public const string Change_Provider_SecondPopup_Yes = "second_yes";     // Used to save the history of the Second popup, 
                                                                                // If the value exists, it indicates the first popup was selected Yes.
        public const string Default_Value = "defaultValue";
    }
}
