/*
 * Shows a bottom popup that holds a four-digit PIN entry line, checks the entered digits against
 * an expected PIN, and reports every state change to the caller as JSON through one callback. Init
 * stores the parent layout and callback. Show parses the JSON parameters, builds the popup and PIN
 * line, gives focus and starts an optional inactivity timer. Digit input and button focus changes
 * restart that timer. A completed PIN is judged at once, but the result is only sent when a 500 ms
 * delay timer fires. HidePopup disposes the views and clears the stored layout and callback.
 */
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.System;


namespace Tizen.TV.Service.PinPopup
{
  /// <summary>
  /// Holds the popup name, the eventType strings sent to the callback, and the unit sizes passed to
  /// UnitSize for the popup and the PIN line.
  /// </summary>
  public static class CommonDefines
  {
    public const string NAME_POPUP_PIN = "PinPopup";

    public const string EVENT_PIN_POPUP_HIDDEN = "event_pin_popup_hidden";
    public const string EVENT_PIN_POPUP_SHOWN = "event_pin_popup_shown";
    public const string EVENT_PIN_POPUP_BUTTON_FOCUS_CHANGED = "event_pin_popup_button_focus_changed";
    public const string EVENT_PIN_POPUP_BUTTON_CLICKED = "event_pin_popup_button_clicked";
    public const string EVENT_PIN_POPUP_PINS_CORRECT = "event_pin_popup_pins_correct";
    public const string EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN = "event_pin_popup_pins_incorrect_try_again";

    public static readonly int PIN_POPUP_W = 121;
    public static readonly int PIN_POPUP_H = 65;
    public static readonly int PIN_POPUP_PIN1LINE_W = 109;
    public static readonly int PIN_POPUP_PIN1LINE_H = 34;
    /// <summary>
    /// Default for customHeight. The JSON key customHeight overrides it, and InitParams does not
    /// reset it, so an override stays in place for later Show calls.
    /// </summary>
    public static readonly int PIN_POPUP_CUSTOM_H = 24;
  }

  public class PinPopupView
  {
    private string callerName = "";

    private string popupType = "";
    private string title = "";
    private string messageText = "";
    private string message = "";
    private string buttonText = "";
    /// <summary>
    /// Expected PIN, compared with the entered digits joined as text; for example, digits 1, 2, 3
    /// and 4 become "1234".
    /// </summary>
    private string pinCode = "";

    private string preset = "";
    private string ThemeCustomAreaColorChip = "";
    private int customHeight = CommonDefines.PIN_POPUP_CUSTOM_H;

    /// <summary>
    /// popup and pinLine exist only between Show and HidePopup. CreatePopup and CreatePin return
    /// early while they are non-null, so a repeated Show reuses the existing views without applying
    /// the new text.
    /// </summary>
    private PopupBottom popup = null;
    private Layout bgView = null;
    private Pin1Line pinLine = null;

    /// <summary>
    /// Every events regarding to control PinPopup will be lunched by callback function
    /// </summary>
    private UIPlugInEventHandler PopupCallBack = null;


    /// <summary>
    /// Time-out Timer. If the configured time passes while no events arrive, PinPopup should be hidden.
    /// </summary>
    private Timer timer = null;

    private Timer delayTimer = null;

    /// <summary>
    /// Inactivity timeout in milliseconds, read from the JSON key timer; 0 means no timeout.
    /// </summary>
    private uint mSeconds = 0;
    /// <summary>
    /// Result of the latest four-digit comparison, read later by DelayTimerTick.
    /// </summary>
    private bool isCorrect = false;


    public void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
    {
      PluginLogger.I("SAFCommonPlugin version: " + BuildVersion.TAG_VERSION);

      // The cast throws if a non-null parent view is not a Layout.
      bgView = (Layout)parentView;

      callerName = callerID;
      PopupCallBack = callback;

    }
    /// <summary>
    /// Show PinPopup
    /// </summary>
    /// <param name="viewinfo">Json string which include ,popType, title, messagetext, buttonText, pinCode, timer,preset etc</param>
    public void Show(object viewinfo)
    {
      PluginLogger.I("");

      // Without JSON, nothing is created and no shown event is sent.
      if (viewinfo == null)
      {
        PluginLogger.I("");
        return;
      }

      // Set display text with incoming JSON text 
      SetParams(viewinfo);

      /* Create popup, pinline and add into layout */
      CreatePopup();

      if (bgView != null && popup != null)
      {
        bgView.Add(popup);
        // Detaching before attaching keeps the key handler registered only once across repeated
        // Show calls.
        bgView.KeyEvent -= KeyEventHandler;
        bgView.KeyEvent += KeyEventHandler;
        bgView.UpdateLayout();

      }

      if (pinLine != null)
      {
        FocusManager.Instance.SetCurrentFocusView(pinLine);
      }
      // When mSeconds is 0, StartTimer only stops any previous timer.
      StartTimer(mSeconds);

      // The shown event echoes the parsed parameters back to the caller; pinCode and the timer
      // value are left out.
      JsonObject buffer = new JsonObject

      {
        ["popupType"] = popupType,
        ["eventType"] = CommonDefines.EVENT_PIN_POPUP_SHOWN,
        ["title"] = title,
        ["message"] = message,
        ["buttonText"] = buttonText,
        ["preset"] = preset,
        ["messageText"] = messageText,

      };

      PopupCallBack?.Invoke(null, buffer);
    }

