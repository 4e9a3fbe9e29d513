/*
 * Decodes input packets sent by a peer and replays them on this device as cursor moves, wheel
 * scrolls, button events or key events, but only while this device holds focus. GetInputMessage
 * switches on the type byte and reads 16-bit big-endian signed fields through
 * GetInt16FromBinEndianBuffer. It then hands the values to the SetMouseEvent or SetKeyEvent
 * helpers, which forward them to the cursor controller or the shared keyboard. The helpers skip
 * the event when deviceCount is zero, and key events are also skipped when it is negative. Every
 * level logs exceptions instead of throwing, so a short or malformed packet only produces a log
 * entry.
 */
using System;
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.Input;
using MultiControlApp.Input.Cursor;
using MultiControlApp.Input.Keyboard;

namespace MultiControlApp.MCF
{
    sealed class CursorCalibrator
    {
        private CursorController cursorController;
        private McfAgent mcfAgent;
        private readonly float sendingCursorCalibration = 1.3f;
        /// <summary>
        /// Scales incoming move deltas before rounding; e.g. 10 becomes 15, and 3 becomes 4.5,
        /// which Math.Round turns into 4 because by default it rounds midpoints to the even number.
        /// </summary>
        private readonly float receivingCursorCalibration = 1.5f;

        public CursorCalibrator(CursorController cursorController, McfAgent mcfAgent)
        {
            this.cursorController = cursorController;
            this.mcfAgent = mcfAgent;
        }

        public void GetInputMessage(byte[] data, int deviceCount)
        {
            try
            {
                //byte data[]의 구성은 아래와 같다.
                //[0] = Message Type('M' = cursor move('C' = click), 'K' = key('W' = wheel))
                //[1][2]=x 좌표 = Big-Endian - 상위: [1], 하위: [2]
                //[3][4]=y 좌표 = Big-Endian -상위:[3], 하위:[4]

                if (MultiControl.FocusHandler.Instance.FocusedDevice != MultiControl.MultiController.Instance.MyDeviceID)
                    return;

                // Move layout: [1..2] x delta, [3..4] y delta, and an optional [5] speed mode
                // byte.
                if (data[0] == 'M')
                {
                    //data[0]에 Event Type이 들어 있고 1부터 2바이트씩
                    //2 바이트의 형태는 Big Endian이다.
                    int x = GetInt16FromBinEndianBuffer(data, 1);

                    int y = GetInt16FromBinEndianBuffer(data, 3);

                    int isSuperSpeedMove = 0;
                    if (data.Length > 5)
                        isSuperSpeedMove = data[5];

                    float xAfterCal = x * receivingCursorCalibration;//수신측 cursor moving calibration
                    float yAfterCal = y * receivingCursorCalibration;//수신측 cursor moving calibration

                    x = (int)Math.Round(xAfterCal);
                    y = (int)Math.Round(yAfterCal);

                    // When the optional sixth byte is present, it goes to the input optimizer
                    // before the scaled move is applied.
                    int isSuperSpeedMoveEventType = 0;
                    if (data.Length > 5)
                    {
                        isSuperSpeedMoveEventType = data[5];
                        InputOptimizer.GetInstance(mcfAgent).OptimizeInput(isSuperSpeedMoveEventType);
                    }
                    SetMouseEvent("M", x, y, deviceCount);
                }
                else if (data[0] == 'W')
                {
                    // Each nonzero wheel axis is sent as its own event because SetMouseEvent acts
                    // only on the first nonzero axis it checks; e.g. x = 0, y = -120 gives a
                    // single UP scroll of -120.
                    int x = GetInt16FromBinEndianBuffer(data, 1);
                    int y = GetInt16FromBinEndianBuffer(data, 3);

                    Logger.Info($"W : {x}, {y}");
                    if (x != 0)
                        SetMouseEvent("W", x, 0, deviceCount);
                    if (y != 0)
                        SetMouseEvent("W", 0, y, deviceCount);
                }
                else if (data[0] == 'C')
                {
                    // Bytes [1] and [2] are cast straight to the enums, so they must match the
                    // sender's numbering of MouseMotion and MouseButtonType.
                    MouseMotion motion = (MouseMotion)data[1];
                    MouseButtonType type = (MouseButtonType)data[2];
                    Logger.Info($"C : motion = {motion}, type = {type}");
                    SetMouseEvent(motion, type, deviceCount);
                }
                else if (data[0] == 'K')
                {
                    // Key layout: [1] motion type, [2..3] big-endian scan code.
                    KeyMotionType type = (KeyMotionType)data[1];
                    int key = GetInt16FromBinEndianBuffer(data, 2);
                    // The cast to ScanCodeMap only makes the log text readable.
                    Logger.Info("focusedDevice = " + MultiControl.FocusHandler.Instance.FocusedDevice + ", KEY = " + (ScanCodeMap)(key) + ", MOTION = " + type.ToString());
                    SetKeyEvent(key, type, deviceCount);
                }
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message);
            }
        }

        private void SetKeyEvent(int key, KeyMotionType type, int deviceCount)
        {
            try
            {
                if (deviceCount > 0)
                {
                    Logger.Info($"K : key = {key}, type = {type}");
                    KeyboardShare.Instance.SetKeyEvent(key, type);
                }
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message + "stack " + e.StackTrace);
            }
        }

        private void SetMouseEvent(MouseMotion motion, MouseButtonType buttonType, int deviceCount)
        {
            try
            {
                if (deviceCount != 0)
                {
                    cursorController.SetMouseButtonEvent(motion, buttonType);
                }
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message + "stacktrace" + e.StackTrace);
            }
        }
        private void SetMouseEvent(string action, int x, int y, int deviceCount)
        {
            try
            {
                if (deviceCount != 0)
                {
                    if (action.Equals("M"))
                    {
                        cursorController.SetMouseMoveEvent(x, y);
                    }
                    else if (action.Equals("W"))
                    {
                        // The sign picks the direction: positive x scrolls right, negative x left,
                        // positive y down, negative y up. The signed amount is passed through
                        // unchanged.
                        if (x > 0)
                            cursorController.SetMouseWheelEvent(MouseScrollType.RIGHT, x);
                        else if (x < 0)
                            cursorController.SetMouseWheelEvent(MouseScrollType.LEFT, x);
                        else if (y > 0)
                            cursorController.SetMouseWheelEvent(MouseScrollType.DOWN, y);
                        else if (y < 0)
                            cursorController.SetMouseWheelEvent(MouseScrollType.UP, y);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message + "stacktrace" + e.StackTrace);
            }
        }

        //Deserialize by endian
        private static int GetInt16FromBinEndianBuffer(byte[] data, int startIndex)
        {
            // Swaps the two bytes because BitConverter reads in the machine's byte order, and the
            // swap assumes that order is little-endian; e.g. 0x01, 0x2C at startIndex gives 300,
            // and 0xFF, 0xFE gives -2. startIndex + 1 must be inside the array, otherwise an
            // IndexOutOfRangeException is thrown.
            byte[] tempByte = new byte[2];
            tempByte[0] = data[startIndex + 1];
            tempByte[1] = data[startIndex];
            return BitConverter.ToInt16(tempByte, 0);
        }
    }
}
