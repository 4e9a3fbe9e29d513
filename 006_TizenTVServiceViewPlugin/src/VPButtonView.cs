/*
 * Shows a small icon button as a view plugin at the bottom of the contents browser. Create builds
 * a button that accepts no input and no focus, adds it to the plugin's view, and then calls
 * UpdateView. Update also calls UpdateView after the base refresh. UpdateView resolves the
 * entity's icon paths and replaces the button icon only when the focused path has changed. Destroy
 * releases the button before the base teardown, and the two focus handlers only log and delegate.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// View ViewPlugin Plugin class
    /// </summary>
    /// <since_tizen> 4 until 7 </since_tizen>
    internal class VPButtonView : VPViewBase
    {
        protected ButtonBasicIcon button = null;
        /// <summary>
        /// This unit size is applied to the plugin view on every UpdateView and is reported by
        /// UnfocusedUnitSize. It matches the 9 by 9 size given to the button in Create.
        /// </summary>
        protected UnitSize unfocusedSize = new UnitSize(9, 9);

        public VPButtonView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug();
        }
        ///<since_tizen> 7 </since_tizen>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            // Factory that hides the base Alloc with new. It always tags the instance with this
            // class's CLASS_ID.
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPButtonView(parent, CLASS_ID, instanceId);
        }

        ///<since_tizen> 4 </since_tizen>
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);
            // The base Create runs before the button is built. UpdateView comes last, after the
            // button exists and has been added to myView, because UpdateView dereferences button.
            base.Create(myView, entity);
            using (var checkTime = new CheckTime("Create ButtonPreview"))
            {
                checkTime.Check();
                NoScale = true;
                button = new ButtonBasicIcon("C_ButtonBasicIcon_01");
                button.Name = "Button";
                button.UnitSize = new UnitSize(9, 9);
                // Touch and tap input are switched off and Focusable is false, so the button
                // itself reacts to neither input nor focus.
                button.InputEnabler["Touch"] = false;
                button.InputEnabler["Tap"] = false;
                button.Focusable = false;
                myView.Add(button);

                UpdateView(entity);
            }
        }

        ///<since_tizen> 6 </since_tizen>
        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
            // The button is released before base.Destroy, which reverses the order used in Create.
            EraseUtil.DisposeAndErase(ref button);
            base.Destroy();
        }

        ///<since_tizen> 6 </since_tizen>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
        }

        ///<since_tizen> 6 </since_tizen>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID);
            base.OnUnfocused(selected, notifyEvent);
        }

        ///  <summary>
        /// update view
        ///  </summary>
        /// <since_tizen> 6 </since_tizen>
        public void UpdateView(Entity entity)
        {
            using (new CheckTime("BindData ButtonPreview"))
            {
                var d = GetUIData(entity);
                // Resolves the entity's focused and unfocused icon identifiers to local file paths
                // through rmInstance.
                rmInstance.GetLocalPath(entity, d.focused_icon, d.unfocused_icon, out var focused_icon, out var unfocused_icon);

                // This requires Create to have run first, since button is dereferenced just below.
                MyFluxView.UnitSize = unfocusedSize;
                // The comparison skips the URL assignment and UpdateLayout when the icon is
                // unchanged, so repeated Update calls with the same entity cause no relayout.
                if (button.IconResourceURL != focused_icon)
                {
                    button.IconResourceURL = focused_icon;
                    button.UpdateLayout();
                }
            }
        }

        ///<since_tizen> 4 </since_tizen>
        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            // The base refresh runs before the button is updated from the same entity.
            base.Update(entity);
            UpdateView(entity);
        }

        ///<since_tizen> 4 </since_tizen>
        public override UnitSize UnfocusedUnitSize()
        {
            return unfocusedSize;
        }

        ///<since_tizen> 4 </since_tizen>
        public override Tizen.NUI.Size2D FocusedSize()
        {
            return base.FocusedSize();
        }
        ///<since_tizen> 6 </since_tizen>
        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <since_tizen> 4 </since_tizen>
        public static readonly string CLASS_ID = "ButtonPreview";

        /// <summary>
        /// This ViewPlugin is used to display Button in Contents Browser Bottom.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Button in Contents Browser Bottom.";
    }
}
