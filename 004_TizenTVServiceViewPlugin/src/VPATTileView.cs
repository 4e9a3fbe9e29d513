/*
 * Base for the apps-tab tile plugins. It takes the resource manager singleton at construction and,
 * in Create, reads the app id and tile type from the entity's UIJson. It also offers shared
 * helpers for sizing the tile by orientation and for an optional progress circle. Subclasses
 * override TileSize and call UpdateTileSize, CreateProgress, SetProgressValue and HideProgress.
 * The circle goes into the AdditionalInfo2 element of the tile given to CreateProgress and is
 * disposed in Destroy. Dummy-state changes are stored in isDummy and passed to the overridable
 * UpdateImageBasedOnDummy hook.
 */
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using ResourceManager = Tizen.TV.Service.ViewPlugin.Common.ResourceManager;

namespace Tizen.TV.Service.ViewPlugin
{

    class VPATTileView : ViewPluginBase
    {
        /// <summary>
        /// Singleton from ResourceManager.GetInstance; subclasses use it to map icon names to local
        /// paths.
        /// </summary>
        protected ResourceManager rmInstance;
        /// <summary>
        /// Default 25 by 25 units; subclasses override both orientations.
        /// </summary>
        protected virtual UnitSize TileSize => new UnitSize(25, 25);
        protected virtual UnitSize TileSize_Portraited => new UnitSize(25, 25);
        protected bool isDummy = false;
        protected string mainImageResource = string.Empty;
        protected string subAppIconResource = string.Empty;
        /// <summary>
        /// Created at most once by CreateProgress and null until then, so SetProgressValue and
        /// HideProgress do nothing before it exists.
        /// </summary>
        protected ProgressCircle progressCircle;

        /// <summary>
        /// Taken from "extra_app_id" in Create and reset to an empty string in Destroy; it is null
        /// when UIJson or the key is absent.
        /// </summary>
        public string currentAppId = "";
        public string appTileType = "";


        public static readonly string CLASS_ID = "VPATTileView";
        public static readonly string DOXYGEN = "Base";

        public VPATTileView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            VPATLogger.Error("instanceId : " + instanceId);
            rmInstance = ResourceManager.GetInstance();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public new static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            VPATLogger.Error("Alloc : " + instanceId + " & " + CLASS_ID);
            return new VPATTileView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            VPATLogger.Error("Create = " + ClassID + " & " + InstanceID);

            string uiJsonText = entity?.CurrentElement?.UIJson;
            // A null UIJson gives a null object, so both currentAppId and appTileType become null
            // instead of throwing.
            JsonObject uiJson = uiJsonText != null ? JsonNode.Parse(uiJsonText)?.AsObject() : null;
            currentAppId = uiJson?["extra_app_id"]?.ToFullString();
            VPATLogger.Error("TileView is Create, currentAppId = " + currentAppId);
            appTileType = uiJson?["type"]?.ToFullString();

            base.Create(myView, entity);
        }

        public virtual void UpdateImageBasedOnDummy()
        {
            VPATLogger.Error("isDummy: " + isDummy);
        }

        /// <summary>
        /// The base runs first, then the flag is stored, so the hook reads the new value.
        /// </summary>
        public override void UpdateDummyResource(bool isDummy)
        {
            base.UpdateDummyResource(isDummy);
            this.isDummy = isDummy;
            UpdateImageBasedOnDummy();
        }

        public override void Destroy()
        {
            VPATLogger.Error("Destroy " + ClassID + " - " + InstanceID);
            currentAppId = "";
            appTileType = "";
            EraseUtil.DisposeAndEraseComponent(ref progressCircle);
            base.Destroy();
        }

        /// <summary>
        /// Only logs; the base Hide is not called, so nothing is hidden here.
        /// </summary>
        public override void Hide()
        {
            VPATLogger.Error($"Hide {ClassID} - {InstanceID} ");
        }

