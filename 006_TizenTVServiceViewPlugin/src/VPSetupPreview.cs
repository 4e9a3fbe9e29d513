/*
 * Builds a setup preview tile whose width follows the window: an outer centred layout shifted from
 * the view origin, an inner rounded layout with a single-line title and a multiline subtitle, and
 * a row layout holding a fixed-size text button. Create builds this tree and fills it from the
 * entity's UI JSON through UpdateView, which Update runs again on each change. Sizes come from
 * three precomputed sets (normal, wide and portrait). Create picks normal or wide from
 * CurrentState.IsWideWindow, while UpdateSize switches between the normal and portrait sets
 * whenever PortraitMode differs from the last mode it applied. The button text decides
 * focusability, and focus events are passed on to the button.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
	/**
	 * This ViewPlugin is used to display preview for setup(ex: SmartThings setup).
	 * @Required Item : unfocused_bg_icon, title, subtitle
	 * @Extension : btn_text
	 */
	internal class VPSetupPreview : ViewPluginBase
	{
		public static readonly string CLASS_ID = "SetupPreview";
		public static readonly string DOXYGEN = "This ViewPlugin is used to display preview for setup(ex: SmartThings setup).\n@Required Item : unfocused_bg_icon, title, subtitle\n@Extension : btn_text";

		Component.Layout dummyBgLayout = null;
		Component.Layout bgLayout = null;
		Component.Layout buttonLayout = null;
		Component.TextBox title = null;
		Component.TextBox subtitle = null;
		Component.ButtonBasicText button = null;

		/// <summary>
		/// Computed once, when the instance is created, from the window width at that time. For
		/// example, a width of 200 units gives a view width of 162, a total width of 180, and title
		/// and subtitle widths of 168.
		/// </summary>
		UnitSize myViewSize = new UnitSize(WindowSizeUtil.GetWindowSize(false).Width - (33 + 5), 17);
		UnitSize totalSize = new UnitSize(WindowSizeUtil.GetWindowSize(false).Width - (13 + 7), 29);
		UnitSize titleSize = new UnitSize(WindowSizeUtil.GetWindowSize(false).Width - (11 + 21), 7);
		UnitSize subtitleSize = new UnitSize(WindowSizeUtil.GetWindowSize(false).Width - (11 + 21), 8);
		UnitSize buttonSize = new UnitSize(39, 8);//81x15

		/// <summary>
		/// Fixed widths, read only by Create and CreateParts; UpdateSize never applies them.
		/// </summary>
		UnitSize myViewSize_Wide = new UnitSize(284, 17); //380x77 *0.75
		UnitSize totalSize_Wide = new UnitSize(302, 29);		//385x77 0.75
		UnitSize titleSize_Wide = new UnitSize(290, 7);
		UnitSize subtitleSize_Wide = new UnitSize(290, 8);

		/// <summary>
		/// The same offsets as the normal set, but taken from the portrait window width.
		/// </summary>
		UnitSize myViewSize_Portrait = new UnitSize(WindowSizeUtil.GetWindowSize(true).Width - (33 + 5), 17);
		UnitSize totalSize_Portrait = new UnitSize(WindowSizeUtil.GetWindowSize(true).Width - (13 + 7), 29);
		UnitSize titleSize_Portrait = new UnitSize(WindowSizeUtil.GetWindowSize(true).Width - (11 + 21), 7);
		UnitSize subtitleSize_Portrait = new UnitSize(WindowSizeUtil.GetWindowSize(true).Width - (11 + 21), 8);
		/// <summary>
		/// The portrait state UpdateSize last applied. It starts false, so the first UpdateSize
		/// resizes only if PortraitMode is already true.
		/// </summary>
		bool currentPortraitMode = false;

		class ButtonExtension
		{
			public string btn_text { get; set; }
		}

		public VPSetupPreview(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
		{
			FSLogger.DebugC();
		}

		public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
		{
			FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
			return new VPSetupPreview(parent, CLASS_ID, instanceId);
		}

		public override void Create(FluxView myView, Entity entity)
		{
			FSLogger.DebugC("Create: %s1 - %s2", ClassID, InstanceID);

			UpdateByRotation = true;
			base.Create(myView, entity);

			dummyBgLayout = new Component.Layout(Component.LayoutTypes.Vertical)
			{
				UnitSize = CurrentState.IsWideWindow ? myViewSize_Wide : myViewSize,
			};
			// Mirrored for right-to-left layouts (-3 instead of 3). UpdateSize applies this again
			// on every update, so a direction change is picked up.
			dummyBgLayout.UnitPositionX = SystemProperty.Instance.UIDirection == UIDirection.Rtl ? -3 : 3;
			dummyBgLayout.UnitPositionY = -8;
			MyFluxView.UnitSize = CurrentState.IsWideWindow ? myViewSize_Wide : myViewSize;//activeSize
			dummyBgLayout.LayoutParam.Align = Component.Aligns.Center;
			myView.Add(dummyBgLayout);

			bgLayout = new Component.Layout(Component.LayoutTypes.Vertical)
			{
				UnitSize = CurrentState.IsWideWindow ? totalSize_Wide : totalSize,
			};
			bgLayout.LayoutParam.Align = Component.Aligns.HorizontalCenter;

			bgLayout.LayoutParam.ItemGap = 0;
			bgLayout.UnitCornerRadius = new Vector4(2, 2, 2, 2);
			dummyBgLayout.Add(bgLayout);
			// Layouts are refreshed inner first, then outer, so the outer one measures the updated
			// child.
			bgLayout.UpdateLayout();
			dummyBgLayout.UpdateLayout();

			CreateParts();
			UpdateView(entity);
		}
		private void CreateParts()
		{
			title = new Component.TextBox("C_TextBoxSingleLine_01")
			{
				UnitSize = CurrentState.IsWideWindow ? titleSize_Wide : titleSize,
				ThemeTextColorChip = "CC_Basic1100",
				TextWeight = "QuavilorOneUI_700",
				PointSize = Constant.T40,
				OverflowOption = 2,
				HorizontalAlign = HorizontalAlignment.Begin
			};

			title.InputEnabler["Touch"] = false;
			title.InputEnabler["Tap"] = false;
			bgLayout.Add(title);

			subtitle = new Component.TextBox("C_TextBoxMultiLine_01")
			{
				UnitSize = CurrentState.IsWideWindow ? subtitleSize_Wide : subtitleSize,
				ThemeTextColorChip = "CC_Basic180",
				TextWeight = "QuavilorOneUI_600",
				PointSize = Constant.T20,
				OverflowOption = 2,
				HorizontalAlign = HorizontalAlignment.Begin,
				VerticalAlign = VerticalAlignment.Top
			};

			subtitle.InputEnabler["Touch"] = false;
			subtitle.InputEnabler["Tap"] = false;
			bgLayout.Add(subtitle);

			// Takes the title's size, so the button row spans the title's width, and the button
			// sits at its start.
			buttonLayout = new Component.Layout(Component.LayoutTypes.Vertical)
			{
				Name = "buttonLayout",
				UnitSize = CurrentState.IsWideWindow ? titleSize_Wide : titleSize
			};
			buttonLayout.LayoutParam.Align = Component.Aligns.Begin;
			bgLayout.Add(buttonLayout);

			// Size, minimum and maximum are all the same, so the button keeps its size whatever
			// its text.
			button = new Component.ButtonBasicText("C_ButtonBasicText_01")
			{
				UnitSize = buttonSize,
				MinimumUnitSize = buttonSize,
				MaximumUnitSize = buttonSize
			};
			button.InputEnabler["Touch"] = false;
			button.InputEnabler["Tap"] = false; //Not to focus tap

			// do not use ellipsis option
			Component.TextBox buttonLabel = button.GetElement("Label") as Component.TextBox;
			if (buttonLabel != null)
			{
				buttonLabel.OverflowOption = 4;
			}
			buttonLayout.Add(button);
			bgLayout.UpdateLayout();
		}

		private void DestroyParts()
		{
			EraseUtil.DisposeAndErase(ref button);
			EraseUtil.DisposeAndErase(ref subtitle);
			EraseUtil.DisposeAndErase(ref title);
			EraseUtil.DisposeAndErase(ref bgLayout);
			EraseUtil.DisposeAndErase(ref dummyBgLayout);
			EraseUtil.DisposeAndErase(ref buttonLayout);
		}
		public override void Destroy()
		{
			FSLogger.DebugC("Destroy %s1 - %s2", ClassID, InstanceID);
			DestroyParts();
			EraseUtil.DisposeAndErase(ref bgLayout);
			base.Destroy();
		}

		/// <summary>
		/// Requires Create to have run first, since button is only assigned in CreateParts.
		/// </summary>
		public override void OnFocused(bool notifyEvent = true)
		{
			FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);
			base.OnFocused(notifyEvent);
			button.SetFocus();
		}
		public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
		{
			FSLogger.DebugC("OnUnfocused %s1 - %s2", ClassID, InstanceID);
			base.OnUnfocused(selected, notifyEvent);
			button.KillFocus();
		}
		public override void Update(Entity entity)
		{
			FSLogger.DebugC("Update %s1 - %s2", ClassID, InstanceID);
			base.Update(entity);
			UpdateView(entity);
		}

		/// <summary>
		/// The direction offset is set on every call, but sizes change only when the portrait state
		/// differs from currentPortraitMode. Leaving portrait applies the normal set, not the wide
		/// one, even if Create chose wide.
		/// </summary>
		private void UpdateSize()
		{
			dummyBgLayout.UnitPositionX = SystemProperty.Instance.UIDirection == UIDirection.Rtl ? -3 : 3;
			if (currentPortraitMode != PortraitMode)
			{
				currentPortraitMode = PortraitMode;

				MyFluxView.UnitSize = currentPortraitMode ? myViewSize_Portrait : myViewSize;
				dummyBgLayout.UnitSize = currentPortraitMode ? myViewSize_Portrait : myViewSize;

				title.UnitSize = currentPortraitMode ? titleSize_Portrait : titleSize;
				subtitle.UnitSize = currentPortraitMode ? subtitleSize_Portrait : subtitleSize;
				buttonLayout.UnitSize = currentPortraitMode ? titleSize_Portrait : titleSize;
				// Refreshed from the innermost layout outward, so each parent measures children
				// that have already been resized.
				buttonLayout.UpdateLayout();

				bgLayout.UnitSize = currentPortraitMode ? totalSize_Portrait : totalSize;
				bgLayout.UpdateLayout();
				dummyBgLayout.UpdateLayout();
			}
		}

		private void UpdateView(Entity entity)
		{
			// Runs before the texts are set, so the text layouts below work at the current
			// orientation's sizes.
			UpdateSize();
			NoScale = true;

			JsonMap map = new JsonMap();
			map.Parse(entity.CurrentElement.UIJson);

			string imagePath = map.GetValueStr(map.GetNode("unfocused_bg_icon"));
			// An empty icon value leaves the previous background in place, and an unchanged path
			// is not set again.
			if (string.IsNullOrEmpty(imagePath) == false && bgLayout.BackgroundImage != imagePath)
			{
				FSLogger.DebugC("imagePath = %s1", imagePath);
				bgLayout.BackgroundImage = imagePath;
			}

			// title
			title.Text = map.GetValueStr(map.GetNode("title"));
			title.UpdateLayout();

			//subtitle
			subtitle.Text = map.GetValueStr(map.GetNode("subtitle"));
			subtitle.UpdateLayout();

			// button
			string btnText = map.GetValueStr(map.GetNode("extension.btn_text"));
			// A non-empty btn_text shows the button and makes the plugin focusable, with the
			// button's focus matched to the plugin's current focus; an empty value hides it and
			// removes focusability.
			if (string.IsNullOrEmpty(btnText) == false)
			{
				Focusable = true;
				button.Text = btnText;
				button.Show();
				if (Focused)
				{
					button.SetFocus();
				}
				else
				{
					button.KillFocus();
				}
			}
			else
			{
				Focusable = false;
				button.Hide();
			}
			bgLayout.UpdateLayout();
		}
		/// <summary>
		/// Chosen from the last applied portrait state rather than read from the view, so outside
		/// portrait it reports myViewSize even when Create set the wide size.
		/// </summary>
		public override UnitSize UnfocusedUnitSize()
		{
			return currentPortraitMode ? myViewSize_Portrait : myViewSize;
		}

		public override string Doxygen()
		{
			return VPSetupPreview.DOXYGEN;
		}
	}
}
