/*
 * Draws a square-ratio launcher tile whose image is shaped into a circle, with an optional
 * progress ring in the centre and a lock icon in the top-right corner. Create and Update both call
 * UpdateView, which reads the entity's UI data and home extension and then creates, refreshes or
 * disposes the ring and the lock tray. The ring and the tray are created lazily, reused across
 * updates and disposed in Destroy. The UI data stored by UpdateView is read again by OnSelected,
 * which can launch a download flow instead of the base selection.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Runtime.CompilerServices;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System.Boost;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
	/// <summary>
	/// @class VPLauncherImageView
	/// @brief launcher image view
	/// center: progress ring ({"progress_image":"%s","dim":true})
	/// top right: lock icon in case of is_lock
	/// </summary>
	internal class VPLauncherImageView : VPHomeImageView
	{
		/// @brief CLASS_ID
		public static readonly string CLASS_ID = "WebAppLauncher";
		/// @details Doxygen string
		public static readonly string DOXYGEN = "This ViewPlugin is used to display WebAppLauncher in EdneView. WebAppLauncher is a subclass of VPAcceleratorIndicatorView.\n@Required Item : focused_icon. Unfosuced_icon\n@Extension : isLock, dim ";

		/// <summary>
		/// Created only while the extension asks for dimming with a progress image and a usable
		/// percent; null otherwise.
		/// </summary>
		ProgressCircle progress = null;

		/// @brief infoTrayLayout
		private Layout infoTrayLayout = null;
		/// @brief infoTray
		private InfoTray infoTray = null;

		/** @brief UI Json */
		private UIData uiJson = null;
		/// <summary>
		/// Created on the first qualifying selection and reused by later ones.
		/// </summary>
		private Boost boost = null;

		/// @brief Constructor
		public VPLauncherImageView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
		{
			FSLogger.DebugC("");
			// A ratio of 1.0 makes the tile square.
			defaultImageRatio = 1.0;
		}

		public override void Create(FluxView myView, Entity entity)
		{
			/** Squarcle must be configured to make circle image */
			SetSquarcle(true);

			// UpdateView runs after base.Create, so the base setup is done before the ring and the
			// tray are added to mainImageBox.
			base.Create(myView, entity);
			UpdateView(entity);
		}

		public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
		{
			FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
			return new VPLauncherImageView(parent, CLASS_ID, instanceId);
		}

		/** @brief create progressring */
		private void CreateProgress()
		{
			// Only the first call builds and attaches the ring; later calls reuse it.
			if (progress == null)
			{
				FSLogger.InfoC("Create progress!");
				progress = new ProgressCircle("C_ProgressCircle_01") { PositionUsesPivotPoint = true };

				progress.ParentOrigin = ParentOrigin.Center;
				progress.PivotPoint = PivotPoint.Center;
				mainImageBox.Add(progress);
				progress.InputEnabler["Touch"] = false;
				progress.InputEnabler["Tap"] = false;
			}
			// Re-applied on every call so the ring follows the current viewSize, two units smaller
			// in each direction (a 20x20 view gives an 18x18 ring).
			progress.UnitSize = new UnitSize(viewSize.Width - 2, viewSize.Height - 2);
		}


		/** @brief destroy progress ring */
		private void DestroyProgress()
		{
			if (progress != null)
			{
				FSLogger.InfoC("Destroy progress!");
				EraseUtil.DisposeAndErase(ref progress);
			}
		}

		public override void Destroy()
		{
			// The ring and the tray are disposed before base.Destroy.
			DestroyProgress();
			DisposeInfoTray();
			base.Destroy();
		}

		/** @brief set percent to progress ring */
		private void SetPercent(int percent)
		{
			/** 1. 에러코드 */
			if (percent == -1)
			{
				// On -1 nothing on the ring changes.
				FSLogger.DebugC("percent is null or empty");
			}
			else//2, 0, n
			{	/** 2. case percent == 0 or 0 < n < 100 */
					/** 2.1 set value */
					if(percent != 0)
				{	/** 2-1-1 set value */
						// For example, 45 shows the text "45" and sets the value to 45.
						progress.CurrentValueText = percent.ToString();
					progress.CurrentValue = percent;
				}
				else//3. case percent = 0
					{	/** 2-2-1 no text */
						// Zero sets the value to 0 but leaves the centre text empty, so no "0" is
						// shown.
						progress.CurrentValueText = "";
					progress.CurrentValue = 0;
				}

				/** 2.2 font size */
				TextBox text = progress.GetElement("CurrentValue") as TextBox;
				if (text != null)
				{
					// The centre text is smaller in portrait mode (T20) than in landscape (T28).
					text.PointSize = (PortraitMode == true) ? Constant.T20 : Constant.T28;
				}

				/** 3. refresh */
				progress.UpdateLayout();
				// Layout is refreshed, then the ring is raised above the tile image and shown.
				progress.RaiseToTop();
				progress.Show();
				FSLogger.InfoC("%s1 <- %d1", percent, progress.CurrentValueText);
			}
		}

		public override void Update(Entity entity)
		{
			base.Update(entity);

			UpdateView(entity);
		}

		/** @brief update infoTary view with extension data : isLocked may be available */
		private void UpdateInfoTray(HomeExtension extension)
		{
			// Show/Hide lock
			if (extension?.is_lock == true)
			{
				FSLogger.DebugC("Show LockIcon");
				// CreateInfoTray also re-applies viewSize to the tray layout, so a resized tile
				// keeps the icon in the corner.
				CreateInfoTray();
				infoTray.UpdateLayout();
				infoTrayLayout.UpdateLayout();
				infoTrayLayout.Show();
			}
			else
			{
				FSLogger.DebugC("Hide LockIcon");
				// Hidden rather than disposed, so showing the lock again reuses the same tray;
				// before any lock the layout is null and nothing happens.
				infoTrayLayout?.Hide();
			}
		}

		/** @brief create info tray layout */
		private void CreateInfoTray()
		{
			// Only the first call builds the flex layout and its single lock InfoTray.
			if (infoTrayLayout == null)
			{
				/**	@brief CreateInfoTray */
				FSLogger.DebugC("Create");

				/** @brief create infoTrayLayout : Layout x 1 */
				infoTrayLayout = new Layout(LayoutTypes.Flex)
				{
					UnitSize = viewSize
				};

				// The layout fills the tile, and its top-right alignment with one unit of padding
				// puts the 4x4 lock icon in the corner.
				infoTrayLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
				infoTrayLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
				infoTrayLayout.LayoutParam.Align = Aligns.TopRight;
				infoTrayLayout.LayoutParam.Padding.Top = 1;
				infoTrayLayout.LayoutParam.Padding.Right = 1;
				mainImageBox.Add(infoTrayLayout);

				/** @brief create infoTray : infoTray x 1 in layout[1] */
				List<string> lockImage = new List<string> { VPGUIDef.CONTENT_TILE_LOCK };
				infoTray = new InfoTray("C_InfoTray_01") { UnitSize = new UnitSize(4, 4), ResourceUrlList = lockImage };
				infoTray.InputEnabler["Touch"] = false;
				infoTray.InputEnabler["Tap"] = false;
				infoTrayLayout.Add(infoTray);
				infoTrayLayout.RaiseToTop();
			}

			/** @brief update size */
			infoTrayLayout.UnitSize = viewSize;
		}

		/** @brief destroy info tray layout */
		private void DisposeInfoTray()
		{
			/** @2.1 as a component */
			EraseUtil.DisposeAndEraseComponent(ref infoTray);

			/** @2.2 as a layout */
			EraseUtil.DisposeAndEraseLayout(ref infoTrayLayout);
		}

		/** @brief update view with entity data : json, extension */
		private void UpdateView(Entity entity)
		{
			/** @3 update ui parameter with json */
			uiJson = GetUIData(entity);
			// The extension may be null; the null-conditional checks below then destroy the ring
			// and hide the lock.
			HomeExtension extension = GetHomeExtension(entity);

			/** @4.4 update progress with progress_image*/
			if (extension?.dim == true && !(string.IsNullOrEmpty(extension?.progress_image)) && extension.percent != -1)
			{
				// All three conditions must hold. For example, dim=true, a non-empty
				// progress_image and percent=30 shows a ring at 30; percent=-1 removes it.
				CreateProgress();
				SetPercent(extension.percent);
			}
			else
			{
				DestroyProgress();
			}

			/** @4.5 updat info tray for lockIcon */
			UpdateInfoTray(extension);

			/** @5 update layout */
			mainImageBox.UpdateLayout();
		}

		internal override void UpdateResource()
		{
			// With NoBG set the tile has no background image; otherwise the focused or unfocused
			// URL is used. Each branch assigns only when the URL differs.
			if (NoBG)
			{
				if (mainImageBox.ResourceUrl != null)
				{
					mainImageBox.ResourceUrl = null;
				}
			}
			else
			{
				if (!Focused)
				{
					if (mainImageBox.ResourceUrl != unfocusedBGURL)
					{
						mainImageBox.ResourceUrl = unfocusedBGURL;
					}
				}
				else
				{
					if (mainImageBox.ResourceUrl != focusedBGURL)
					{
						mainImageBox.ResourceUrl = focusedBGURL;
					}
				}
			}
		}

		public override void OnSelected()
		{
			// On signage devices selection always falls back to the base behaviour.
			if (false == FSSystemProperty.IsSignage)
			{
				try
				{
					int setupComplete;

					// The special launch runs only when this integer setting reads 0 and the
					// stored_id saved by UpdateView is non-empty; in every other case the base
					// selection runs.
					Tizen.TV.System.Vconf.GetInt("memory/eden/home_media_done", out setupComplete);
					string stored_id = uiJson.stored_id;
					if ((setupComplete == 0) && (!string.IsNullOrEmpty(stored_id)))
					{
						using (global::System.Diagnostics.Process process = global::System.Diagnostics.Process.GetCurrentProcess())
						{
							if (boost == null)
							{
								boost = new Boost();
							}

							// The boost request is made for the given app id with this process's
							// id, before the download apps are launched with stored_id.
							int pid = process.Id;
							BoostCsfsInfo boostCsfsInfo;
							boostCsfsInfo = new BoostCsfsInfo();
							boostCsfsInfo.parent.frameworkType = BoostTypeFramework.COBA;
							boostCsfsInfo.csfsEvent = BoostCsfsEvent.CSFS_VIEWPLUGIN_ENTRANCE_LAUNCH_METHOD;
							boostCsfsInfo.boostingTimeMs = 0;
							FSLogger.InfoC("Boost Down : com.quavilor.tv.home.media");
							boost.BoostRequestByAppId("com.quavilor.tv.home.media", pid,
								out boostCsfsInfo);


							AppLauncher.LaunchDownloadApps(stored_id);
						}

					}
					else
					{
						base.OnSelected();
					}
				}
				catch (Exception ex)
				{
					// Any failure in reading the setting, boosting or launching is logged and
					// swallowed, so selection never throws from here.
					FSLogger.Exception(ex);
				}
			}
			else
			{
				base.OnSelected();
			}
		}

		public override string Doxygen()
		{
			return DOXYGEN;
		}

	}
}