    /// <summary>
    /// Json string parsing for pin popup info
    /// </summary>
    /// <param name="mdata">Json string which included popType, title, messagetext, buttonText, pinCode,timer,preset, etc.</param>
    private void SetParams(object mdata)
    {
      PluginLogger.I("");

      if (mdata == null)
      {
        return;
      }

      // Clears the values from the previous call so that keys missing from this JSON do not carry
      // over; customHeight is the exception and keeps its earlier value.
      InitParams();

      // Parse throws on malformed text, and AsObject throws when the root is not a JSON object.
      JsonObject buffer = JsonNode.Parse(mdata.ToString()).AsObject();
      PluginLogger.I("data received");

      popupType = buffer["popupType"]?.ToString();
      // A missing or empty preset falls back to P_PopupBasicBottom_01.
      if (buffer["preset"] != null && !string.IsNullOrEmpty(buffer["preset"].ToString()))
      {
        preset = buffer["preset"].ToString();
      }
      else
      {
        preset = "P_PopupBasicBottom_01";
      }

      title = buffer["title"]?.ToString();
      message = buffer["message"]?.ToString();
      messageText = buffer["messageText"]?.ToString();
      buttonText = buffer["buttonText"]?.ToString();
      ThemeCustomAreaColorChip = buffer["ThemeCustomAreaColorChip"]?.ToString();
      // Without a pinCode key, the expected PIN is read from the Vconf key
      // db/menu/system/change_pin.
      if (buffer["pinCode"] != null)
      {
        pinCode = buffer["pinCode"].ToString();
      }
      else
      {
        pinCode = Vconf.GetString("db/menu/system/change_pin");
      }

      if (buffer["timer"] != null)
      {
        // The explicit conversion throws if the timer value cannot be read as a uint.
        mSeconds = (uint)buffer["timer"];
      }
      if (buffer["customHeight"] != null)
      {
        customHeight = (int)buffer["customHeight"];
      }
      PluginLogger.I("popupType = " + popupType + " ,title = " + title + " , message = " + message + ", buttonText = " + buttonText + ", timer(ms) = " + mSeconds.ToString());
      PluginLogger.I("preset = " + preset + ",ThemeCustomAreaColorChip = " + ThemeCustomAreaColorChip);

    }

    /// <summary>
    /// Create PopupBottom
    /// </summary>
    private void CreatePopup()
    {
      PluginLogger.I("");

      // Returns early when a popup already exists, so it keeps the preset, text and sizes from
      // when it was first built.
      if (popup != null)
      {
        return;
      }

      popup = new PopupBottom(preset)
      {
        Name = CommonDefines.NAME_POPUP_PIN,
      };

      if (!string.IsNullOrEmpty(ThemeCustomAreaColorChip))
      {
        popup.ThemeCustomAreaColorChip = ThemeCustomAreaColorChip;
      }

      // One button only; its focus changes and clicks arrive at ButtonEventHandler.
      popup.ButtonCount = 1;
      popup.SetButtonText(0, buttonText);

      popup.TitleText = title;
      popup.ButtonEvent += ButtonEventHandler;

      popup.UnitSize = new UnitSize(CommonDefines.PIN_POPUP_W, CommonDefines.PIN_POPUP_H);

      popup.CustomHeight = customHeight;

      popup.MessageText = messageText;

      // CreatePin must run after popup is assigned, because it adds the PIN line to the popup's
      // custom area.
      CreatePin();

      popup.UpdateLayout();
    }

