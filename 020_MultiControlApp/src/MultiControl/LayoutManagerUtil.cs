/*
 * Tests and classifies the positions of device rectangles in a layout, each read as LEFT, TOP,
 * RIGHT and BOTTOM values. Overlap checks require more than one unit of intersection on both axes,
 * and adjacency checks accept edges that lie within 0.1 of each other. The two direction methods
 * group entries by device ID and return numeric codes for where one device sits relative to
 * another. Smaller helpers count distinct device IDs and insert into an ascending integer list.
 * The methods keep no shared state, and InsertIntList is the only one that changes a list passed
 * to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Network.Connection;
using MultiControlApp.Common;
using MultiControlApp.Data;
using Quavilor.Tizen.Mcf;
namespace MultiControlApp.MultiControl
{
    //Utility
    internal static class LayoutManagerUtil
    {
        /// <summary>
        /// Inclusive at both ends, so IsWithin(5, 5, 10) and IsWithin(10, 5, 10) are true; if
        /// minimum exceeds maximum, no value passes.
        /// </summary>
        public static bool IsWithin(int value, int minimum, int maximum)
        {
            return value >= minimum && value <= maximum;
        }

        /**
        * @brief IsOverlapSelectedGrid    
        * @param devicelist Device list
        * @param SelectedIndex[] Selected index list
        * @param OffsetLeft
        * @param OffsetTop  */
        public static bool IsOverlapSelectedGrid(DeviceInformationList devicelist, List<int> selectedIndexList, double OffsetLeft = 0, double OffsetTop = 0)
        {
            // Shifts each selected device's rectangle by the offsets and tests it against every
            // unselected device in the same list, returning true at the first overlap. Selected
            // indices at or beyond the list's count are skipped. Selected devices are never
            // compared with each other, so overlaps inside the selection itself are ignored.
            for (int k = 0; k < selectedIndexList.Count; k++)
            {
                int i = selectedIndexList[k];
                if (i >= devicelist.DEVICE_LIST.Count)
                    continue;
                double a_left = devicelist.DEVICE_LIST[i].LEFT + OffsetLeft;
                double a_top = devicelist.DEVICE_LIST[i].TOP + OffsetTop;
                double a_right = devicelist.DEVICE_LIST[i].RIGHT + OffsetLeft;
                double a_bottom = devicelist.DEVICE_LIST[i].BOTTOM + OffsetTop;
                for (int j = 0; j < devicelist.DEVICE_LIST.Count; j++)
                {
                    // IndexOf is a linear search over the selection, so an unselected device is
                    // recognised by membership alone and duplicate indexes in the selection only
                    // repeat work.
                    if (selectedIndexList.IndexOf(j) != -1)
                        continue;
                    double b_left = devicelist.DEVICE_LIST[j].LEFT;
                    double b_top = devicelist.DEVICE_LIST[j].TOP;
                    double b_right = devicelist.DEVICE_LIST[j].RIGHT;
                    double b_bottom = devicelist.DEVICE_LIST[j].BOTTOM;
                    // Overlap must exceed one unit on each axis. With a spanning 0–10 and b
                    // spanning 9–20 horizontally, 10 > 9 + 1 fails, so rectangles that touch or
                    // share a one-unit sliver are not counted.
                    if (a_left + 1 < b_right && a_right > b_left + 1 && a_top + 1 < b_bottom && a_bottom > b_top + 1)
                        return true;
                }
            }
            return false;
        }

        /**
        * @brief IsOverlapTwoDevices    
        * @param FirstDeviceList Device list
        * @param SecondDeviceList Device list
        * @param OffsetLeft
        * @param OffsetTop  */
        public static bool IsOverlapTwoDevices(List<DeviceInformation> FirstDeviceList, List<DeviceInformation> SecondDeviceList, double OffsetLeft = 0, double OffsetTop = 0)
        {
            // Applies the same one-unit overlap rule between two separate lists. Every rectangle
            // of the first list is read through AddAndGetLTRBDouble with the offsets and compared
            // with every rectangle of the second, which is read unshifted through GetLTRBDouble.
            // An empty list on either side gives false.
            for (int k = 0; k < FirstDeviceList.Count; k++)
            {
                (double a_left, double a_top, double a_right, double a_bottom) = FirstDeviceList[k].AddAndGetLTRBDouble(OffsetLeft, OffsetTop);

                for (int j = 0; j < SecondDeviceList.Count; j++)
                {
                    (double b_left, double b_top, double b_right, double b_bottom) = SecondDeviceList[j].GetLTRBDouble();
                    if (a_left + 1 < b_right && a_right > b_left + 1 && a_top + 1 < b_bottom && a_bottom > b_top + 1)
                        return true;
                }
            }
            return false;
        }

        /**
        * @brief IsAlignedSelectedGrid    
        * @param devicelist Device list
        * @param SelectedIndex[] Selected index list
        * @param OffsetLeft
        * @param OffsetTop  */
        public static bool IsAlignedSelectedGrid(DeviceInformationList devicelist, List<int> selectedIndexList, double OffsetLeft, double OffsetTop)
        {

            // Returns true when any shifted selected rectangle shares an edge, within 0.1, with an
            // unselected one. Out-of-range selected indices are skipped, and selected devices are
            // not compared with each other.
            for (int k = 0; k < selectedIndexList.Count; k++)
            {
                int i = selectedIndexList[k];
                if (i >= devicelist.DEVICE_LIST.Count)
                    continue;

                (double a_left, double a_top, double a_right, double a_bottom) = devicelist.DEVICE_LIST[i].AddAndGetLTRBDouble(OffsetLeft, OffsetTop);

                for (int j = 0; j < devicelist.DEVICE_LIST.Count; j++)
                {
                    if (selectedIndexList.IndexOf(j) != -1)
                        continue;

                    (double b_left, double b_top, double b_right, double b_bottom) = devicelist.DEVICE_LIST[j].GetLTRBDouble();
                   
                    // Each branch pairs one edge of a with the facing edge of b: the two edges
                    // must differ by strictly less than 0.1, and the ranges on the other axis must
                    // meet within 0.1. For example, a right of 100.05 and b left of 100 pass
                    // because 99.95 < 100 < 100.15. With a spanning y 0–50 and b spanning y
                    // 50–100, 50 >= 49.9 holds, so rectangles meeting only at a corner also count
                    // as aligned.
                    if (a_right - 0.1 < b_left && a_right + 0.1 > b_left && a_bottom >= b_top - 0.1 && a_top <= b_bottom + 0.1)
                        return true;

                    else if (a_left - 0.1 < b_right && a_left + 0.1 > b_right && a_bottom >= b_top - 0.1 && a_top <= b_bottom + 0.1)
                        return true;

                    else if (a_top - 0.1 < b_bottom && a_top + 0.1 > b_bottom && a_right >= b_left - 0.1 && a_left <= b_right + 0.1)
                        return true;

                    else if (a_bottom - 0.1 < b_top && a_bottom + 0.1 > b_top && a_right >= b_left - 0.1 && a_left <= b_right + 0.1)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts distinct DEVICE_ID values, so several layout entries for one device count once;
        /// an empty list gives 0.
        /// </summary>
        public static int CheckMultiDevices(DeviceInformationList readDeviceLayoutList)
        {
            int multiDevices = 0;
            List<string> device_id_list = new List<string>();
                for (int i = 0; i < readDeviceLayoutList.DEVICE_LIST.Count; i++)
                {
                    // List.Contains uses default string equality, which is ordinal and
                    // case-sensitive, and a null ID is counted as one value.
                    if (!device_id_list.Contains(readDeviceLayoutList.DEVICE_LIST[i].DEVICE_ID))
                    {
                        device_id_list.Add(readDeviceLayoutList.DEVICE_LIST[i].DEVICE_ID);
                        multiDevices++;
                    }
                }
            return multiDevices;
        }
        /// <summary>
        /// Inserts position before the first element greater than it, or appends it when no element
        /// is greater, so an ascending list stays ascending. The list passed in is modified, and
        /// the same instance is returned.
        /// </summary>
        public static List<int> InsertIntList(List<int> IntList, int position)
        {
            if (IntList.Count == 0)
            {
                IntList.Add(position);
            }
            else
            {
                for (int i = 0; i < IntList.Count; i++)
                {
                    // Only a strictly greater element triggers the insert, so an equal value goes
                    // after existing ones. Inserting 3 into [1, 3, 5] stops at index 2 and gives
                    // [1, 3, 3, 5], while inserting 7 reaches the last index and is appended.
                    if (IntList[i] > position)
                    {
                        IntList.Insert(i, position);
                        break;
                    }
                    else if (i == IntList.Count - 1)
                    {
                        IntList.Add(position);
                        break;
                    }
                }
            }
            return IntList;
        }
        /**
         * @brief IsAlignedTwoIndexList     
         */
        public static bool IsAlignedTwoIndexList(DeviceInformationList devicelist, List<int> FirstList, List<int> SecondList, int secondIndex = -1)
        {
            // Returns true when any device indexed in FirstList shares an edge, within 0.1, with a
            // device indexed in SecondList. It uses the same four edge tests as
            // IsAlignedSelectedGrid but applies no offsets. Any exception thrown while reading the
            // lists or rectangles is swallowed, and the method returns false.
            try
            {
                // A secondIndex other than -1 replaces SecondList with a one-element list. The
                // caller's list is not touched, because only the parameter is reassigned.
                if (secondIndex != -1)
                {
                    SecondList = new List<int>();
                    SecondList.Add(secondIndex);
                }

                for (int j = 0; j < SecondList.Count; j++)
                {
                    (double b_left, double b_top, double b_right, double b_bottom) = devicelist.DEVICE_LIST[SecondList[j]].GetLTRBDouble();
                    for (int k = 0; k < FirstList.Count; k++)
                    {
                        // An index present in both lists is skipped rather than compared with
                        // itself.
                        if (FirstList[k] == SecondList[j]) continue;
                        (double a_left, double a_top, double a_right, double a_bottom) = devicelist.DEVICE_LIST[FirstList[k]].GetLTRBDouble();
                        if (a_right - 0.1 < b_left && a_right + 0.1 > b_left && a_bottom >= b_top - 0.1 && a_top <= b_bottom + 0.1)
                            return true;

                        else if (a_left - 0.1 < b_right && a_left + 0.1 > b_right && a_bottom >= b_top - 0.1 && a_top <= b_bottom + 0.1)
                            return true;

                        else if (a_top - 0.1 < b_bottom && a_top + 0.1 > b_bottom && a_right >= b_left - 0.1 && a_left <= b_right + 0.1)
                            return true;

                        else if (a_bottom - 0.1 < b_top && a_bottom + 0.1 > b_top && a_right >= b_left - 0.1 && a_left <= b_right + 0.1)
                            return true;
                    }
                }
            }
            catch (Exception)
            { 
            }
            return false;
        }


        /**
          * @brief CheckPositionedDirection    
          */
        public static int CheckPositionedDirection(List<DeviceInformation> readDeviceLayoutList, string FirstDEVICE_ID, string SecondDEVICE_ID)
        {
            // Builds the bounding box of all entries with the first ID and of all entries with the
            // second, then reports where the second box lies relative to the first. The
            // straight-side codes are 50 when the second box is wholly at smaller x with
            // overlapping or touching y ranges, 52 at larger x, 51 at smaller y and 53 at larger
            // y. The diagonal codes are 60 for smaller x and y, 61 for larger x and smaller y, 62
            // for larger x and y, and 63 for smaller x and larger y. Boxes whose x ranges and y
            // ranges both meet give -1.
            int deviceDirection = -1;
            try
            {
                List<DeviceInformation> device_list1 = new List<DeviceInformation>();
                List<DeviceInformation> device_list2 = new List<DeviceInformation>();
                for (int i = 0; i < readDeviceLayoutList.Count; i++)
                {
                    // An entry matching the first ID is never also added to the second list, so
                    // passing equal IDs leaves the second list empty.
                    if (FirstDEVICE_ID.Equals(readDeviceLayoutList[i].DEVICE_ID))
                        device_list1.Add(readDeviceLayoutList[i]);
                    else if (SecondDEVICE_ID.Equals(readDeviceLayoutList[i].DEVICE_ID))
                        device_list2.Add(readDeviceLayoutList[i]);
                }

                // These starting values are replaced by the first entry of each list. If the
                // second list is empty, its box keeps them, and with a first box inside ±10000 no
                // straight test holds but every diagonal test does, so the result is 63.
                double d1_x1 = 10000, d1_y1 = 10000, d1_x2 = -10000, d1_y2 = -10000, d2_x1 = 10000, d2_y1 = 10000, d2_x2 = -10000, d2_y2 = -10000;
                for (int i1 = 0; i1 < device_list1.Count; i1++)
                {
                    if (d1_x1 > device_list1[i1].LEFT) d1_x1 = device_list1[i1].LEFT;
                    if (d1_y1 > device_list1[i1].TOP) d1_y1 = device_list1[i1].TOP;
                    if (d1_x2 < device_list1[i1].RIGHT) d1_x2 = device_list1[i1].RIGHT;
                    if (d1_y2 < device_list1[i1].BOTTOM) d1_y2 = device_list1[i1].BOTTOM;
                }
                for (int i2 = 0; i2 < device_list2.Count; i2++)
                {
                    if (d2_x1 > device_list2[i2].LEFT) d2_x1 = device_list2[i2].LEFT;
                    if (d2_y1 > device_list2[i2].TOP) d2_y1 = device_list2[i2].TOP;
                    if (d2_x2 < device_list2[i2].RIGHT) d2_x2 = device_list2[i2].RIGHT;
                    if (d2_y2 < device_list2[i2].BOTTOM) d2_y2 = device_list2[i2].BOTTOM;
                }

                // Example: a first box spanning x 0–100 and y 0–50 and a second box spanning x
                // 120–200 and y 10–40 give 120 > 100, 40 >= 0 and 10 <= 50, so the result is 52.
                // If several tests held, the last assignment would win.
                if (d2_x2 < d1_x1 && d2_y2 >= d1_y1 && d2_y1 <= d1_y2)
                    deviceDirection = 50;
                if (d2_x1 > d1_x2 && d2_y2 >= d1_y1 && d2_y1 <= d1_y2)
                    deviceDirection = 52;
                if (d2_y1 > d1_y2 && d2_x2 >= d1_x1 && d2_x1 <= d1_x2)
                    deviceDirection = 53;
                if (d2_y2 < d1_y1 && d2_x2 >= d1_x1 && d2_x1 <= d1_x2)
                    deviceDirection = 51;
                // Diagonal codes are considered only when no straight side matched, and they
                // require separation on both axes.
                if (deviceDirection == -1)
                {
                    if (d2_x2 < d1_x1 && d2_y2 < d1_y1)
                        deviceDirection = 60;
                    if (d2_x1 > d1_x2 && d2_y2 < d1_y1)
                        deviceDirection = 61;
                    if (d2_x1 > d1_x2 && d2_y1 > d1_y2)
                        deviceDirection = 62;
                    if (d2_x2 < d1_x1 && d2_y1 > d1_y2)
                        deviceDirection = 63;
                }
            }
            catch (Exception ex)
            {
                // An exception is logged, and the direction reached so far, normally -1, is
                // returned.
                Logger.Info("ex = " + ex.Message);
            }
            Logger.Info("result - " + deviceDirection);
            return deviceDirection;
        }

        /**
           * @brief CheckAlignedDirection     
           */
        public static int CheckAlignedDirection_new(List<DeviceInformation> readDeviceLayoutList, string FirstDEVICE_ID, string SecondDEVICE_ID)
        {
            // Splits entries by the two IDs like CheckPositionedDirection, but compares each
            // second-ID rectangle with each first-ID rectangle for exact edge contact instead of
            // using bounding boxes. Every contact is folded into one code. A single side gives 0
            // when the second rectangle is at smaller x, 2 at larger x, 1 at smaller y and 3 at
            // larger y. Two different sides give 10 for {0,1}, 11 for {1,2}, 12 for {2,3}, 13 for
            // {0,3}, 14 for {0,2} and 15 for {1,3}, and -1 means no contact.
            int deviceDirection = -1;
            List<DeviceInformation> device_list1 = new List<DeviceInformation>();
            List<DeviceInformation> device_list2 = new List<DeviceInformation>();

            for (int i = 0; i < readDeviceLayoutList.Count; i++)
            {
                if (FirstDEVICE_ID.Equals(readDeviceLayoutList[i].DEVICE_ID))
                    device_list1.Add(readDeviceLayoutList[i]);
                else if (SecondDEVICE_ID.Equals(readDeviceLayoutList[i].DEVICE_ID))
                    device_list2.Add(readDeviceLayoutList[i]);
            }

            // Removes at most one entry: the later entry of the first adjacent pair with identical
            // rectangles. Any other duplicates stay and are compared below.
            if (device_list1.Count > 1)
            {
                for (int j = 0; j < device_list1.Count - 1; j++)
                {
                    if (device_list1[j].LEFT == device_list1[j + 1].LEFT && device_list1[j].RIGHT == device_list1[j + 1].RIGHT && device_list1[j].TOP == device_list1[j + 1].TOP && device_list1[j].BOTTOM == device_list1[j + 1].BOTTOM)
                    {
                        if (device_list1[j].DEVICE_ID.Equals(device_list1[j + 1].DEVICE_ID))
                        {
                            device_list1.RemoveAt(j + 1);
                            break;
                        }
                    }
                }
            }
            if (device_list2.Count > 1)
            {
                for (int j = 0; j < device_list2.Count - 1; j++)
                {
                    if (device_list2[j].LEFT == device_list2[j + 1].LEFT && device_list2[j].RIGHT == device_list2[j + 1].RIGHT && device_list2[j].TOP == device_list2[j + 1].TOP && device_list2[j].BOTTOM == device_list2[j + 1].BOTTOM)
                    {
                        if (device_list2[j].DEVICE_ID.Equals(device_list2[j + 1].DEVICE_ID))
                        {
                            device_list2.RemoveAt(j + 1);
                            break;
                        }
                    }
                }
            }
            // There is no tolerance here: edges must be exactly equal as doubles, and the other
            // axis must overlap strictly, so rectangles meeting only at a corner give no contact.
            // There is no try block, so a null FirstDEVICE_ID throws to the caller.
            for (int k = 0; k < device_list2.Count; k++)
            {
                (double d2_x1, double d2_y1, double d2_x2, double d2_y2) = device_list2[k].GetLTRBDouble();
                for (int j = 0; j < device_list1.Count; j++)
                {
                    (double d1_x1, double d1_y1, double d1_x2, double d1_y2) = device_list1[j].GetLTRBDouble();
                    // Example: a first rectangle spanning x 100–200 and y 0–100 and a second
                    // spanning x 0–100 and y 20–80 give 100 == 100, 80 > 0 and 20 < 100, so a
                    // first contact sets the code to 0.
                    if (d2_x2 == d1_x1 && d2_y2 > d1_y1 && d2_y1 < d1_y2)
                    {
                        // Repeating the side already held keeps the same code, and a second side
                        // combines it into 10–15. Any contact once the code is 10 or more gives
                        // 20, even a repeat of a side already included.
                        switch (deviceDirection)
                        {
                            case -1:
                                deviceDirection = 0;
                                break;
                            case 0:
                                deviceDirection = 0;
                                break;
                            case 1:
                                deviceDirection = 10;
                                break;
                            case 2:
                                deviceDirection = 14;
                                break;
                            case 3:
                                deviceDirection = 13;
                                break;
                            default:
                                if (deviceDirection >= 10)
                                {
                                    deviceDirection = 20;
                                }
                                break;
                        }
                    }
                    if (d2_x1 == d1_x2 && d2_y2 > d1_y1 && d2_y1 < d1_y2)
                    {
                        switch (deviceDirection)
                        {
                            case -1:
                                deviceDirection = 2;
                                break;
                            case 0:
                                deviceDirection = 14;
                                break;
                            case 1:
                                deviceDirection = 11;
                                break;
                            case 2:
                                deviceDirection = 2;
                                break;
                            case 3:
                                deviceDirection = 12;
                                break;
                            default:
                                if (deviceDirection >= 10)
                                {
                                    deviceDirection = 20;
                                }
                                break;
                        }

                    }
                    if (d2_y1 == d1_y2 && d2_x2 > d1_x1 && d2_x1 < d1_x2)
                    {
                        switch (deviceDirection)
                        {
                            case -1:
                                deviceDirection = 3;
                                break;
                            case 0:
                                deviceDirection = 13;

                                break;
                            case 1:
                                deviceDirection = 15;
                                break;
                            case 2:
                                deviceDirection = 12;
                                break;
                            case 3:
                                deviceDirection = 3;
                                break;
                            default:
                                if (deviceDirection >= 10)
                                {
                                    deviceDirection = 20;
                                }
                                break;
                        }
                    }
                    if (d2_y2 == d1_y1 && d2_x2 > d1_x1 && d2_x1 < d1_x2)
                    {
                        switch (deviceDirection)
                        {
                            case -1:
                                deviceDirection = 1;
                                break;
                            case 0:
                                deviceDirection = 10;
                                break;
                            case 1:
                                deviceDirection = 1;
                                break;
                            case 2:
                                deviceDirection = 11;
                                break;
                            case 3:
                                deviceDirection = 15;
                                break;
                            default:
                                if (deviceDirection >= 10)
                                {
                                    deviceDirection = 20;
                                }
                                break;
                        }
                    }
                }
            }
            Logger.Info("result - " + deviceDirection);
            return deviceDirection;
        }

        /// <summary>
        /// Returns true when the two lists have equal counts and every entry of
        /// readDeviceLayoutList has some entry in CurrentDeviceLayoutList for which SameByDiff
        /// holds. Matches are not used up, so one current entry can stand for several read entries.
        /// If either list is null, the check is skipped and true is returned, and an exception is
        /// logged and gives false.
        /// </summary>
        public static bool IsTotallySameDeviceLayout(DeviceInformationList readDeviceLayoutList, DeviceInformationList CurrentDeviceLayoutList)
        {
            bool isTotallySame = true;
            try
            {
                if (readDeviceLayoutList != null && CurrentDeviceLayoutList != null)
                {
                    if (readDeviceLayoutList.DEVICE_LIST.Count != CurrentDeviceLayoutList.DEVICE_LIST.Count)
                    {
                        return false;
                    }

                    for (int i1 = 0; i1 < readDeviceLayoutList.DEVICE_LIST.Count; i1++)
                    {
                        bool isSameDevice = false;
                        for (int i2 = 0; i2 < CurrentDeviceLayoutList.DEVICE_LIST.Count; i2++)
                        {
                            if (readDeviceLayoutList.DEVICE_LIST[i1].SameByDiff(CurrentDeviceLayoutList.DEVICE_LIST[i2]))
                            {
                                isSameDevice = true;
                                break;
                            }
                        }
                        if (!isSameDevice)
                        {
                            isTotallySame = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Info("ex = " + ex.Message);
                isTotallySame = false;
            }

            return isTotallySame;

        }
    }
}
