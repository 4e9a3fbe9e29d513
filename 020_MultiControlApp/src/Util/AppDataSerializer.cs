/*
 * Persists device layouts and two settings objects as JSON files under the app's shared data
 * folders, and reads them back. Layouts are written both to one generic file and to a file named
 * after the numerically sorted IDs of the currently connected devices, so each combination of
 * peers keeps its own arrangement. GetOrderedConnectedDeviceStrings and
 * GetConnectedDeviceLayoutFileName derive that name from McfAgent's connected devices, and both
 * the layout reader and SaveLayoutJsonFile depend on it. The readers retry up to ten times after
 * exceptions, fall back to a default object when a file is missing, and delete a file whose
 * content deserializes to null. Saving a layout also clears LayoutManager's previous-layout state,
 * and FactoryResetLayoutCleanUp empties the layout folder when a vconf flag is set.
 */
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.Input;
using MultiControlApp.MCF;
using MultiControlApp.MultiControl;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text.Json;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Application.Window;
using Tizen.TV.System;
using DirectoryInfo = System.IO.DirectoryInfo;

namespace MultiControlApp.Util
{
    /// <summary>
    /// Holds only static members. Every path is built by plain string concatenation, so each folder
    /// field must keep its trailing slash.
    /// </summary>
    class AppDataSerializer
    {
        /************************* Preference Folder PATH *************************/
        public static string LayoutPath = "/opt/usr/home/owner/apps_rw/com.example.tv.MultiControlApp/shared/data/DeviceLayout/";
        static private string SettingsPath = "/opt/usr/home/owner/apps_rw/com.example.tv.MultiControlApp/shared/data/Settings/";

        /************************* Preference File NAME *************************/
        public static string LayoutFileName = "DeviceLayout.json";
        static private string AutoOffListFileName = "AutoOffList.json";
        static private string ConnectionOptionFileName = "DeviceConnectionOption.json";
        static private string MCCoreOptionFileName = "MCCoreOption.json";

        /// <summary>
        /// vconf key checked by FactoryResetLayoutCleanUp. A value of 1 triggers the cleanup, and
        /// the method writes 0 back once the files are gone.
        /// </summary>
        private const string VCONF_KEY_LAST_POWER_STATE = "db/multicontrol/last_power_state";

