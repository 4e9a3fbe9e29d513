/*
 * Builds a debug panel of simulation buttons and runs layout checks. The constructor adds a green
 * vertical container of five buttons to the given root layout and refreshes it. Four buttons pass
 * their Name to McfAgent.MCEventSimulator, so each Name acts as the simulated event. The
 * LayoutTest button instead runs a scenario built from fixed device descriptions and logs the
 * cross areas that LayoutManager reports. Each button handles both Execute and a key Down with the
 * Click command, so either path does the same work.
 */
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.MCF;
using MultiControlApp.MultiControl;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace MultiControlApp.View
{
    internal class DeveloperMenu
    {
        RootLayout rootLayout;
        Layout container;
        ButtonBasicText btnDeviceConnected;
        ButtonBasicText btnDeviceDisconnected;
        ButtonBasicText btnCombackFocus;
        ButtonBasicText btnLayoutTest;
        ButtonBasicText btnTvConnceted;
        ButtonBasicText btnMobileConnceted;

        public DeveloperMenu(RootLayout rootLayout)
        {
            Logger.Info("");
            this.rootLayout = rootLayout;
            this.CreateSimulateButtons();
        }

        void CreateSimulateButtons()
        {
            // The container fills its parent's width and sizes its height to the stacked buttons.
            container = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "simul container",
                BackgroundColor = Tizen.NUI.Color.Green,
            };
            container.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            container.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;

            // Name is the string later handed to the simulator, so it must stay equal to the event
            // being simulated; Text is only the label.
            btnDeviceConnected = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                Focusable = true,
                Text = "DeviceConnected",
                Name = "DeviceConnected",
            };
            btnDeviceConnected.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            btnDeviceConnected.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;

            btnDeviceConnected.Execute += Button_Execute;
            btnDeviceConnected.KeyEvent += Button_KeyEvent;

            btnDeviceDisconnected = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                Focusable = true,
                Text = "DeviceDisconnected",
                Name = "DeviceDisconnected",
            };
            btnDeviceDisconnected.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            btnDeviceDisconnected.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            btnDeviceDisconnected.Execute += Button_Execute;
            btnDeviceDisconnected.KeyEvent += Button_KeyEvent;

            btnCombackFocus = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                Focusable = true,
                Text = "IncomeFocus",
                Name = "IncomeFocus",
            };
            btnCombackFocus.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            btnCombackFocus.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            btnCombackFocus.Execute += Button_Execute;
            btnCombackFocus.KeyEvent += Button_KeyEvent;


            // This button uses the Dev handlers, which run a local test instead of simulating an
            // event.
            btnLayoutTest = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                Focusable = true,
                Text = "LayoutTest",
                Name = "LayoutTest",
            };
            btnLayoutTest.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            btnLayoutTest.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            btnLayoutTest.Execute += Button_Dev_Execute;
            btnLayoutTest.KeyEvent += Button_Dev_KeyEvent;

            btnTvConnceted = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                Focusable = true,
                Text = "TVConnected",
                Name = "TVConnected",
            };
            btnTvConnceted.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            btnTvConnceted.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            btnTvConnceted.Execute += Button_Execute;
            btnTvConnceted.KeyEvent += Button_KeyEvent;

            container.Add(btnDeviceConnected);
            container.Add(btnDeviceDisconnected);
            container.Add(btnCombackFocus);
            container.Add(btnLayoutTest);
            container.Add(btnTvConnceted);

            // The container is attached before UpdateLayout so the new buttons are measured in the
            // refresh.
            rootLayout.Add(container);

            rootLayout.UpdateLayout();
            return;
        }


        /// <summary>
        /// Acts only on a key press going down that maps to Click, so the key release does not
        /// simulate the event a second time. It returns false, leaving the event unconsumed.
        /// </summary>
        private bool Button_KeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Logger.Info("");
            Tizen.NUI.Key.StateType state = e.Key.State;
            KeyCommand command = e.Key.KeyPressedName.GetKeyCommand();
            // A direct cast, which assumes the handler is attached only to ButtonBasicText
            // instances, as in CreateSimulateButtons.
            ButtonBasicText origin = (ButtonBasicText)source;
            if (state == Tizen.NUI.Key.StateType.Down
                && command == KeyCommand.Click)
            {
                Logger.Info(origin.Name);
                McfAgent.Instance.MCEventSimulator(origin.Name);
            }
            return false;
        }
        /// <summary>
        /// Same filtering as Button_KeyEvent, but it dispatches by Name; any name other than
        /// LayoutTest is ignored.
        /// </summary>
        private bool Button_Dev_KeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Logger.Info("");
            Tizen.NUI.Key.StateType state = e.Key.State;
            KeyCommand command = e.Key.KeyPressedName.GetKeyCommand();
            ButtonBasicText origin = (ButtonBasicText)source;
            if (state == Tizen.NUI.Key.StateType.Down
                && command == KeyCommand.Click)
            {
                Logger.Info(origin.Name);
                switch (origin.Name)
                {
                    case "LayoutTest": RunLayoutTest(); break;
                    default: break;
                }
            }
            return false;
        }

        /// <summary>
        /// The as-cast skips a sender that is not a ButtonBasicText instead of throwing.
        /// </summary>
        private void Button_Execute(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Info("");
            ButtonBasicText origin = sender as ButtonBasicText;
            if (origin != null)
            {
                Logger.Info(origin.Name);
                McfAgent.Instance.MCEventSimulator(origin.Name);
            }
        }
        /// <summary>
        /// Execute counterpart of Button_Dev_KeyEvent, with the same name switch.
        /// </summary>
        private void Button_Dev_Execute(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Info("");
            ButtonBasicText origin = sender as ButtonBasicText;
            if (origin != null)
            {
                Logger.Info(origin.Name);
                switch (origin.Name)
                {
                    case "LayoutTest": RunLayoutTest(); break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Runs the second scenario.
        /// </summary>
        void RunLayoutTest()
        {
            RunLayoutTest2();
        }
        /// <summary>
        /// Describes two devices whose rectangles both start at the origin, 1920 by 1080 and 648 by
        /// 1404. It passes them through a DeviceInformationList with null extra arguments to
        /// UpdateLayoutFromDisplayInfo, then logs each cross area.
        /// </summary>
        void RunLayoutTest1()
        {
            string tvInfo = "{\"DEVICE_ID\":\"-260604980\",\"DEVICE_TYPE\":4,\"DISPLAY_NUMBER\":1,\"LEFT\":0,\"TOP\":0,\"RIGHT\":1920,\"BOTTOM\":1080}";
            DeviceInformation deviceInfo1 = new DeviceInformation(tvInfo);
            string phoneInfo = "{\"DEVICE_ID\":\"-1677487568\",\"DEVICE_TYPE\":1,\"DISPLAY_NUMBER\":1,\"LEFT\":0,\"TOP\":0,\"RIGHT\":648,\"BOTTOM\":1404}";
            DeviceInformation deviceInfo2 = new DeviceInformation(phoneInfo);
            List<DeviceInformation> list = new List<DeviceInformation>() { deviceInfo1, deviceInfo2 };
            DeviceInformationList deviceList = new DeviceInformationList(list, null, null);
            LayoutManager.Instance.UpdateLayoutFromDisplayInfo(deviceList);
            List<CrossArea> crossAreaes = LayoutManager.Instance.GetCrossAreaList();

            foreach (CrossArea crossArea in crossAreaes)
            {
                Logger.Debug(crossArea.ToString());
            }
        }
        /// <summary>
        /// Here the second rectangle runs from LEFT 1920 to RIGHT 2568, so its left edge meets the
        /// first one's right edge. It is 648 wide and 1404 - (-324) = 1728 high, starting 324 above
        /// the first screen's top.
        /// </summary>
        void RunLayoutTest2()
        {
            string tvInfo = "{\"DEVICE_ID\":\"-260604980\",\"DEVICE_TYPE\":4,\"DISPLAY_NUMBER\":1,\"LEFT\":0,\"TOP\":0,\"RIGHT\":1920,\"BOTTOM\":1080}";
            DeviceInformation deviceInfo1 = new DeviceInformation(tvInfo);
            string phoneInfo = "{\"DEVICE_ID\":\"-1677487568\",\"DEVICE_TYPE\":1,\"DISPLAY_NUMBER\":1,\"LEFT\":1920,\"TOP\":-324,\"RIGHT\":2568,\"BOTTOM\":1404}";
            DeviceInformation deviceInfo2 = new DeviceInformation(phoneInfo);
            List<DeviceInformation> list = new List<DeviceInformation>() { deviceInfo1, deviceInfo2 };
            // The own device is set to the same id as the second entry, so conversion works
            // relative to that device. These calls run before the cross areas are read.
            LayoutManager.Instance.SetMyDevice("-1677487568", DeviceType.DEVICE_TYPE_PHONE);
            LayoutManager.Instance.FindConvertDiff(list);
            LayoutManager.Instance.SetDeviceList(list);
            List<CrossArea> crossAreaes = LayoutManager.Instance.GetCrossAreaList();

            foreach (CrossArea crossArea in crossAreaes)
            {
                Logger.Debug("before : "+crossArea.ToString());
            }
            // Cross areas are logged once before and once after conversion to the own device's
            // screen, so the two logs can be compared.
            LayoutManager.Instance.ConvertCrossAreaToMyScreen();
            List<CrossArea> crossAreaesConverted = LayoutManager.Instance.GetCrossAreaList();

            foreach (CrossArea crossArea in crossAreaesConverted)
            {
                Logger.Debug("after : " + crossArea.ToString());
            }
        }
    }
}
