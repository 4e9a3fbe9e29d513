using Quavilor.Tizen.Mcf;

using System;
using System.Collections;
using System.Collections.Generic;
using MultiControlApp.Common;
using System.Drawing;
using MultiControlApp.Data;
using MultiControlApp.Util;
using System.Linq;
using MultiControlApp.MCF;
using MultiControlApp.ExternEvent;
using DeviceType = MultiControlApp.Common.DeviceType;

namespace MultiControlApp.MultiControl
{
	internal sealed class LayoutManager
	{
		/// <summary>
		/// Offset from this device's rectangle in the shared layout to its own screen origin.
		/// FindConvertDiff sets it and Reset zeroes it; ConvertCrossAreaToMyScreen and
		/// ConvertToMyScreen add it, and ConvertToMCFScreenNoScale subtracts it.
		/// </summary>
		private Point diffWithMySelf;

		/// <summary>
		/// Number of cross areas per AreaDirection, indexed by the enum's integer value.
		/// HashCrossarea allocates exactly four slots, so every direction value it sees has to lie
		/// in 0..3.
		/// </summary>
		public int[] Hashify;

		/// <summary>
		/// Per-direction sum of cross-area lengths, after the panel_length_offset floor.
		/// HashCrossarea divides each area's length by its direction's sum to get that area's share
		/// of the side.
		/// </summary>
		public int[] Hash_crossarea_sum;

		/// <summary>
		/// Maps a device ID to the starting Point of its panel on the screen side. HashCrossarea
		/// fills it, and a device with several cross areas keeps the start of the first one in
		/// sorted order.
		/// </summary>
		public Hashtable deviceidto_crossareastart;

		/// <summary>
		/// Maps a device ID to its panel length in pixels. It is filled in step with
		/// deviceidto_crossareastart, so the two tables always hold the same keys.
		/// </summary>
		public Hashtable deviceidto_panellength;

		/// <summary>
		/// Working list for HashCrossarea: the rotation-transformed cross areas, sorted by start
		/// point. It is replaced on every call and is a different list from _crossAreaList.
		/// </summary>
		public List<CrossArea> crossAreaList;

		/// <summary>
		/// Result of the last RearrangeDeviceLayout call, rebuilt from the JSON of the arranged
		/// list before it is returned.
		/// </summary>
		private DeviceInformationList arrangedList;

		private static LayoutManager _instance;

		/// <summary>
		/// Indexes in the list being rearranged whose DEVICE_ID equals that of currlist's first
		/// entry. RearrangeDeviceLayout rebuilds it at its start, and the private overlap and
		/// alignment checks read it, so those checks depend on the pass that is running.
		/// </summary>
		private List<int> selectedGridIndexList;