        /// <summary>
        /// When the vconf flag equals 1, deletes every file directly inside LayoutPath, leaving
        /// subfolders alone, and then resets the flag so later calls do nothing. The flag is reset
        /// only if the folder existed and every delete succeeded. If the folder is missing or a
        /// delete throws, the flag stays 1, the exception message is only logged, and a later call
        /// tries again.
        /// </summary>
        public static void FactoryResetLayoutCleanUp()
        {
            try
            {
                int last_power_state;
                Vconf.GetInt(VCONF_KEY_LAST_POWER_STATE, out last_power_state);
                if (last_power_state == 1)
                {
                    if (Directory.Exists(LayoutPath))
                    {
                        // Get all files in the folder
                        string[] files = Directory.GetFiles(LayoutPath);

                        // Remove each file
                        foreach (string file in files)
                        {
                            if(file!=null)
                                File.Delete(file);
                        }

                        Logger.Info("All files removed successfully.");
                        Vconf.SetInt(VCONF_KEY_LAST_POWER_STATE, 0);
                    }
                    else
                    {
                        Logger.Info("Folder does not exist.");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Info("Error: " + e.Message);
            }

        }

        /// <summary>
        /// Loads the layout to use now. With fileChanged true it reads TestFileName, or the generic
        /// file when that name is empty. Otherwise it reads the file named after the sorted
        /// connected device IDs. For example, fileChanged false with devices 5 and 12 connected
        /// reads LayoutPath + "5_12.json".
        /// </summary>
        public static DeviceInformationList ReadLayoutJsonFile(bool fileChanged, string TestFileName = "")
        {
            DeviceInformationList deviceInformationList = new DeviceInformationList(new List<DeviceInformation>(), null, null);
            // Allows up to ten attempts. Any exception, such as a locked file, a read error or a
            // throw inside Deserialize, is logged and retried from path selection after 100 ms. If
            // all ten attempts throw, the value held before the failing step is returned.
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    string filePath = string.Empty;
                    if (fileChanged)
                    {
                        if (!string.IsNullOrEmpty(TestFileName))
                            filePath = LayoutPath + TestFileName;
                        else
                            filePath = LayoutPath + LayoutFileName;
                    }
                    else
                    {
                        // With no connected devices filePath stays empty. File.Exists returns
                        // false for it, so the method returns the list that holds only this
                        // device.
                        if (McfAgent.Instance.connectedDevices.Count > 0)
                            filePath = LayoutPath + GetConnectedDeviceLayoutFileName() + ".json";
                    }

                    // A missing file is not treated as an error. The result is a fresh list
                    // holding only LayoutManager's own device entry, returned at once and skipping
                    // the logging below.
                    if (!File.Exists(filePath))
                    {
                        deviceInformationList = new DeviceInformationList(new List<DeviceInformation>(), null, null);
                        deviceInformationList.DEVICE_LIST?.Add(MultiControl.LayoutManager.Instance.MyselfDeviceInfomation);
                        return deviceInformationList;
                    }

                    using (StreamReader sr = new StreamReader(filePath))
                    {
                        string result = sr.ReadToEnd();
                        deviceInformationList = JsonDataSerializer.Deserialize<DeviceInformationList>(result);
                    }

                    // A null result is treated as a broken file. The caller gets an empty list,
                    // which unlike the missing-file case lacks its own device. The file is then
                    // deleted, so the next read takes the missing-file branch.
                    if (deviceInformationList == null)
                    {
                        deviceInformationList = new DeviceInformationList(new List<DeviceInformation>(), null, null);

                        // Deletion is tried up to three times, 100 ms apart. If every try fails,
                        // the file stays and the empty list is still returned.
                        for (int j = 0; j < 3; j++)
                        {
                            try
                            {
                                Logger.Info($"{Path.GetFileName(filePath)} file broken. ----- Delete");
                                File.Delete(filePath);
                                break;
                            }
                            catch (Exception ex)
                            {
                                Logger.Info($"ex = {ex}");
                                Thread.Sleep(100);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Info($"Exception: {e}");
                    Thread.Sleep(100);
                    continue;
                }
                // Reached only when an attempt finished without throwing, which ends the retries.
                break;
            }

            // Logs each device's ID, type and LEFT, RIGHT, TOP and BOTTOM values for diagnostics.
            // It does not change the result.
            if (deviceInformationList != null)
            {
                if (deviceInformationList.DEVICE_LIST.Count > 0)
                {
                    for (int i = 0; i < deviceInformationList.DEVICE_LIST.Count; i++)
                    {
                        Logger.Info("deviceID : " + deviceInformationList.DEVICE_LIST[i].DEVICE_ID + " deviceType : " + deviceInformationList.DEVICE_LIST[i].DEVICE_TYPE.ToString()
                            + " left : " + deviceInformationList.DEVICE_LIST[i].LEFT.ToString() + " right : " + deviceInformationList.DEVICE_LIST[i].RIGHT.ToString() +
                             " top : " + deviceInformationList.DEVICE_LIST[i].TOP.ToString() + " bottom : " + deviceInformationList.DEVICE_LIST[i].BOTTOM.ToString());
                    }
                }
            }
            return deviceInformationList;
        }

        /// <summary>
        /// Reads a layout by a base name given without its extension, such as the combined name
        /// "5_12" or a per-device name written by SaveLayoutJsonFile. The parameter hides the
        /// static LayoutFileName field, so only the caller's name is used. Unlike
        /// ReadLayoutJsonFile, a missing file yields an empty list without this device's own entry.
        /// </summary>
        public static DeviceInformationList ReadSpecifiedJsonFile(string LayoutFileName)
        {
            DeviceInformationList deviceInformationList = new DeviceInformationList(new List<DeviceInformation>(), null, null);
            // Uses the same ten-attempt retry as ReadLayoutJsonFile, waiting 100 ms after each
            // exception.
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    string filePath = LayoutPath + LayoutFileName + ".json";

                    if (!File.Exists(filePath))
                    {
                        Logger.Info("Layout file not exist");
                        return deviceInformationList;
                    }

                    using (StreamReader sr = new StreamReader(filePath))
                    {
                        string result = sr.ReadToEnd();
                        deviceInformationList = JsonDataSerializer.Deserialize<DeviceInformationList>(result);
                    }

                    // Broken content, meaning a null result, yields an empty list and up to three
                    // delete attempts, the same as in ReadLayoutJsonFile.
                    if (deviceInformationList == null)
                    {
                        deviceInformationList = new DeviceInformationList(new List<DeviceInformation>(), null, null);

                        for (int j = 0; j < 3; j++)
                        {
                            try
                            {
                                Logger.Info($"{LayoutFileName}.json file broken. ----- Delete");
                                File.Delete(filePath);
                                break;
                            }
                            catch (Exception ex)
                            {
                                Logger.Info($"ex = {ex}");
                                Thread.Sleep(100);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Info($"Exception: {e}");
                    Thread.Sleep(100);
                    continue;
                }
                break;
            }
            return deviceInformationList;
        }

        /// <summary>
        /// Reads the connection option. It defaults to ConnectionType.AP with bEasyMove true when
        /// the file is missing or its content deserializes to null, and retries read failures up to
        /// ten times.
        /// </summary>
        public static ConnectionOption ReadConnectionOptionJsonFile()
        {
            ConnectionOption deviceConnectionOption = new ConnectionOption(ConnectionType.AP, true);
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    string filePath = SettingsPath + ConnectionOptionFileName;

                    if (!File.Exists(filePath))
                    {
                        Logger.Info("ConnectionOption file not exist - Default = AP");
                        return deviceConnectionOption;
                    }

                    using (StreamReader sr = new StreamReader(filePath))
                    {
                        string result = sr.ReadToEnd();
                        deviceConnectionOption = JsonDataSerializer.Deserialize<ConnectionOption>(result);
                    }

                    // A null result restores the default and deletes the file. On a successful
                    // read, the else branch overwrites bEasyMove with true, so only Option comes
                    // from the file and a stored false never reaches the caller.
                    if (deviceConnectionOption == null)
                    {
                        deviceConnectionOption = new ConnectionOption(ConnectionType.AP, true);

                        for (int j = 0; j < 3; j++)
                        {
                            try
                            {
                                Logger.Info("DeviceConnectionOption.json file broken. ----- Delete");
                                File.Delete(filePath);
                                break;
                            }
                            catch (Exception ex)
                            {
                                Logger.Info($"ex = {ex}");
                                Thread.Sleep(100);
                            }
                        }
                    }
                    else
                        deviceConnectionOption.bEasyMove = true;

                    // Both values are logged on every attempt that does not throw, including one
                    // where a broken file was replaced by the default.
                    Logger.Info("ConnectionOption.Option = " + deviceConnectionOption.Option.ToString());
                    Logger.Info("ConnectionOption.bEasyMove = " + deviceConnectionOption.bEasyMove.ToString());
                }
                catch (Exception e)
                {
                    Logger.Info($"Exception: {e}");
                    Thread.Sleep(100);
                    continue;
                }
                break;
            }
            return deviceConnectionOption;
        }

        /// <summary>
        /// Replaces the file at filePath with the given bytes. File.Delete does nothing when no
        /// file exists, so the first save needs no special case. A failing delete is only logged,
        /// but File.WriteAllBytes is unguarded, so a write error such as a missing folder
        /// propagates to the caller.
        /// </summary>
        public static void SaveImageFileBytes(byte[] bytes, string filePath)
        {
            try
            {
                File.Delete(filePath);
            }
            catch (Exception ex)
            {
                Logger.Info("Exception : " + ex.Message);
            }

            File.WriteAllBytes(filePath, bytes);
        }

        /// <summary>
        /// Reads the two toast flags. A missing file or null-deserializing content yields
        /// MCCoreOption(false, false), using the same ten-attempt retry and three-try delete as the
        /// other readers.
        /// </summary>
        public static MCCoreOption ReadMCCoreOptionJsonFile()
        {
            MCCoreOption mcCoreOption = new MCCoreOption(false, false);
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    string filePath = SettingsPath + MCCoreOptionFileName;

                    if (!File.Exists(filePath))
                    {
                        Logger.Info("MCCoreOption file not exist - Default = false");
                        return mcCoreOption;
                    }

                    using (StreamReader sr = new StreamReader(filePath))
                    {
                        string result = sr.ReadToEnd();
                        mcCoreOption = JsonDataSerializer.Deserialize<MCCoreOption>(result);
                    }

                    if (mcCoreOption == null)
                    {
                        mcCoreOption = new MCCoreOption(false, false);

                        for (int j = 0; j < 3; j++)
                        {
                            try
                            {
                                Logger.Info("MCCoreOption.json file broken. ----- Delete");
                                File.Delete(filePath);
                                break;
                            }
                            catch (Exception ex)
                            {
                                Logger.Info($"ex = {ex}");
                                Thread.Sleep(100);
                            }
                        }
                    }

                    // The values are only logged. Unlike ReadConnectionOptionJsonFile, nothing
                    // read from the file is overwritten.
                    Logger.Info("MCCoreOption.bShownAutoConnectToast = " + mcCoreOption.bShownAutoConnectToast.ToString());
                    Logger.Info("MCCoreOption.bShownSecondAutoConnectToast = " + mcCoreOption.bShownSecondAutoConnectToast.ToString());
                }
                catch (Exception e)
                {
                    Logger.Info($"Exception: {e}");
                    Thread.Sleep(100);
                    continue;
                }
                break;
            }
            return mcCoreOption;
        }