    /// <summary>
    /// Create PinLine
    /// </summary>
    private void CreatePin()
    {
      if (pinLine != null)
      {
        return;
      }

      // Four digit slots, matching the count checked in OnPinInputEvent.
      pinLine = new Pin1Line("C_PIN1Line_01", 4)
      {
        ParentOrigin = ParentOrigin.Center,
        PivotPoint = PivotPoint.Center,
        PositionUsesPivotPoint = true,
        Focusable = true,
      };

      string modelname = Vconf.GetString("db/comss/modelid");
      // Model ids containing "21" get a PIN line height of 34 units; all other models get 34 - 15
      // = 19.
      if (!string.IsNullOrEmpty(modelname) && modelname.Contains("21"))
      {
        pinLine.UnitSize = new UnitSize(CommonDefines.PIN_POPUP_PIN1LINE_W, CommonDefines.PIN_POPUP_PIN1LINE_H);
      }
      else
      {
        pinLine.UnitSize = new UnitSize(CommonDefines.PIN_POPUP_PIN1LINE_W, CommonDefines.PIN_POPUP_PIN1LINE_H - 15);
      }

      // Each entered digit raises PinInputEvent with the running digit count.
      pinLine.PinInputEvent += OnPinInputEvent;

      pinLine.MessageText = message;

      pinLine.UpdateLayout();

      popup?.AddToCustom(pinLine);

      PluginLogger.I("MessageText= " + pinLine.MessageText);

    }

    /// <summary>
    /// Pin Event handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="index"> Current pin count if index = 4, then start to check pin code </param>
    private void OnPinInputEvent(object sender, int index)
    {
      PluginLogger.I("index " + index.ToString());

      StartTimer(mSeconds);

      // If GetInputtedPins does not return exactly four digits, every slot stays empty and
      // password becomes an empty string.
      string[] pin = { "", "", "", "" };

      // Only the fourth digit triggers a check; earlier counts just restart the inactivity timer.
      if (index == 4)
      {
        int[] Inputedpins = (sender as PinBase)?.GetInputtedPins();
        if (Inputedpins != null && Inputedpins.Length == 4)
        {
          for (int i = 0; i < Inputedpins.Length; i++)
          {
            pin[i] = Inputedpins[i].ToString();
          }
        }
        // For example, pins {0,4,2,7} give "0427"; the comparison is ordinal string equality, so
        // leading zeros matter.
        string password = pin[0].ToString() + pin[1].ToString() + pin[2].ToString() + pin[3].ToString();
        PluginLogger.I("user input password received");
        if (password == pinCode)
        {
          isCorrect = true;
        }
        else
        {
          isCorrect = false;

        }

        // The verdict is stored now and reported 500 ms later. A new completed entry inside that
        // window restarts the delay and replaces the stored verdict.
        StartDelayTimer();
      }

    }

    /// <summary>
    /// Popup's button focus changed and button clicked event handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e">Including eventArgs which consist of (EventType) and (buttonIndex)</param>
    private void ButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
    {
      PluginLogger.I(" ");

      PopupBase source = sender as PopupBase;

      // A focus change counts as activity and restarts the timeout; a click does not.
      if (e.EventType == PopupBase.EventTypes.ButtonFocusChanged)
      {
        PluginLogger.I("source.Name =" + source?.Name + ", FocusButtonIndex =" + e.ButtonIndex.ToString());
        StartTimer(mSeconds);


        JsonObject buffer = new JsonObject();
        buffer["popupType"] = popupType;
        buffer["eventType"] = CommonDefines.EVENT_PIN_POPUP_BUTTON_FOCUS_CHANGED;
        buffer["FocusButtonIndex"] = e.ButtonIndex;
        buffer["buttonText"] = buttonText;

        PopupCallBack?.Invoke(null, buffer);
        return;

      }
      // The click is only reported; nothing here checks the PIN or hides the popup.
      if (e.EventType == PopupBase.EventTypes.ButtonClicked)
      {
        PluginLogger.I("popupType = " + popupType + " source.Name = " + source?.Name + "FocusButtonIndex = " + e.ButtonIndex.ToString());

        JsonObject buffer = new JsonObject();
        buffer["popupType"] = popupType;
        buffer["eventType"] = CommonDefines.EVENT_PIN_POPUP_BUTTON_CLICKED;
        buffer["FocusButtonIndex"] = e.ButtonIndex;

        PopupCallBack?.Invoke(null, buffer);
      }

    }
    /// <summary>
    /// PinPopup's keyEvent handler. 
    /// XF86Back: Popup turn off
    /// XF86Home: Popup turn off
    /// </summary>
    private bool KeyEventHandler(object source, View.KeyEventArgs e)
    {
      // On key down, Back and Home both hide the popup and are consumed by returning true. Other
      // keys and key-up events return false and fall through.
      if (e.Key.State == Key.StateType.Down)
      {
        PluginLogger.I("e.Key.KeyPressedName = " + e.Key.KeyPressedName);

        if (e.Key.KeyPressedName.Equals("XF86Back"))
        {
          HidePopup();
          return true;

        }
        else if (e.Key.KeyPressedName.Equals("XF86Home"))
        {
          HidePopup();

          return true;
        }

      }

      return false;
    }