		/// <summary>
		/// Creates the instance on first access and returns the same one afterwards. Every method
		/// here that goes through Instance therefore shares the same layout, cross-area and search
		/// state.
		/// </summary>
		public static LayoutManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new LayoutManager();
				}
				return _instance;
			}
		}

		/// <summary>
		/// The layout last given to SetDeviceList. During its first CheckCrossArea pass it is
		/// narrowed to this device's own rectangles.
		/// </summary>
		private List<DeviceInformation> _deviceList = new List<DeviceInformation>();

		/// <summary>
		/// Edge segments where another device's rectangle touches one of this device's rectangles,
		/// built by CheckCrossArea and returned by GetCrossAreaList.
		/// </summary>
		private List<CrossArea> _crossAreaList = new List<CrossArea>();

		/// <summary>
		/// Edge segments between this device's own rectangles, kept from the first CheckCrossArea
		/// pass in SetDeviceList.
		/// </summary>
		private List<CrossArea> _PCCrossAreaList = new List<CrossArea>();

		private int screenLeft = 2147483647;

		private int screenRight = -2147483648;

		/// <summary>
		/// Minimum length HashCrossarea counts for any cross area whose start and end share a Y
		/// value. A Top or Bottom area 50 wide counts as 200, and a Left or Right area of zero
		/// height also counts as 200, so a contact that is only a point still gets a panel.
		/// </summary>
		private int panel_length_offset = 200;

		/// <summary>
		/// Landscape height and width are read from DeviceProfile once, when the instance is built.
		/// Rotate90 and Rotate270 use these cached values, while HashCrossarea reads the profile
		/// again on every call.
		/// </summary>
		private int landscapeHeight = DeviceProfile.Instance.GetLandScapeHeight();

		private int landscapeWidth = DeviceProfile.Instance.GetLandScapeWidth();

		/// <summary>
		/// This device's own rectangle. Its DEVICE_ID is the key every method uses to tell this
		/// device's rectangles apart from other devices' rectangles.
		/// </summary>
		public DeviceInformation MyselfDeviceInfomation
		{
			get;
			private set;
		} = null;


		/// <summary>
		/// Scale copied from DeviceProfile in the constructor. ConvertToMyScreen divides layout
		/// coordinates by it.
		/// </summary>
		private float deviceLayoutScale = 0f;

		private readonly MCResourceManager resourceManager = MCResourceManager.Instance;

		/// <summary>
		/// This device's own display list. SetMyDevice rebuilds it with one entry.
		/// UpdateLayoutFromDisplayInfo starts from its JSON when no stored list is passed, and
		/// CheckDeviceIDAndRotationInfo copies ROTATION from it.
		/// </summary>
		public DeviceInformationList OrderedSMLayout = null;

		private int MainMonitorIndex = 0;

		private DeviceType myDeviceType = DeviceType.DEVICE_TYPE_MONITOR;

		/// <summary>
		/// Candidate (x, y) moves for the target group. InsertMovePathList keeps them sorted by
		/// WholeDistance in ascending order, so the first acceptable candidate is also the
		/// shortest.
		/// </summary>
		private List<DirectionLength> movePathList = new List<DirectionLength>();

		/// <summary>
		/// One entry for each pair of a target rectangle and a non-target rectangle. Each entry
		/// holds the four moves that would put the target rectangle against one side of the other
		/// rectangle.
		/// </summary>
		private List<DirectionLengthWithDevice> moveDistanceList = new List<DirectionLengthWithDevice>();

		/// <summary>
		/// One entry for each device whose rectangles overlap the target group, holding the
		/// distinct moves that would push them clear. RearrangeDeviceLayout picks one move from
		/// each entry when it tries combinations.
		/// </summary>
		private List<DirectionLengthWithDevice> moveDistanceLogic2List = new List<DirectionLengthWithDevice>();

		private List<int> Device1IndexList = new List<int>();

		private List<int> Device2IndexList = new List<int>();

		private List<int> Device3IndexList = new List<int>();

		/// <summary>
		/// Number of entries in the list being rearranged. The private checks skip any index at or
		/// above this value.
		/// </summary>
		private int deviceCount = 0;

		public Dictionary<string, int> RotationDeviceInfo = new Dictionary<string, int>();

		/// <summary>
		/// Set to true after RearrangeDeviceLayout_new handles a device whose display info changed.
		/// </summary>
		public bool SkipOneTimeToResetPreviousLayoutList = false;

		/// <summary>
		/// Layout saved before the last info-change rearrange. RearrangeDeviceLayout_new swaps it
		/// back in when everything except the changed device matches and the device's size matches
		/// the saved one, so an alternating change can return to an earlier arrangement.
		/// </summary>
		public DeviceInformationList PreviousLayoutList = null;

		private LayoutManager()
		{
			// MyselfDeviceInfomation is always null at this point, so the branch always runs. It
			// takes the scale and installs a default single-display rectangle parsed from a fixed
			// JSON description, which SetMyDevice later replaces.
			if (MyselfDeviceInfomation == null)
			{
				this.deviceLayoutScale = DeviceProfile.Instance.MyScale;
				string json = "{\"DEVICE_ID\":\"-260604980\",\"DEVICE_TYPE\":0,\"DISPLAY_NUMBER\":1,\"LEFT\":0,\"TOP\":0,\"RIGHT\":1920,\"BOTTOM\":1080}";
				this.MyselfDeviceInfomation = new DeviceInformation(json);
			}
			this.CalculateScreenLeftRight();
		}

		/// <summary>
		/// Zeroes the screen offset and clears the cross areas. _PCCrossAreaList, the hash tables
		/// and the device list keep their contents.
		/// </summary>
		public void Reset() {
			this.diffWithMySelf.X = (this.diffWithMySelf.Y = 0);
			this._crossAreaList.Clear();
		}

		/// <summary>
		/// Replaces this device's rectangle with one anchored at (0, 0) and sized from
		/// DeviceProfile's VD_Specific_Width and VD_Specific_Height. It then applies the clockwise
		/// rotation reported by the proxy and rebuilds OrderedSMLayout. Set_VD_Specific_dimensions
		/// runs first so the width and height read next are up to date.
		/// </summary>
		public void SetMyDevice(string deviceId, DeviceType deviceType)
		{

			DeviceProfile.Instance.Set_VD_Specific_dimensions();

			int left = 0;
			int top = 0;
			int right = DeviceProfile.Instance.VD_Specific_Width;
			int bottom = DeviceProfile.Instance.VD_Specific_Height;
			int displayNumber = 1;
			this.MyselfDeviceInfomation = new DeviceInformation(deviceId, deviceType, displayNumber, left, top, right, bottom);

			int i = EventNotifier.Instance.Proxy.GetOrientationClockwiseDegree();
			Logger.Info("Clockwise Degree : " + i.ToString());
			this.MyselfDeviceInfomation.SetClockwiseRotation(i);
			Logger.Info("111: My Device is " + deviceId + ", Device type is " + deviceType.ToString());
			Logger.Info(string.Format("111: SetMyDevice >> Display Number = {0}", displayNumber));
			Logger.Info(string.Format("111: Left = {0}", left));
			Logger.Info(string.Format("111: right = {0}", right));

			Logger.Info(string.Format("111: top = {0}", top));
			Logger.Info(string.Format("111: bottom = {0}", bottom));
			// OrderedSMLayout now holds only the new MyselfDeviceInfomation, so a layout later
			// built from it starts with this device alone at the origin.
			this.OrderedSMLayout = new DeviceInformationList(this.GetDisplayLayoutOrderInfo(), null, null);
		}

		public void UpdateMyDeviceScreenSize()
		{
			// Skipped while there is no rectangle or no device ID. Only RIGHT and BOTTOM change,
			// so the rectangle stays anchored at its current LEFT and TOP.
			if (!(this.MyselfDeviceInfomation == null || this.MyselfDeviceInfomation.DEVICE_ID == null))
			{
				Logger.Info(string.Format("sw {0}, sh {1}", DeviceProfile.Instance.ScreenWidth, DeviceProfile.Instance.ScreenHeight));
				DeviceProfile.Instance.Set_VD_Specific_dimensions();
				this.MyselfDeviceInfomation.RIGHT = DeviceProfile.Instance.VD_Specific_Width;
				this.MyselfDeviceInfomation.BOTTOM = DeviceProfile.Instance.VD_Specific_Height;
			}
		}

		/// <summary>
		/// Runs CheckCrossArea twice. The first pass, with bMyDevice true, narrows _deviceList to
		/// this device's own rectangles and collects the edges between them; those are kept in
		/// _PCCrossAreaList. The list is then reassigned, because the first pass overwrote it, and
		/// the second pass collects edges between this device and the other devices into
		/// _crossAreaList.
		/// </summary>
		public void SetDeviceList(List<DeviceInformation> list)
		{
			this._deviceList = list;
			this._crossAreaList.Clear();
			this._PCCrossAreaList.Clear();
			this.CheckCrossArea(true);
			// ToList builds a separate list, so the Clear that follows does not empty
			// _PCCrossAreaList.
			this._PCCrossAreaList = this._crossAreaList.ToList<CrossArea>();
			this._deviceList = list;
			this._crossAreaList.Clear();
			this.CheckCrossArea(false);
		}

		public List<CrossArea> GetCrossAreaList()
		{
			return this._crossAreaList;
		}

		/// <summary>
		/// Records a cross area wherever an edge of one rectangle lies exactly on the opposite edge
		/// of one of this device's rectangles, with overlapping extent. Coordinates must match
		/// exactly as integers, so a one-pixel gap gives no area. The direction names the side of
		/// this device's rectangle that the other rectangle touches: device.LEFT == myDevice.RIGHT
		/// means the device lies to the Right.
		/// </summary>
		private void CheckCrossArea(bool bMyDevice = false)
		{
			// This device's rectangles are found by matching DEVICE_ID, so a device with several
			// displays contributes several rectangles here.
			List<DeviceInformation> myDevices = this._deviceList.FindAll((DeviceInformation x) => x.DEVICE_ID.Equals(this.MyselfDeviceInfomation.DEVICE_ID));

			if (bMyDevice)
			{
				this._deviceList = myDevices;
			}

			foreach (DeviceInformation device in this._deviceList)
			{
				// In the bMyDevice pass, this device's rectangles are compared with each other. In
				// the normal pass, only other devices' rectangles are compared against this
				// device's.
				if (bMyDevice || !device.DEVICE_ID.Equals(this.MyselfDeviceInfomation.DEVICE_ID))
				{
					foreach (DeviceInformation myDevice in myDevices)
					{
						// Vertical shared edge at x = device.LEFT. The three IsWithin checks cover
						// three cases: the device's top is within my span, its bottom is within my
						// span, or my top is within its span. In each case the segment is clipped
						// to the overlap. Example: mine has TOP 0 and BOTTOM 1080, the device has
						// TOP 500 and BOTTOM 1500; the first case applies and gives the segment
						// from (LEFT, 500) to (LEFT, 1080).
						if (device.LEFT == myDevice.RIGHT)
						{
							if (LayoutManagerUtil.IsWithin(device.TOP, myDevice.TOP, myDevice.BOTTOM))
							{
								this.AddToCrossArea(device.DEVICE_ID, device.DEVICE_TYPE, AreaDirection.Right, device.LEFT, device.TOP, device.LEFT, (device.BOTTOM <= myDevice.BOTTOM) ? device.BOTTOM : myDevice.BOTTOM);
							}
							else if (LayoutManagerUtil.IsWithin(device.BOTTOM, myDevice.TOP, myDevice.BOTTOM))
							{
								this.AddToCrossArea(device.DEVICE_ID, device.DEVICE_TYPE, AreaDirection.Right, device.LEFT, (device.TOP >= myDevice.TOP) ? device.TOP : myDevice.TOP, device.LEFT, device.BOTTOM);
							}
							else if (LayoutManagerUtil.IsWithin(myDevice.TOP, device.TOP, device.BOTTOM))
							{
								this.AddToCrossArea(device.DEVICE_ID, device.DEVICE_TYPE, AreaDirection.Right, device.LEFT, myDevice.TOP, device.LEFT, (myDevice.BOTTOM <= device.BOTTOM) ? myDevice.BOTTOM : device.BOTTOM);
							}
						}
						else if (device.RIGHT == myDevice.LEFT)
						{
							if (LayoutManagerUtil.IsWithin(device.TOP, myDevice.TOP, myDevice.BOTTOM))
							{
								this.AddToCrossArea(device.DEVICE_ID, device.DEVICE_TYPE, AreaDirection.Left, device.RIGHT, device.TOP, device.RIGHT, (device.BOTTOM <= myDevice.BOTTOM) ? device.BOTTOM : myDevice.BOTTOM);
							}
							else if (LayoutManagerUtil.IsWithin(device.BOTTOM, myDevice.TOP, myDevice.BOTTOM))
							{
								this.AddToCrossArea(device.DEVICE_ID, device.DEVICE_TYPE, AreaDirection.Left, device.RIGHT, (device.TOP <= myDevice.TOP) ? myDevice.TOP : device.TOP, device.RIGHT, device.BOTTOM);
							}
							else if (LayoutManagerUtil.IsWithin(myDevice.TOP, device.TOP, device.BOTTOM))
							{
								this.AddToCrossArea(device.DEVICE_ID, device.DEVICE_TYPE, AreaDirection.Left, device.RIGHT, myDevice.TOP, device.RIGHT, (myDevice.BOTTOM <= device.BOTTOM) ? myDevice.BOTTOM : device.BOTTOM);
							}
						}
						else if (device.TOP == myDevice.BOTTOM)
						{
							if (LayoutManagerUtil.IsWithin(device.LEFT, myDevice.LEFT, myDevice.RIGHT))
							{
								this.AddToCrossArea(device.DEVICE_ID, device.DEVICE_TYPE, AreaDirection.Bottom, device.LEFT, device.TOP, (device.RIGHT <= myDevice.RIGHT) ? device.RIGHT : myDevice.RIGHT, device.TOP);
							}
							else if (LayoutManagerUtil.IsWithin(device.RIGHT, myDevice.LEFT, myDevice.RIGHT))
							{
								this.AddToCrossArea(device.DEVICE_ID, device.DEVICE_TYPE, AreaDirection.Bottom, (device.LEFT <= myDevice.LEFT) ? myDevice.LEFT : device.LEFT, device.TOP, device.RIGHT, device.TOP);
							}
							else if (LayoutManagerUtil.IsWithin(myDevice.LEFT, device.LEFT, device.RIGHT))
							{
								this.AddToCrossArea(device.DEVICE_ID, device.DEVICE_TYPE, AreaDirection.Bottom, myDevice.LEFT, device.TOP, (myDevice.RIGHT <= device.RIGHT) ? myDevice.RIGHT : device.RIGHT, device.TOP);
							}
						}
						else if (device.BOTTOM == myDevice.TOP)
						{
							if (LayoutManagerUtil.IsWithin(device.LEFT, myDevice.LEFT, myDevice.RIGHT))
							{
								this.AddToCrossArea(device.DEVICE_ID, device.DEVICE_TYPE, AreaDirection.Top, device.LEFT, device.BOTTOM, (device.RIGHT <= myDevice.RIGHT) ? device.RIGHT : myDevice.RIGHT, device.BOTTOM);
							}
							else if (LayoutManagerUtil.IsWithin(device.RIGHT, myDevice.LEFT, myDevice.RIGHT))
							{
								this.AddToCrossArea(device.DEVICE_ID, device.DEVICE_TYPE, AreaDirection.Top, (device.LEFT <= myDevice.LEFT) ? myDevice.LEFT : device.LEFT, device.BOTTOM, device.RIGHT, device.BOTTOM);
							}
							else if (LayoutManagerUtil.IsWithin(myDevice.LEFT, device.LEFT, device.RIGHT))
							{
								this.AddToCrossArea(device.DEVICE_ID, device.DEVICE_TYPE, AreaDirection.Top, myDevice.LEFT, device.BOTTOM, (myDevice.RIGHT <= device.RIGHT) ? myDevice.RIGHT : device.RIGHT, device.BOTTOM);
							}
						}
					}
				}
			}
			Logger.Info(string.Format("_crossAreaList.Count = {0}, bMyDevice = {1}", this._crossAreaList.Count, bMyDevice));
			foreach (CrossArea crossArea in this._crossAreaList)
			{
				Logger.Info(string.Format("_crossAreaList : {0}, {1}, {2}, {3}, {4}, {5}", new object[]
				{
					crossArea.deviceID,
					crossArea.direction,
					crossArea.start.X,
					crossArea.start.Y,
					crossArea.end.X,
					crossArea.end.Y
				}));
			}
		}


		/// <summary>
		/// Logs every entry of _crossAreaList and changes no state.
		/// </summary>
		public void PrintCrossArea()
		{
			Logger.Info("==================================================");
			Logger.Info("CrossArea Info");
			this._crossAreaList.ForEach(delegate (CrossArea crossArea)
			{
				Logger.Info("------------------------------------");
				Logger.Info(string.Format("direction  : {0}", crossArea.direction));
				Logger.Info("did        : " + crossArea.deviceID);
				Logger.Info(string.Format("start x, y : {0}, {1}", crossArea.start.X, crossArea.start.Y));
				Logger.Info(string.Format("end   x, y : {0}, {1}", crossArea.end.X, crossArea.end.Y));
				Logger.Info("------------------------------------");
			});
			Logger.Info("==================================================");
		}

		/// <summary>
		/// Stores the offset from the first rectangle in list that carries this device's ID to
		/// MyselfDeviceInfomation's origin. With several such rectangles, only the first one in
		/// list order counts. list must contain at least one of them, or indexing myDevices[0]
		/// throws.
		/// </summary>
		public void FindConvertDiff(List<DeviceInformation> list)
		{
			List<DeviceInformation> myDevices = list.FindAll((DeviceInformation x) => x.DEVICE_ID.Equals(this.MyselfDeviceInfomation.DEVICE_ID));

			Logger.Debug(string.Format("MyselfDeviceInfomation.LEFT[{0}], myDevices[0].LEFT[{1}]", this.MyselfDeviceInfomation.LEFT, myDevices[0].LEFT));
			Logger.Debug(string.Format("MyselfDeviceInfomation.TOP[{0}], myDevices[0].TOP[{1}]", this.MyselfDeviceInfomation.TOP, myDevices[0].TOP));
			Logger.Debug(string.Format("MyselfDeviceInfomation.RIGHT[{0}], MyselfDeviceInfomation.BOTTOM[{1}]", this.MyselfDeviceInfomation.RIGHT, this.MyselfDeviceInfomation.BOTTOM));
			// Example: MyselfDeviceInfomation at LEFT 0, TOP 0 and this device placed in the
			// layout at LEFT 1920, TOP 300 give a diff of (-1920, -300).
			this.diffWithMySelf.Set(this.MyselfDeviceInfomation.LEFT - myDevices[0].LEFT, this.MyselfDeviceInfomation.TOP - myDevices[0].TOP);
			Logger.Info("x : " + this.diffWithMySelf.X.ToString() + " y : " + this.diffWithMySelf.Y.ToString());
		}

		/// <summary>
		/// Shifts every cross area by diffWithMySelf into this device's own screen coordinates.
		/// Each entry is read, shifted and written back by index, so the list holds the shifted
		/// value. Calling this twice shifts twice.
		/// </summary>
		public void ConvertCrossAreaToMyScreen()
		{
			for (int i = 0; i < this._crossAreaList.Count; i++)
			{
				CrossArea ca = this._crossAreaList[i];
				ca.start.Plus(this.diffWithMySelf);
				ca.end.Plus(this.diffWithMySelf);
				this._crossAreaList[i] = ca;
			}
		}

		/// <summary>
		/// Turns a layout point into this device's screen pixels. The point and diffWithMySelf are
		/// each divided by deviceLayoutScale and rounded separately, then added. Example: scale
		/// 0.5, x 100 and diff X -1920 give 200 + (-3840) = -3640. Math.Round rounds halves to the
		/// even number, so 2.5 becomes 2.
		/// </summary>
		public void ConvertToMyScreen(int x, int y, out int cvX, out int cvY)
		{
			x = (int)Math.Round(x / this.deviceLayoutScale);
			y = (int)Math.Round(y / this.deviceLayoutScale);
			cvX = x + (int)Math.Round(this.diffWithMySelf.X / this.deviceLayoutScale);
			cvY = y + (int)Math.Round(this.diffWithMySelf.Y / this.deviceLayoutScale);
		}

		/// <summary>
		/// Subtracts diffWithMySelf with no scaling, taking a point on this device's screen back
		/// into layout coordinates. It undoes only the offset part of ConvertToMyScreen.
		/// </summary>
		public void ConvertToMCFScreenNoScale(int x, int y, out int cvX, out int cvY)
		{
			cvX = x - this.diffWithMySelf.X;
			cvY = y - this.diffWithMySelf.Y;
			Logger.Debug(string.Format("diffWithMySelf.X {0}, diffWithMySelf.Y {1}", this.diffWithMySelf.X, this.diffWithMySelf.Y));
		}

		/// <summary>
		/// Skips an area whose start and end points match an existing entry, whatever its device or
		/// direction. If two devices touch exactly the same segment, only the first is kept.
		/// </summary>
		private void AddToCrossArea(string DeviceID, DeviceType type, AreaDirection areaDirection, int x1, int y1, int x2, int y2)
		{
			bool isExist = this._crossAreaList.Exists((CrossArea x) => x.start.X == x1 && x.start.Y == y1 && x.end.X == x2 && x.end.Y == y2);

			if (!isExist)
			{
				this._crossAreaList.Add(new CrossArea(DeviceID, type, areaDirection, x1, y1, x2, y2));
			}
		}

		/// <summary>
		/// Returns a new list whose single element is MyselfDeviceInfomation.
		/// </summary>
		public List<DeviceInformation> GetDisplayLayoutOrderInfo()
		{
			List<DeviceInformation> list = new List<DeviceInformation>();
			list.Add(this.MyselfDeviceInfomation);
			return list;
		}

		/// <summary>
		/// Removes every rectangle of deviceID from the given list, or from the stored layout when
		/// no list is given. When no devices remain connected, it also removes every device except
		/// this one. If any other device is left, the result goes through RearrangeDeviceLayout
		/// with the first remaining other device as the selected group, so the remaining rectangles
		/// are moved until they touch again.
		/// </summary>
		public DeviceInformationList RemoveDevice(string deviceID, DeviceInformationList deviceInformationList = null)
        {
			try
			{
				Logger.Info("deviceID = " + deviceID);
				List<DeviceInformation> list = new List<DeviceInformation>();
				if (deviceInformationList == null)
				{
					DeviceInformationList storedLayout = this.ReadLayoutJsonFile(true);
					if (storedLayout == null)
					{
						// With no list passed and no stored layout there is nothing to remove
						// from. Null is returned, the same result as on an exception.
						return null;
					}
					list = storedLayout.DEVICE_LIST;
				}
				else
				{
					list = deviceInformationList.DEVICE_LIST;
				}
				list.RemoveAll((DeviceInformation x) => x.DEVICE_ID.Equals(deviceID));
				if (McfAgent.Instance.connectedDevices.Count == 0)
				{
					list.RemoveAll((DeviceInformation x) => !x.DEVICE_ID.Equals(this.MyselfDeviceInfomation.DEVICE_ID));
				}
				DeviceInformationList removedLayout = null;
				List<DeviceInformation> myDevices = new List<DeviceInformation>();
				List<DeviceInformation> renewableLayout = new List<DeviceInformation>();

				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].DEVICE_ID.Equals(this.MyselfDeviceInfomation.DEVICE_ID))
					{
						myDevices.Add(list[i]);
					}
					else
					{
						renewableLayout.Add(list[i]);
					}
				}


				if (renewableLayout.Count > 0)
				{
					// currlist holds only the other devices, so RearrangeDeviceLayout selects the
					// first of them. Every rectangle with that ID becomes the group it moves.
					removedLayout = Instance.RearrangeDeviceLayout(new DeviceInformationList(list, null, null), new DeviceInformationList(renewableLayout, null, null), null);
				}
				else
				{
					removedLayout = new DeviceInformationList(list, null, null);
				}
				return removedLayout;
			}
			catch (Exception ex)
			{
				Logger.Info("ex = " + ex.Message);
			}
			return null;
		}

        /// <summary>
        /// Builds a layout by appending the incoming device's rectangles beside the existing ones.
        /// The base is StoredList, or OrderedSMLayout rebuilt from its JSON. It is replaced by the
        /// stored layout file when that file has more entries and a device is being added. The
        /// incoming rectangles move as one block, placed after the base's right edge or before its
        /// left edge depending on the gesture. The result is saved and recorded as the last layout.
        /// When a device was added, the result also goes to SetDeviceList.
        /// </summary>
        public DeviceInformationList UpdateLayoutFromDisplayInfo(DeviceInformationList deviceInformationList, DeviceInformationList StoredList = null)
		{
			try
			{
				Logger.Info("111 NEW CALL: UpdateLayoutFromDisplayInfo >>");
				List<DeviceInformation> list = new List<DeviceInformation>();
				if (StoredList == null)
				{
					DeviceInformationList orderedLayoutCopy = new DeviceInformationList(this.OrderedSMLayout.ToJson());
					list = orderedLayoutCopy.DEVICE_LIST;
				}
				else
				{
					list = StoredList.DEVICE_LIST;
				}
				DeviceInformationList storedLayout = this.ReadLayoutJsonFile(true);
				if (storedLayout != null && storedLayout.DEVICE_LIST.Count > list.Count && deviceInformationList != null)
				{
					list = storedLayout.DEVICE_LIST;
				}
				if (deviceInformationList != null)
				{
					GestureConnector.GestureDirection moveDirection = McfAgent.Instance.gestureDirection;
					Logger.Info(string.Format("last Gesture Direction - {0}", McfAgent.Instance.gestureDirection));
					// With exactly two connected devices and no gesture, the side is worked out
					// from the layout. If another device already touches this device's right edge,
					// the new one goes on the Left; otherwise it goes on the Right.
					if (McfAgent.Instance.connectedDevices.Count == 2 && moveDirection == GestureConnector.GestureDirection.None)
					{
						if (this.CheckConnectedDeviceIsRight(list))
						{
							moveDirection = GestureConnector.GestureDirection.Left;
						}
						else
						{
							moveDirection = GestureConnector.GestureDirection.Right;
						}
					}
					if (moveDirection == GestureConnector.GestureDirection.None || moveDirection == GestureConnector.GestureDirection.Right)
					{
						// maxY is the BOTTOM of the base rectangle with the largest RIGHT. minY,
						// below, is the BOTTOM of the incoming rectangle with the smallest LEFT,
						// so the vertical shift lines up those two bottoms. Example: base right
						// 1920 and bottom 1080, incoming left 0 and bottom 720, give a shift of
						// (1920, 360).
						int maxX = 0;
						int maxY = 0;
						for (int i = 0; i < list.Count; i++)
						{
							if (maxX < list[i].RIGHT)
							{
								maxX = list[i].RIGHT;
								maxY = list[i].BOTTOM;
							}
						}
						// The minimum search starts at 10000, so an incoming rectangle is picked
						// only if its LEFT is below that. If none is, minX stays 10000 and minY
						// stays 0.
						int minX = 10000;
						int minY = 0;
						for (int j = 0; j < deviceInformationList.DEVICE_LIST.Count; j++)
						{
							if (minX > deviceInformationList.DEVICE_LIST[j].LEFT)
							{
								minX = deviceInformationList.DEVICE_LIST[j].LEFT;
								minY = deviceInformationList.DEVICE_LIST[j].BOTTOM;
							}
						}
						int shiftX = maxX - minX;
						int shiftY = maxY - minY;
						for (int k = 0; k < deviceInformationList.DEVICE_LIST.Count; k++)
						{
							// Each incoming rectangle is added as a new DeviceInformation built
							// from it with the same block shift, so the incoming device keeps its
							// internal arrangement.
							list.Add(new DeviceInformation(deviceInformationList.DEVICE_LIST[k], shiftX, shiftY));
						}
					}
					else if (moveDirection == GestureConnector.GestureDirection.Left)
					{
						// Mirror of the Right case: the base's smallest LEFT and the incoming
						// list's largest RIGHT fix the shift, again lining up bottoms. Example:
						// base left 0 and bottom 1080, incoming right 1280 and bottom 720, give a
						// shift of (-1280, 360).
						int minX = 10000;
						int minY = 0;
						for (int j = 0; j < list.Count; j++)
						{
							if (minX > list[j].LEFT)
							{
								minX = list[j].LEFT;
								minY = list[j].BOTTOM;
							}
						}
						int maxX = -10000;
						int maxY = 0;
						for (int i = 0; i < deviceInformationList.DEVICE_LIST.Count; i++)
						{
							if (maxX < deviceInformationList.DEVICE_LIST[i].RIGHT)
							{
								maxX = deviceInformationList.DEVICE_LIST[i].RIGHT;
								maxY = deviceInformationList.DEVICE_LIST[i].BOTTOM;
							}
						}
						int shiftX = minX - maxX;
						int shiftY = minY - maxY;
						for (int k = 0; k < deviceInformationList.DEVICE_LIST.Count; k++)
						{
							list.Add(new DeviceInformation(deviceInformationList.DEVICE_LIST[k], shiftX, shiftY));
						}
					}
					// The gesture is cleared here, both locally and on McfAgent. A later call with
					// no new gesture falls back to the two-device inference or to the Right side.
					moveDirection = GestureConnector.GestureDirection.None;
					McfAgent.Instance.gestureDirection = GestureConnector.GestureDirection.None;
				}
				DeviceInformationList newDeviceInformationList = new DeviceInformationList(list, null, null);
				// LastLayout takes the JSON of the merged list as built here, before
				// SaveLayoutJsonFile returns its own result.
				MultiControlProperty.Instance.LastLayout = newDeviceInformationList.ToJson();
				// The third argument to SaveLayoutJsonFile is true only when a device was added.
				if (deviceInformationList == null)
					newDeviceInformationList = AppDataSerializer.SaveLayoutJsonFile(newDeviceInformationList, true, false, false);
				else
				{
					newDeviceInformationList = AppDataSerializer.SaveLayoutJsonFile(newDeviceInformationList, true, true, false);
					// SetDeviceList gets the merged local list, not the list returned by the save.
					// Cross areas come from the positions computed above.
					this.SetDeviceList(list);
					newDeviceInformationList.From = deviceInformationList.From;
				}
				this.CheckWidthAndHeight(newDeviceInformationList.DEVICE_LIST, "newDeviceInformationList");
				for (int l = 0; l < newDeviceInformationList.DEVICE_LIST.Count; l++)
				{
					Logger.Info(newDeviceInformationList.DEVICE_LIST[l].DEVICE_TYPE.ToString() + " / " + newDeviceInformationList.DEVICE_LIST[l].DEVICE_ID + " / TOP - " + newDeviceInformationList.DEVICE_LIST[l].TOP.ToString() + " BOTTOM - " + newDeviceInformationList.DEVICE_LIST[l].BOTTOM.ToString() + " LEFT - " + newDeviceInformationList.DEVICE_LIST[l].LEFT.ToString() + " RIGHT - " + newDeviceInformationList.DEVICE_LIST[l].RIGHT.ToString());
				}

                return newDeviceInformationList;
			}
			catch (Exception ex)
			{
				// Any exception is logged and null is returned, so callers have to handle null.
				Logger.Info(ex.Message);
			}
			return null;
		}

		/// <summary>
		/// Finds this device's rectangle with the largest RIGHT. Reports whether any other device's
		/// rectangle starts exactly at that x and overlaps it vertically.
		/// </summary>
		private bool CheckConnectedDeviceIsRight(List<DeviceInformation> readLayoutList)
		{
			bool result = false;
			int maxX = -90000;
			int maxTop = 0;
			int maxBottom = 0;
			for (int i = 0; i < readLayoutList.Count; i++)
			{
				if (readLayoutList[i].DEVICE_ID.Equals(this.MyselfDeviceInfomation.DEVICE_ID))
				{
					if (readLayoutList[i].RIGHT > maxX)
					{
						maxX = readLayoutList[i].RIGHT;
						maxTop = readLayoutList[i].TOP;
						maxBottom = readLayoutList[i].BOTTOM;
					}
				}
			}
			for (int j = 0; j < readLayoutList.Count; j++)
			{
				if (!readLayoutList[j].DEVICE_ID.Equals(this.MyselfDeviceInfomation.DEVICE_ID))
				{
					// The TOP and BOTTOM comparisons are strict, so rectangles that meet only at a
					// corner do not count as being on the right.
					if (readLayoutList[j].LEFT == maxX && readLayoutList[j].TOP < maxBottom && readLayoutList[j].BOTTOM > maxTop)
					{
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Keeps movePathList sorted by WholeDistance in ascending order. A new item goes before
		/// the first entry with a strictly larger distance, so entries with equal distances stay in
		/// insertion order.
		/// </summary>
		private void InsertMovePathList(DirectionLength item)
		{
			if (this.movePathList.Count == 0)
			{
				this.movePathList.Add(item);
			}
			else
			{
				for (int i = 0; i < this.movePathList.Count; i++)
				{
					if (item.WholeDistance < this.movePathList[i].WholeDistance)
					{
						this.movePathList.Insert(i, item);
						return;
					}
				}
				this.movePathList.Add(item);
			}
		}

		/// <summary>
		/// Reports whether any selected rectangle, shifted by the offset, overlaps an unselected
		/// rectangle from devicelistForMulti. The overlap has to exceed 1 unit on both axes, so
		/// edges that touch or intrude by up to one unit pass.
		/// </summary>
		private bool IsOverlapSelectedGrid(DeviceInformationList devicelist, List<int> devicelistForMulti, List<int> selectedIndexList, double OffsetLeft = 0.0, double OffsetTop = 0.0)
		{
			for (int i = 0; i < selectedIndexList.Count; i++)
			{
				int target = selectedIndexList[i];
				if (target < this.deviceCount)
				{
					var varroul = devicelist.DEVICE_LIST[target].AddAndGetLTRBDouble(OffsetLeft, OffsetTop);
					double indexgridLeft = varroul.Item1;
					double indexgridTop = varroul.Item2;
					double indexgridRight = varroul.Item3;
					double indexgridBottom = varroul.Item4;
					for (int j = 0; j < devicelistForMulti.Count; j++)
					{
						if (selectedIndexList.IndexOf(devicelistForMulti[j]) == -1 && devicelistForMulti[j] < this.deviceCount)
						{
							var varribox = devicelist.DEVICE_LIST[devicelistForMulti[j]].GetLTRBDouble();
							double gridLeft = varribox.Item1;
							double gridTop = varribox.Item2;
							double gridRight = varribox.Item3;
							double gridBottom = varribox.Item4;
							if (indexgridLeft + 1.0 < gridRight && indexgridRight > gridLeft + 1.0 && indexgridTop + 1.0 < gridBottom && indexgridBottom > gridTop + 1.0)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True when a shifted selected rectangle has an edge within 0.1 of the facing edge of an
		/// unselected rectangle and their spans along that edge meet. The four checks cover the
		/// right-to-left, left-to-right, top-to-bottom and bottom-to-top contacts.
		/// </summary>
		private bool IsAlignedSelectedGrid(DeviceInformationList devicelist, List<int> devicelistForMulti, List<int> selectedIndexList, double OffsetLeft, double OffsetTop)
		{
			for (int i = 0; i < selectedIndexList.Count; i++)
			{
				int target = selectedIndexList[i];
				if (target < this.deviceCount)
				{
					var varroul = devicelist.DEVICE_LIST[target].AddAndGetLTRBDouble(OffsetLeft, OffsetTop);
					double indexgridLeft = varroul.Item1;
					double indexgridTop = varroul.Item2;
					double indexgridRight = varroul.Item3;
					double indexgridBottom = varroul.Item4;
					for (int j = 0; j < devicelistForMulti.Count; j++)
					{
						if (selectedIndexList.IndexOf(devicelistForMulti[j]) == -1 && devicelistForMulti[j] < this.deviceCount)
						{
							var varribox = devicelist.DEVICE_LIST[devicelistForMulti[j]].GetLTRBDouble();
							double gridLeft = varribox.Item1;
							double gridTop = varribox.Item2;
							double gridRight = varribox.Item3;
							double gridBottom = varribox.Item4;
							if (indexgridRight - 0.1 < gridLeft && indexgridRight + 0.1 > gridLeft && indexgridBottom >= gridTop - 0.1 && indexgridTop <= gridBottom + 0.1)
							{
								return true;
							}
							if (indexgridLeft - 0.1 < gridRight && indexgridLeft + 0.1 > gridRight && indexgridBottom >= gridTop - 0.1 && indexgridTop <= gridBottom + 0.1)
							{
								return true;
							}
							if (indexgridTop - 0.1 < gridBottom && indexgridTop + 0.1 > gridBottom && indexgridRight >= gridLeft - 0.1 && indexgridLeft <= gridRight + 0.1)
							{
								return true;
							}
							if (indexgridBottom - 0.1 < gridTop && indexgridBottom + 0.1 > gridTop && indexgridRight >= gridLeft - 0.1 && indexgridLeft <= gridRight + 0.1)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Same edge-contact test on plain lists: true when any rectangle of SecondDeviceList,
		/// shifted by the offset, touches any rectangle of FirstDeviceList within 0.1. Corner
		/// contact counts because the span checks use &gt;= and &lt;=. Example: second right 1920
		/// with Y range 0..1080, first left 1920 with Y range 1080..2000, returns true.
		/// </summary>
		public static bool IsAlignedTwoDevices(List<DeviceInformation> FirstDeviceList, List<DeviceInformation> SecondDeviceList, double OffsetLeft = 0.0, double OffsetTop = 0.0)
		{
			for (int i = 0; i < SecondDeviceList.Count; i++)
			{
				var varroul = SecondDeviceList[i].AddAndGetLTRBDouble(OffsetLeft, OffsetTop);
				double indexgridLeft = varroul.Item1;
				double indexgridTop = varroul.Item2;
				double indexgridRight = varroul.Item3;
				double indexgridBottom = varroul.Item4;
				for (int j = 0; j < FirstDeviceList.Count; j++)
				{
					var varribox = FirstDeviceList[j].GetLTRBDouble();
					double gridLeft = varribox.Item1;
					double gridTop = varribox.Item2;
					double gridRight = varribox.Item3;
					double gridBottom = varribox.Item4;
					if (indexgridRight - 0.1 < gridLeft && indexgridRight + 0.1 > gridLeft && indexgridBottom >= gridTop - 0.1 && indexgridTop <= gridBottom + 0.1)
					{
						return true;
					}
					if (indexgridLeft - 0.1 < gridRight && indexgridLeft + 0.1 > gridRight && indexgridBottom >= gridTop - 0.1 && indexgridTop <= gridBottom + 0.1)
					{
						return true;
					}
					if (indexgridTop - 0.1 < gridBottom && indexgridTop + 0.1 > gridBottom && indexgridRight >= gridLeft - 0.1 && indexgridLeft <= gridRight + 0.1)
					{
						return true;
					}
					if (indexgridBottom - 0.1 < gridTop && indexgridBottom + 0.1 > gridTop && indexgridRight >= gridLeft - 0.1 && indexgridLeft <= gridRight + 0.1)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Runs RearrangeDeviceLayout, then removes every later entry whose DEVICE_ID has already
		/// appeared, so each device keeps only its first rectangle. Indexes are removed from the
		/// highest down so the earlier indexes in duplicateIndexes stay valid.
		/// </summary>
		public DeviceInformationList RearrangeDeviceLayout_(DeviceInformationList readDeviceLayoutList, DeviceInformationList changedDeviceLayoutList)
		{
			DeviceInformationList deviceInformationList = Instance.RearrangeDeviceLayout(readDeviceLayoutList, changedDeviceLayoutList, null);
			List<string> list = new List<string>();
			List<int> duplicateIndexes = new List<int>();
			for (int i = 0; i < deviceInformationList.DEVICE_LIST.Count; i++)
			{
				string item = deviceInformationList.DEVICE_LIST[i].DEVICE_ID.ToString();
				if (list.Contains(item))
				{
					duplicateIndexes.Add(i);
				}
				else
				{
					list.Add(item);
				}
			}
			for (int j = duplicateIndexes.Count - 1; j >= 0; j--)
			{
				deviceInformationList.DEVICE_LIST.RemoveAt(duplicateIndexes[j]);
			}
			return deviceInformationList;
		}

		public void CalculateScreenLeftRight()
		{
			int max_left = int.MaxValue;
			int max_right = int.MinValue;

			this.screenLeft = max_left;
			this.screenRight = max_right;
			Logger.Info(string.Format("screenLeft = {0}, screenRight = {1}", this.screenLeft, this.screenRight));
		}

		/// <summary>
		/// For every pair from the two lists whose comparison fails, inserts other minus device
		/// into diffList through LayoutManagerUtil.InsertIntList. Directions 0 and 1 keep pairs
		/// where other &lt; device, and 2 and 3 keep pairs where other &gt; device. Any other
		/// direction returns an empty list.
		/// </summary>
		private List<int> MakeDiffList(List<int> otherIntList, List<int> deviceIntList, int direction)
		{

			var diffList = new List<int>();
			switch (direction)
			{
				case 0:
					doLoop((int a, int b) => a >= b);
					break;
				case 1:
					doLoop((int a, int b) => a >= b);
					break;
				case 2:
					doLoop((int a, int b) => a <= b);
					break;
				case 3:
					doLoop((int a, int b) => a <= b);
					break;
			}
			return diffList;

			void doLoop(Func<int, int, bool> compare)
			{
				for (int i = 0; i < otherIntList.Count; i++)
				{
					for (int j = 0; j < deviceIntList.Count; j++)
					{
						if (compare.Invoke(otherIntList[i], deviceIntList[j]))
						{
							continue;
						}
						diffList = LayoutManagerUtil.InsertIntList(diffList, otherIntList[i] - deviceIntList[j]);
					}
				}
			}
		}

		/// <summary>
		/// Compares widths and heights entry by entry in list order, not by device ID, so lists of
		/// different length fail at once. It logs every mismatch instead of stopping at the first.
		/// </summary>
		public bool IsSameSize(List<DeviceInformation> FirstList, List<DeviceInformation> SecondList)
		{
			bool result = true;
			if (FirstList.Count != SecondList.Count)
			{
				Logger.Info("FirstList - " + FirstList.Count.ToString() + " SecondList - " + SecondList.Count.ToString());
				return false;
			}
			for (int i = 0; i < FirstList.Count; i++)
			{
				if (FirstList[i].RIGHT - FirstList[i].LEFT != SecondList[i].RIGHT - SecondList[i].LEFT)
				{
					Logger.Info("Width miss matched - " + FirstList[i].DEVICE_ID + " / FirstList - " + (FirstList[i].RIGHT - FirstList[i].LEFT).ToString() + " SecondList - " + (SecondList[i].RIGHT - SecondList[i].LEFT).ToString());
					result = false;
				}
				if (FirstList[i].BOTTOM - FirstList[i].TOP != SecondList[i].BOTTOM - SecondList[i].TOP)
				{
					Logger.Info("Height miss matched - " + FirstList[i].DEVICE_ID + " / FirstList - " + (FirstList[i].BOTTOM - FirstList[i].TOP).ToString() + " SecondList - " + (SecondList[i].BOTTOM - SecondList[i].TOP).ToString());
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Logs each rectangle's type, ID, width and height and changes nothing.
		/// </summary>
		public void CheckWidthAndHeight(List<DeviceInformation> devicelist, string name)
		{
			for (int i = 0; i < devicelist.Count; i++)
			{
				Logger.Info(devicelist[i].DEVICE_TYPE.ToString() + " / " + devicelist[i].DEVICE_ID + " / width - " + (devicelist[i].RIGHT - devicelist[i].LEFT).ToString() + " height - " + (devicelist[i].BOTTOM - devicelist[i].TOP).ToString());
			}
		}

		/// <summary>
		/// Turns the current cross areas into panels along the four sides of this device's
		/// landscape screen. The areas are rotated for the current orientation, sorted by start
		/// point, and counted and summed per direction. Each side's usable length, the landscape
		/// size minus twice the connection panel offset, is then shared among that side's areas in
		/// proportion to their lengths. Panels on one side are placed end to end from a fixed start
		/// point for that side.
		/// </summary>
		public void HashCrossarea()
		{
			int connectionpanelOffset = resourceManager.connectionPanelValue.offset;
			this.Hashify = new int[4];
			this.Hash_crossarea_sum = new int[4];
			// crossAreaList briefly refers to _crossAreaList itself. RotationTransformList then
			// returns a new list, so the sort below does not reorder _crossAreaList.
			this.crossAreaList = new List<CrossArea>();
			this.crossAreaList = Instance.GetCrossAreaList();
			this.crossAreaList = this.RotationTransformList(this.crossAreaList);
			int crossAreaCount = this.crossAreaList.Count;

			int landScapeWidth2 = DeviceProfile.Instance.GetLandScapeWidth() - 2 * connectionpanelOffset;
			int landScapeHeight2 = DeviceProfile.Instance.GetLandScapeHeight() - 2 * connectionpanelOffset;
			// Exchange sort by start X, with ties broken by start Y. n areas take n*(n-1)/2
			// comparisons.
			for (int i = 0; i < crossAreaCount - 1; i++)
			{
				for (int j = i + 1; j < crossAreaCount; j++)
				{
					int startX1 = this.crossAreaList[i].start.X;
					int startY1 = this.crossAreaList[i].start.Y;
					int startX2 = this.crossAreaList[j].start.X;
					int startY2 = this.crossAreaList[j].start.Y;
					if (startX1 > startX2 || (startX1 == startX2 && startY1 > startY2))
					{
						CrossArea temptA = this.crossAreaList[i];
						this.crossAreaList[i] = this.crossAreaList[j];
						this.crossAreaList[j] = temptA;
					}
				}
			}
			this.deviceidto_crossareastart = new Hashtable();
			this.deviceidto_panellength = new Hashtable();
			// Running start point for each side, indexed by direction value. Index 0 starts at X
			// -60 and index 1 at Y -60; indexes 2 and 3 start 60 before the far side. The other
			// coordinate starts at the connection panel offset. Each panel then advances its
			// side's start.
			Point[] crossAreaStart = new Point[4];
			crossAreaStart[0] = new Point(-60, connectionpanelOffset);
			crossAreaStart[2] = new Point(landScapeWidth2 - 60, connectionpanelOffset);
			crossAreaStart[1] = new Point(connectionpanelOffset, -60);
			crossAreaStart[3] = new Point(connectionpanelOffset, landScapeHeight2 - 60);
			List<int> panelLengthSum = new List<int>();
			for (int i = 0; i < crossAreaCount; i++)
			{
				AreaDirection crossAreaDirection = this.crossAreaList[i].direction;
				// The cast of AreaDirection to an index needs the enum values to fall in 0..3.
				this.Hashify[(int)crossAreaDirection]++;
				int offset;
				if (this.crossAreaList[i].end.Y == this.crossAreaList[i].start.Y)
				{
					offset = this.panel_length_offset;
				}
				else
				{
					offset = 0;
				}
				if (this.crossAreaList[i].direction == AreaDirection.Right || this.crossAreaList[i].direction == AreaDirection.Left)
				{
					// Left and Right areas are measured along Y, and Top and Bottom areas along X,
					// each with the offset as a floor. One length is added per area in sorted
					// order, so panelLengthSum[i] belongs to crossAreaList[i].
					panelLengthSum.Add(Math.Max(this.crossAreaList[i].end.Y - this.crossAreaList[i].start.Y, offset));
				}
				else
				{
					panelLengthSum.Add(Math.Max(this.crossAreaList[i].end.X - this.crossAreaList[i].start.X, offset));
				}
				this.Hash_crossarea_sum[(int)crossAreaDirection] += panelLengthSum[i];
			}
			for (int j = 0; j < crossAreaCount; j++)
			{
				CrossArea crossArea = this.crossAreaList[j];
				Logger.Info(crossArea.ToString() + "  is original crossection*******************************");
				// Hashtable.Add throws on a repeated key, so a device with several cross areas
				// keeps the start and panel length of its first one.
				bool firstAreaOfDevice = !this.deviceidto_crossareastart.ContainsKey(this.crossAreaList[j].deviceID);
				if (firstAreaOfDevice)
					this.deviceidto_crossareastart.Add(this.crossAreaList[j].deviceID, crossAreaStart[(int)this.crossAreaList[j].direction]);
				// This area's share of its side's total. Example: two Right areas of 600 and 200
				// on a side with usable height 1000 get 750 and 250. The int casts below truncate,
				// so one side's panels can add up to a few pixels less than the side.
				float propotionPanelLength = (float)panelLengthSum[j] / (float)this.Hash_crossarea_sum[(int)this.crossAreaList[j].direction];
				int panelLength;
				if (this.crossAreaList[j].direction == AreaDirection.Right || this.crossAreaList[j].direction == AreaDirection.Left)
				{
					panelLength = (int)(propotionPanelLength * landScapeHeight2);
					// The side's running start moves on by this panel's length before the next
					// area of the same direction is placed. The start recorded for the device
					// above was taken before this step, so it is the leading point of the panel.
					crossAreaStart[(int)this.crossAreaList[j].direction].Y = crossAreaStart[(int)this.crossAreaList[j].direction].Y + panelLength;
					if (firstAreaOfDevice)
						this.deviceidto_panellength.Add(this.crossAreaList[j].deviceID, panelLength);
				}
				else
				{
					panelLength = (int)(propotionPanelLength * landScapeWidth2);
					crossAreaStart[(int)this.crossAreaList[j].direction].X = crossAreaStart[(int)this.crossAreaList[j].direction].X + panelLength;
					if (firstAreaOfDevice)
						this.deviceidto_panellength.Add(this.crossAreaList[j].deviceID, panelLength);
				}
				Logger.Info(string.Format("change is {0}******************************************************", panelLength));
			}
		}

		/// <summary>
		/// Returns a new list with every area passed through RotationTransform, in the same order.
		/// </summary>
		private List<CrossArea> RotationTransformList(List<CrossArea> crossAreaList)
		{
			int nCount = crossAreaList.Count;
			List<CrossArea> transformedList = new List<CrossArea>();

			for (int i = 0; i < nCount; i++)
			{
				CrossArea crossArea = default(CrossArea);
				crossArea = this.RotationTransform(crossAreaList[i]);
				transformedList.Add(crossArea);
			}
			return transformedList;
		}

		/// <summary>
		/// Reads the orientation once per area. At 0 degrees the area passes through unchanged, and
		/// an orientation outside the four listed values gives default(CrossArea).
		/// </summary>
		private CrossArea RotationTransform(CrossArea crossArea)
		{
			OrientationDegree currentDegree = EventNotifier.Instance.Proxy.GetOrientationDegree();

			CrossArea transformedCrossArea = default(CrossArea);
			switch (currentDegree)
			{
				case OrientationDegree.Degree_0:
					transformedCrossArea = crossArea;
					break;
				case OrientationDegree.Degree_90:
					transformedCrossArea = this.Rotate90(crossArea);
					break;
				case OrientationDegree.Degree_180:
					transformedCrossArea = this.Rotate180(crossArea);
					break;
				case OrientationDegree.Degree_270:
					transformedCrossArea = this.Rotate270(crossArea);
					break;
				default:
					break;
			}
			return transformedCrossArea;
		}

		/// <summary>
		/// Maps an area into the 90-degree frame using the cached landscape size: Left becomes Top,
		/// Top becomes Right, Right becomes Bottom and Bottom becomes Left. For Left and Right, the
		/// new X range is landscapeWidth minus the old Y range with the ends swapped, so start
		/// stays below end. Example: with landscapeWidth 1920, a Left area from y 100 to 500
		/// becomes a Top area from x 1420 to 1820 at y 0.
		/// </summary>
		private CrossArea Rotate90(CrossArea crossArea)
		{
			Logger.Info(string.Format("from: {0} {1} {2} {3} {4} {5}", new object[]
			{
				crossArea.deviceID,
				crossArea.direction,
				crossArea.start.X,
				crossArea.start.Y,
				crossArea.end.X,
				crossArea.end.Y
			}));
			AreaDirection transformedDirection = AreaDirection.Left;
			switch (crossArea.direction)
			{
				case AreaDirection.Left:
					transformedDirection = AreaDirection.Top;
					int transformedX1 = this.landscapeWidth - crossArea.end.Y;
					int transformedX2 = this.landscapeWidth - crossArea.start.Y;
					crossArea.start.Set(transformedX1, 0);
					crossArea.end.Set(transformedX2, 0);
					break;
				case AreaDirection.Top:
					transformedDirection = AreaDirection.Right;
					// A Top area moves to the right edge: its old X range becomes the Y range at x
					// = landscapeWidth, without flipping.
					crossArea.start.Set(this.landscapeWidth, crossArea.start.X);
					crossArea.end.Set(this.landscapeWidth, crossArea.end.X);
					break;
				case AreaDirection.Right:
					transformedDirection = AreaDirection.Bottom;
					int transformedX3 = this.landscapeWidth - crossArea.end.Y;
					int transformedX4 = this.landscapeWidth - crossArea.start.Y;
					crossArea.start.Set(transformedX3, this.landscapeHeight);
					crossArea.end.Set(transformedX4, this.landscapeHeight);
					break;
				case AreaDirection.Bottom:
					transformedDirection = AreaDirection.Left;
					// A Bottom area moves to the left edge at x 0, keeping its X range as the Y
					// range.
					crossArea.start.Set(0, crossArea.start.X);
					crossArea.end.Set(0, crossArea.end.X);
					break;
			}
			crossArea.direction = transformedDirection;
			Logger.Info(string.Format("to: {0} {1} {2} {3} {4} {5}", new object[]
			{
				crossArea.deviceID,
				crossArea.direction,
				crossArea.start.X,
				crossArea.start.Y,
				crossArea.end.X,
				crossArea.end.Y
			}));
			return crossArea;
		}

		/// <summary>
		/// Returns the area unchanged.
		/// </summary>
		private CrossArea Rotate180(CrossArea crossArea)
		{
			return crossArea;
		}

		/// <summary>
		/// Maps an area into the 270-degree frame: Left becomes Bottom, Top becomes Left, Right
		/// becomes Top and Bottom becomes Right. Top and Bottom areas have their X range flipped
		/// against landscapeHeight with the ends swapped; Left and Right keep their Y range as the
		/// new X range. Example: with landscapeHeight 1080, a Top area from x 200 to 600 becomes a
		/// Left area from y 480 to 880.
		/// </summary>
		private CrossArea Rotate270(CrossArea crossArea)
		{
			Logger.Info(string.Format("from: {0} {1} {2} {3} {4} {5}", new object[]
			{
				crossArea.deviceID,
				crossArea.direction,
				crossArea.start.X,
				crossArea.start.Y,
				crossArea.end.X,
				crossArea.end.Y
			}));
			AreaDirection transformedDirection = AreaDirection.Left;
			switch (crossArea.direction)
			{
				case AreaDirection.Left:
					transformedDirection = AreaDirection.Bottom;
					crossArea.start.Set(crossArea.start.Y, this.landscapeHeight);
					crossArea.end.Set(crossArea.end.Y, this.landscapeHeight);
					break;
				case AreaDirection.Top:
					transformedDirection = AreaDirection.Left;
					int transformedX5 = this.landscapeHeight - crossArea.end.X;
					int transformedX6 = this.landscapeHeight - crossArea.start.X;
					crossArea.start.Set(0, transformedX5);
					crossArea.end.Set(0, transformedX6);
					break;
				case AreaDirection.Right:
					transformedDirection = AreaDirection.Top;
					crossArea.start.Set(crossArea.start.Y, 0);
					crossArea.end.Set(crossArea.end.Y, 0);
					break;
				case AreaDirection.Bottom:
					transformedDirection = AreaDirection.Right;
					int transformedX7 = this.landscapeHeight - crossArea.end.X;
					int transformedX8 = this.landscapeHeight - crossArea.start.X;
					crossArea.start.Set(this.landscapeWidth, transformedX7);
					crossArea.end.Set(this.landscapeWidth, transformedX8);
					break;
			}
			crossArea.direction = transformedDirection;
			Logger.Info(string.Format("to: {0} {1} {2} {3} {4} {5}", new object[]
			{
				crossArea.deviceID,
				crossArea.direction,
				crossArea.start.X,
				crossArea.start.Y,
				crossArea.end.X,
				crossArea.end.Y
			}));
			return crossArea;
		}

		/// <summary>
		/// Returns null when the arrangement is acceptable, or else the indexes to target in the
		/// next pass. If the selected group touches nothing, the group itself is returned.
		/// Otherwise the group grows by adding every rectangle that touches it. If that connected
		/// set does not cover all rectangles and touches nothing else, it is returned as a separate
		/// group still to be moved. Exceptions give null.
		/// </summary>
		private List<int> CheckGroupAlignedAfterArrange(DeviceInformationList devicelist)
		{
			try
			{
				if (!LayoutManagerUtil.IsAlignedSelectedGrid(devicelist, this.selectedGridIndexList, 0.0, 0.0))
				{
					return this.selectedGridIndexList;
				}
				List<int> list = new List<int>();
				for (int i = 0; i < this.selectedGridIndexList.Count; i++)
				{
					if (this.selectedGridIndexList[i] < this.deviceCount)
					{
						list.Add(this.selectedGridIndexList[i]);
					}
				}
				for (int j = 0; j < this.deviceCount; j++)
				{
					if (list.IndexOf(j) == -1)
					{
						if (LayoutManagerUtil.IsAlignedTwoIndexList(devicelist, list, null, j))
						{
							list.Add(j);
							// Setting j to -1 makes j++ restart the scan at 0, so rectangles that
							// touch the newly added one are picked up. The set only grows, so the
							// scan ends after at most deviceCount additions.
							j = -1;
						}
					}
				}
				if (list.Count < this.deviceCount)
				{
					if (!LayoutManagerUtil.IsAlignedSelectedGrid(devicelist, list, 0.0, 0.0))
					{
						return list;
					}
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Finds the first pair of rectangles that overlap by more than 0.01 on both axes and
		/// returns every index that shares the first rectangle's device ID. An empty list means
		/// there are no overlaps. The offset is applied only to the first rectangle of each pair.
		/// </summary>
		private List<int> IsOverlapAllList(DeviceInformationList devicelist, double OffsetLeft = 0.0, double OffsetTop = 0.0)
		{
			List<int> result = new List<int>();
			try
			{
				for (int i = 0; i < this.deviceCount; i++)
				{
					if (i < this.deviceCount)
					{
						var varroul = devicelist.DEVICE_LIST[i].AddAndGetLTRBDouble(OffsetLeft, OffsetTop);
						double indexgridLeft = varroul.Item1;
						double indexgridTop = varroul.Item2;
						double indexgridRight = varroul.Item3;
						double indexgridBottom = varroul.Item4;

						for (int j = 0; j < this.deviceCount; j++)
						{
							if (i != j)
							{
								var varribox = devicelist.DEVICE_LIST[j].GetLTRBDouble();
								double gridLeft = varribox.Item1;
								double gridTop = varribox.Item2;
								double gridRight = varribox.Item3;
								double gridBottom = varribox.Item4;
								if (indexgridLeft + 0.01 < gridRight && indexgridRight > gridLeft + 0.01 && indexgridTop + 0.01 < gridBottom && indexgridBottom > gridTop + 0.01)
								{
									for (int k = 0; k < this.deviceCount; k++)
									{
										if (devicelist.DEVICE_LIST[i].DEVICE_ID.Equals(devicelist.DEVICE_LIST[k].DEVICE_ID))
										{
											result.Add(k);
										}
									}
									return result;
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return result;
		}

		/// <summary>
		/// With each rectangle shifted by its chosen move from moveDistanceLogic2List, checks
		/// whether two rectangles inside the moved set touch edge to edge within 0.01. The moved
		/// set is the selected rectangles plus the first index of every move entry. Both rectangles
		/// of a pair must be in that set.
		/// </summary>
		private bool IsAlignedSelectedIndexList(DeviceInformationList devicelist, List<int> selectedMatchedIndex)
		{
			try
			{
				List<int> list = new List<int>();
				for (int i = 0; i < this.selectedGridIndexList.Count; i++)
				{
					if (this.selectedGridIndexList[i] < this.deviceCount)
					{
						list.Add(this.selectedGridIndexList[i]);
					}
				}
				if (this.moveDistanceLogic2List.Count > 0)
				{
					for (int j = 0; j < this.moveDistanceLogic2List.Count; j++)
					{
						list.Add(this.moveDistanceLogic2List[j].DeviceIndex[0]);
					}
				}

				for (int k = 0; k < devicelist.DEVICE_LIST.Count; k++)
				{
					if (k < this.deviceCount)
					{
						if (list.IndexOf(k) != -1)
						{
							var varroul = GetGrid(devicelist, selectedMatchedIndex, k);
							double indexgridLeft = varroul.Item1;
							double indexgridTop = varroul.Item2;
							double indexgridRight = varroul.Item3;
							double indexgridBottom = varroul.Item4;

							for (int l = 0; l < devicelist.DEVICE_LIST.Count; l++)
							{
								if (l >= this.deviceCount || k == l)
								{
									continue;
								}

								if (list.IndexOf(l) == -1)
								{
									continue;
								}

								var varribox = GetGrid(devicelist, selectedMatchedIndex, l);
								double gridLeft = varribox.Item1;
								double gridTop = varribox.Item2;
								double gridRight = varribox.Item3;
								double gridBottom = varribox.Item4;

								if (indexgridRight - 0.01 < gridLeft && indexgridRight + 0.01 > gridLeft && indexgridBottom >= gridTop - 0.01 && indexgridTop <= gridBottom + 0.01)
								{
									return true;
								}
								if (indexgridLeft - 0.01 < gridRight && indexgridLeft + 0.01 > gridRight && indexgridBottom >= gridTop - 0.01 && indexgridTop <= gridBottom + 0.01)
								{
									return true;
								}
								if (indexgridTop - 0.01 < gridBottom && indexgridTop + 0.01 > gridBottom && indexgridRight >= gridLeft - 0.01 && indexgridLeft <= gridRight + 0.01)
								{
									return true;
								}
								if (indexgridBottom - 0.01 < gridTop && indexgridBottom + 0.01 > gridTop && indexgridRight >= gridLeft - 0.01 && indexgridLeft <= gridRight + 0.01)
								{
									return true;
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return false;
		}
		/// <summary>
		/// Returns rectangle i's bounds shifted by the move chosen for it. For each move entry j,
		/// selectedMatchedIndex[j] picks one candidate, and if that candidate's device index is i,
		/// its distances apply; a later match overrides an earlier one. selectedMatchedIndex must
		/// not be longer than moveDistanceLogic2List.
		/// </summary>
		private (double gridLeft, double gridTop, double gridRight, double gridBottom) GetGrid(DeviceInformationList devicelist, List<int> selectedMatchedIndex, int i)
		{
			double OffsetLeft = 0.0;
			double OffsetTop = 0.0;

			if (this.moveDistanceLogic2List.Count > 0)
			{
				for (int j = 0; j < selectedMatchedIndex.Count; j++)
				{
					if (this.moveDistanceLogic2List[j].DeviceIndex[selectedMatchedIndex[j]] == i)
					{
						OffsetLeft = this.moveDistanceLogic2List[j].Xdistance[selectedMatchedIndex[j]];
						OffsetTop = this.moveDistanceLogic2List[j].Ydistance[selectedMatchedIndex[j]];
					}
				}
			}

			return devicelist.DEVICE_LIST[i].AddAndGetLTRBDouble(OffsetLeft, OffsetTop);
		}


		/// <summary>
		/// Reports whether any rectangle outside the moved set overlaps, by more than 0.01 on each
		/// axis, any rectangle inside it. Both rectangles are shifted by their chosen moves through
		/// GetGrid.
		/// </summary>
		private bool IsOverlapSelectedIndexList(DeviceInformationList devicelist, List<int> selectedMatchedIndex)
		{
			try
			{
				List<int> list = new List<int>();
				for (int i = 0; i < this.selectedGridIndexList.Count; i++)
				{
					if (this.selectedGridIndexList[i] < this.deviceCount)
					{
						list.Add(this.selectedGridIndexList[i]);
					}
				}
				if (this.moveDistanceLogic2List.Count > 0)
				{
					for (int j = 0; j < this.moveDistanceLogic2List.Count; j++)
					{
						list.Add(this.moveDistanceLogic2List[j].DeviceIndex[0]);
					}
				}
				for (int k = 0; k < devicelist.DEVICE_LIST.Count; k++)
				{
					if (k < this.deviceCount)
					{
						if (list.IndexOf(k) == -1)
						{
							var varroul = GetGrid(devicelist, selectedMatchedIndex, k);
							double indexgridLeft = varroul.Item1;
							double indexgridTop = varroul.Item2;
							double indexgridRight = varroul.Item3;
							double indexgridBottom = varroul.Item4;

							for (int l = 0; l < devicelist.DEVICE_LIST.Count; l++)
							{
								if (l >= this.deviceCount || k == l)
								{
									continue;
								}

								if (list.IndexOf(l) == -1)
								{

									continue;
								}


								var varribox = GetGrid(devicelist, selectedMatchedIndex, l);
								double gridLeft = varribox.Item1;
								double gridTop = varribox.Item2;
								double gridRight = varribox.Item3;
								double gridBottom = varribox.Item4;

								if (indexgridLeft + 0.01 < gridRight && indexgridRight > gridLeft + 0.01 && indexgridTop + 0.01 < gridBottom && indexgridBottom > gridTop + 0.01)
								{
									return true;
								}

							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// Checks whether any rectangle listed in OneDeviceList, read at its current position,
		/// overlaps a rectangle outside that list. The outside rectangle is shifted by its chosen
		/// move, and the overlap has to exceed 0.01 on both axes.
		/// </summary>
		private bool IsOverlapSelectedIndexList(DeviceInformationList devicelist, List<int> selectedMatchedIndex, List<int> OneDeviceList)
		{
			try
			{
				for (int i = 0; i < OneDeviceList.Count; i++)
				{
					if (OneDeviceList[i] < this.deviceCount)
					{
						double OffsetLeft = 0.0;
						double OffsetTop = 0.0;
						if (this.moveDistanceLogic2List.Count > 0)
						{
							for (int j = 0; j < selectedMatchedIndex.Count; j++)
							{
								if (this.moveDistanceLogic2List[j].DeviceIndex[selectedMatchedIndex[j]] == OneDeviceList[i])
								{
									OffsetLeft = this.moveDistanceLogic2List[j].Xdistance[selectedMatchedIndex[j]];
									OffsetTop = this.moveDistanceLogic2List[j].Ydistance[selectedMatchedIndex[j]];
								}
							}
						}
						var varroul = devicelist.DEVICE_LIST[OneDeviceList[i]].GetLTRBDouble();
						double indexgridLeft = varroul.Item1;
						double indexgridTop = varroul.Item2;
						double indexgridRight = varroul.Item3;
						double indexgridBottom = varroul.Item4;

						for (int k = 0; k < devicelist.DEVICE_LIST.Count; k++)
						{
							if (k < this.deviceCount && OneDeviceList[i] != k)
							{
								if (OneDeviceList.IndexOf(k) != -1)
								{
									continue;
								}
								double OffsetLeft2 = 0.0;
								double OffsetTop2 = 0.0;
								if (this.moveDistanceLogic2List.Count > 0)
								{
									for (int l = 0; l < selectedMatchedIndex.Count; l++)
									{
										if (this.moveDistanceLogic2List[l].DeviceIndex[selectedMatchedIndex[l]] == k)
										{
											OffsetLeft2 = this.moveDistanceLogic2List[l].Xdistance[selectedMatchedIndex[l]];
											OffsetTop2 = this.moveDistanceLogic2List[l].Ydistance[selectedMatchedIndex[l]];
										}
									}
								}

								var varribox = devicelist.DEVICE_LIST[k].AddAndGetLTRBDouble(OffsetLeft2, OffsetTop2);
								double gridLeft = varribox.Item1;
								double gridTop = varribox.Item2;
								double gridRight = varribox.Item3;
								double gridBottom = varribox.Item4;

								if (indexgridLeft + 0.01 < gridRight && indexgridRight > gridLeft + 0.01 && indexgridTop + 0.01 < gridBottom && indexgridBottom > gridTop + 0.01)
								{
									return true;
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// Appends the entry without merging, unlike InsertMoveDistanceLogic2List.
		/// </summary>
		private void InsertMoveDistanceLogic2ListJustAdd(DirectionLengthWithDevice item)
		{
			this.moveDistanceLogic2List.Add(item);
		}

		/// <summary>
		/// Merges an entry by device ID. If an entry for the same device exists, each new candidate
		/// move with a different X and Y is appended to it under that entry's first index.
		/// Otherwise the new entry is appended. Example: an entry holding (-100, 0) and (50, 0)
		/// that is given (-100, 0) and (0, 30) gains only (0, 30). Rectangles of one device
		/// therefore share one entry.
		/// </summary>
		private void InsertMoveDistanceLogic2List(DeviceInformationList devicelist, DirectionLengthWithDevice item)
		{
			try
			{
				bool found = false;
				for (int i = 0; i < this.moveDistanceLogic2List.Count; i++)
				{
					if (devicelist.DEVICE_LIST[item.DeviceIndex[0]].DEVICE_ID.Equals(devicelist.DEVICE_LIST[this.moveDistanceLogic2List[i].DeviceIndex[0]].DEVICE_ID))
					{
						found = true;
						for (int j = 0; j < item.DeviceIndex.Count; j++)
						{
							bool alreadyInclude = false;
							for (int k = 0; k < this.moveDistanceLogic2List[i].DeviceIndex.Count; k++)
							{
								if (this.moveDistanceLogic2List[i].Xdistance[k] == item.Xdistance[j] && this.moveDistanceLogic2List[i].Ydistance[k] == item.Ydistance[j])
								{
									alreadyInclude = true;
								}
							}
							if (!alreadyInclude)
							{
								this.moveDistanceLogic2List[i].DeviceIndex.Add(this.moveDistanceLogic2List[i].DeviceIndex[0]);
								this.moveDistanceLogic2List[i].Xdistance.Add(item.Xdistance[j]);
								this.moveDistanceLogic2List[i].Ydistance.Add(item.Ydistance[j]);
							}
						}
					}
				}
				if (!found)
				{
					this.moveDistanceLogic2List.Add(item);
				}
			}
			catch (Exception)
			{
			}
		}

		private void InsertMoveDistanceList(DirectionLengthWithDevice item)
		{
			this.moveDistanceList.Add(item);
		}

		/// <summary>
		/// Extends the tree with rectangles that touch its nodes, repeating until a pass adds
		/// nothing or 1000 passes have run. Position 0 of each traversal is not expanded, and
		/// rectangles in selectedGridIndexList are never added.
		/// </summary>
		private void MakeLayoutAlignedTree(DeviceInformationList devicelist, LayoutTreeHelper.Tree<int> LayoutTree, List<int> selectedGridIndexList)
		{
			try
			{
				int count = 0;
				bool madeTreeFromRoot = true;
				List<int> checkExist;
				for (; ; )
				{
					checkExist = new List<int>();
					LayoutTree.Traverse(LayoutTree.Root, delegate (LayoutTreeHelper.ITreeNode<int> n)
					{
						checkExist.Add(n.Data);
					});
					madeTreeFromRoot = false;
					for (int i = 0; i < checkExist.Count; i++)
					{
						if (i != 0)
						{
							for (int j = 0; j < this.deviceCount; j++)
							{
								if (checkExist[i] != j && selectedGridIndexList.IndexOf(j) == -1 && LayoutManagerUtil.IsAlignedTwoIndexList(devicelist, new List<int>
								{
									checkExist[i]
								}, null, j) && checkExist.IndexOf(j) == -1)
								{
									List<int> tempList = new List<int>();
									LayoutTree.Traverse(LayoutTree.Root, delegate (LayoutTreeHelper.ITreeNode<int> n)
									{
										tempList.Add(n.Data);
									});
									if (tempList.IndexOf(j) == -1)
									{
										// The tree is traversed again because nodes added earlier
										// in this pass are not yet in checkExist. This stops the
										// same rectangle from being attached twice.
										LayoutTree.Root.FindNode(checkExist[i]).AddChild(j);
										madeTreeFromRoot = true;
									}
								}
							}
						}
					}
					count++;
					if (count > 1000)
					{
						break;
					}
					if (!madeTreeFromRoot)
					{
						return;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// True when deviceId appears more than once among the first deviceCount entries, meaning
		/// the device has several rectangles in the layout.
		/// </summary>
		private bool IsGrouped(DeviceInformationList devicelist, string deviceId)
		{
			bool isGrouped = false;
			int countPointed = 0;
			for (int i = 0; i < this.deviceCount; i++)
			{
				if (devicelist.DEVICE_LIST[i].DEVICE_ID.Equals(deviceId))
				{
					countPointed++;
				}
			}
			if (countPointed > 1)
			{
				isGrouped = true;
			}
			return isGrouped;
		}

		/// <summary>
		/// True when some index of FirstList that is not also in SecondList overlaps a rectangle of
		/// SecondList by more than 0.01 on both axes. Indexes present in both lists are never
		/// tested. Exceptions give false.
		/// </summary>
		public bool IsOverlapTwoIndexList(DeviceInformationList devicelist, List<int> FirstList, List<int> SecondList)
		{
			try
			{
				for (int i = 0; i < FirstList.Count; i++)
				{
					if (SecondList.IndexOf(FirstList[i]) == -1)
					{
						var varribox = devicelist.DEVICE_LIST[FirstList[i]].GetLTRBDouble();
						double gridLeft = varribox.Item1;
						double gridTop = varribox.Item2;
						double gridRight = varribox.Item3;
						double gridBottom = varribox.Item4;
						for (int j = 0; j < SecondList.Count; j++)
						{
							varribox = devicelist.DEVICE_LIST[SecondList[j]].GetLTRBDouble();
							double targetGridLeft = varribox.Item1;
							double targetGridTop = varribox.Item2;
							double targetGridRight = varribox.Item3;
							double targetGridBottom = varribox.Item4;
							if (gridLeft + 0.01 < targetGridRight && gridRight > targetGridLeft + 0.01 && gridTop + 0.01 < targetGridBottom && gridBottom > targetGridTop + 0.01)
							{
								return true;
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// True when the layout holds any rectangle belonging to another device. A null layout
		/// counts as not connected.
		/// </summary>
		public bool IsConnectedStatusbyLayout(DeviceInformationList layoutList) {
			bool connectedStatus = false;
			if (layoutList != null) {
				foreach (var device in layoutList.DEVICE_LIST)
				{
					if (!device.DEVICE_ID.Equals(this.MyselfDeviceInfomation.DEVICE_ID))
					{
						connectedStatus = true;
						break;
					}
				}
			}
			else
            {
				Logger.Info("layoutList is null");
			}
			Logger.Info("IsConnectedStatusbyLayout - " + connectedStatus.ToString());
			return connectedStatus;
		}

		/// <summary>
		/// Settles a layout around the first device of currlist in up to ten passes. Each pass
		/// either moves the target group by its shortest move that leaves it clear and touching
		/// something, or moves the rectangles it overlaps by their cheapest combination of moves.
		/// Any overlap left, or a group cut off from the rest, becomes the next target. The
		/// rectangles of devicelist are changed in place. A rebuilt list is returned; the passes
		/// are skipped when no other device is present, and null is returned on exception.
		/// </summary>
		public DeviceInformationList RearrangeDeviceLayout(DeviceInformationList devicelist, DeviceInformationList currlist, List<int> NotAlignedGridList = null)
		{
			Logger.Debug("");
			// A null currlist makes devicelist its own selection source, so its first device
			// becomes the selected group.
			if (currlist == null)
			{
				currlist = devicelist;
			}
			try
			{
				if (currlist != null && devicelist != null)
				{
					this.deviceCount = devicelist.DEVICE_LIST.Count;
					this.selectedGridIndexList = new List<int>();
					this.selectedGridIndexList.Clear();
					string target;
					// Only currlist's first entry matters: every rectangle in devicelist with that
					// DEVICE_ID is selected. An empty currlist throws, which the catch turns into
					// null.
					target = currlist.DEVICE_LIST[0].DEVICE_ID;

					for (int i = 0; i < devicelist.DEVICE_LIST.Count; i++)
					{
						if (devicelist.DEVICE_LIST[i].DEVICE_ID == target)
						{
							this.selectedGridIndexList.Add(i);
						}
					}
					Logger.Info("selectedGridIndex is " + this.selectedGridIndexList[0]);
					// A layout holding only this device has nothing to arrange against, so the
					// passes are skipped and the list is returned as it is.
					if(IsConnectedStatusbyLayout(devicelist))
                    {
						// Each pass starts with cleared move lists. NotAlignedGridList can be
						// replaced at the end of a pass and then becomes the target of the next
						// one.
						for (int attempt = 0; attempt < 10; attempt++)
						{
							this.movePathList.Clear();
							this.moveDistanceList.Clear();
							this.moveDistanceLogic2List.Clear();
							List<int> TargetGridList = new List<int>();
							if (NotAlignedGridList != null)
								TargetGridList = NotAlignedGridList;
							else
								TargetGridList = this.selectedGridIndexList;

							string debugcomf = "TargetGridList / ";
							for (int k = 0; k < TargetGridList.Count; k++)
							{
								debugcomf = debugcomf + k.ToString() + ", " + TargetGridList[k].ToString() + " / ";
							}
							Logger.Info(debugcomf);
							bool isOverlapped = false;
							if (LayoutManagerUtil.IsOverlapSelectedGrid(devicelist, this.selectedGridIndexList, 0.0, 0.0))
							{
								isOverlapped = true;
							}
							Logger.Info("IsOverlapped is  " + isOverlapped);
							Logger.Info("device count is  " + devicelist.DEVICE_LIST.Count);
							Logger.Info("selected grid list  count is  " + this.selectedGridIndexList.Count);
							Logger.Info("Target grid list  count is  " + TargetGridList.Count);


							// The root holds -1, and its children are the rectangles that overlap
							// the target group. For a device with several rectangles, its other
							// rectangles are hung under the child so they can follow its move.
							LayoutTreeHelper.Tree<int> LayoutTree = new LayoutTreeHelper.Tree<int>(-1);
							List<int> treeIndexList = new List<int>();
							for (int a = 0; a < this.deviceCount; a++)
							{
								if (this.IsOverlapTwoIndexList(devicelist, new List<int>
						{
							a
						}, TargetGridList))
								{
									LayoutTree.Root.AddChild(a);
								}
							}
							for (int l = 0; l < LayoutTree.Root.Children.Count<LayoutTreeHelper.ITreeNode<int>>(); l++)
							{
								int indexLayoutTreeChild = LayoutTree.Root.Children.ElementAt(l).Data;
								if (this.IsGrouped(devicelist, devicelist.DEVICE_LIST[LayoutTree.Root.Children.ElementAt(l).Data].DEVICE_ID))
								{
									for (int m = 0; m < this.deviceCount; m++)
									{
										if (l != m && devicelist.DEVICE_LIST[LayoutTree.Root.Children.ElementAt(l).Data].DEVICE_ID.Equals(devicelist.DEVICE_LIST[m].DEVICE_ID) && LayoutTree.Root.FindNode(m) == null)
										{
											LayoutTree.Root.FindNode(indexLayoutTreeChild).AddChild(m);
										}
									}
								}
							}
							// Only when the selected group overlaps something is the tree grown to
							// touching neighbours and flattened into treeIndexList. Later,
							// rectangles listed there can copy the move of the overlapped child
							// they hang under.
							if (isOverlapped)
							{
								this.MakeLayoutAlignedTree(devicelist, LayoutTree, TargetGridList);

								LayoutTree.Traverse(LayoutTree.Root, delegate (LayoutTreeHelper.ITreeNode<int> n)
								{
									treeIndexList.Add(n.Data);
								});
							}

							for (int n = 0; n < TargetGridList.Count; n++)
							{
								Logger.Info(string.Format(" TargetGridList[k] is {0}", TargetGridList[n]));
								if (TargetGridList[n] < this.deviceCount)
								{
									for (int i = 0; i < this.deviceCount; i++)
									{
										Logger.Info("Target grid list index of " + i + " is   " + TargetGridList.IndexOf(i));

										if (TargetGridList.IndexOf(i) == -1)
										{
											List<int> DirectionLengthWithDeviceList = new List<int>();
											List<double> XdistanceList = new List<double>();
											List<double> YdistanceList = new List<double>();
											void eq(double x, double y)
											{
												XdistanceList.Add(x);
												YdistanceList.Add(y);
											}
											var varribox2 = devicelist.DEVICE_LIST[TargetGridList[n]].GetLTRBDouble();
											double indexgridLeft = varribox2.Item1;
											double indexgridTop = varribox2.Item2;
											double indexgridRight = varribox2.Item3;
											double indexgridBottom = varribox2.Item4;
											var varribox = devicelist.DEVICE_LIST[i].GetLTRBDouble();
											double gridLeft = varribox.Item1;
											double gridTop = varribox.Item2;
											double gridRight = varribox.Item3;
											double gridBottom = varribox.Item4;
											Logger.Info(string.Format("indexgridLeft is {0} : indexgridTop  is {1} : indexgridRight is {2} : indexgridBottom is {3}", new object[]
											{
														indexgridLeft,
														indexgridTop,
														indexgridRight,
														indexgridBottom
											}));
											Logger.Info(string.Format("gridLeft is {0} : gridTop  is {1} : indexgridRight is {2} : gridBottom is {3}", new object[]
											{
														gridLeft,
														gridTop,
														gridRight,
														gridBottom
											}));
											// Four candidate moves for each target and other pair:
											// the target's left to the other's right, its right to
											// the other's left, its bottom to the other's top, and
											// its top to the other's bottom. Example: target X
											// range 0..1920 and other 1000..2000 give X moves of
											// 2000 and -920.
											for (int j = 0; j < 4; j++)
											{
												DirectionLengthWithDeviceList.Add(TargetGridList[n]);
												switch (j)
												{
													case 0:
														eq(gridRight - indexgridLeft, 0.0);
														break;
													case 1:
														eq(gridLeft - indexgridRight, 0.0);
														break;
													case 2:
														eq(0.0, gridTop - indexgridBottom);
														break;
													default:
														eq(0.0, gridBottom - indexgridTop);
														break;
												}
											}
											this.InsertMoveDistanceList(new DirectionLengthWithDevice(DirectionLengthWithDeviceList, XdistanceList, YdistanceList));
										}
									}
								}
							}
							List<DirectionLength> horzLengthList = new List<DirectionLength>();
							List<DirectionLength> vertLengthList = new List<DirectionLength>();
							Logger.Info(string.Format(" Movedistance list  count is  {0}", this.moveDistanceList.Count));
							for (int k = 0; k < this.moveDistanceList.Count; k++)
							{
								int j;
								for (j = 0; j < 4; j++)
								{
									// Distances are truncated to int as they become
									// DirectionLength entries, and movePathList stays sorted by
									// distance.
									this.InsertMovePathList(new DirectionLength((int)this.moveDistanceList[k].Xdistance[j], (int)this.moveDistanceList[k].Ydistance[j]));
									Logger.Info(string.Format("Direction length of  {0} , {1} is inserted after typecating to int", this.moveDistanceList[k].Xdistance[j], this.moveDistanceList[k].Ydistance[j]));
								}
							}
							for (int k = 0; k < this.movePathList.Count; k++)
							{
								if (this.movePathList[k].Ydistance == 0)
								{
									horzLengthList.Add(this.movePathList[k]);
								}
								if (this.movePathList[k].Xdistance == 0)
								{
									vertLengthList.Add(this.movePathList[k]);
								}
							}
							// Every purely horizontal move is combined with every purely vertical
							// move, so corner placements are tried too.
							for (int k = 0; k < horzLengthList.Count; k++)
							{
								for (int j = 0; j < vertLengthList.Count; j++)
								{
									this.InsertMovePathList(new DirectionLength(horzLengthList[k].Xdistance, vertLengthList[j].Ydistance));
								}

							}
							double offsetX = 0.0;
							double offsetY = 0.0;
							// The first candidate in distance order that leaves the target free of
							// overlaps and touching something is chosen. If none qualifies, the
							// offset stays (0, 0) and its cost is 0.
							for (int centerOfSelectionIndex = 0; centerOfSelectionIndex < this.movePathList.Count; centerOfSelectionIndex++)
							{
								if (!LayoutManagerUtil.IsOverlapSelectedGrid(devicelist, TargetGridList, this.movePathList[centerOfSelectionIndex].Xdistance, this.movePathList[centerOfSelectionIndex].Ydistance) && LayoutManagerUtil.IsAlignedSelectedGrid(devicelist, TargetGridList, this.movePathList[centerOfSelectionIndex].Xdistance, this.movePathList[centerOfSelectionIndex].Ydistance))
								{
									offsetX = this.movePathList[centerOfSelectionIndex].Xdistance;
									offsetY = this.movePathList[centerOfSelectionIndex].Ydistance;
									break;
								}
							}
							// Cost of moving the target, measured as |x| + |y| of the chosen move.
							double moveDistanceGridSelection = Math.Abs(offsetX) + Math.Abs(offsetY);
							// Starting value for the cheapest cost of moving the other rectangles
							// instead. Any valid combination that costs less than 100000 replaces
							// it.
							double moveDistanceSelectionDevices = 100000.0;
							List<int> selectedDeviceBestIndex = new List<int>();
							List<DirectionLengthWithDevice> movedistanceLogic2ListBest = new List<DirectionLengthWithDevice>();
							// For each rectangle overlapping the target, four moves that push it
							// clear: its right to the target's left, its left to the target's
							// right, its top to the target's bottom, and its bottom to the
							// target's top. InsertMoveDistanceLogic2List folds rectangles of the
							// same device into one entry.
							if (isOverlapped)
							{
								for (int a = 0; a < TargetGridList.Count; a++)
								{
									if (TargetGridList[a] < this.deviceCount)
									{
										for (int targetGridIndex = 0; targetGridIndex < this.deviceCount; targetGridIndex++)
										{
											if (TargetGridList.IndexOf(targetGridIndex) == -1)
											{
												var varribox3 = devicelist.DEVICE_LIST[TargetGridList[a]].GetLTRBDouble();
												double targetGridLeft = varribox3.Item1;
												double targetGridTop = varribox3.Item2;
												double targetGridRight = varribox3.Item3;
												double targetGridBottom = varribox3.Item4;
												var varribox = devicelist.DEVICE_LIST[targetGridIndex].GetLTRBDouble();
												double targetGridLeft2 = varribox.Item1;
												double targetGridTop2 = varribox.Item2;
												double targetGridRight2 = varribox.Item3;
												double targetGridBottom2 = varribox.Item4;
												List<int> mayBeDeviceIndex = new List<int>();
												List<double> XdistanceList2 = new List<double>();
												List<double> YdistanceList2 = new List<double>();
												void eq2(double x, double y)
												{
													XdistanceList2.Add(x);
													YdistanceList2.Add(y);
												}
												if (this.IsOverlapTwoIndexList(devicelist, new List<int>
										{
											targetGridIndex
										}, TargetGridList))
												{


													for (int j = 0; j < 4; j++)
													{
														mayBeDeviceIndex.Add(targetGridIndex);
														switch (j)
														{
															case 0:
																eq2(targetGridLeft - targetGridRight2, 0.0);
																break;
															case 1:
																eq2(targetGridRight - targetGridLeft2, 0.0);
																break;
															case 2:
																eq2(0.0, targetGridBottom - targetGridTop2);
																break;
															default:
																eq2(0.0, targetGridTop - targetGridBottom2);
																break;
														}
													}
													this.InsertMoveDistanceLogic2List(devicelist, new DirectionLengthWithDevice(mayBeDeviceIndex, XdistanceList2, YdistanceList2));
												}
											}
										}
									}
								}

								// total is the product of the entry sizes, which is the number of
								// ways to pick one move from each entry. Example: entries with 4
								// and 6 candidates give 24 combinations. With no entries, total
								// stays 0 and no combination is tried.
								int total = 0;
								double tempMoveDistanceLogic2 = 0;
								for (int j = 0; j < this.moveDistanceLogic2List.Count; j++)
								{
									if (j == 0)
									{
										total = this.moveDistanceLogic2List[j].DeviceIndex.Count;
										continue;
									}
									total *= this.moveDistanceLogic2List[j].DeviceIndex.Count;
								}
								int originSize = this.moveDistanceLogic2List.Count;

								for (int combinationCount = 0; combinationCount < total; combinationCount++)
								{
									tempMoveDistanceLogic2 = 0;
									List<int> possibleCombinationIndex = new List<int>();

									// Entries added for group members in the previous combination
									// are removed, so every combination starts from the same
									// originSize entries.
									if (this.moveDistanceLogic2List.Count > originSize)
									{
										this.moveDistanceLogic2List.RemoveRange(originSize, this.moveDistanceLogic2List.Count - originSize);
									}
									for (int j = 0; j < this.moveDistanceLogic2List.Count; j++)
									{
										// Decodes combinationCount as a mixed-radix number. Entry
										// 0 uses the lowest digit, and entry j divides by the
										// product of the sizes before it. Example: with sizes 4
										// and 6, combination 13 picks 13 % 4 = 1 for entry 0 and
										// 13 / 4 % 6 = 3 for entry 1.
										int index3 = 0;
										if (j == 0)
										{
											index3 = combinationCount % this.moveDistanceLogic2List[j].DeviceIndex.Count;
										}
										else
										{
											int mod = 1;
											if (j == 1)
											{
												mod = this.moveDistanceLogic2List[0].DeviceIndex.Count;
											}
											else
											{
												mod = this.moveDistanceLogic2List[0].DeviceIndex.Count;
												for (int k = 1; k < j; k++)
												{
													mod *= this.moveDistanceLogic2List[k].DeviceIndex.Count;
												}
											}
											index3 = combinationCount / mod % this.moveDistanceLogic2List[j].DeviceIndex.Count;
										}
										possibleCombinationIndex.Add(index3);

										// Only moves of rectangles that overlap the selected group
										// add to this combination's cost.
										if (this.IsOverlapTwoIndexList(devicelist, new List<int>
								{
									this.moveDistanceLogic2List[j].DeviceIndex[index3]
								}, this.selectedGridIndexList))
										{
											tempMoveDistanceLogic2 = tempMoveDistanceLogic2 + Math.Abs(this.moveDistanceLogic2List[j].Xdistance[index3]) + Math.Abs(this.moveDistanceLogic2List[j].Ydistance[index3]);
										}
									}

									// Other rectangles of a device with several rectangles get a
									// copy of its entry and reuse its chosen index, so the whole
									// device moves together.
									int moveDistanceLogic2ListCount = this.moveDistanceLogic2List.Count;
									for (int i = 0; i < moveDistanceLogic2ListCount; i++)
									{
										if (this.IsGrouped(devicelist, devicelist.DEVICE_LIST[this.moveDistanceLogic2List[i].DeviceIndex[0]].DEVICE_ID))
										{
											for (int j = 0; j < this.deviceCount; j++)
											{
												if (j != this.moveDistanceLogic2List[i].DeviceIndex[0] && devicelist.DEVICE_LIST[this.moveDistanceLogic2List[i].DeviceIndex[0]].DEVICE_ID.Equals(devicelist.DEVICE_LIST[j].DEVICE_ID))
												{
													bool isExist = false;
													for (int k = 0; k < this.moveDistanceLogic2List.Count; k++)
													{
														if (j == this.moveDistanceLogic2List[k].DeviceIndex[0])
														{
															isExist = true;
														}
													}
													if (!isExist)
													{
														List<int> DirectionLengthWithDeviceList2 = new List<int>();
														List<double> XdistanceList3 = new List<double>();
														List<double> YdistanceList3 = new List<double>();
														for (int k = 0; k < this.moveDistanceLogic2List[i].DeviceIndex.Count; k++)
														{
															DirectionLengthWithDeviceList2.Add(j);
															XdistanceList3.Add(this.moveDistanceLogic2List[i].Xdistance[k]);
															YdistanceList3.Add(this.moveDistanceLogic2List[i].Ydistance[k]);
														}
														this.InsertMoveDistanceLogic2ListJustAdd(new DirectionLengthWithDevice(DirectionLengthWithDeviceList2, XdistanceList3, YdistanceList3));
														possibleCombinationIndex.Add(possibleCombinationIndex[i]);
													}
												}
											}
										}
									}

									// Each rectangle not yet moved that appears in treeIndexList
									// copies the candidates and choice of the root child found
									// before it in treeIndexList, so neighbours attached to that
									// child move with it.
									List<int> selectedDeviceIndex2 = new List<int>();
									for (int j = 0; j < this.moveDistanceLogic2List.Count; j++)
									{
										selectedDeviceIndex2.Add(this.moveDistanceLogic2List[j].DeviceIndex[0]);
									}
									int movedistanceLogic2ListCount = this.moveDistanceLogic2List.Count;
									for (int j = 0; j < this.deviceCount; j++)
									{
										if (selectedDeviceIndex2.IndexOf(j) == -1)
										{
											int indexTree = -1;
											for (int k = 0; k < treeIndexList.Count; k++)
											{
												if (k != 0)
												{
													for (int l = 0; l < LayoutTree.Root.Children.Count<LayoutTreeHelper.ITreeNode<int>>(); l++)
													{
														if (treeIndexList[k] == LayoutTree.Root.Children.ElementAt(l).Data)
														{
															indexTree = treeIndexList[k];
														}
													}
													if (treeIndexList[k] == j)
													{
														for (int i = 0; i < this.moveDistanceLogic2List.Count; i++)
														{
															if (this.moveDistanceLogic2List[i].DeviceIndex[0] == indexTree)
															{
																List<int> DirectionLengthWithDeviceList3 = new List<int>();
																List<double> XdistanceList4 = new List<double>();
																List<double> YdistanceList4 = new List<double>();
																for (int l = 0; l < this.moveDistanceLogic2List[i].DeviceIndex.Count; l++)
																{
																	DirectionLengthWithDeviceList3.Add(j);
																	XdistanceList4.Add(this.moveDistanceLogic2List[i].Xdistance[l]);
																	YdistanceList4.Add(this.moveDistanceLogic2List[i].Ydistance[l]);
																}
																this.InsertMoveDistanceLogic2ListJustAdd(new DirectionLengthWithDevice(DirectionLengthWithDeviceList3, XdistanceList4, YdistanceList4));
																possibleCombinationIndex.Add(possibleCombinationIndex[i]);
																break;
															}

														}
													}
												}
											}
										}
									}
									// If the copied moves would push something into the selected
									// group, the copies are removed again and only the direct
									// choices are tested.
									if (this.IsOverlapSelectedIndexList(devicelist, possibleCombinationIndex, this.selectedGridIndexList))
									{
										if (movedistanceLogic2ListCount < this.moveDistanceLogic2List.Count)
										{
											int removeCount = this.moveDistanceLogic2List.Count - movedistanceLogic2ListCount;
											this.moveDistanceLogic2List.RemoveRange(movedistanceLogic2ListCount, removeCount);
											possibleCombinationIndex.RemoveRange(movedistanceLogic2ListCount, removeCount);
										}
									}
									// A combination is kept when, with all its moves applied,
									// nothing outside the moved set overlaps it, two moved
									// rectangles touch, and its cost is lower than the best so
									// far.
									if (!this.IsOverlapSelectedIndexList(devicelist, possibleCombinationIndex))
									{
										if (this.IsAlignedSelectedIndexList(devicelist, possibleCombinationIndex))
										{
											if (moveDistanceSelectionDevices > tempMoveDistanceLogic2)
											{
												selectedDeviceBestIndex.Clear();
												movedistanceLogic2ListBest.Clear();
												moveDistanceSelectionDevices = tempMoveDistanceLogic2;
												for (int j = 0; j < possibleCombinationIndex.Count; j++)
												{
													selectedDeviceBestIndex.Add(possibleCombinationIndex[j]);
												}
												for (int j = 0; j < this.moveDistanceLogic2List.Count; j++)
												{
													movedistanceLogic2ListBest.Add(this.moveDistanceLogic2List[j]);
												}
											}
										}
									}
								}
							}
							// The best combination's entries replace the working list, so the
							// indexes in selectedDeviceBestIndex line up with them below.
							this.moveDistanceLogic2List.Clear();

							for (int i = 0; i < movedistanceLogic2ListBest.Count; i++)
							{
								this.moveDistanceLogic2List.Add(movedistanceLogic2ListBest[i]);
							}



							// Moving the target wins ties and is forced on the last pass;
							// otherwise the best combination is applied. When the target
							// overlapped nothing, the combination cost is still 100000, so the
							// target move always applies. Example: a target move costing 300
							// against a combination costing 450 moves the target.
							if (moveDistanceGridSelection <= moveDistanceSelectionDevices || attempt == 9)
							{
								for (int j = 0; j < TargetGridList.Count; j++)
								{
									devicelist.DEVICE_LIST[TargetGridList[j]].Add((int)offsetX, (int)offsetY);
								}
							}
							else
							{
								List<int> deviceIndexExceptPC = new List<int>();

								for (int k = 0; k < selectedDeviceBestIndex.Count; k++)
								{
									int deviceIndex = this.moveDistanceLogic2List[k].DeviceIndex[selectedDeviceBestIndex[k]];
									double xDistance = this.moveDistanceLogic2List[k].Xdistance[selectedDeviceBestIndex[k]];
									double yDistance = this.moveDistanceLogic2List[k].Ydistance[selectedDeviceBestIndex[k]];
									// PC-type rectangles are held back and collected. They are
									// moved afterwards only if, where they currently are, they
									// overlap something.
									if (devicelist.DEVICE_LIST[deviceIndex].DEVICE_TYPE == DeviceType.DEVICE_TYPE_PC)
									{
										deviceIndexExceptPC.Add(deviceIndex);
									}
									else
										devicelist.DEVICE_LIST[deviceIndex].Add((int)xDistance, (int)yDistance);
								}

								deviceIndexExceptPC.Sort();

								if (LayoutManagerUtil.IsOverlapSelectedGrid(devicelist, deviceIndexExceptPC, 0.0, 0.0))
								{
									for (int m = 0; m < selectedDeviceBestIndex.Count; m++)
									{
										int deviceIndex = this.moveDistanceLogic2List[m].DeviceIndex[selectedDeviceBestIndex[m]];
										double xDistance = this.moveDistanceLogic2List[m].Xdistance[selectedDeviceBestIndex[m]];
										double yDistance = this.moveDistanceLogic2List[m].Ydistance[selectedDeviceBestIndex[m]];
										if (deviceIndexExceptPC.IndexOf(deviceIndex) != -1)
											devicelist.DEVICE_LIST[deviceIndex].Add((int)xDistance, (int)yDistance);
									}
								}
							}
							// Any overlap that is left, or a group that no longer touches the
							// rest, becomes the target of the next pass; otherwise the loop ends.
							bool needToCallRearrange = false;
							List<int> overlapTest = new List<int>();
							overlapTest = this.IsOverlapAllList(devicelist, 0.0, 0.0);
							if (overlapTest.Count != 0)
							{
								NotAlignedGridList = overlapTest;
								needToCallRearrange = true;
							}
							else
							{
								overlapTest = this.CheckGroupAlignedAfterArrange(devicelist);
								if (overlapTest != null)
								{
									needToCallRearrange = true;
									NotAlignedGridList = overlapTest;

								}
							}
							if (!needToCallRearrange)
							{
								break;
							}
						}
					}
					// The returned list is rebuilt from the JSON of devicelist and also kept in
					// arrangedList. The changes to devicelist's own entries stay with the caller.
					this.arrangedList = new DeviceInformationList(devicelist.ToJson());
					return this.arrangedList;
				}

			}
			catch (Exception ex)
			{
				Logger.Info("ex = " + ex.Message);
				return null;
			}
			// Reached only when devicelist is null. currlist is then returned as it was given.
			return currlist;
		}

		/// <summary>
		/// Splits index positions into runs of consecutive entries with the same DEVICE_ID. Only
		/// adjacency counts: A, A, B, A gives [0, 1], [2], [3]. A device's rectangles form a single
		/// run only when they are stored next to each other.
		/// </summary>
		private List<List<int>> SeparateDeviceLayoutIndexList(DeviceInformationList LayoutList)
		{
			List<List<int>> list = new List<List<int>>();
			try
			{
				string target = "";
				int index = 0;
				for (int i = 0; i < LayoutList.DEVICE_LIST.Count; i++)
				{
					if (i == 0)
					{
						list.Add(new List<int>
							{
								i
							});
						target = LayoutList.DEVICE_LIST[i].DEVICE_ID;
					}
					else if (target.Equals(LayoutList.DEVICE_LIST[i].DEVICE_ID))
					{
						list[index].Add(i);
					}
					else
					{
						list.Add(new List<int>
							{
								i
							});
						target = LayoutList.DEVICE_LIST[i].DEVICE_ID;
						index++;
					}
				}
				for (int j = 0; j < list.Count; j++)
				{
					Logger.Info(string.Concat(new string[]
					{
						"SeparateDeviceLayoutList ",
						j.ToString(),
						" / deviceId = ",
						LayoutList.DEVICE_LIST[list[j][0]].DEVICE_ID,
						" / Count = ",
						list[j].Count.ToString()
					}));
				}
			}
			catch (Exception ex)
			{
				Logger.Info("ex = " + ex.Message);
			}
			return list;
		}

		/// <summary>
		/// Places a changed device's rectangles against a base device using the anchor from
		/// CheckBasePosition, then reinserts them at the device's old index. If they now overlap
		/// something, the run holding baseAlignedDeviceId[1], together with runs aligned to it, is
		/// pushed aside along the change direction. The front box is the bounding box of
		/// baseAlignedDeviceId[0]'s rectangles, and the changed box is that of the incoming
		/// rectangles.
		/// </summary>
		private DeviceInformationList SetDevicePositionByBaseInfo(DeviceInformationList readDeviceLayoutList, DeviceInformationList changedDeviceLayout, List<int> baseXY, List<string> baseAlignedDeviceId, int changedDeviceDirection, int changedDeviceIndex = -1)
		{

			int frontLEFT;
			int frontRIGHT;
			int frontTOP;
			int frontBOTTOM;
			int diffX;
			int diffY;
			int changedLEFT;
			int changedRIGHT;
			int changedTOP;
			int changedBOTTOM;
			int rearLEFT;
			int rearRIGHT;
			int rearTOP;
			int rearBOTTOM;
			Logger.Info("");
			try
			{
				Logger.Info(readDeviceLayoutList.ToJson());
				frontLEFT = 10000;
				frontRIGHT = -10000;
				frontTOP = 10000;
				frontBOTTOM = -10000;
				for (int i = 0; i < readDeviceLayoutList.DEVICE_LIST.Count; i++)
				{
					if (readDeviceLayoutList.DEVICE_LIST[i].DEVICE_ID.Equals(baseAlignedDeviceId[0]))
					{
						if (frontLEFT > readDeviceLayoutList.DEVICE_LIST[i].LEFT)
						{
							frontLEFT = readDeviceLayoutList.DEVICE_LIST[i].LEFT;
						}
						if (frontRIGHT < readDeviceLayoutList.DEVICE_LIST[i].RIGHT)
						{
							frontRIGHT = readDeviceLayoutList.DEVICE_LIST[i].RIGHT;
						}
						if (frontTOP > readDeviceLayoutList.DEVICE_LIST[i].TOP)
						{
							frontTOP = readDeviceLayoutList.DEVICE_LIST[i].TOP;
						}
						if (frontBOTTOM < readDeviceLayoutList.DEVICE_LIST[i].BOTTOM)
						{
							frontBOTTOM = readDeviceLayoutList.DEVICE_LIST[i].BOTTOM;
						}
					}
				}
				Logger.Info(string.Concat(new string[]
				{
					"frontLEFT = ",
					frontLEFT.ToString(),
					" / frontRIGHT = ",
					frontRIGHT.ToString(),
					" / frontTOP = ",
					frontTOP.ToString(),
					" / frontBOTTOM = ",
					frontBOTTOM.ToString()
				}));
				diffX = 0;
				diffY = 0;
				int changedLEFT2 = 10000;
				int changedRIGHT2 = -10000;
				int changedTOP2 = 10000;
				int changedBOTTOM2 = -10000;
				Logger.Info("0");
				for (int j = 0; j < changedDeviceLayout.DEVICE_LIST.Count; j++)
				{
					if (changedLEFT2 > changedDeviceLayout.DEVICE_LIST[j].LEFT)
					{
						changedLEFT2 = changedDeviceLayout.DEVICE_LIST[j].LEFT;
					}
					if (changedRIGHT2 < changedDeviceLayout.DEVICE_LIST[j].RIGHT)
					{
						changedRIGHT2 = changedDeviceLayout.DEVICE_LIST[j].RIGHT;
					}
					if (changedTOP2 > changedDeviceLayout.DEVICE_LIST[j].TOP)
					{
						changedTOP2 = changedDeviceLayout.DEVICE_LIST[j].TOP;
					}
					if (changedBOTTOM2 < changedDeviceLayout.DEVICE_LIST[j].BOTTOM)
					{
						changedBOTTOM2 = changedDeviceLayout.DEVICE_LIST[j].BOTTOM;
					}
				}
				Logger.Info(string.Concat(new string[]
				{
					"changedLEFT = ",
					changedLEFT2.ToString(),
					" / changedRIGHT = ",
					changedRIGHT2.ToString(),
					" / changedTOP = ",
					changedTOP2.ToString(),
					" / changedBOTTOM = ",
					changedBOTTOM2.ToString()
				}));
				changedLEFT = changedLEFT2;
				changedRIGHT = changedRIGHT2;
				changedTOP = changedTOP2;
				changedBOTTOM = changedBOTTOM2;
				// baseXY[0] names the edge of the changed box that is pinned: 0 left, 1 top, 2
				// right, 3 bottom. baseXY[2] and baseXY[3] give the anchor point. baseXY[1] says
				// what lands on the anchor along the other axis: 0, 1 and 2 use the changed box's
				// low edge, centre or high edge; 10 and 12 use the front box's low or high edge;
				// 11 uses the changed box's centre. Example: [0] = 2, [2] = 1920 and changed RIGHT
				// 1280 give diffX 640.
				if (baseXY[0] == 0)
				{
					diffX = baseXY[2] - changedLEFT;
					if (baseXY[1] == 0)
					{
						diffY = baseXY[3] - changedTOP;
					}
					else if (baseXY[1] == 1)
					{
						diffY = baseXY[3] - (changedTOP + changedBOTTOM) / 2;
					}
					else if (baseXY[1] == 2)
					{
						diffY = baseXY[3] - changedBOTTOM;
					}
					else if (baseXY[1] == 10)
					{
						diffY = baseXY[3] - frontTOP;
					}
					else if (baseXY[1] == 11)
					{
						diffY = baseXY[3] - (changedTOP + changedBOTTOM) / 2;
					}
					else if (baseXY[1] == 12)
					{
						diffY = baseXY[3] - frontBOTTOM;
					}
				}
				else if (baseXY[0] == 2)
				{
					diffX = baseXY[2] - changedRIGHT;
					if (baseXY[1] == 0)
					{
						diffY = baseXY[3] - changedTOP;
					}
					else if (baseXY[1] == 1)
					{
						diffY = baseXY[3] - (changedTOP + changedBOTTOM) / 2;
					}
					else if (baseXY[1] == 2)
					{
						diffY = baseXY[3] - changedBOTTOM;
					}
					else if (baseXY[1] == 10)
					{
						diffY = baseXY[3] - frontTOP;
					}
					else if (baseXY[1] == 11)
					{
						diffY = baseXY[3] - (changedTOP + changedBOTTOM) / 2;
					}
					else if (baseXY[1] == 12)
					{
						diffY = baseXY[3] - frontBOTTOM;
					}
				}
				else if (baseXY[0] == 1)
				{
					diffY = baseXY[3] - changedTOP;
					if (baseXY[1] == 0)
					{
						diffX = baseXY[2] - changedLEFT;
					}
					else if (baseXY[1] == 1)
					{
						diffX = baseXY[2] - (changedLEFT + changedRIGHT) / 2;
					}
					else if (baseXY[1] == 2)
					{
						diffX = baseXY[2] - changedRIGHT;
					}
					else if (baseXY[1] == 10)
					{
						diffX = baseXY[2] - frontLEFT;
					}
					else if (baseXY[1] == 11)
					{
						diffX = baseXY[2] - (changedLEFT + changedRIGHT) / 2;
					}
					else if (baseXY[1] == 12)
					{
						diffX = baseXY[2] - frontRIGHT;
					}
				}
				else if (baseXY[0] == 3)
				{
					diffY = baseXY[3] - changedBOTTOM;
					if (baseXY[1] == 0)
					{
						diffX = baseXY[2] - changedLEFT;
					}
					else if (baseXY[1] == 1)
					{
						diffX = baseXY[2] - (changedLEFT + changedRIGHT) / 2;
					}
					else if (baseXY[1] == 2)
					{
						diffX = baseXY[2] - changedRIGHT;
					}
					else if (baseXY[1] == 10)
					{
						diffX = baseXY[2] - frontLEFT;
					}
					else if (baseXY[1] == 11)
					{
						diffX = baseXY[2] - (changedLEFT + changedRIGHT) / 2;
					}
					else if (baseXY[1] == 12)
					{
						diffX = baseXY[2] - frontRIGHT;
					}
				}
				// Directions 10 to 13 replace both shifts and pin a corner of the changed box to
				// the anchor: 10 bottom-right, 11 bottom-left, 12 top-left and 13 top-right.
				if (changedDeviceDirection == 10)
				{
					diffX = baseXY[2] - changedRIGHT;
					diffY = baseXY[3] - changedBOTTOM;
				}
				else if (changedDeviceDirection == 11)
				{
					diffX = baseXY[2] - changedLEFT;
					diffY = baseXY[3] - changedBOTTOM;
				}
				else if (changedDeviceDirection == 12)
				{
					diffX = baseXY[2] - changedLEFT;
					diffY = baseXY[3] - changedTOP;
				}
				else if (changedDeviceDirection == 13)
				{
					diffX = baseXY[2] - changedRIGHT;
					diffY = baseXY[3] - changedTOP;
				}
				Logger.Info("diffX = " + diffX.ToString() + " / diffY = " + diffY.ToString());
				changedLEFT += diffX;
				changedRIGHT += diffX;
				changedTOP += diffY;
				changedBOTTOM += diffY;
				Logger.Info(string.Concat(new string[]
				{
					"changedLEFT = ",
					changedLEFT.ToString(),
					" / changedRIGHT = ",
					changedRIGHT.ToString(),
					" / changedTOP = ",
					changedTOP.ToString(),
					" / changedBOTTOM = ",
					changedBOTTOM.ToString()
				}));
				// With no index given, the changed device's first position in the layout is used,
				// so the reinserted rectangles keep their place in list order.
				if (changedDeviceIndex == -1)
				{
					for (int p = 0; p < readDeviceLayoutList.DEVICE_LIST.Count; p++)
					{
						if (changedDeviceLayout.DEVICE_LIST[0].DEVICE_ID.Equals(readDeviceLayoutList.DEVICE_LIST[p].DEVICE_ID))
						{
							changedDeviceIndex = p;
							break;
						}
					}
				}
				Logger.Info("changedDeviceIndex = " + changedDeviceIndex.ToString());
				// All of the device's old rectangles are removed before the shifted ones are
				// inserted at changedDeviceIndex + q. They are appended instead when the list has
				// become no longer than that index.
				readDeviceLayoutList.DEVICE_LIST.RemoveAll((DeviceInformation x) => x.DEVICE_ID.Equals(changedDeviceLayout.DEVICE_LIST[0].DEVICE_ID));
				Logger.Info("readDeviceLayoutList.DEVICE_LIST Count = " + readDeviceLayoutList.DEVICE_LIST.Count.ToString());
				List<int> selectedGridIndexList = new List<int>();
				Logger.Info("1");
				for (int q = 0; q < changedDeviceLayout.DEVICE_LIST.Count; q++)
				{
					changedDeviceLayout.DEVICE_LIST[q].Add(diffX, diffY);
					if (readDeviceLayoutList.DEVICE_LIST.Count <= changedDeviceIndex)
					{
						readDeviceLayoutList.DEVICE_LIST.Add(changedDeviceLayout.DEVICE_LIST[q]);
					}
					else
					{
						readDeviceLayoutList.DEVICE_LIST.Insert(changedDeviceIndex + q, changedDeviceLayout.DEVICE_LIST[q]);
					}
					selectedGridIndexList.Add(changedDeviceIndex + q);
				}
				Logger.Info("2");
				Logger.Info(readDeviceLayoutList.ToJson());
				// The push only happens when the reinserted rectangles overlap something. It also
				// needs a non-empty baseAlignedDeviceId[1], which names the run to push.
				if (LayoutManagerUtil.IsOverlapSelectedGrid(readDeviceLayoutList, selectedGridIndexList, 0.0, 0.0))
				{
					Logger.Info("3");
					for (int m = 0; m < baseAlignedDeviceId.Count; m++)
					{
						Logger.Info(m.ToString() + " / " + baseAlignedDeviceId[m]);
					}
					Logger.Info("baseAlignedDeviceId count = " + baseAlignedDeviceId.Count.ToString());
					if (!string.IsNullOrEmpty(baseAlignedDeviceId[1]))
					{
						List<List<int>> SeparateList = new List<List<int>>();
						int rearDeviceIndex = -1;
						List<int> alignedList = new List<int>();
						SeparateList = this.SeparateDeviceLayoutIndexList(readDeviceLayoutList);
						for (int i2 = 0; i2 < SeparateList.Count; i2++)
						{
							for (int j2 = 0; j2 < SeparateList[i2].Count; j2++)
							{
								if (readDeviceLayoutList.DEVICE_LIST[SeparateList[i2][j2]].DEVICE_ID.Equals(baseAlignedDeviceId[1]))
								{
									rearDeviceIndex = i2;
									break;
								}
							}
							if (rearDeviceIndex != -1)
							{
								break;
							}
						}
						Logger.Info("rearDeviceIndex = " + rearDeviceIndex.ToString());
						// Run 0 and the rear run itself are skipped. The other runs are kept when
						// they are aligned to the rear run.
						for (int k2 = 0; k2 < SeparateList.Count; k2++)
						{
							if (k2 != 0)
							{
								if (k2 != rearDeviceIndex)
								{
									if (LayoutManagerUtil.IsAlignedTwoIndexList(readDeviceLayoutList, SeparateList[rearDeviceIndex], SeparateList[k2], -1))
									{
										alignedList.Add(k2);
									}
								}
							}
						}
						Logger.Info("alignedList Count = " + alignedList.Count.ToString());
						Logger.Info("4");
						rearLEFT = 10000;
						rearRIGHT = -10000;
						rearTOP = 10000;
						rearBOTTOM = -10000;
						for (int l2 = 0; l2 < SeparateList[rearDeviceIndex].Count; l2++)
						{
							if (rearLEFT > readDeviceLayoutList.DEVICE_LIST[SeparateList[rearDeviceIndex][l2]].LEFT)
							{
								rearLEFT = readDeviceLayoutList.DEVICE_LIST[SeparateList[rearDeviceIndex][l2]].LEFT;
							}
							if (rearRIGHT < readDeviceLayoutList.DEVICE_LIST[SeparateList[rearDeviceIndex][l2]].RIGHT)
							{
								rearRIGHT = readDeviceLayoutList.DEVICE_LIST[SeparateList[rearDeviceIndex][l2]].RIGHT;
							}
							if (rearTOP > readDeviceLayoutList.DEVICE_LIST[SeparateList[rearDeviceIndex][l2]].TOP)
							{
								rearTOP = readDeviceLayoutList.DEVICE_LIST[SeparateList[rearDeviceIndex][l2]].TOP;
							}
							if (rearBOTTOM < readDeviceLayoutList.DEVICE_LIST[SeparateList[rearDeviceIndex][l2]].BOTTOM)
							{
								rearBOTTOM = readDeviceLayoutList.DEVICE_LIST[SeparateList[rearDeviceIndex][l2]].BOTTOM;
							}
						}
						Logger.Info(string.Concat(new string[]
						{
							"rearLEFT = ",
							rearLEFT.ToString(),
							" / rearRIGHT = ",
							rearRIGHT.ToString(),
							" / rearTOP = ",
							rearTOP.ToString(),
							" / rearBOTTOM = ",
							rearBOTTOM.ToString()
						}));
						diffX = 0;
						diffY = 0;
						Logger.Info("5");
						Logger.Info("changedDeviceDirection = " + changedDeviceDirection.ToString());
						// Directions 0, 10, 50 and 60 push left; 1, 11, 51 and 61 push up; 2, 12,
						// 52 and 62 push right; 3, 13, 53 and 63 push down. Any other direction
						// leaves the layout as placed.
						if (changedDeviceDirection != 0 && changedDeviceDirection != 10 && changedDeviceDirection != 50 && changedDeviceDirection != 60)
						{
							if (changedDeviceDirection != 1 && changedDeviceDirection != 11 && changedDeviceDirection != 51 && changedDeviceDirection != 61)
							{
								if (changedDeviceDirection != 2 && changedDeviceDirection != 12 && changedDeviceDirection != 52 && changedDeviceDirection != 62)
								{
									if (changedDeviceDirection == 3 || changedDeviceDirection == 13 || changedDeviceDirection == 53 || changedDeviceDirection == 63)
									{
										Logger.Info("BOTTOM");
										// This shift moves the rear run's top down to the changed
										// box's bottom. A negative value means the run is already
										// clear, so it becomes 0. Example: changed BOTTOM 1500 and
										// rear TOP 1080 give 420.
										diffY = changedBOTTOM - rearTOP;
										Logger.Info("diffY = " + diffY.ToString());
										if (diffY < 0)
										{
											diffY = 0;
										}
										for (int n2 = 0; n2 < alignedList.Count; n2++)
										{
											int groupBottom = -10000;
											for (int p2 = 0; p2 < SeparateList[alignedList[n2]].Count; p2++)
											{
												if (readDeviceLayoutList.DEVICE_LIST[SeparateList[alignedList[n2]][p2]].BOTTOM > groupBottom)
												{
													groupBottom = readDeviceLayoutList.DEVICE_LIST[SeparateList[alignedList[n2]][p2]].BOTTOM;
												}
											}
											// Aligned runs that lie wholly above the changed box
											// are marked -1 and stay where they are.
											if (groupBottom < changedTOP)
											{
												alignedList[n2] = -1;
											}
										}
										for (int q2 = 0; q2 < readDeviceLayoutList.DEVICE_LIST.Count; q2++)
										{
											bool inMovedGroup = false;
											for (int r2 = 0; r2 < SeparateList[rearDeviceIndex].Count; r2++)
											{
												if (q2 == SeparateList[rearDeviceIndex][r2])
												{
													inMovedGroup = true;
													break;
												}
											}
											for (int r2 = 0; r2 < alignedList.Count; r2++)
											{
												if (alignedList[r2] != -1)
												{
													for (int s2 = 0; s2 < SeparateList[alignedList[r2]].Count; s2++)
													{
														if (q2 == SeparateList[alignedList[r2]][s2])
														{
															inMovedGroup = true;
															break;
														}
													}
													if (inMovedGroup)
													{
														break;
													}
												}
											}
											if (inMovedGroup)
											{
												readDeviceLayoutList.DEVICE_LIST[q2].TOP = readDeviceLayoutList.DEVICE_LIST[q2].TOP + diffY;
												readDeviceLayoutList.DEVICE_LIST[q2].BOTTOM = readDeviceLayoutList.DEVICE_LIST[q2].BOTTOM + diffY;
											}
										}
									}
								}
								else
								{
									Logger.Info("RIGHT");
									// This shift moves the rear run's left to the changed box's
									// right, kept at 0 or more. Example: changed RIGHT 3000 and
									// rear LEFT 2500 give 500.
									diffX = changedRIGHT - rearLEFT;
									Logger.Info("diffX = " + diffX.ToString());
									if (diffX < 0)
									{
										diffX = 0;
									}
									for (int t2 = 0; t2 < alignedList.Count; t2++)
									{
										int groupRight = -10000;
										for (int u2 = 0; u2 < SeparateList[alignedList[t2]].Count; u2++)
										{
											if (readDeviceLayoutList.DEVICE_LIST[SeparateList[alignedList[t2]][u2]].RIGHT > groupRight)
											{
												groupRight = readDeviceLayoutList.DEVICE_LIST[SeparateList[alignedList[t2]][u2]].RIGHT;
											}
										}
										// Aligned runs that lie wholly left of the changed box are
										// marked -1 and stay where they are.
										if (groupRight < changedLEFT)
										{
											alignedList[t2] = -1;
										}
									}
									for (int v2 = 0; v2 < readDeviceLayoutList.DEVICE_LIST.Count; v2++)
									{
										bool inMovedGroup = false;
										for (int w2 = 0; w2 < SeparateList[rearDeviceIndex].Count; w2++)
										{
											if (v2 == SeparateList[rearDeviceIndex][w2])
											{
												inMovedGroup = true;
												break;
											}
										}
										for (int w2 = 0; w2 < alignedList.Count; w2++)
										{
											if (alignedList[w2] != -1)
											{
												for (int x2 = 0; x2 < SeparateList[alignedList[w2]].Count; x2++)
												{
													if (v2 == SeparateList[alignedList[w2]][x2])
													{
														inMovedGroup = true;
														break;
													}
												}
												if (inMovedGroup)
												{
													break;
												}
											}
										}
										if (inMovedGroup)
										{
											readDeviceLayoutList.DEVICE_LIST[v2].LEFT = readDeviceLayoutList.DEVICE_LIST[v2].LEFT + diffX;
											readDeviceLayoutList.DEVICE_LIST[v2].RIGHT = readDeviceLayoutList.DEVICE_LIST[v2].RIGHT + diffX;
										}
									}
								}
							}
							else
							{
								Logger.Info("TOP");
								// This shift moves the rear run's bottom up to the changed box's
								// top, kept at 0 or less. Example: changed TOP 0 and rear BOTTOM
								// 300 give -300.
								diffY = changedTOP - rearBOTTOM;
								Logger.Info("diffY = " + diffY.ToString());
								if (diffY > 0)
								{
									diffY = 0;
								}
								for (int y2 = 0; y2 < alignedList.Count; y2++)
								{
									int groupTop = 10000;
									for (int z = 0; z < SeparateList[alignedList[y2]].Count; z++)
									{
										if (readDeviceLayoutList.DEVICE_LIST[SeparateList[alignedList[y2]][z]].TOP < groupTop)
										{
											groupTop = readDeviceLayoutList.DEVICE_LIST[SeparateList[alignedList[y2]][z]].TOP;
										}
									}
									// Aligned runs that lie wholly below the changed box are
									// marked -1 and stay where they are.
									if (groupTop > changedBOTTOM)
									{
										alignedList[y2] = -1;
									}
								}
								for (int deviceIndex = 0; deviceIndex < readDeviceLayoutList.DEVICE_LIST.Count; deviceIndex++)
								{
									bool inMovedGroup = false;
									for (int j3 = 0; j3 < SeparateList[rearDeviceIndex].Count; j3++)
									{
										if (deviceIndex == SeparateList[rearDeviceIndex][j3])
										{
											inMovedGroup = true;
											break;
										}
									}
									for (int j3 = 0; j3 < alignedList.Count; j3++)
									{
										if (alignedList[j3] != -1)
										{
											for (int k3 = 0; k3 < SeparateList[alignedList[j3]].Count; k3++)
											{
												if (deviceIndex == SeparateList[alignedList[j3]][k3])
												{
													inMovedGroup = true;
													break;
												}
											}
											if (inMovedGroup)
											{
												break;
											}
										}
									}
									if (inMovedGroup)
									{
										readDeviceLayoutList.DEVICE_LIST[deviceIndex].TOP = readDeviceLayoutList.DEVICE_LIST[deviceIndex].TOP + diffY;
										readDeviceLayoutList.DEVICE_LIST[deviceIndex].BOTTOM = readDeviceLayoutList.DEVICE_LIST[deviceIndex].BOTTOM + diffY;
									}
								}
							}
						}
						else
						{
							Logger.Info("LEFT");
							// This shift moves the rear run's right to the changed box's left,
							// kept at 0 or less.
							diffX = changedLEFT - rearRIGHT;
							Logger.Info("diffX = " + diffX.ToString());
							if (diffX > 0)
							{
								diffX = 0;
							}
							for (int m2 = 0; m2 < alignedList.Count; m2++)
							{
								int groupLeft = 10000;
								for (int l = 0; l < SeparateList[alignedList[m2]].Count; l++)
								{
									if (readDeviceLayoutList.DEVICE_LIST[SeparateList[alignedList[m2]][l]].LEFT < groupLeft)
									{
										groupLeft = readDeviceLayoutList.DEVICE_LIST[SeparateList[alignedList[m2]][l]].LEFT;
									}
								}
								// Aligned runs that lie wholly right of the changed box are marked
								// -1 and stay where they are.
								if (groupLeft > changedRIGHT)
								{
									alignedList[m2] = -1;
								}
							}
							for (int deviceIndex = 0; deviceIndex < readDeviceLayoutList.DEVICE_LIST.Count; deviceIndex++)
							{
								bool inMovedGroup = false;
								for (int n3 = 0; n3 < SeparateList[rearDeviceIndex].Count; n3++)
								{
									if (deviceIndex == SeparateList[rearDeviceIndex][n3])
									{
										inMovedGroup = true;
										break;
									}
								}
								for (int n3 = 0; n3 < alignedList.Count; n3++)
								{
									if (alignedList[n3] != -1)
									{
										for (int o = 0; o < SeparateList[alignedList[n3]].Count; o++)
										{
											if (deviceIndex == SeparateList[alignedList[n3]][o])
											{
												inMovedGroup = true;
												break;
											}
										}
										if (inMovedGroup)
										{
											break;
										}
									}
								}
								if (inMovedGroup)
								{
									readDeviceLayoutList.DEVICE_LIST[deviceIndex].LEFT = readDeviceLayoutList.DEVICE_LIST[deviceIndex].LEFT + diffX;
									readDeviceLayoutList.DEVICE_LIST[deviceIndex].RIGHT = readDeviceLayoutList.DEVICE_LIST[deviceIndex].RIGHT + diffX;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Info("ex = " + ex.Message);
			}
			// The list passed in is returned even after an exception, with whatever changes were
			// made before it.
			Logger.Info(readDeviceLayoutList.ToJson());
			return readDeviceLayoutList;
		}

		/// <summary>
		/// Removes the rectangles of DEVICE_ID from the given list. When more than one device run
		/// remains, the rest is settled by RearrangeDeviceLayout with the first remaining device
		/// selected. Runs are counted by ID changes between neighbouring entries, so A, B, A counts
		/// as three.
		/// </summary>
		public DeviceInformationList GetRemovedLayout(string DEVICE_ID, DeviceInformationList deviceInformationList)
		{
			try
			{
				Logger.Info("DEVICE_ID = " + DEVICE_ID);
				List<DeviceInformation> list = new List<DeviceInformation>();
				list = deviceInformationList.DEVICE_LIST;
				list.RemoveAll((DeviceInformation x) => x.DEVICE_ID.Equals(DEVICE_ID));
				DeviceInformationList removedLayout = null;
				removedLayout = new DeviceInformationList(list, null, null);
				int totalCount = 0;
				string targetDeviceId = "";
				for (int i = 0; i < removedLayout.DEVICE_LIST.Count; i++)
				{
					if (string.IsNullOrEmpty(targetDeviceId))
					{
						targetDeviceId = removedLayout.DEVICE_LIST[i].DEVICE_ID;
						totalCount++;
					}
					else if (!targetDeviceId.Equals(removedLayout.DEVICE_LIST[i].DEVICE_ID))
					{
						targetDeviceId = removedLayout.DEVICE_LIST[i].DEVICE_ID;
						totalCount++;
					}
				}
				if (totalCount > 1)
				{
					removedLayout = Instance.RearrangeDeviceLayout(removedLayout, removedLayout, null);
				}
				Logger.Info(removedLayout.ToJson());
				return removedLayout;
			}
			catch (Exception ex)
			{
				Logger.Info("ex = " + ex.Message);
			}
			return null;
		}

		/// <summary>
		/// Finds where the changed device (SecondDeviceId) touches the base device (FirstDeviceId)
		/// and returns four ints: the pinned edge of the changed box, how the anchor is chosen, and
		/// the anchor's X and Y. All four stay -1 when the two do not touch. The first contact
		/// found fills the entry. A later contact on a perpendicular side passes a corner code from
		/// 10 to 13 and that corner's coordinates to ListExtension.Set.
		/// </summary>
		private static List<int> CheckBasePosition(List<DeviceInformation> readDeviceLayoutList, string FirstDeviceId, string SecondDeviceId, int ChangedDeviceDirection)
		{
			List<int> BaseXY = new List<int>();
			BaseXY.Add(-1);
			BaseXY.Add(-1);
			BaseXY.Add(-1);
			BaseXY.Add(-1);
			try
			{
				List<DeviceInformation> TargetGridList = new List<DeviceInformation>();
				List<DeviceInformation> SelectedGridList = new List<DeviceInformation>();
				for (int i = 0; i < readDeviceLayoutList.Count; i++)
				{
					if (FirstDeviceId.Equals(readDeviceLayoutList[i].DEVICE_ID))
					{
						TargetGridList.Add(readDeviceLayoutList[i]);
					}
					else if (SecondDeviceId.Equals(readDeviceLayoutList[i].DEVICE_ID))
					{
						SelectedGridList.Add(readDeviceLayoutList[i]);
					}
				}
				for (int j = 0; j < SelectedGridList.Count; j++)
				{
					int SecondLeft;
					int SecondTop;
					int SecondRight;
					int SecondBottom;
					var varribox2 = SelectedGridList[j].GetLTRB();
					SecondLeft = varribox2.Item1;
					SecondTop = varribox2.Item2;
					SecondRight = varribox2.Item3;
					SecondBottom = varribox2.Item4;
					for (int k = 0; k < TargetGridList.Count; k++)
					{
						int FirstLeft;
						int FirstTop;
						int FirstRight;
						int FirstBottom;
						var varribox = TargetGridList[k].GetLTRB();
						FirstLeft = varribox.Item1;
						FirstTop = varribox.Item2;
						FirstRight = varribox.Item3;
						FirstBottom = varribox.Item4;
						// Here the changed rectangle's right edge meets the base's left edge
						// within 0.1 and they overlap vertically, so the right edge is pinned (2).
						// Equal bottoms or tops pin that edge. A changed rectangle inside the
						// base's span pins its centre (1). One that sticks out on one side pins
						// its edge that lies inside. One that covers the base pins its centre if
						// that falls inside the base, otherwise the base edge on the side it
						// overhangs more. Example: changed 0..2000 against base 500..1000 gives 12
						// with anchor 1000.
						if (SecondRight - 0.1 < FirstLeft && SecondRight + 0.1 > FirstLeft && SecondBottom >= FirstTop - 0.1 && SecondTop <= FirstBottom + 0.1)
						{
							if (BaseXY[0] == -1)
							{
								BaseXY[0] = 2;
								BaseXY[2] = SecondRight;
								if (SecondBottom == FirstBottom)
								{
									BaseXY[3] = SecondBottom;
									BaseXY[1] = 2;
								}
								else if (SecondTop == FirstTop)
								{
									BaseXY[3] = SecondTop;
									BaseXY[1] = 0;
								}
								else if (SecondBottom < FirstBottom && SecondTop > FirstTop)
								{
									BaseXY[3] = (SecondTop + SecondBottom) / 2;
									BaseXY[1] = 1;
								}
								else if (SecondBottom > FirstBottom && SecondTop > FirstTop)
								{
									BaseXY[3] = SecondTop;
									BaseXY[1] = 0;
								}
								else if (SecondBottom < FirstBottom && SecondTop < FirstTop)
								{
									BaseXY[3] = SecondBottom;
									BaseXY[1] = 2;
								}
								else if (SecondBottom > FirstBottom && SecondTop < FirstTop)
								{
									if ((SecondBottom + SecondTop) / 2 > FirstTop && (SecondBottom + SecondTop) / 2 < FirstBottom)
									{
										BaseXY[3] = (SecondBottom + SecondTop) / 2;
										BaseXY[1] = 11;
									}
									else if (SecondBottom - FirstBottom > FirstTop - SecondTop)
									{
										BaseXY[3] = FirstBottom;
										BaseXY[1] = 12;
									}
									else
									{
										BaseXY[3] = FirstTop;
										BaseXY[1] = 10;
									}
								}
							}
							else if (BaseXY[0] == 1)
							{
								MultiControlApp.Util.ListExtension.Set<int>(BaseXY, 11, 3, SecondRight, SecondTop);
							}
							else if (BaseXY[0] == 3)
							{
								MultiControlApp.Util.ListExtension.Set<int>(BaseXY, 12, 3, SecondRight, SecondBottom);
							}
						}
						// The same rules apply when the changed rectangle's left edge meets the
						// base's right edge; the left edge is pinned (0).
						if (SecondLeft - 0.1 < FirstRight && SecondLeft + 0.1 > FirstRight && SecondBottom >= FirstTop - 0.1 && SecondTop <= FirstBottom + 0.1)
						{
							if (BaseXY[0] == -1)
							{
								BaseXY[0] = 0;
								BaseXY[2] = SecondLeft;
								if (SecondBottom == FirstBottom)
								{
									BaseXY[3] = SecondBottom;
									BaseXY[1] = 2;
								}
								else if (SecondTop == FirstTop)
								{
									BaseXY[3] = SecondTop;
									BaseXY[1] = 0;
								}
								else if (SecondBottom < FirstBottom && SecondTop > FirstTop)
								{
									BaseXY[3] = (SecondTop + SecondBottom) / 2;
									BaseXY[1] = 1;
								}
								else if (SecondBottom > FirstBottom && SecondTop > FirstTop)
								{
									BaseXY[3] = SecondTop;
									BaseXY[1] = 0;
								}
								else if (SecondBottom < FirstBottom && SecondTop < FirstTop)
								{
									BaseXY[3] = SecondBottom;
									BaseXY[1] = 2;
								}
								else if (SecondBottom > FirstBottom && SecondTop < FirstTop)
								{
									if ((SecondBottom + SecondTop) / 2 > FirstTop && (SecondBottom + SecondTop) / 2 < FirstBottom)
									{
										BaseXY[3] = (SecondBottom + SecondTop) / 2;
										BaseXY[1] = 11;
									}
									else if (SecondBottom - FirstBottom > FirstTop - SecondTop)
									{
										BaseXY[3] = FirstBottom;
										BaseXY[1] = 12;
									}
									else
									{
										BaseXY[3] = FirstTop;
										BaseXY[1] = 10;
									}
								}
							}
							else if (BaseXY[0] == 1)
							{
								MultiControlApp.Util.ListExtension.Set<int>(BaseXY, 10, 3, SecondLeft, SecondTop);
							}
							else if (BaseXY[0] == 3)
							{
								MultiControlApp.Util.ListExtension.Set<int>(BaseXY, 13, 3, SecondLeft, SecondBottom);
							}
						}
						// Vertical contact: the changed rectangle's top meets the base's bottom,
						// so its top edge is pinned (1). The X anchor is chosen by the same rules
						// along the horizontal spans.
						if (SecondTop - 0.1 < FirstBottom && SecondTop + 0.1 > FirstBottom && SecondRight >= FirstLeft - 0.1 && SecondLeft <= FirstRight + 0.1)
						{
							if (BaseXY[0] == -1)
							{
								BaseXY[0] = 1;
								BaseXY[3] = SecondTop;
								if (SecondLeft == FirstLeft)
								{
									BaseXY[2] = SecondLeft;
									BaseXY[1] = 0;
								}
								else if (SecondRight == FirstRight)
								{
									BaseXY[2] = SecondRight;
									BaseXY[1] = 2;
								}
								else if (SecondRight < FirstRight && SecondLeft > FirstLeft)
								{
									BaseXY[2] = (SecondRight + SecondLeft) / 2;
									BaseXY[1] = 1;
								}
								else if (SecondRight > FirstRight && SecondLeft > FirstLeft)
								{
									BaseXY[2] = SecondLeft;
									BaseXY[1] = 0;
								}
								else if (SecondRight < FirstRight && SecondLeft < FirstLeft)
								{
									BaseXY[2] = SecondRight;
									BaseXY[1] = 2;
								}
								else if (SecondRight > FirstRight && SecondLeft < FirstLeft)
								{
									if ((SecondLeft + SecondRight) / 2 > FirstLeft && (SecondLeft + SecondRight) / 2 < FirstRight)
									{
										BaseXY[2] = (SecondLeft + SecondRight) / 2;
										BaseXY[1] = 11;
									}
									else if (SecondRight - FirstRight > FirstLeft - SecondLeft)
									{
										BaseXY[2] = FirstRight;
										BaseXY[1] = 12;
									}
									else
									{
										BaseXY[2] = FirstLeft;
										BaseXY[1] = 10;
									}
								}
							}
							else if (BaseXY[0] == 0)
							{
								MultiControlApp.Util.ListExtension.Set<int>(BaseXY, 10, 3, SecondLeft, SecondTop);
							}
							else if (BaseXY[0] == 2)
							{
								MultiControlApp.Util.ListExtension.Set<int>(BaseXY, 11, 3, SecondRight, SecondTop);
							}
						}
						// The changed rectangle's bottom meets the base's top, so its bottom edge
						// is pinned (3), with the X anchor chosen in the same way.
						if (SecondBottom - 0.1 < FirstTop && SecondBottom + 0.1 > FirstTop && SecondRight >= FirstLeft - 0.1 && SecondLeft <= FirstRight + 0.1)
						{
							if (BaseXY[0] == -1)
							{
								BaseXY[0] = 3;
								BaseXY[3] = SecondBottom;
								if (SecondLeft == FirstLeft)
								{
									BaseXY[2] = SecondLeft;
									BaseXY[1] = 0;
								}
								else if (SecondRight == FirstRight)
								{
									BaseXY[2] = SecondRight;
									BaseXY[1] = 2;
								}
								else if (SecondRight < FirstRight && SecondLeft > FirstLeft)
								{
									BaseXY[2] = (SecondRight + SecondLeft) / 2;
									BaseXY[1] = 1;
								}
								else if (SecondRight > FirstRight && SecondLeft > FirstLeft)
								{
									BaseXY[2] = SecondLeft;
									BaseXY[1] = 0;
								}
								else if (SecondRight < FirstRight && SecondLeft < FirstLeft)
								{
									BaseXY[2] = SecondRight;
									BaseXY[1] = 2;
								}
								else if (SecondRight > FirstRight && SecondLeft < FirstLeft)
								{
									if ((SecondLeft + SecondRight) / 2 > FirstLeft && (SecondLeft + SecondRight) / 2 < FirstRight)
									{
										BaseXY[2] = (SecondLeft + SecondRight) / 2;
										BaseXY[1] = 11;
									}
									else if (SecondRight - FirstRight > FirstLeft - SecondLeft)
									{
										BaseXY[2] = FirstRight;
										BaseXY[1] = 12;
									}
									else
									{
										BaseXY[2] = FirstLeft;
										BaseXY[1] = 10;
									}
								}
							}
							else if (BaseXY[0] == 0)
							{
								MultiControlApp.Util.ListExtension.Set<int>(BaseXY, 13, 3, SecondLeft, SecondBottom);
							}
							else if (BaseXY[0] == 2)
							{
								MultiControlApp.Util.ListExtension.Set<int>(BaseXY, 12, 3, SecondRight, SecondBottom);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Info("ex = " + ex.Message);
			}
			for (int l = 0; l < BaseXY.Count; l++)
			{
				if (l == 0)
				{
					Logger.Info("BaseXY[0] => changed 기준 base 방향 = " + BaseXY[l].ToString());
				}
				else if (l == 1)
				{
					Logger.Info("BaseXY[1] => 0 작은 쪽 1 중간 2 큰 쪽 = " + BaseXY[l].ToString());
				}
				else
				{
					Logger.Info(l.ToString() + " / " + BaseXY[l].ToString());
				}
			}
			return BaseXY;
		}

		/// <summary>
		/// Returns two device IDs that touch the changed device's bounding box edge to edge. Slot 0
		/// holds the neighbour on the leading side of the direction, and slot 1 the neighbour on
		/// the trailing side, which SetDevicePositionByBaseInfo may push. Only devices passing
		/// IsAlignedTwoDevices are considered, and each edge must match exactly. A later match
		/// overwrites an earlier one, and an empty string means no neighbour was found.
		/// </summary>
		private List<string> CheckBaseAlignedDEVICE_ID(List<DeviceInformation> device_list, string DEVICE_ID, int changedDeviceDirection)
		{
			List<string> BaseAlignedDEVICE_ID = new List<string>();
			BaseAlignedDEVICE_ID.Add("");
			BaseAlignedDEVICE_ID.Add("");
			List<DeviceInformation> ReaDeviceLayoutList = new List<DeviceInformation>();
			int FrontLeft = 10000;
			int FrontRight = -10000;
			int FrontTop = 10000;
			int FrontBottom = -10000;
			try
			{
				for (int j = 0; j < device_list.Count; j++)
				{
					if (DEVICE_ID.Equals(device_list[j].DEVICE_ID))
					{
						ReaDeviceLayoutList.Add(device_list[j]);
						if (device_list[j].LEFT < FrontLeft)
						{
							FrontLeft = device_list[j].LEFT;
						}
						if (device_list[j].RIGHT > FrontRight)
						{
							FrontRight = device_list[j].RIGHT;
						}
						if (device_list[j].TOP < FrontTop)
						{
							FrontTop = device_list[j].TOP;
						}
						if (device_list[j].BOTTOM > FrontBottom)
						{
							FrontBottom = device_list[j].BOTTOM;
						}
					}
				}
				for (int i = 0; i < device_list.Count; i++)
				{
					if (!device_list[i].DEVICE_ID.Equals(DEVICE_ID) && LayoutManager.IsAlignedTwoDevices(new List<DeviceInformation>
					{
						device_list[i]
					}, ReaDeviceLayoutList, 0.0, 0.0))
					{
						// Directions 0 and 50 take the right neighbour into slot 0 and the left
						// one into slot 1. Directions 1 and 51 use below and above, 2 and 52 use
						// left and right, and 3 and 53 use above and below.
						if (changedDeviceDirection == 0 || changedDeviceDirection == 50)
						{
							if (FrontRight == device_list[i].LEFT)
							{
								BaseAlignedDEVICE_ID[0] = device_list[i].DEVICE_ID;
							}
							if (FrontLeft == device_list[i].RIGHT)
							{
								BaseAlignedDEVICE_ID[1] = device_list[i].DEVICE_ID;
							}
						}
						else if (changedDeviceDirection == 1 || changedDeviceDirection == 51)
						{
							if (FrontBottom == device_list[i].TOP)
							{
								BaseAlignedDEVICE_ID[0] = device_list[i].DEVICE_ID;
							}
							if (FrontTop == device_list[i].BOTTOM)
							{
								BaseAlignedDEVICE_ID[1] = device_list[i].DEVICE_ID;
							}
						}
						else if (changedDeviceDirection == 2 || changedDeviceDirection == 52)
						{
							if (FrontLeft == device_list[i].RIGHT)
							{
								BaseAlignedDEVICE_ID[0] = device_list[i].DEVICE_ID;
							}
							if (FrontRight == device_list[i].LEFT)
							{
								BaseAlignedDEVICE_ID[1] = device_list[i].DEVICE_ID;
							}
						}
						else if (changedDeviceDirection == 3 || changedDeviceDirection == 53)
						{
							if (FrontTop == device_list[i].BOTTOM)
							{
								BaseAlignedDEVICE_ID[0] = device_list[i].DEVICE_ID;
							}
							if (FrontBottom == device_list[i].TOP)
							{
								BaseAlignedDEVICE_ID[1] = device_list[i].DEVICE_ID;
							}
						}
						else if (changedDeviceDirection == 10 || changedDeviceDirection == 60)
						{
							// Corner directions check both axes. 10 and 60 fill slot 0 from below
							// or right and slot 1 from above or left. 11 and 61 use below or left,
							// then above or right. 12 and 62 use above or left, then below or
							// right. 13 and 63 use above or right, then below or left. 14 works
							// like 1, and 15 like 0.
							if (FrontBottom == device_list[i].TOP)
							{
								BaseAlignedDEVICE_ID[0] = device_list[i].DEVICE_ID;
							}
							if (FrontRight == device_list[i].LEFT)
							{
								BaseAlignedDEVICE_ID[0] = device_list[i].DEVICE_ID;
							}
							if (FrontTop == device_list[i].BOTTOM)
							{
								BaseAlignedDEVICE_ID[1] = device_list[i].DEVICE_ID;
							}
							if (FrontLeft == device_list[i].RIGHT)
							{
								BaseAlignedDEVICE_ID[1] = device_list[i].DEVICE_ID;
							}
						}
						else if (changedDeviceDirection == 11 || changedDeviceDirection == 61)
						{
							if (FrontBottom == device_list[i].TOP)
							{
								BaseAlignedDEVICE_ID[0] = device_list[i].DEVICE_ID;
							}
							if (FrontLeft == device_list[i].RIGHT)
							{
								BaseAlignedDEVICE_ID[0] = device_list[i].DEVICE_ID;
							}
							if (FrontTop == device_list[i].BOTTOM)
							{
								BaseAlignedDEVICE_ID[1] = device_list[i].DEVICE_ID;
							}
							if (FrontRight == device_list[i].LEFT)
							{
								BaseAlignedDEVICE_ID[1] = device_list[i].DEVICE_ID;
							}
						}
						else if (changedDeviceDirection == 12 || changedDeviceDirection == 62)
						{
							if (FrontTop == device_list[i].BOTTOM)
							{
								BaseAlignedDEVICE_ID[0] = device_list[i].DEVICE_ID;
							}
							if (FrontLeft == device_list[i].RIGHT)
							{
								BaseAlignedDEVICE_ID[0] = device_list[i].DEVICE_ID;
							}
							if (FrontBottom == device_list[i].TOP)
							{
								BaseAlignedDEVICE_ID[1] = device_list[i].DEVICE_ID;
							}
							if (FrontRight == device_list[i].LEFT)
							{
								BaseAlignedDEVICE_ID[1] = device_list[i].DEVICE_ID;
							}
						}
						else if (changedDeviceDirection == 13 || changedDeviceDirection == 63)
						{
							if (FrontTop == device_list[i].BOTTOM)
							{
								BaseAlignedDEVICE_ID[0] = device_list[i].DEVICE_ID;
							}
							if (FrontRight == device_list[i].LEFT)
							{
								BaseAlignedDEVICE_ID[0] = device_list[i].DEVICE_ID;
							}
							if (FrontBottom == device_list[i].TOP)
							{
								BaseAlignedDEVICE_ID[1] = device_list[i].DEVICE_ID;
							}
							if (FrontLeft == device_list[i].RIGHT)
							{
								BaseAlignedDEVICE_ID[1] = device_list[i].DEVICE_ID;
							}
						}
						else if (changedDeviceDirection == 14)
						{
							if (FrontBottom == device_list[i].TOP)
							{
								BaseAlignedDEVICE_ID[0] = device_list[i].DEVICE_ID;
							}
							if (FrontTop == device_list[i].BOTTOM)
							{
								BaseAlignedDEVICE_ID[1] = device_list[i].DEVICE_ID;
							}
						}
						else if (changedDeviceDirection == 15)
						{
							if (FrontRight == device_list[i].LEFT)
							{
								BaseAlignedDEVICE_ID[0] = device_list[i].DEVICE_ID;
							}
							if (FrontLeft == device_list[i].RIGHT)
							{
								BaseAlignedDEVICE_ID[1] = device_list[i].DEVICE_ID;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Info("ex = " + ex.Message);
			}
			for (int k = 0; k < BaseAlignedDEVICE_ID.Count; k++)
			{
				Logger.Info(k.ToString() + " / " + BaseAlignedDEVICE_ID[k]);
			}
			return BaseAlignedDEVICE_ID;
		}

		/// <summary>
		/// Repositions a device whose display info changed or that has just connected. It finds how
		/// the device sits against this device, or failing that how it is positioned, and picks the
		/// neighbour IDs and the anchor. It then either restores the previous layout or places the
		/// device with SetDevicePositionByBaseInfo. Finally it runs RearrangeDeviceLayout twice:
		/// once targeting the changed device's rectangles and once on the whole layout.
		/// </summary>
		public DeviceInformationList RearrangeDeviceLayout_new(DeviceInformationList readDeviceLayoutList, DeviceInformationList changedDeviceLayout, DeviceInformationList CurrentDeviceLayoutList = null)
		{
			try
			{
				Logger.Info("");
				this.InitializeRearrangeParameter_new();

				int aligned_direction = -1;
				aligned_direction = LayoutManagerUtil.CheckAlignedDirection_new(readDeviceLayoutList.DEVICE_LIST, this.MyselfDeviceInfomation.DEVICE_ID, changedDeviceLayout.DEVICE_LIST[0].DEVICE_ID);
				bool isAligned = true;
				if (aligned_direction == -1)
				{
					isAligned = false;
					aligned_direction = LayoutManagerUtil.CheckPositionedDirection(readDeviceLayoutList.DEVICE_LIST, this.MyselfDeviceInfomation.DEVICE_ID, changedDeviceLayout.DEVICE_LIST[0].DEVICE_ID);
				}
				List<int> BaseXY = new List<int>();
				List<string> BaseAlignedDeviceId = new List<string>();
				BaseAlignedDeviceId = CheckBaseAlignedDEVICE_ID(readDeviceLayoutList.DEVICE_LIST, changedDeviceLayout.DEVICE_LIST[0].DEVICE_ID, aligned_direction);
				if (isAligned)
					BaseXY = CheckBasePosition(readDeviceLayoutList.DEVICE_LIST, this.MyselfDeviceInfomation.DEVICE_ID, changedDeviceLayout.DEVICE_LIST[0].DEVICE_ID, aligned_direction);
				else
					BaseXY = CheckBasePosition(readDeviceLayoutList.DEVICE_LIST, BaseAlignedDeviceId[0], changedDeviceLayout.DEVICE_LIST[0].DEVICE_ID, aligned_direction);

				// No current layout means the device changed its info. If the layout without the
				// changed device equals PreviousLayoutList without it, and the device's size
				// matches the saved one, the saved layout is swapped back in and the current one
				// becomes the saved one. Otherwise the current layout is saved and the device is
				// placed again.
				if (CurrentDeviceLayoutList == null)
				{
					Logger.Info("Case 1 - device info 변경");
					bool isLastList = false;
					bool isFirstList = false;
					if (this.PreviousLayoutList == null)
					{
						this.PreviousLayoutList = new DeviceInformationList(readDeviceLayoutList.ToJson());
						isLastList = true;
						Logger.Info("Filled PreviousLayoutList");
					}

					if (!isLastList)
					{
						Logger.Info(this.PreviousLayoutList.ToJson());
						Logger.Info(readDeviceLayoutList.ToJson());
						// Both layouts are compared after GetRemovedLayout takes out the changed
						// device, each time on a list rebuilt from JSON. Then the device's
						// incoming sizes are compared with its sizes in PreviousLayoutList.
						if (LayoutManagerUtil.IsTotallySameDeviceLayout(GetRemovedLayout(changedDeviceLayout.DEVICE_LIST[0].DEVICE_ID, new DeviceInformationList(this.PreviousLayoutList.ToJson())), GetRemovedLayout(changedDeviceLayout.DEVICE_LIST[0].DEVICE_ID, new DeviceInformationList(readDeviceLayoutList.ToJson()))) && IsSameSize(changedDeviceLayout.DEVICE_LIST, this.PreviousLayoutList.DEVICE_LIST.FindAll((DeviceInformation x) => x.DEVICE_ID.Equals(changedDeviceLayout.DEVICE_LIST[0].DEVICE_ID))))
						{
							Logger.Info("Apply PreviousLayoutList");
							DeviceInformationList swapTemp = new DeviceInformationList(readDeviceLayoutList.ToJson());
							readDeviceLayoutList = new DeviceInformationList(this.PreviousLayoutList.ToJson());
							this.PreviousLayoutList = new DeviceInformationList(swapTemp.ToJson());
							isFirstList = true;
						}
					}

					if (!isFirstList)
					{
						this.PreviousLayoutList = new DeviceInformationList(readDeviceLayoutList.ToJson());

						Logger.Info("Not Apply PreviousLayoutList");
						readDeviceLayoutList = this.SetDevicePositionByBaseInfo(readDeviceLayoutList, changedDeviceLayout, BaseXY, BaseAlignedDeviceId, aligned_direction, -1);
					}
					this.SkipOneTimeToResetPreviousLayoutList = true;
				}
				else if (CurrentDeviceLayoutList != null)
				{
					// A current layout means the device is connecting. If the device is not in
					// readDeviceLayoutList it is appended by UpdateLayoutFromDisplayInfo;
					// otherwise it is placed at its old index within CurrentDeviceLayoutList.
					Logger.Info("Case 2 - 연결");
					int changedDeviceIndex = -1;
					for (int j = 0; j < readDeviceLayoutList.DEVICE_LIST.Count; j++)
					{
						if (changedDeviceLayout.DEVICE_LIST[0].DEVICE_ID.Equals(readDeviceLayoutList.DEVICE_LIST[j].DEVICE_ID))
						{
							changedDeviceIndex = j;
							break;
						}
					}
					if (changedDeviceIndex == -1)
					{
						Logger.Info("changedDeviceIndex = -1, device would be set default position");
						readDeviceLayoutList = this.UpdateLayoutFromDisplayInfo(changedDeviceLayout, null);
					}
					else
						readDeviceLayoutList = this.SetDevicePositionByBaseInfo(CurrentDeviceLayoutList, changedDeviceLayout, BaseXY, BaseAlignedDeviceId, aligned_direction, changedDeviceIndex);
				}


				bool changedFlag = false;
				List<int> selectedGridIndexList = new List<int>();
				if (readDeviceLayoutList != null)
				{
					for (int k = 0; k < readDeviceLayoutList.DEVICE_LIST.Count; k++)
					{
						if (readDeviceLayoutList.DEVICE_LIST[k].DEVICE_ID.Equals(changedDeviceLayout.DEVICE_LIST[0].DEVICE_ID))
						{
							selectedGridIndexList.Add(k);
						}
					}
				}
				// The first pass targets the changed device's indexes. The second runs with no
				// explicit target, so the layout's first device becomes the selection.
				readDeviceLayoutList = this.RearrangeDeviceLayout(readDeviceLayoutList, readDeviceLayoutList, selectedGridIndexList);
				if (!changedFlag)
				{
					readDeviceLayoutList = this.RearrangeDeviceLayout(readDeviceLayoutList, readDeviceLayoutList, null);
				}
				Logger.Info(readDeviceLayoutList.ToJson());
			}
			catch (Exception ex)
			{
				Logger.Info("ex = " + ex.Message);
			}
			return readDeviceLayoutList;
		}

		/// <summary>
		/// Clears only movePathList and deviceCount. RearrangeDeviceLayout resets the rest of the
		/// search state itself.
		/// </summary>
		private void InitializeRearrangeParameter_new()
		{
			this.movePathList.Clear();
			this.deviceCount = 0;
		}

		/// <summary>
		/// If the incoming device is already in CurrentDeviceLayoutList, it is handled as an info
		/// change with no current layout passed; otherwise it is handled as a new connection with
		/// the current layout as the base. Only the ID of the first incoming entry is checked.
		/// </summary>
		public DeviceInformationList RepositionDeviceLayout(DeviceInformationList readDeviceLayoutList, DeviceInformationList CurrentDeviceLayoutList, DeviceInformationList deviceInformationList)
		{
			Logger.Info("");
			try
			{
				this.InitializeRearrangeParameter_new();
				bool isHasCurrentDevice = false;

				for (int i = 0; i < CurrentDeviceLayoutList.DEVICE_LIST.Count; i++)
				{
					if (CurrentDeviceLayoutList.DEVICE_LIST[i].DEVICE_ID.Equals(deviceInformationList.DEVICE_LIST[0].DEVICE_ID))
						isHasCurrentDevice = true;
				}
				if (isHasCurrentDevice)
				{
					readDeviceLayoutList = this.RearrangeDeviceLayout_new(readDeviceLayoutList, deviceInformationList);
				}
				else
				{

					readDeviceLayoutList = this.RearrangeDeviceLayout_new(readDeviceLayoutList, deviceInformationList, CurrentDeviceLayoutList);
				}
			}
			catch (Exception ex)
			{
				Logger.Info("ex = " + ex.Message);
			}
			return readDeviceLayoutList;
		}

		/// <summary>
		/// Like RemoveDevice, but the stored layout is read even when a list is passed. While
		/// devices remain connected, the remainder always goes through RearrangeDeviceLayout,
		/// selecting its first device.
		/// </summary>
		public DeviceInformationList RemoveDevice_new(string deviceID, DeviceInformationList deviceInformationList = null)
		{
			try
			{
				DeviceInformationList storedLayout = this.ReadLayoutJsonFile(true);

				List<DeviceInformation> list = new List<DeviceInformation>();
				if (deviceInformationList == null && storedLayout != null)
				{
					list = storedLayout.DEVICE_LIST;
				}
				else
				{
					list = deviceInformationList?.DEVICE_LIST;
				}

				if (list != null)
				{
					list.RemoveAll((DeviceInformation x) => x.DEVICE_ID.Equals(deviceID));
				}

				DeviceInformationList removedLayout = null;
				if (McfAgent.Instance.connectedDevices.Count == 0)
				{
					list.RemoveAll((DeviceInformation x) => !x.DEVICE_ID.Equals(this.MyselfDeviceInfomation.DEVICE_ID));
					removedLayout = new DeviceInformationList(list, null, null);
				}
				else
					removedLayout = this.RearrangeDeviceLayout(new DeviceInformationList(list, null, null), null, null);
				return removedLayout;
			}
			catch (Exception ex)
			{
				Logger.Info("ex = " + ex.Message);
			}
			return null;
		}

		/// <summary>
		/// True when readDeviceLayoutList equals CurrentDeviceLayoutList plus the incoming device.
		/// The counts must add up, the read layout without the incoming device must match the
		/// current one entry by entry, and each read rectangle of the incoming device must match
		/// some incoming rectangle through SameByDiff, given their LEFT and TOP differences. It
		/// stays true when either layout is null, and an exception gives false.
		/// </summary>
		public bool IsSameDeviceLayout(DeviceInformationList readDeviceLayoutList, DeviceInformationList CurrentDeviceLayoutList, DeviceInformationList deviceInformationList)
		{
			bool result = true;
			try
			{
				if (readDeviceLayoutList != null && CurrentDeviceLayoutList != null)
				{
					if (readDeviceLayoutList.DEVICE_LIST.Count != CurrentDeviceLayoutList.DEVICE_LIST.Count + deviceInformationList.DEVICE_LIST.Count)
					{
						return false;
					}

					DeviceInformationList diffDeviceInformationList = this.RemoveDevice_new(deviceInformationList.DEVICE_LIST[0].DEVICE_ID, new DeviceInformationList(readDeviceLayoutList.ToJson()));
					bool isDifferentPart = true;
					if (diffDeviceInformationList != null)
					{
						for (int i = 0; i < diffDeviceInformationList.DEVICE_LIST.Count; i++)
						{
							if (diffDeviceInformationList.DEVICE_LIST[i].NotSame(CurrentDeviceLayoutList.DEVICE_LIST[i]))
							{
								isDifferentPart = false;
								break;
							}
						}
					}
					if (isDifferentPart)
					{
						for (int j = 0; j < readDeviceLayoutList.DEVICE_LIST.Count; j++)
						{
							if (readDeviceLayoutList.DEVICE_LIST[j].DEVICE_ID.Equals(deviceInformationList.DEVICE_LIST[0].DEVICE_ID))
							{
								bool changedPartFound = false;
								for (int k = 0; k < deviceInformationList.DEVICE_LIST.Count; k++)
								{
									int leftDiff = readDeviceLayoutList.DEVICE_LIST[j].LEFT - deviceInformationList.DEVICE_LIST[k].LEFT;
									int topDiff = readDeviceLayoutList.DEVICE_LIST[j].TOP - deviceInformationList.DEVICE_LIST[k].TOP;
									if (readDeviceLayoutList.DEVICE_LIST[j].SameByDiff(deviceInformationList.DEVICE_LIST[k], leftDiff, topDiff))
									{
										changedPartFound = true;
										break;
									}
								}
								if (!changedPartFound)
								{
									result = false;
									break;
								}
							}
						}
					}
					else
					{
						result = false;
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Info("ex = " + ex.Message);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Calls UpdateLayoutFromDisplayInfo, saves the result again with the SaveOthers flag,
		/// copies From over when an incoming list exists, and refreshes the cross areas only when
		/// NeedSetDeviceList is set.
		/// </summary>
		public DeviceInformationList UpdateLayoutFromDisplayInfo_new(DeviceInformationList deviceInformationList, bool NeedSetDeviceList = false, bool SaveOthers = false)
		{
			try
			{
				DeviceInformationList newDeviceInformationList = this.UpdateLayoutFromDisplayInfo(deviceInformationList, null);
				newDeviceInformationList = AppDataSerializer.SaveLayoutJsonFile(newDeviceInformationList, true, SaveOthers, false);
				if (deviceInformationList != null)
					newDeviceInformationList.From = deviceInformationList.From;
				if (NeedSetDeviceList)
					Instance.SetDeviceList(newDeviceInformationList.DEVICE_LIST);
				this.CheckWidthAndHeight(newDeviceInformationList.DEVICE_LIST, "newDeviceInformationList");
				return newDeviceInformationList;
			}
			catch (Exception ex)
			{
				Logger.Info("ex = " + ex.Message);
			}
			return null;
		}

		/// <summary>
		/// Discards the read layout, returning null, when it lacks this device. It also discards it
		/// when a connected device is missing from it and that device is either the incoming one or
		/// present in the stored layout file; a connected device missing from both is accepted. In
		/// a kept layout, this device's entries without ROTATION take it from the OrderedSMLayout
		/// entry with the same DISPLAY_NUMBER.
		/// </summary>
		public DeviceInformationList CheckDeviceIDAndRotationInfo(DeviceInformationList readDeviceLayoutList, DeviceInformationList deviceInformationList)
		{
			try
			{
				if (readDeviceLayoutList.DEVICE_LIST == null)
				{
					readDeviceLayoutList = null;
				}
				else
				{
					bool isSameString = true;
					if (!readDeviceLayoutList.DEVICE_LIST.Exists((DeviceInformation x) => x.DEVICE_ID.Equals(this.MyselfDeviceInfomation.DEVICE_ID)))
					{
						isSameString = false;
					}

					// Keys are compared with string Equals, which matches only a string key with
					// the same text.
					foreach (object obj in MultiControlApp.MCF.McfAgent.Instance.connectedDevices.Keys)
					{
						object DeviceId = obj;
						if (!readDeviceLayoutList.DEVICE_LIST.Exists((DeviceInformation x) => x.DEVICE_ID.Equals(DeviceId)))
						{
							if (deviceInformationList.DEVICE_LIST[0].DEVICE_ID.Equals(DeviceId))
							{
								isSameString = false;
							}
							else
							{
								DeviceInformationList storedLayout = this.ReadLayoutJsonFile(true);
								if (storedLayout != null)
								{
									if (storedLayout.DEVICE_LIST.Exists((DeviceInformation x) => x.DEVICE_ID.Equals(DeviceId)))
									{
										isSameString = false;
									}
								}
							}
						}
					}

					if (!isSameString)
						readDeviceLayoutList = null;
				}
				if (readDeviceLayoutList != null)
                {
					for (int i = 0; i < readDeviceLayoutList.DEVICE_LIST.Count; i++)
					{
						if (readDeviceLayoutList.DEVICE_LIST[i].DEVICE_ID == this.MyselfDeviceInfomation.DEVICE_ID)
						{
							if (readDeviceLayoutList.DEVICE_LIST[i].ROTATION == null)
							{
								int ind = Instance.OrderedSMLayout.DEVICE_LIST.FindIndex((DeviceInformation x) => x.DISPLAY_NUMBER.Equals(readDeviceLayoutList.DEVICE_LIST[i].DISPLAY_NUMBER));
								if (ind != -1)
									readDeviceLayoutList.DEVICE_LIST[i].ROTATION = Instance.OrderedSMLayout.DEVICE_LIST[ind].ROTATION;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Info("ex = " + ex.Message);
			}
			return readDeviceLayoutList;
		}

		/// <summary>
		/// When the read layout holds other devices, it is rearranged around deviceinformation,
		/// this host's current displays, through RearrangeSMLayout. With no other devices the read
		/// layout comes back as it was.
		/// </summary>
		public DeviceInformationList HandleHostDisplayChanged(DeviceInformationList deviceinformation, DeviceInformationList readDeviceLayoutList)
		{
			DeviceInformationList oderedDisplayLayoutOrderInfo = new DeviceInformationList(deviceinformation.ToJson());
			List<DeviceInformation> list = new List<DeviceInformation>();
			if (readDeviceLayoutList != null)
			{
				foreach (DeviceInformation deviceInformation in readDeviceLayoutList.DEVICE_LIST)
				{
					if (!deviceInformation.DEVICE_ID.Equals(MultiController.Instance.MyDeviceID))
						list.Add(deviceInformation);
				}
			}

			DeviceInformationList otherDevicesLayout = new DeviceInformationList(list, null, null);
			if (list.Count == 0)
				otherDevicesLayout = null;
			if (otherDevicesLayout != null)
			{
				if (readDeviceLayoutList != null)
				{
					readDeviceLayoutList = Instance.RearrangeSMLayout(readDeviceLayoutList, oderedDisplayLayoutOrderInfo);
				}
			}

			return readDeviceLayoutList;
		}

		/// <summary>
		/// Finds this device's first rectangle in the layout. If its width equals
		/// MyselfDeviceInfomation's, the layout is returned unchanged. Otherwise the layout is
		/// rebuilt around the current MyselfDeviceInfomation and translated so that this device's
		/// rectangle starts at (0, 0). Only the width is compared, so a change in height alone
		/// passes through unchanged.
		/// </summary>
		public DeviceInformationList CheckHostOrientation(DeviceInformationList deviceinformation)
		{
			try
			{
				if (deviceinformation != null)
				{
					foreach (DeviceInformation deviceInformation in deviceinformation.DEVICE_LIST)
					{
						if (deviceInformation.DEVICE_ID.Equals(MultiController.Instance.MyDeviceID))
						{
							if (deviceInformation.RIGHT - deviceInformation.LEFT == this.MyselfDeviceInfomation.RIGHT - this.MyselfDeviceInfomation.LEFT)
							{
								return deviceinformation;
							}
							
							// The rebuilt layout is translated by this device's new LEFT and TOP.
							// Example: a rectangle at LEFT 500, TOP 200 shifts every entry by
							// (-500, -200). A null result from HandleHostDisplayChanged is
							// returned as null.
							DeviceInformationList deviceInformationListForMy = new DeviceInformationList(new List<DeviceInformation>(), null, null);
							if (deviceInformationListForMy.DEVICE_LIST != null)
							{
								deviceInformationListForMy.DEVICE_LIST.Add(Instance.MyselfDeviceInfomation);
							}
							DeviceInformationList handleDeviceInformationList = this.HandleHostDisplayChanged(deviceInformationListForMy, deviceinformation);
							if (handleDeviceInformationList != null)
							{
								int myNewPosition = 0;
								for (int i = 0; i < handleDeviceInformationList.DEVICE_LIST.Count; i++)
								{
									if (handleDeviceInformationList.DEVICE_LIST[i].DEVICE_ID == MultiController.Instance.MyDeviceID)
									{
										myNewPosition = i;
										break;
									}
								}
								int shiftX = handleDeviceInformationList.DEVICE_LIST[myNewPosition].LEFT;
								int shiftY = handleDeviceInformationList.DEVICE_LIST[myNewPosition].TOP;
								handleDeviceInformationList.DEVICE_LIST.ForEach(delegate (DeviceInformation deviceInformation)
								{
									deviceInformation.Add(-shiftX, -shiftY);
								});
								Logger.Info(handleDeviceInformationList.ToJson() + "**************************************************************");
							}
							return handleDeviceInformationList;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Info("ex = " + ex.Message);
			}
			return deviceinformation;
		}

		/// <summary>
		/// Main handler for a device's display info. The local layout is read and checked; a Left
		/// or Right gesture always rebuilds it by appending the device beside the current layout.
		/// With no usable layout, a new one is built, saved and applied. Otherwise the layout is
		/// compared with the current one plus the incoming device and with that device's own stored
		/// file, repositioned if they differ, and then applied and saved. Exceptions give null.
		/// </summary>
		public DeviceInformationList HandleDeviceInformation(DeviceInformationList deviceInformationList)
		{
			try
			{
				DeviceInformationList readDeviceLayoutList = this.ReadLayoutJsonFile(false);
				
				this.CheckWidthAndHeight(deviceInformationList.DEVICE_LIST, "deviceInformationList");

				if (readDeviceLayoutList != null)
				{
					if (readDeviceLayoutList.DEVICE_LIST.Count != 0)
						readDeviceLayoutList = Instance.CheckDeviceIDAndRotationInfo(readDeviceLayoutList, deviceInformationList);
					else
						readDeviceLayoutList = null;

				}

				Logger.Info(string.Format("***** Gesture Direction ***** - {0}", McfAgent.Instance.gestureDirection));
				if (McfAgent.Instance.gestureDirection == GestureConnector.GestureDirection.Left || McfAgent.Instance.gestureDirection == GestureConnector.GestureDirection.Right)
				{
					readDeviceLayoutList = Instance.UpdateLayoutFromDisplayInfo(deviceInformationList, null);
				}
				if (readDeviceLayoutList == null)
				{
					if (readDeviceLayoutList == null) Logger.Info("readDeviceLayoutList == null");
					readDeviceLayoutList = Instance.UpdateLayoutFromDisplayInfo_new(deviceInformationList, true, true);
				}
				else
				{
					DeviceInformationList currentDeviceLayoutList = this.ReadLayoutJsonFile(true);
					bool isSameDeviceLayout = this.IsSameDeviceLayout(readDeviceLayoutList, currentDeviceLayoutList, deviceInformationList);
					if (isSameDeviceLayout)
					{
						DeviceInformationList cmpLayoutList = new DeviceInformationList(readDeviceLayoutList.ToJson());
						int cmpSize = cmpLayoutList.DEVICE_LIST.Count;
						// Removes every device other than the incoming one and this one, one
						// device per pass through RemoveDevice_new, which also rearranges. This
						// leaves a two-device layout to compare with the incoming device's stored
						// file, and the loop stops once no other device is left.
						for (int i = 0; i < cmpSize; i++)
						{
							string findText = cmpLayoutList.DEVICE_LIST.Find((DeviceInformation x) => !x.DEVICE_ID.Equals(deviceInformationList.DEVICE_LIST[0].DEVICE_ID) && !x.DEVICE_ID.Equals(this.MyselfDeviceInfomation.DEVICE_ID))?.DEVICE_ID;
							if (string.IsNullOrEmpty(findText))
							{
								break;
							}
							if (!findText.Equals(this.MyselfDeviceInfomation.DEVICE_ID))
							{
								cmpLayoutList = Instance.RemoveDevice_new(findText, cmpLayoutList);
							}
						}
						DeviceInformationList cloudLayoutList = this.ReadSpecifiedJsonFile(deviceInformationList.DEVICE_LIST[0].DEVICE_ID);

						if (!LayoutManagerUtil.IsTotallySameDeviceLayout(cmpLayoutList, cloudLayoutList))
						{
							isSameDeviceLayout = false;

							// On a mismatch, the incoming device's entries are replaced by the
							// stored file's entries with the same DISPLAY_NUMBER before the layout
							// is repositioned.
							for (int i = 0; i < readDeviceLayoutList.DEVICE_LIST.Count; i++)
							{
								if (readDeviceLayoutList.DEVICE_LIST[i].DEVICE_ID.Equals(deviceInformationList.DEVICE_LIST[0].DEVICE_ID))
								{
									for (int j = 0; j < cloudLayoutList.DEVICE_LIST.Count; j++)
									{
										if (readDeviceLayoutList.DEVICE_LIST[i].DISPLAY_NUMBER == cloudLayoutList.DEVICE_LIST[j].DISPLAY_NUMBER)
										{
											readDeviceLayoutList.DEVICE_LIST[i] = cloudLayoutList.DEVICE_LIST[j];
										}
									}
								}
							}
						}
					}
					if (!isSameDeviceLayout)
					{
						readDeviceLayoutList = Instance.RepositionDeviceLayout(readDeviceLayoutList, currentDeviceLayoutList, deviceInformationList);
					}
					Instance.SetDeviceList(readDeviceLayoutList.DEVICE_LIST);
					readDeviceLayoutList = AppDataSerializer.SaveLayoutJsonFile(readDeviceLayoutList, true, true, false);
					Instance.CheckWidthAndHeight(readDeviceLayoutList.DEVICE_LIST, "readDeviceLayoutList");
				}
				// From is copied from the incoming list on both paths. The size check that follows
				// only logs its result.
				readDeviceLayoutList.From = deviceInformationList.From;
				if(!Instance.IsSameSize(readDeviceLayoutList.DEVICE_LIST.FindAll((DeviceInformation x) => x.DEVICE_ID.Equals(deviceInformationList.DEVICE_LIST[0].DEVICE_ID)), deviceInformationList.DEVICE_LIST))
					Logger.Info("Size miss matched !!!!!!");
				else
					Logger.Info("Size matched !!!");
				return readDeviceLayoutList;
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Replaces this device's rectangles with those of orderedSMLayout and moves the other
		/// devices so they stay attached. maxMyDeviceX ends as the smallest LEFT of this device's
		/// rectangles and minMyDeviceX as the largest RIGHT; the Y pair and the two ordered-layout
		/// pairs work the same way.
		/// </summary>
		public DeviceInformationList RearrangeSMLayout(DeviceInformationList readDeviceLayoutList, DeviceInformationList orderedSMLayout)
		{
			DeviceInformationList result = null;
			try
			{
				List<int> subLayoutDisplacement = new List<int>();
				int maxMyDeviceX = 10000;
				int minMyDeviceX = -10000;
				int maxMyDeviceY = 10000;
				int minMyDeviceY = -10000;
				int maxOrderedLayoutX = 10000;
				int minOrderedLayoutX = -10000;
				int maxOrderedLayoutY = 10000;
				int minOrderedLayoutY = -10000;
				for (int i = 0; i < readDeviceLayoutList.DEVICE_LIST.Count; i++)
				{
					if (readDeviceLayoutList.DEVICE_LIST[i].DEVICE_ID.Equals(MultiController.Instance.MyDeviceID))
					{
						if (readDeviceLayoutList.DEVICE_LIST[i].LEFT < maxMyDeviceX)
						{
							maxMyDeviceX = readDeviceLayoutList.DEVICE_LIST[i].LEFT;
						}
						if (readDeviceLayoutList.DEVICE_LIST[i].RIGHT > minMyDeviceX)
						{
							minMyDeviceX = readDeviceLayoutList.DEVICE_LIST[i].RIGHT;
						}
						if (readDeviceLayoutList.DEVICE_LIST[i].TOP < maxMyDeviceY)
						{
							maxMyDeviceY = readDeviceLayoutList.DEVICE_LIST[i].TOP;
						}
						if (readDeviceLayoutList.DEVICE_LIST[i].BOTTOM > minMyDeviceY)
						{
							minMyDeviceY = readDeviceLayoutList.DEVICE_LIST[i].BOTTOM;
						}
					}
				}
				for (int j = 0; j < orderedSMLayout.DEVICE_LIST.Count; j++)
				{
					if (orderedSMLayout.DEVICE_LIST[j].LEFT < maxOrderedLayoutX)
					{
						maxOrderedLayoutX = orderedSMLayout.DEVICE_LIST[j].LEFT;
					}
					if (orderedSMLayout.DEVICE_LIST[j].RIGHT > minOrderedLayoutX)
					{
						minOrderedLayoutX = orderedSMLayout.DEVICE_LIST[j].RIGHT;
					}
					if (orderedSMLayout.DEVICE_LIST[j].TOP < maxOrderedLayoutY)
					{
						maxOrderedLayoutY = orderedSMLayout.DEVICE_LIST[j].TOP;
					}
					if (orderedSMLayout.DEVICE_LIST[j].BOTTOM > minOrderedLayoutY)
					{
						minOrderedLayoutY = orderedSMLayout.DEVICE_LIST[j].BOTTOM;
					}
				}
				// Edge displacements between the old and new bounding boxes: [0] left, [1] top,
				// [2] right, [3] bottom. Example: an old X range of 0..1920 and a new one of
				// 0..1080 give [0] = 0 and [2] = -840.
				subLayoutDisplacement.Add(maxOrderedLayoutX - maxMyDeviceX);
				subLayoutDisplacement.Add(maxOrderedLayoutY - maxMyDeviceY);
				subLayoutDisplacement.Add(minOrderedLayoutX - minMyDeviceX);
				subLayoutDisplacement.Add(minOrderedLayoutY - minMyDeviceY);
				
				DeviceInformationList insertIntoReadLayoutList = new DeviceInformationList(readDeviceLayoutList.ToJson());
				// This device's old rectangles are removed and the new ones are inserted at the
				// front, so this device's displays lead the list.
				insertIntoReadLayoutList.DEVICE_LIST.RemoveAll((DeviceInformation x) => x.DEVICE_ID.Equals(MultiController.Instance.MyDeviceID));

				for (int j = 0; j < orderedSMLayout.DEVICE_LIST.Count; j++)
				{
					insertIntoReadLayoutList.DEVICE_LIST.Insert(j, orderedSMLayout.DEVICE_LIST[j]);
				}
				
				// When the box keeps its size, every other device is shifted by the top-left
				// displacement, so the whole arrangement follows the moved box.
				if (minOrderedLayoutX - maxOrderedLayoutX == minMyDeviceX - maxMyDeviceX && minOrderedLayoutY - maxOrderedLayoutY == minMyDeviceY - maxMyDeviceY)
				{
					for (int j = 0; j < readDeviceLayoutList.DEVICE_LIST.Count; j++)
					{
						if (!readDeviceLayoutList.DEVICE_LIST[j].DEVICE_ID.Equals(MultiController.Instance.MyDeviceID))
						{
							insertIntoReadLayoutList.DEVICE_LIST[j].Add(subLayoutDisplacement[0], subLayoutDisplacement[1]);	
						}
					}
				}
				else
				{
					// When the size changes, each other device run that now overlaps this device's
					// rectangles moves by the displacement of the side it was on in the old
					// layout: direction 0 uses the left shift, 1 the top, 2 the right and 3 the
					// bottom.
					List<List<int>> insertIntoReadLayoutSeparateList = this.SeparateDeviceLayoutIndexList(insertIntoReadLayoutList);


					for (int m = 1; m < insertIntoReadLayoutSeparateList.Count; m++)
					{
						if (this.IsOverlapTwoIndexList(insertIntoReadLayoutList, insertIntoReadLayoutSeparateList[0], insertIntoReadLayoutSeparateList[m]))
						{
							int dir = LayoutManagerUtil.CheckAlignedDirection_new(readDeviceLayoutList.DEVICE_LIST, MultiController.Instance.MyDeviceID, insertIntoReadLayoutList.DEVICE_LIST[insertIntoReadLayoutSeparateList[m][0]].DEVICE_ID);
							for (int i = 0; i < insertIntoReadLayoutList.DEVICE_LIST.Count; i++)
							{
								if (insertIntoReadLayoutList.DEVICE_LIST[i].DEVICE_ID.Equals(insertIntoReadLayoutList.DEVICE_LIST[insertIntoReadLayoutSeparateList[m][0]].DEVICE_ID))
								{
									switch (dir)
									{
										case 0:
											insertIntoReadLayoutList.DEVICE_LIST[i].Add(subLayoutDisplacement[0], 0);
											break;
										case 1:
											insertIntoReadLayoutList.DEVICE_LIST[i].Add(0, subLayoutDisplacement[1]);
											break;
										case 2:
											insertIntoReadLayoutList.DEVICE_LIST[i].Add(subLayoutDisplacement[2], 0);
											break;
										case 3:
											insertIntoReadLayoutList.DEVICE_LIST[i].Add(0, subLayoutDisplacement[3]);
											break;
									}
								}
							}
						}
					}
				}
				
				// A final RearrangeDeviceLayout, with this device now first and therefore
				// selected, clears any overlaps that remain. An exception leaves the result null.
				result = this.RearrangeDeviceLayout(insertIntoReadLayoutList, insertIntoReadLayoutList, null);
			}
			catch (Exception ex)
			{
				Logger.Info("ex = " + ex.Message);
			}
			return result;
		}

		/// <summary>
		/// Every read goes through CheckHostOrientation, so callers get the layout adjusted to this
		/// device's current screen width.
		/// </summary>
		public DeviceInformationList ReadLayoutJsonFile(bool fileChanged)
		{
			DeviceInformationList list = AppDataSerializer.ReadLayoutJsonFile(fileChanged, "");
			list = CheckHostOrientation(list);
			if (list != null)
				Logger.Info(list.ToJson());
			return list;
		}

		/// <summary>
		/// The per-device file goes through the same host-width adjustment as the main layout file.
		/// </summary>
		public DeviceInformationList ReadSpecifiedJsonFile(string deviceID)
		{
			DeviceInformationList list = AppDataSerializer.ReadSpecifiedJsonFile(deviceID);
			list = CheckHostOrientation(list);
			return list;
		}
	}
}
