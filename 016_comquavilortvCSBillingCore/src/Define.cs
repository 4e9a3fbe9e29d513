using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace com.quavilor.tv.CSBilling.Core
{  
    /// <summary>
    /// Valid values for values used in KPI.
    /// Has to be managed with "TSR reusable > KPI_CORE"    
    /// </summary>    
    public enum BLKPIEventCategory : int
    {
        /// <summary>
        /// Values are implicit. NULL is 0 and each entry is one above the previous, so EVnnn equals
        /// nnn. Inserting or reordering entries renumbers every later one.
        /// </summary>
        BL_KPI_EV_NULL = 0                                              ,///< Null
        BL_KPI_EV001                                                    ,///< AB3.5 > Checkout Completed
        BL_KPI_EV002                                                    ,///< AB3.5 > Entering Valid PIN
        BL_KPI_EV003                                                    ,///< AB3.5 > Entering Valid Pin Not found Product
        BL_KPI_EV004                                                    ,///< AB3.5 > Entering Valid Pin In app Not Enough Wallet
        BL_KPI_EV005                                                    ,///< AB3.5 > Entering Valid Pin In app Succeeded
        BL_KPI_EV006                                                    ,///< AB3.5 > Card Payment Try 
        BL_KPI_EV007                                                    ,///< AB3.5 > Card Credit
        BL_KPI_EV008                                                    ,///< AB3.5 > Failed To Write Card Payment 
        BL_KPI_EV009                                                    ,///< AB3.5 > UI rendered Card Management Read Failed 
        BL_KPI_EV010                                                    ,///< AB3.5 > UI rendered Card Management
        BL_KPI_EV011                                                    ,///< AB3.5 >UI rendered DCB Option
        BL_KPI_EV012                                                    ,///< AB3.5 >Checkout Try
        BL_KPI_EV013                                                    ,///< AB3.5 >Invalid New PIN 
        BL_KPI_EV014                                                    ,///< AB3.5 >New PIN allocated
        BL_KPI_EV015                                                    ,///< AB3.5 >Entering Invalid PIN
        BL_KPI_EV016                                                    ,///< AB3.5 >Entering Invalid PIN to clear
        BL_KPI_EV017                                                    ,///< AB3.5 >Valid PIN Cleared
        BL_KPI_EV018                                                    ,///< AB3.5 >Valid PIN Stored
        BL_KPI_EV019                                                    ,///< AB3.5 >Saved PIN removed
        BL_KPI_EV020                                                    ,///< AB3.5 >Stored PIN Login Success
        BL_KPI_EV021                                                    ,///< AB3.5 >Stored PIN Login Fail
        BL_KPI_EV022                                                    ,///< AB3.5 >UI Rendered PIN Management
        BL_KPI_EV023                                                    ,///< AB3.5 >Card OCR Try
        BL_KPI_EV024                                                    ,///< AB3.5 >Card OCR Success
        BL_KPI_EV025                                                    ,///< AB3.5 >Card OCR Fail
        BL_KPI_EV026                                                    ,///< AB3.5 >Editing Credcard 
        BL_KPI_EV027                                                    ,///< AB3.5 >Editing Credcard Fail
        BL_KPI_EV028                                                    ,///< AB3.5 >Editing Credcard Success
        BL_KPI_EV029                                                    ,///< AB3.5 >PIN Mgmt Editing
        BL_KPI_EV030                                                    ,///< AB3.5 > Checkout Fail
        BL_KPI_EV031                                                    ,///< AB3.5 > Peding Check Fail
        BL_KPI_EV032                                                    ,///< AB3.5 > Try Refund
        BL_KPI_EV033                                                    ,///< AB3.5 > Refund Success
        BL_KPI_EV034                                                    ,///< AB3.6 > UI Rendered Product Info Pupup
        BL_KPI_EV035                                                    ,///< AB3.6 > UI Rendered Card List Popup
        BL_KPI_EV036                                                    ,///< AB3.6 > DCB Show DCB Info 
        BL_KPI_EV037                                                    ,///< AB3.6 > DCB Show VAS Info 
        BL_KPI_EV038                                                    ,///< AB3.6 > DCB Show IAP Info 
        BL_KPI_EV039                                                    ,///< AB3.6 > DCB Not Enough Credit 
        BL_KPI_EV040                                                    ,///< AB3.6 > DCB Checkout Try 
        BL_KPI_EV041                                                    ,///< AB3.7 > Flow 3D
        BL_KPI_EV042                                                    ,///< AB3.7 > Flow 3D Popup Error
        BL_KPI_EV043                                                    ,///< AB3.7 > Flow Activation
        BL_KPI_EV044                                                    ,///< AB3.7 > Flow Activation Popup Show
        BL_KPI_EV045                                                    ,///< AB3.7 >Flow Activation Popup Error
        BL_KPI_EV046                                                    ,///< AB3.7 >Flow Country Vat
        BL_KPI_EV047                                                    ,///< AB3.7 >Flow Kiosk Profile
        BL_KPI_EV048                                                    ,///< AB3.7 >Flow Kiosk Profile Popup Popup Error
        BL_KPI_EV049                                                    ,///< AB3.7 >Flow Zip
        BL_KPI_EV050                                                    ,///< AB3.7 >Flow Zip Popup Error
        /// <summary>
        /// This AB3.5 entry sits among AB3.7 ones. Values follow position, not release tag, so
        /// EV051 is 51.
        /// </summary>
        BL_KPI_EV051                                                    ,///< AB3.5 > Enter Card Info
        BL_KPI_EV052                                                    ,///< AB3.7 > UI Rendered Green Popup
        BL_KPI_EV053                                                    ,///< AB3.7 > UI Rendered Purchase History Popup
        BL_KPI_EV054                                                    ,///< AB3.6 > DCB Option Userdata Success
        BL_KPI_EV055                                                    ,///< AB3.6 > Option User Data Increment Success
        BL_KPI_EV056                                                    ,///< AB3.6 > Option User Data  Success
        BL_KPI_EV057                                                    ,///< AB3.6 > Option User Data Decrement Success
        BL_KPI_EV058                                                    ,///< AB3.6 > Option User Data Increment Fail
        BL_KPI_EV059                                                    ,///< AB3.6 > Option User Data Success Fail
        BL_KPI_EV060                                                    ,///< AB3.6 > Option User Data Decrement Fail
        BL_KPI_EV061                                                    ,///< AB3.7 > User Data Success
        BL_KPI_EV062                                                    ,///< AB3.7 > User User Data Fail
        BL_KPI_EV063                                                    ,///< AB3.7 > Purchased Result Fail
        BL_KPI_EV064                                                    ,///< AB3.7 > Purchased Result Success
        BL_KPI_EV065                                                    ,///< AB3.6 > App to App Success
        BL_KPI_EV066                                                    ,///< AB3.6 > App to App Fail
        BL_KPI_EV067                                                    ,///< AB3.5 > Authorize Try
        BL_KPI_EV068                                                    ,///< AB3.5 > Create Authorize Success
        BL_KPI_EV069                                                    ,///< AB3.5 > Create Authorize Fail
        BL_KPI_EV070                                                    ,///< AB3.5 > PIN Input Dialog Pin Input Authorize Initial Success
        BL_KPI_EV071                                                    ,///< AB3.5 > PIN Input Dialog Pin Input Authorize Initial Failed
        BL_KPI_EV072                                                    ,///< AB3.7 > Enqueue Try
        BL_KPI_EV073                                                    ,///< AB3.7 > Create Write Queue Success
        /// <summary>
        /// Release tags are mixed again here, with AB3.5 between AB3.7 entries. The value is still
        /// 74 from position.
        /// </summary>
        BL_KPI_EV074                                                    ,///< AB3.5 > Profile setting Main
        BL_KPI_EV075                                                    ,///< AB3.5 > Profile settings Authorisation - activation zip code succeded
        BL_KPI_EV076                                                    ,///< AB3.5 > Authorize  Failed
        BL_KPI_EV077                                                    ,///< AB3.7 > Configuration ready
        BL_KPI_EV078                                                    ,///< AB3.7 > Configuration empty
        BL_KPI_EV079                                                    ,///< AB3.7 > Configuration timeout
        BL_KPI_EV080                                                    ,///< AB4.2 > Navigation option popup show
        BL_KPI_EV081                                                    ,///< AB4.2 > Bank account succeeded
        BL_KPI_EV082                                                    ,///< AB4.2 > Simple signup screen show
        BL_KPI_EV083                                                    ,///< AB4.2 > Simple signup completed
        BL_KPI_EV084                                                    ,///< AB4.2 > Simple signup failed
        BL_KPI_EV085                                                    ,///< AB4.2 > Wallet add popup show
        BL_KPI_EV086                                                    ,///< AB4.2 > Wallet add succeeded
        BL_KPI_EV087                                                    ,///< AB4.2 > Wallet add failed
        BL_KPI_EV088                                                    ,///< AB4.2 > Wallet auto refill on succeeded
        BL_KPI_EV089                                                    ,///< AB4.2 > Wallet auto refill off succeeded
        BL_KPI_EV090                                                    ,///< AB4.2 > Navigation add wallet selected
        BL_KPI_EV091                                                    ,///< AB4.2 > Navigation auto topup selected
        BL_KPI_EV092                                                    ,///< AB4.2 > Purchase history view succeed
        BL_KPI_EV093                                                    ,///< AB4.2 > Purchase history view failed
        BL_KPI_EV094                                                    ,///< AB4.2 > Wallet balance sufficient
        BL_KPI_EV095                                                    ,///< AB4.2 > Wallet balance insufficient
        BL_KPI_EV096                                                    ,///< AB4.2 > Insufficient balance
        BL_KPI_EV097                                                    ,///< AB4.2 > Wallet low balance
        BL_KPI_EV098                                                    ,///< AB4.2 > Wallet balance auto update
        BL_KPI_EV099                                                    ,///< AB4.2 > Wallet balance manual update
        BL_KPI_EV100                                                    ,///< AB4.2 > Wallet balance update succeeded
        BL_KPI_EV101                                                    ,///< AB4.2 > Wallet balance update failed
        BL_KPI_EV102                                                    ,///< AB4.2 > Navigation purchase history selected
        BL_KPI_EV103                                                    ,///< AB4.2 > Auto refill continue succeeded
        BL_KPI_EV104                                                    ,///< AB4.2 > Auto refill continue failed
        BL_KPI_EV105                                                    ,///< AB4.2 > PIN setting changed
        BL_KPI_EV106                                                    ,///< AB4.2 > PIN setting shared
        BL_KPI_EV107                                                    ,///< AB4.2 > PIN setting required
        BL_KPI_EV108                                                    ,///< AB4.2 > PIN setting not required
        BL_KPI_EV109                                                    ,///< AB4.2 > PIN setting updated
        BL_KPI_EV110                                                    ,///< AB4.2 > Navigation initial selected
        BL_KPI_EV111                                                    ,///< AB4.2 > Banner purchase
        BL_KPI_EV112                                                    ,///< AB4.2 > Banner wallet low balance
        BL_KPI_EV113                                                    ,///< AB4.7b> Check sufficient balance
        /// <summary>
        /// From here the notes name other event codes. The enum value is still set by position
        /// only.
        /// </summary>
        BL_KPI_EV114                                                    ,///< AB4.6 > _COM_DATA_STORAGE
        BL_KPI_EV115                                                    ,///< AB4.6 > _COM_LOAD_DATA_STORAGE
        BL_KPI_EV116                                                    ,///< AB4.6 > _COM_DONE_DATA_STORAGE
        BL_KPI_EV117                                                    ,///< AB4.6 > _BP_ASYNC_PENDING
        BL_KPI_EV118                                                    ,///< AB4.6 > _BP_ASYNC_PENDING_CLEARED
        BL_KPI_EV119                                                    ,///< AB4.6 > _BP_ASYNC_QUEUE
        BL_KPI_EV120                                                    ,///< AB4.6 > _BP_ASYNC_FAIL
        BL_KPI_EV121                                                    ,///< AB4.6 > _COM_DEF_NO_CARD_OPTION
        BL_KPI_EV122                                                    ,///< AB4.3 > UI rendered popup
        BL_KPI_EV123                                                    ,///< AB4.3 > Navigation initial select
        BL_KPI_EV124                                                    ,///< AB4.3 > Check sufficient balance
        /// <summary>
        /// The _COM_TP codes in these notes do not track the enum value. EV125 is 125 yet refers to
        /// EV005, and EV126 refers to EV055. Do not derive one from the other.
        /// </summary>
        BL_KPI_EV125                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV005
        BL_KPI_EV126                                                    ,///< AB4.8 > _COM_TP25 _COM_TP.EV055
        BL_KPI_EV127                                                    ,///< AB4.8 > _COM_TP25 _COM_TP.EV056
        BL_KPI_EV128                                                    ,///< AB4.8 > _COM_TP25 _COM_TP.EV057
        BL_KPI_EV129                                                    ,///< AB4.8 > _COM_TP25 _COM_TP.EV058
        BL_KPI_EV130                                                    ,///< AB4.8 > _COM_TP25 _COM_TP.EV059
        BL_KPI_EV131                                                    ,///< AB4.8 > _COM_TP25 _COM_TP.EV060
        BL_KPI_EV132                                                    ,///< AB4.8 > _COM_TP15 _COM_TP.EV034
        BL_KPI_EV133                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV006
        BL_KPI_EV134                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV007
        BL_KPI_EV135                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV008
        BL_KPI_EV136                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV009
        BL_KPI_EV137                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV010
        BL_KPI_EV138                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV011
        BL_KPI_EV139                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV012
        BL_KPI_EV140                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV013
        BL_KPI_EV141                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV014
        BL_KPI_EV142                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV015
        BL_KPI_EV143                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV016
        BL_KPI_EV144                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV017
        BL_KPI_EV145                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV018
        BL_KPI_EV146                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV019
        BL_KPI_EV147                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV020
        BL_KPI_EV148                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV021
        BL_KPI_EV149                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV022
        BL_KPI_EV150                                                    ,///< AB4.8 > _COM_TP25 _COM_TP.EV061
        BL_KPI_EV151                                                    ,///< AB4.8 > _COM_TP25 _COM_TP.EV062
        BL_KPI_EV152                                                    ,///< AB4.8 > _COM_TP25 _COM_TP.EV063
        BL_KPI_EV153                                                    ,///< AB4.8 > _COM_TP25 _COM_TP.EV064
        BL_KPI_EV154                                                    ,///< AB4.8 > _COM_TP25 _COM_TP.EV065
        BL_KPI_EV155                                                    ,///< AB4.8 > _COM_TP25 _COM_TP.EV066
        BL_KPI_EV156                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV093
        BL_KPI_EV157                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV094
        BL_KPI_EV158                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV095
        BL_KPI_EV159                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV096
        BL_KPI_EV160                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV097
        BL_KPI_EV161                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV098
        BL_KPI_EV162                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV099
        BL_KPI_EV163                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV100
        BL_KPI_EV164                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV101
        BL_KPI_EV165                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV102
        BL_KPI_EV166                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV103
        BL_KPI_EV167                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV104
        BL_KPI_EV168                                                    ,///< AB4.8 > _BP_TP90 _COM_TP.EV106
        BL_KPI_EV169                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV107
        BL_KPI_EV170                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV108
        BL_KPI_EV171                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV109
        BL_KPI_EV172                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV110
        BL_KPI_EV173                                                    ,///< AB4.8 > _COM_TP90 _COM_TP.EV111
        /// <summary>
        /// The referenced codes return to _COM_TP08 at EV023 after the _COM_TP90 block, so they do
        /// not rise with the enum value.
        /// </summary>
        BL_KPI_EV174                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV023
        BL_KPI_EV175                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV024
        BL_KPI_EV176                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV025
        BL_KPI_EV177                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV026
        BL_KPI_EV178                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV027
        BL_KPI_EV179                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV028
        BL_KPI_EV180                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV029
        BL_KPI_EV181                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV030
        BL_KPI_EV182                                                    ,///< AB4.8 > _COM_TP08 _COM_TP.EV031
        BL_KPI_EV183                                                    ,///< AB4.8 > _COM_TP25 _COM_TP.EV067
        /// <summary>
        /// The referenced group changes from _COM_TP25 to _COM_TP26 here, while the enum values
        /// keep rising by one.
        /// </summary>
        BL_KPI_EV184                                                    ,///< AB4.8 > _COM_TP26 _COM_TP.EV068
        BL_KPI_EV185                                                    ,///< AB4.8 > _COM_TP26 _COM_TP.EV069
        BL_KPI_EV186                                                    ,///< AB4.8 > _COM_TP26 _COM_TP.EV070
        BL_KPI_EV187                                                    ,///< AB4.8 > _COM_TP26 _COM_TP.EV071
        BL_KPI_EV188                                                    ,///< AB4.8 > _COM_TP26 _COM_TP.EV072
        BL_KPI_EV189                                                    ,///< AB4.8 > _COM_TP26 _COM_TP.EV073
        BL_KPI_EV190                                                    ,///< AB4.8 > _COM_TP26 _COM_TP.EV074
        BL_KPI_EV191                                                    ,///< AB4.8 > _COM_TP26 _COM_TP.EV075
        BL_KPI_EV192                                                    ,///< AB4.8 > _COM_TP26 _COM_TP.EV076
        BL_KPI_EV193                                                    ,///< AB4.8 > _COM_TP26 _COM_TP.EV077
        /// <summary>
        /// EV_MAX is 194, one past EV193. It works as an exclusive bound, or as a count that
        /// includes NULL. New events go just above it, which raises it by one.
        /// </summary>
        BL_KPI_EV_MAX                                                   ,///< Max
        /// <summary>
        /// Names the views send that have no entry in the logger's table: no entry matches their action,
        /// or one name stands for several entries (QRBaseView's are sent from every QR screen).
        /// </summary>
        BLCardReg,
        BLCardRegExit,
        BLManageAccount,
        BLPayViaQRDone,
        BLPaymentChangeMethod,
        BLQRContinuePopup,
        BL_KPI_EVENT_CATEGORY_PURCHASE_VIEW_DONT_SHOW_POPUP,
        BL_PPMS_POPUP_PAYPAL_SIGNOUT_YES_SHOW,
        BL_PPMS_POPUP_SIGNOUT_SHOW,
        BL_PTN_E_BL_DONE,
        BuyAfterAuthPopup,
        COUPON_ENTERED,
        CheckTransaction,
        ENDS_CREATE_SYSTEM_PROC,
        ENDS_PUBLISH_CRI,
        EVENT_QR_CODE_AUTHENTICATE,
        FIELD_INPUT_DONE,
        GetNewCode,
        GetNewCodeFromSettings,
        KPI_UI_SELECT,
        LIST_OF_SUBSCRIPTIONS_CARD,
        MGMT_ADDCARD_KR_REPLACE_AGREENSEND,
        MGMT_ADDCARD_KR_REPLACE_IME_SHOW,
        MGMT_ADDCARD_KR_REPLACE_RECEIVESMS,
        Popup_S_Maximum_attempts_exceeded,
        Popup_S_New_QRcode_new_found,
        Popup_S_Payment_in_progress_Exit_this_page,
        Popup_S_Your_payment_is_in_progress_press_button_again,
        QRCODE_POPUP,
        SettingsCompleted,
        SettingsInProgress,
        VIEW_BINDING_CREDIT,
        VIEW_BINDING_EXIT,
        /// <summary>
        /// Names the views send for an entry of the table: each is that EV value plus BL_KPI_EV_NAMED,
        /// and BillingKPILog.SendEventLog takes BL_KPI_EV_NAMED off, so the EV entry is logged.
        /// </summary>
        BL_KPI_EV_NAMED = 1000,
        BUTTON_GET_NEW_CODE = BL_KPI_EV_NAMED + BL_KPI_EV022,
        BUTTON_CONTINUE = BL_KPI_EV_NAMED + BL_KPI_EV023,
        SELECT_NEW_TEM_CODE_AT_ADD_NEW_CARD = BL_KPI_EV_NAMED + BL_KPI_EV025,
        SUCCESS_ADD_CREDIT_CARD = BL_KPI_EV_NAMED + BL_KPI_EV026,
        COMPLTETE_ADD_CREDIT_CARD_VIA_WEBSITE = BL_KPI_EV_NAMED + BL_KPI_EV028,
        EVENT_CATEGORY_CHANGE_VOUCHERBUTTON_S = BL_KPI_EV_NAMED + BL_KPI_EV046,
        EVENT_CATEGORY_DISCOUNT_BENEFIT_SELECT_BOX_S = BL_KPI_EV_NAMED + BL_KPI_EV047,
        EVENT_CATEGORY_PURCHASE_BUTTON_1_NOTIFICATION = BL_KPI_EV_NAMED + BL_KPI_EV048,
        EVENT_CATEGORY_PURCHASE_COMPLETE_S = BL_KPI_EV_NAMED + BL_KPI_EV049,
        CBKP_TMPAYERROR_VID = BL_KPI_EV_NAMED + BL_KPI_EV050,
        EVENT_CATEGORY_CHANGE_PAYMENT_METHOD_BUTTON_S = BL_KPI_EV_NAMED + BL_KPI_EV051,
        CHANGE_PAY_METHOD_BUTTON = BL_KPI_EV_NAMED + BL_KPI_EV051,
        EVENT_CATEGORY_PAYMENT_INFORMATION_BUTTON_CLICKED = BL_KPI_EV_NAMED + BL_KPI_EV052,
        PAYMENT_INFO_BUTTON = BL_KPI_EV_NAMED + BL_KPI_EV052,
        EVENT_CATEGORY_VOUCHER_CODE_PANEL_DONE_BUTTON_S = BL_KPI_EV_NAMED + BL_KPI_EV053,
        EVENT_CATEGORY_VOUCHER_CODE_PANEL_CANCEL_BUTTON_S = BL_KPI_EV_NAMED + BL_KPI_EV054,
        REGISTER_COUPON_FAIL = BL_KPI_EV_NAMED + BL_KPI_EV055,
        REGISTER_COUPON_SUCCESS = BL_KPI_EV_NAMED + BL_KPI_EV056,
        BL_ED_E_CP_DONE_CL = BL_KPI_EV_NAMED + BL_KPI_EV065,
        BL_ED_E_CP_CHG_EMAIL_CL = BL_KPI_EV_NAMED + BL_KPI_EV066,
        EVENT_RESET_CODE = BL_KPI_EV_NAMED + BL_KPI_EV070,
        EVENT_CANCEL_RESET_CODE = BL_KPI_EV_NAMED + BL_KPI_EV071,
        BL_PPMS_MENU_PAYMENT_PIN_SETTING_SHOW = BL_KPI_EV_NAMED + BL_KPI_EV073,
        BL_PPMS_MENU_EDITKCC_SHOW = BL_KPI_EV_NAMED + BL_KPI_EV075,
        BL_PPMS_SAVEDKCC_DELETE_CARD_SHOW = BL_KPI_EV_NAMED + BL_KPI_EV076,
        BL_PPMS_MENU_PURCHASE_HISTORY_SHOW = BL_KPI_EV_NAMED + BL_KPI_EV077,
        BL_PPMS_POPUP_PAYPAL_SIGNOUT_YES = BL_KPI_EV_NAMED + BL_KPI_EV078,
        BL_PPMS_POPUP_PAYPAL_SIGNOUT_NO = BL_KPI_EV_NAMED + BL_KPI_EV079,
        BL_PPMS_SAVEDPP_SIGN_OUT_SUCCESS = BL_KPI_EV_NAMED + BL_KPI_EV080,
        BL_PPMS_SAVEDPP_SIGN_OUT_FAIL = BL_KPI_EV_NAMED + BL_KPI_EV081,
        BL_PPMS_SAVEDKCC_DELETE_CARD_DELETE_YES = BL_KPI_EV_NAMED + BL_KPI_EV082,
        BL_PPMS_SAVEDKCC_DELETE_CARD_DELETE_NO = BL_KPI_EV_NAMED + BL_KPI_EV083,
        BL_PPMS_SAVEDKCC_SIGN_OUT_SUCCESS = BL_KPI_EV_NAMED + BL_KPI_EV085,
        BL_KPI_EVENT_CATEGORY_SUBSCRIPTION_UNSUBSCRIBE_FROM_UX = BL_KPI_EV_NAMED + BL_KPI_EV086,
        BL_KPI_EVENT_CATEGORY_PAYMENT_REFUND_FROM_UX = BL_KPI_EV_NAMED + BL_KPI_EV087,
        BL_KPI_EVENT_CATEGORY_SUBSCRIPTION_UNSUBSCRIBE = BL_KPI_EV_NAMED + BL_KPI_EV090,
        BL_KPI_EVENT_CATEGORY_PAYMENT_REFUND = BL_KPI_EV_NAMED + BL_KPI_EV091,
        BL_PTN_E_EM_IME_DONE = BL_KPI_EV_NAMED + BL_KPI_EV092,
        BL_PTN_E_EM_IME_CANCEL = BL_KPI_EV_NAMED + BL_KPI_EV093,
        ADDCARD_KR_IME_SHOW = BL_KPI_EV_NAMED + BL_KPI_EV101,
        ADDCARD_KR_AGREENSEND = BL_KPI_EV_NAMED + BL_KPI_EV103,
        ADDCARD_KR_RECEIVESMS = BL_KPI_EV_NAMED + BL_KPI_EV104,
        MGMT_ADDCARD_KR_PHONENUM_IME_SHOW = BL_KPI_EV_NAMED + BL_KPI_EV105,
        MGMT_ADDCARD_KR_PHONENUM_AGREENSEND = BL_KPI_EV_NAMED + BL_KPI_EV107,
        MGMT_ADDCARD_KR_PHONENUM_RECEIVESMS = BL_KPI_EV_NAMED + BL_KPI_EV108,
        EVENT_CATEGORY_TERMS_BUTTON_NOTIFICATION = BL_KPI_EV_NAMED + BL_KPI_EV109,
        ADDCARD_KR_TERM_BUTTON = BL_KPI_EV_NAMED + BL_KPI_EV109,
        ExitPopupExit = BL_KPI_EV_NAMED + BL_KPI_EV114,
        ExitPopupCancel = BL_KPI_EV_NAMED + BL_KPI_EV115,
        BL_PPMS_MENU_PROMO_CODE_SHOW = BL_KPI_EV_NAMED + BL_KPI_EV116,
        ERROR_COULD_NOT_ENTER_GV_OR_COUPON_AMOUNT_GREATER_THAN_MIN_PAYMENT = BL_KPI_EV_NAMED + BL_KPI_EV120,
        PromotionRedeemClick = BL_KPI_EV_NAMED + BL_KPI_EV121,
        PromotionInputDone = BL_KPI_EV_NAMED + BL_KPI_EV122,
        PromotionInputCancel = BL_KPI_EV_NAMED + BL_KPI_EV123,
        PromotionRegisterCouponSuccess = BL_KPI_EV_NAMED + BL_KPI_EV124,
        PromotionRegisterFail = BL_KPI_EV_NAMED + BL_KPI_EV126,
        PromotionSelectCoupon = BL_KPI_EV_NAMED + BL_KPI_EV127,
        PromotionApplyPopupShow = BL_KPI_EV_NAMED + BL_KPI_EV128,
        PromotionApplyYes = BL_KPI_EV_NAMED + BL_KPI_EV129,
        PromotionApplyCancel = BL_KPI_EV_NAMED + BL_KPI_EV130,
        PromotionApplyFail = BL_KPI_EV_NAMED + BL_KPI_EV131,
        PromotionApplyFailOk = BL_KPI_EV_NAMED + BL_KPI_EV132,
        PromotionOkClick = BL_KPI_EV_NAMED + BL_KPI_EV134,
        KpiEventPaymentRequestTimedOut = BL_KPI_EV_NAMED + BL_KPI_EV139,
        KPI_CLOSE_POPUP = BL_KPI_EV_NAMED + BL_KPI_EV140,
        eEventQuavilorPayItemNotAvailableDone = BL_KPI_EV_NAMED + BL_KPI_EV141,
        eEventQuavilorPayItemNotAvailableRequestAgain = BL_KPI_EV_NAMED + BL_KPI_EV142,
        eEventQuavilorPayItemNotAvailableCancel = BL_KPI_EV_NAMED + BL_KPI_EV143,
        eEventQuavilorPayConnectionErrorDone = BL_KPI_EV_NAMED + BL_KPI_EV144,
        eEventQuavilorPayConnectionErrorRequestAgain = BL_KPI_EV_NAMED + BL_KPI_EV145,
        eEventQuavilorPayConnectionErrorCancel = BL_KPI_EV_NAMED + BL_KPI_EV146,
        eEventQuavilorPayUnknownErrorDone = BL_KPI_EV_NAMED + BL_KPI_EV147,
        eEventQuavilorPayUnknownErrorRequestAgain = BL_KPI_EV_NAMED + BL_KPI_EV148,
        eEventQuavilorPayUnknownErrorCancel = BL_KPI_EV_NAMED + BL_KPI_EV149,
        EDIT_ZIPCODE_ITEM = BL_KPI_EV_NAMED + BL_KPI_EV151,
        DELETE_CARD = BL_KPI_EV_NAMED + BL_KPI_EV152,
        BL_PPMS_MENU_ADD_CARD_SHOW = BL_KPI_EV_NAMED + BL_KPI_EV154,
        BL_PPMS_MENU_CARD_MANAGEMENT_SHOW = BL_KPI_EV_NAMED + BL_KPI_EV155,
        SubscriptionListGoToSubscriptions = BL_KPI_EV_NAMED + BL_KPI_EV158,
        SubscriptionListOK = BL_KPI_EV_NAMED + BL_KPI_EV159,
        EventButtonTapFromQRPaymentPage_ButtonContinue = BL_KPI_EV_NAMED + BL_KPI_EV168,
        EventButtonTapFromQRPaymentPage_ButtonGetNewCode = BL_KPI_EV_NAMED + BL_KPI_EV169,
        EventButtonTapFromQRPaymentPage_ButtonPaymethod = BL_KPI_EV_NAMED + BL_KPI_EV170,
        EventButtonTapFromQRPaymentPage_ButtonManagement = BL_KPI_EV_NAMED + BL_KPI_EV171,
        Popup_P_Popup_when_payment_completed = BL_KPI_EV_NAMED + BL_KPI_EV173,
        Popup_P_Payment_in_progress_Exit_this_page_Exit = BL_KPI_EV_NAMED + BL_KPI_EV178,
        Popup_P_Payment_in_progress_Exit_this_page_Cancel = BL_KPI_EV_NAMED + BL_KPI_EV179,
        Popup_S_Get_new_code_warning = BL_KPI_EV_NAMED + BL_KPI_EV180,
        Popup_P_Get_new_code_warning_Yes = BL_KPI_EV_NAMED + BL_KPI_EV181,
        Popup_P_Get_new_code_warning_No = BL_KPI_EV_NAMED + BL_KPI_EV182,
        Enter_Continuecancel = BL_KPI_EV_NAMED + BL_KPI_EV184,
        Enter_Pincard_Getnewcode = BL_KPI_EV_NAMED + BL_KPI_EV185,
        KPI_ADD_PM_MOVE_TO_QR = BL_KPI_EV_NAMED + BL_KPI_EV192,
    };
    
    /// <summary>
    /// Valid values for values used in KPI.
    /// Has to be managed with "TSR reusable > KPI_CORE"    
    /// </summary>    
    public enum BLKPIPageCategory : int
    {
        /// <summary>
        /// Same scheme as the events: NULL is 0 and PGnnn equals nnn.
        /// </summary>
        BL_KPI_PG_NULL = 0          ,///< Null
        BL_KPI_PG001                ,///< AB3.5 > Checkout
        BL_KPI_PG002                ,///< AB3.5 > CheckOut pin Input
        BL_KPI_PG003                ,///< AB3.5 > CheckOut pin Change
        BL_KPI_PG004                ,///< AB3.5 > Card Management
        BL_KPI_PG005                ,///< AB3.5 > Pin Management
        BL_KPI_PG006                ,///< AB3.5 > Card Input
        BL_KPI_PG007                ,///< AB3.6 > Checkout product detail
        BL_KPI_PG008                ,///< AB3.6 > Checkout card list
        BL_KPI_PG009                ,///< AB3.7 > Entering Valid 3D Notice
        BL_KPI_PG010                ,///< AB3.7 > Green tea Service Information
        BL_KPI_PG011                ,///< AB3.7 > Purchase history
        BL_KPI_PG012                ,///< AB3.5 > Profile Settings Main
        BL_KPI_PG013                ,///< AB3.5 > Profile Settings Main Activation zip code
        BL_KPI_PG014                ,///< AB3.5 > Profile settings Main Interrupt Popup
        BL_KPI_PG015                ,///< AB3.5 > Profile settings Main Authorization option menu
        BL_KPI_PG016                ,///< AB3.7 > Authorisation option card exists popup
        BL_KPI_PG017                ,///< AB4.2 > Wallet Navigation
        BL_KPI_PG018                ,///< AB4.2 > Simple Signup
        BL_KPI_PG019                ,///< AB4.2 > Add Wallet
        BL_KPI_PG020                ,///< AB4.2 > Purchase History
        BL_KPI_PG021                ,///< AB4.2 > Pin Setting
        BL_KPI_PG022                ,///< AB4.3 > DCB popup
        BL_KPI_PG023                ,///< AB4.6 > _COM_DEF_NO_CARD_OPTION
        /// <summary>
        /// These names repeat earlier pages (Checkout is also PG001), but the values differ. Match
        /// on the value, not the description.
        /// </summary>
        BL_KPI_PG024                ,///< AB4.8 > Checkout
        BL_KPI_PG025                ,///< AB4.8 > Card Management
        BL_KPI_PG026                ,///< AB4.8 > Profile Settings Main
        /// <summary>
        /// PG_MAX is 27, one past PG026.
        /// </summary>
        BL_KPI_PG_MAX               ,///< Max
        PopupExit,
    };
    #region Enum
	/// <summary>
	/// Enumeration of Page type 
	/// </summary>
	public enum BLKPIPageType : int
	{
		/// <summary>
		/// SCREEN_TYPE is 0, POPUP_TYPE is 1 and NONE_TYPE is 2. default(BLKPIPageType) is
		/// SCREEN_TYPE, not NONE_TYPE.
		/// </summary>
		SCREEN_TYPE = 0			,///< Screen Type
		POPUP_TYPE              ,///< Popup Type
		NONE_TYPE               ,///< None
	};
    #endregion

    #region Specific TV Features
    /// <summary>
    /// Enumeration for Purchases Status Name
    /// * It's a Billing internal value and doesn't have any special meanings.
    /// </summary>	
	public enum BILLING_PURCHASES_STATUS : int
	{
		/// <summary>
		/// Numbering starts at 1, so PURCHASES is 2, PAID_APP is 3 and DYNC_PRODUCT is 4. The
		/// type's default, 0, matches no named status.
		/// </summary>
		BILLING_PURCHASES_STATUS_SUBSCRIPTION =1,
		BILLING_PURCHASES_STATUS_PURCHASES,
		BILLING_PURCHASES_STATUS_PAID_APP ,
		BILLING_PURCHASES_STATUS_DYNC_PRODUCT,
	    BILLING_ON_PURCHASE = BILLING_PURCHASES_STATUS_SUBSCRIPTION,
	};
    #endregion
}
