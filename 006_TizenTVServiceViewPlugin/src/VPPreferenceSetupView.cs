/*
 * Builds a fixed-size preview tile: a vertical layout holding a multiline description and a text
 * button, added to the view passed to Create. Create builds the layout and its children, then
 * fills them from the entity's UI JSON through UpdateView, and Update refills them the same way on
 * later changes. The extension.btn_text value decides whether the button is shown and whether the
 * plugin itself can take focus. Focus events on the plugin are passed on to the button, and
 * Destroy disposes the children before the layout that holds them.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
	/**
	 * This ViewPlugin is used to display preview for setup(ex: SmartThings setup).
	 * @Required Item : unfocused_bg_icon, title, subtitle
	 * @Extension : btn_text
	 */
	internal class VPPreferenceSetupView : ViewPluginBase
	{
		/// <summary>
		/// Alloc passes this value to the base constructor as the class id, so every instance built
		/// through Alloc carries it.
		/// </summary>
		public static readonly string CLASS_ID = "PreferenceSetupView";
		public static readonly string DOXYGEN = "This ViewPlugin is used to display preview for setup(ex: SmartThings setup).\n@Required Item : unfocused_bg_icon, title, subtitle\n@Extension : btn_text";

		Component.Layout bgLayout = null;
		Component.TextBox description = null;
		Component.ButtonBasicText button = null;

		/// <summary>
		/// Unit sizes; totalSize is applied to both the view and the layout on every UpdateView, so
		/// the tile never grows with its content.
		/// </summary>
		UnitSize totalSize = new UnitSize(208, 44);
		UnitSize titleSize = new UnitSize(125, 21);
		UnitSize buttonSize = new UnitSize(43, 9);//80x19

		class ButtonExtension
		{
			public string btn_text { get; set; }
		}

		public VPPreferenceSetupView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
		{
			FSLogger.DebugC();
		}

		public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
		{
			FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
			return new VPPreferenceSetupView(parent, CLASS_ID, instanceId);
		}

		/// <summary>
		/// CreateParts adds to bgLayout and UpdateView writes into the parts, so this order has to
		/// be kept.
		/// </summary>
		public override void Create(FluxView myView, Entity entity)
		{
			FSLogger.DebugC("Create: %s1 - %s2", ClassID, InstanceID);
			base.Create(myView, entity);

			bgLayout = new Component.Layout(Component.LayoutTypes.Vertical)
			{
				UnitSize = totalSize,
			};
			bgLayout.LayoutParam.ItemGap = 3;    // 8-5
			bgLayout.LayoutParam.Padding.Left = 5;  // 8-3
			bgLayout.LayoutParam.Padding.Top = 6;   // 7-1
			myView.Add(bgLayout);
			CreateParts();
			UpdateView(entity);
		}
		private void CreateParts()
		{
			description = new Component.TextBox("C_TextBoxMultiLine_01")
			{
				UnitSize = titleSize,
				ThemeTextColorChip = "CC_Basic1100",
				TextWeight = "QuavilorOneUI_500",
				PointSize = Constant.T32,
				OverflowOption = 2,
				HorizontalAlign = HorizontalAlignment.Begin
			};
			// Touch and tap are turned off so that only focus, driven by OnFocused and
			// OnUnfocused, affects the description and the button.
			description.InputEnabler["Touch"] = false;
			description.InputEnabler["Tap"] = false; //Not to focus tap
			bgLayout.Add(description);

			button = new Component.ButtonBasicText("C_ButtonBasicText_01")
			{
				UnitSize = buttonSize,
				MinimumUnitSize = buttonSize,
				MaximumUnitSize = buttonSize
			};
			button.InputEnabler["Touch"] = false;
			button.InputEnabler["Tap"] = false; //Not to focus tap

			// do not use buttontext ellipsis
			Component.TextBox buttonLabel = button.GetElement("Label") as Component.TextBox;
			// The overflow option is changed only when the "Label" element is a TextBox; otherwise
			// the button keeps its default label behaviour.
			if (buttonLabel != null)
			{
				buttonLabel.OverflowOption = 4;
			}
			bgLayout.Add(button);
		}

		private void DestroyParts()
		{
			EraseUtil.DisposeAndErase(ref button);
			EraseUtil.DisposeAndErase(ref description);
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

		private void UpdateView(Entity entity)
		{
			// View and layout are reset to totalSize on each call, so a size change made elsewhere
			// is undone at the next update.
			MyFluxView.UnitSize = totalSize;    // activeSize
			bgLayout.UnitSize = totalSize;  // activeSize
			NoScale = true;  //disable scale 

			JsonMap map = new JsonMap();
			// Uses null-conditional access, so a null entity or element passes null to Parse
			// instead of throwing here.
			map.Parse(entity?.CurrentElement?.UIJson);

			string imagePath = map.GetValueStr(map.GetNode("unfocused_bg_icon"));
			// An empty icon value leaves the previous background in place, and an unchanged path
			// is not set again.
			if (string.IsNullOrEmpty(imagePath) == false && bgLayout.BackgroundImage != imagePath)
			{
				FSLogger.DebugC("imagePath = %s1", imagePath);
				bgLayout.BackgroundImage = imagePath;
			}

			// description
			description.Text = map.GetValueStr(map.GetNode("subtitle"));
			FSLogger.DebugC("descriptionSize = %d1, %d2", description.UnitSizeWidth, description.UnitSizeHeight);
			description.UpdateLayout();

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
			// The map is local to this call and is disposed once every value has been read.
			map.Dispose();
		}
		/// <summary>
		/// Returns the size UpdateView last set on the view, which is totalSize.
		/// </summary>
		public override UnitSize UnfocusedUnitSize()
		{
			return MyFluxView.UnitSize;
		}

		public override string Doxygen()
		{
			return VPPreferenceSetupView.DOXYGEN;
		}
	}
}