        /// <summary>
        /// Only logs; the base Show is not called.
        /// </summary>
        public override void Show()
        {
            VPATLogger.Error("Show " + ClassID + " - " + InstanceID);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            VPATLogger.Error("OnFocused " + ClassID + " - " + InstanceID);

            base.OnFocused(notifyEvent);
        }
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            VPATLogger.Error($"OnUnfocused {ClassID} - {InstanceID} ");
            base.OnUnfocused(selected, notifyEvent);
        }
        public override void OnSelected()
        {
            VPATLogger.Error($"OnSelected {ClassID} - {InstanceID} ");

            base.OnSelected();
        }

        public override void Update(Entity entity)
        {
            VPATLogger.Error($"Update {ClassID} - {InstanceID} ");

            base.Update(entity);
        }


        /// <summary>
        /// The unfocused size equals the view's current size, or 0 by 0 when there is no view.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
            return MyFluxView?.UnitSize ?? new UnitSize(0,0);
        }
        /// <summary>
        /// Requires MyFluxView to be set; it takes the portrait or landscape TileSize override.
        /// </summary>
        protected void UpdateTileSize()
        {
            MyFluxView.UnitSize = (PortraitMode) ? TileSize_Portraited : TileSize;
            VPATLogger.Error((PortraitMode) ? "TRUE" : "FALSE");
            VPATLogger.Error("UnitSize.Width = " + MyFluxView.UnitSize.Width + "UnitSize.Height = " + MyFluxView.UnitSize.Height);

        }
        /// <summary>
        /// Empty hooks for subclasses that show install state and download progress.
        /// </summary>
        protected virtual void UpdateInstallStatus(JsonObject uiJson, bool bInstalled)
        {
        }
        protected virtual void UpdateProgressCircle(JsonObject uiJson)
        {
        }

        /// <summary>
        /// Does nothing if the tile is null or a circle already exists. Exceptions are only logged,
        /// so if construction succeeded but a later step threw, the field stays set and no retry
        /// happens.
        /// </summary>
        protected void CreateProgress(Component imageTile)
        {
            VPATLogger.Error("CreateProgress");
            if (imageTile == null)
            {
                VPATLogger.Error("imageTile is null, just return.");
                return;
            }


            if(progressCircle == null)
            {
                VPATLogger.Error("before create progress");
                try
                {
                    progressCircle = new ProgressCircle("C_ProgressCircle_01");
                    progressCircle.UnitSize = new UnitSize(VPATCommonDefine.PROGRESS_CIRCLE_W, VPATCommonDefine.PROGRESS_CIRCLE_W);
                    progressCircle.ParentOrigin = ParentOrigin.Center;
                    progressCircle.PivotPoint = PivotPoint.Center;
                    progressCircle.PositionUsesPivotPoint = true;//need to lay out
                    VPATLogger.Error("creating progress");
                    progressCircle.UpdateLayout();
                    VPATLogger.Info("AdditionalInfo2 :" + imageTile.GetElement("AdditionalInfo2"));
                    // If AdditionalInfo2 is missing, the circle is created but never attached to
                    // the tile.
                    imageTile.GetElement("AdditionalInfo2")?.Add(progressCircle);
                }
                catch (global::System.Exception e)
                {
                    VPATLogger.Error("exception: " + e);
                }
                VPATLogger.Error("after create progress");
            }

        }

        /// <summary>
        /// Hides the circle and resets its value and text to 0.
        /// </summary>
        protected void HideProgress()
        {
            VPATLogger.Error("HideProgress");
            if (progressCircle != null)
            {
                progressCircle.Hide();
                progressCircle.CurrentValue = 0;
                progressCircle.CurrentValueText = "0";
            }
        }

        /// <summary>
        /// A value of -1 hides the circle. Any other value is shown as is, with no range check; for
        /// example, 42 sets CurrentValue to 42 and the text to "42". Exceptions are logged and
        /// swallowed.
        /// </summary>
        protected void SetProgressValue(int value)
        {
            try
            {
                VPATLogger.Error("progressValue = " + value);

                if(value == -1)
                {
                    HideProgress();
                    return;
                }

                VPATLogger.Error("progressCircle = " + progressCircle);
                if (progressCircle != null)
                {
                    progressCircle.Show();
                    progressCircle.CurrentValue = value;
                    progressCircle.CurrentValueText = value.ToString();
                }
            }
            catch (global::System.Exception e)
            {
                VPATLogger.Error("Exception = " + e.Message);
            }
        }
    }
}