        /// <summary>
        /// Writes the layout to the generic file. When IsSavedbyDeviceID is true, it also writes
        /// the file named after the connected device IDs, plus per-device files for some device
        /// counts. It returns the same object it received, which may now carry McfAgent's status
        /// list.
        /// </summary>
        public static DeviceInformationList SaveLayoutJsonFile(DeviceInformationList newDeviceInformationList, bool sendQuavilorSettings, bool IsSavedbyDeviceID, bool IsPCDisplayChanged = false)
        {
            // Any exception restarts the whole save after 100 ms, rewriting the generic file too,
            // for at most ten attempts. Failures are only logged and never thrown to the caller.
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    // With sendQuavilorSettings true, McfAgent's current statusInfos replaces
                    // STATUS_LIST before writing, so the saved JSON and the returned object both
                    // carry it. A null statusInfos leaves STATUS_LIST as given.
                    if (sendQuavilorSettings)
                    {
                        if (McfAgent.Instance.statusInfos != null)
                        {
                            newDeviceInformationList.STATUS_LIST = McfAgent.Instance.statusInfos;
                        }
                    }

                    // Creates LayoutPath if it is missing, so the writes below do not fail for
                    // lack of a folder.
                    DirectoryInfo directoryInfo = new DirectoryInfo(LayoutPath);
                    if (directoryInfo.Exists == false)
                    {
                        directoryInfo.Create();
                    }
                    File.WriteAllText(LayoutPath + LayoutFileName, newDeviceInformationList.ToJson());

                    if (IsSavedbyDeviceID)
                    {
                        // An empty name means no devices are connected, and then only the generic
                        // file is written.
                        string fileName = GetConnectedDeviceLayoutFileName();
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            File.WriteAllText(LayoutPath + fileName + ".json", newDeviceInformationList.ToJson());

                            // When CheckMultiDevices returns 3, the combined name holds two sorted
                            // IDs, for example "5_12". File 5.json gets the copy without 12,
                            // rearranged with the entries for 5. File 12.json gets the copy
                            // without 5, rearranged with the entries for 12.
                            if (LayoutManagerUtil.CheckMultiDevices(newDeviceInformationList) == 3)
                            {
                                fileName.Replace(".json", "");
                                string[] FileNames = fileName.Split('_');
                                // Each copy is rebuilt from the JSON text, so RemoveAll on it
                                // leaves newDeviceInformationList and the other copies untouched.
                                DeviceInformationList dev_0 = new DeviceInformationList(newDeviceInformationList.ToJson());
                                DeviceInformationList dev_1 = new DeviceInformationList(newDeviceInformationList.ToJson());
                                dev_0.DEVICE_LIST.RemoveAll(x => x.DEVICE_ID.Equals(FileNames[0]));
                                DeviceInformationList dev_1_my = new DeviceInformationList(
                                    new List<DeviceInformation>(dev_0.DEVICE_LIST.FindAll(x => x.DEVICE_ID.Equals(FileNames[1]))));
                                dev_1.DEVICE_LIST.RemoveAll(x => x.DEVICE_ID.Equals(FileNames[1]));
                                DeviceInformationList dev_0_my = new DeviceInformationList(
                                    new List<DeviceInformation>(dev_1.DEVICE_LIST.FindAll(x => x.DEVICE_ID.Equals(FileNames[0]))));
                                File.WriteAllText(LayoutPath + FileNames[0] + ".json", LayoutManager.Instance.RearrangeDeviceLayout(dev_1, dev_0_my).ToJson());
                                File.WriteAllText(LayoutPath + FileNames[1] + ".json", LayoutManager.Instance.RearrangeDeviceLayout(dev_0, dev_1_my).ToJson());
                            }

                            // When CheckMultiDevices returns 4, three IDs are split out, for
                            // example "5_12_30", and each file keeps the layout left after
                            // dropping one device. The copy without 12 is written to 530.json with
                            // the entries for 30. The copy without 5 goes to 1230.json with the
                            // entries for 12, and the copy without 30 goes to 512.json with the
                            // entries for 5. These pair names join the IDs with no separator.
                            if (LayoutManagerUtil.CheckMultiDevices(newDeviceInformationList) == 4)
                            {
                                fileName.Replace(".json", "");
                                string[] FileNames = fileName.Split('_');
                                DeviceInformationList dev_0 = new DeviceInformationList(newDeviceInformationList.ToJson());
                                DeviceInformationList dev_1 = new DeviceInformationList(newDeviceInformationList.ToJson());
                                DeviceInformationList dev_2 = new DeviceInformationList(newDeviceInformationList.ToJson());
                                dev_0.DEVICE_LIST.RemoveAll(x => x.DEVICE_ID.Equals(FileNames[0]));
                                DeviceInformationList dev_0_my = new DeviceInformationList(
                                    new List<DeviceInformation>(dev_0.DEVICE_LIST.FindAll(x => x.DEVICE_ID.Equals(FileNames[1]))));
                                dev_1.DEVICE_LIST.RemoveAll(x => x.DEVICE_ID.Equals(FileNames[1]));
                                DeviceInformationList dev_1_my = new DeviceInformationList(
                                    new List<DeviceInformation>(dev_1.DEVICE_LIST.FindAll(x => x.DEVICE_ID.Equals(FileNames[2]))));
                                dev_2.DEVICE_LIST.RemoveAll(x => x.DEVICE_ID.Equals(FileNames[2]));
                                DeviceInformationList dev_2_my = new DeviceInformationList(
                                    new List<DeviceInformation>(dev_2.DEVICE_LIST.FindAll(x => x.DEVICE_ID.Equals(FileNames[0]))));
                                File.WriteAllText(LayoutPath + FileNames[0] + FileNames[2] + ".json", LayoutManager.Instance.RearrangeDeviceLayout(dev_1, dev_1_my).ToJson());
                                File.WriteAllText(LayoutPath + FileNames[1] + FileNames[2] + ".json", LayoutManager.Instance.RearrangeDeviceLayout(dev_0, dev_0_my).ToJson());
                                File.WriteAllText(LayoutPath + FileNames[0] + FileNames[1] + ".json", LayoutManager.Instance.RearrangeDeviceLayout(dev_2, dev_2_my).ToJson());
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Info($"Exception: {e}");
                    Thread.Sleep(100);
                    continue;
                }
                break;
            }

            // These resets run after the loop whether or not any attempt succeeded.
            Logger.Info("SkipOneTimeToResetPreviousLayoutList = false");
            LayoutManager.Instance.SkipOneTimeToResetPreviousLayoutList = false;
            LayoutManager.Instance.PreviousLayoutList = null;
            return newDeviceInformationList;
        }