    public void UpdateText(object viewinfo) { 
      PluginLogger.I("");

      // Updates are ignored until Show has created the popup.
      if (popup == null)
      {
        return;
      }
      // Only message and title are applied: message goes to the PIN line text and title to the
      // popup title.
      JsonObject buffer = JsonNode.Parse(viewinfo.ToString()).AsObject();
      if (buffer["message"] != null)
      {
        pinLine.MessageText = (string)buffer["message"];
      }
      if (buffer["title"] != null)
      {
        popup.TitleText = (string)buffer["title"];
      }
    }

    private void InitParams()
    {
      popupType = "";
      title = "";
      message = "";
      messageText = "";
      buttonText = "";
      pinCode = "";
      mSeconds = 0;
      isCorrect = false;
      preset = "";

    }

    #region TIMER_FOR_TIMEOUT

    /// <summary>
    /// Time-Out Timer
    /// </summary>
    /// <param name="mSeconds">If mSeconds is 0, Time-Out timer will not be run</param>
    private void StartTimer(uint mSeconds)
    {
      PluginLogger.I("");
      // Any running timer is disposed first, so each call restarts the full countdown instead of
      // adding a second timer.
      StopTimer();

      if (mSeconds != 0)
      {
        // The interval is in milliseconds; for example, a timer of 30000 hides the popup after 30
        // seconds without input.
        timer = new Timer(mSeconds);
        timer.Tick += TimerTick;
        timer.Start();

      }
    }

    public void StopTimer()
    {
      if (timer != null)
      {
        timer.Stop();
        timer.Tick -= TimerTick;
        timer.Dispose();
        timer = null;
      }
    }

    /// <summary>
    /// Timer out
    /// </summary>
    private bool TimerTick(object source, EventArgs e)
    {
      PluginLogger.I("");

      // Returning false makes the tick one-shot, and HidePopup also stops and disposes this timer.
      HidePopup();

      return false;
    }
    #endregion
    #region TIMER_FOR_DELAY

    private void StartDelayTimer()
    {
      StopDelayTimer();
      PluginLogger.I("CreateDelayTimer! ");

      // Fixed 500 ms pause between the fourth digit and the result event.
      delayTimer = new Timer(500)
      {
      };

      delayTimer.Tick += DelayTimerTick;
      delayTimer.Start();
    }

    public void StopDelayTimer()
    {
      PluginLogger.I("");
      if (delayTimer != null)
      {
        delayTimer.Stop();
        delayTimer.Tick -= DelayTimerTick;
        delayTimer.Dispose();
        delayTimer = null;
      }
    }
    private bool DelayTimerTick(object source, EventArgs e)
    {
      PluginLogger.I("");

      // A correct PIN only sends the event, and the popup stays open until HidePopup runs. An
      // incorrect PIN resets the PIN line so that another attempt can be entered.
      if (isCorrect)
      {
        PluginLogger.I("passwd is correct");

        JsonObject buffer = new JsonObject();
        buffer["eventType"] = CommonDefines.EVENT_PIN_POPUP_PINS_CORRECT;

        PopupCallBack?.Invoke(null, buffer);

      }
      else
      {
        PluginLogger.E("passwd is incorrect");

        pinLine?.ResetPins();

        JsonObject buffer = new JsonObject();
        buffer["eventType"] = CommonDefines.EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN;
        PopupCallBack?.Invoke(null, buffer);

      }


      // Returning false ends the delay timer after this single tick.
      return false;
    }
    #endregion

    /// <summary>
    /// Delete popup, removing from Layout. Then Instance's variables will be released
    /// </summary>
    public void HidePopup()
    {
      PluginLogger.I("");
      // The PIN line is unhooked and disposed before its parent popup. The hidden event is sent
      // only when a popup existed, so repeated calls report hiding only once.
      if (pinLine != null)
      {
        pinLine.PinInputEvent -= OnPinInputEvent;
        popup?.Remove(pinLine);
        pinLine.Dispose();
        pinLine = null;
      }

      if (popup != null)
      {
        popup.ButtonEvent -= ButtonEventHandler;
        bgView?.Remove(popup);
        popup.Dispose();
        popup = null;

        JsonObject buffer = new JsonObject();
        buffer["popupType"] = popupType;
        buffer["eventType"] = CommonDefines.EVENT_PIN_POPUP_HIDDEN;

        PopupCallBack?.Invoke(null, buffer);
      }

      // Because bgView and PopupCallBack are cleared, Init must run again before a later Show can
      // attach the popup or report events.
      if (bgView != null)
      {
        bgView.KeyEvent -= KeyEventHandler;
        bgView = null;

      }

      PopupCallBack = null;
      callerName = "";
      StopTimer();
    }

    /// <summary>
    /// The single instance shared by every PinPopupPlugin.
    /// </summary>
    public static PinPopupView Instance = new PinPopupView();
  }
}