        /// <summary>
        /// Returns the keys of McfAgent's connected devices in ascending numeric order by
        /// insertion. Each new key goes before the first entry with a larger Int64 value, or at the
        /// end, and keys already present are skipped. For keys 30, 5 and 12, the list becomes [30],
        /// then [5, 30], then [5, 12, 30].
        /// </summary>
        static public List<string> GetOrderedConnectedDeviceStrings()
        {
            List<string> connectedDeviceStrings = new List<string>();
            try
            {
                foreach (string key in McfAgent.Instance.connectedDevices.Keys)
                {
                    if (connectedDeviceStrings.Count == 0)
                        connectedDeviceStrings.Add(key);
                    else
                    {
                        if (!connectedDeviceStrings.Contains(key))
                        {
                            for (int i = 0; i < connectedDeviceStrings.Count; i++)
                            {
                                // Keys must parse as Int64 under the invariant culture. A key that
                                // does not parse throws, the exception is logged, and the list
                                // built so far is returned. The comparison is numeric, so "5"
                                // sorts before "12", although string order would put "12" first.
                                if (Int64.Parse(connectedDeviceStrings[i], CultureInfo.InvariantCulture)
                                    > Int64.Parse(key, CultureInfo.InvariantCulture))
                                {
                                    connectedDeviceStrings.Insert(i, key);
                                    break;
                                }
                                else if (i == (connectedDeviceStrings.Count - 1))
                                {
                                    connectedDeviceStrings.Add(key);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Info($"Exception: {e}");
            }
            Logger.Info("connectedDeviceStrings.Count = " + connectedDeviceStrings.Count.ToString());
            return connectedDeviceStrings;
        }

        /// <summary>
        /// Joins the sorted IDs with underscores, so [5, 12, 30] gives "5_12_30". With no connected
        /// devices, or when sorting failed before any key was added, it returns an empty string.
        /// Because the sort is numeric, the order in which McfAgent yields distinct numeric IDs
        /// does not change the name.
        /// </summary>
        static public string GetConnectedDeviceLayoutFileName()
        {
            string CombinedLayoutFileName = "";
            try
            {
                List<string> connectedDeviceStrings = new List<string>();
                connectedDeviceStrings = GetOrderedConnectedDeviceStrings();
                if (connectedDeviceStrings != null)
                {
                    if (connectedDeviceStrings.Count > 0)
                    {
                        for (int i = 0; i < connectedDeviceStrings.Count; i++)
                        {
                            if (i == 0)
                                CombinedLayoutFileName = connectedDeviceStrings[0];
                            else
                            {
                                CombinedLayoutFileName = CombinedLayoutFileName + "_" + connectedDeviceStrings[i];
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Info($"Exception: {e}");
            }
            Logger.Info("CombinedLayoutFileName - " + CombinedLayoutFileName);
            return CombinedLayoutFileName;
        }

        /// <summary>
        /// Creates SettingsPath when it is missing, then overwrites the connection option file with
        /// the option's JSON. Errors are logged and swallowed, with no retry.
        /// </summary>
        static public void SaveConnectionOptionJsonFile(ConnectionOption connectionOption)
        {
            try
            {
                DirectoryInfo pInfo = new DirectoryInfo(SettingsPath);
                if (pInfo.Exists == false) pInfo.Create();

                File.WriteAllText(SettingsPath + ConnectionOptionFileName, connectionOption.ToJson());
            }
            catch (Exception e)
            {
                Logger.Info($"Exception: {e}");
            }
            return;
        }

        /// <summary>
        /// Logs both flags, then writes the file the same way as SaveConnectionOptionJsonFile. A
        /// null mcCoreOption throws at the first log line, which sits outside the try.
        /// </summary>
        static public void SaveMCCoreOptionJsonFile(MCCoreOption mcCoreOption)
        {
            Logger.Info("MCCoreOption.bShownAutoConnectToast = " + mcCoreOption.bShownAutoConnectToast.ToString());
            Logger.Info("MCCoreOption.bShownSecondAutoConnectToast = " + mcCoreOption.bShownSecondAutoConnectToast.ToString());

            try
            {
                DirectoryInfo pInfo = new DirectoryInfo(SettingsPath);
                if (pInfo.Exists == false) pInfo.Create();

                File.WriteAllText(SettingsPath + MCCoreOptionFileName, mcCoreOption.ToJson());
            }
            catch (Exception e)
            {
                Logger.Info($"Exception: {e}");
            }
            return;
        }
    }
}
