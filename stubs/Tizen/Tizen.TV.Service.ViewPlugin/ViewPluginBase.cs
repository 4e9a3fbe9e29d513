// Stand-in for the view-plug-in framework's view plug-in: the view drawn for an entity inside a tile view.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    public class ViewPluginBase
    {
        public ViewPluginBase(ViewPluginBase parent, string classId, string instanceId)
        {
            Parent = parent;
            ClassID = classId;
            InstanceID = instanceId;
        }

        public ViewPluginBase Parent { get; }
        public string ClassID { get; }
        public string InstanceID { get; }
        /// <summary>The view the plug-in draws into and the entity it draws.</summary>
        public FluxView MyFluxView { get; protected set; }
        public Entity MyEntity { get; protected set; }
        public bool Focused { get; protected set; }
        public bool Focusable { get; set; } = true;
        public bool FocusLineVisible { get; set; } = true;
        /// <summary>The plug-in keeps its size when focused or selected.</summary>
        public bool NoScale { get; set; }
        /// <summary>The plug-in is updated again when the screen turns.</summary>
        public bool UpdateByRotation { get; set; }
        public int ParentHeight { get; set; }
        /// <summary>The screen is turned upright; the manager sets it when it makes or updates the plug-in.</summary>
        public bool PortraitMode { get; set; }
        public bool IsDummy { get; private set; }
        public string Attribute { get; private set; }

        /// <summary>How the focus line is drawn around the plug-in.</summary>
        public FocusLineEffect FocusLine { get; set; }

        /// <summary>The list draws no focus or select effect of its own for the plug-in.</summary>
        public bool NoListEffect { get; set; }

        public event Action SizeChangedEvent;
        public event Action<JObject> DoActionEvent;
        public event Action<string> OnViewPluginEvent;

        public virtual string Doxygen() => null;

        public virtual void Create(FluxView myView, Entity entity)
        {
            MyFluxView = myView;
            MyEntity = entity;
        }

        public virtual void Update(Entity entity)
        {
            MyEntity = entity;
        }

        /// <summary>An update sent by the page as JSON.</summary>
        public virtual void Update(JObject obj)
        {
        }

        public virtual void Destroy()
        {
            MyFluxView = null;
            MyEntity = null;
        }

        public virtual void Show()
        {
        }

        public virtual void Hide()
        {
        }

        public virtual void OnFocused(bool notifyEvent = true)
        {
            Focused = true;
        }

        public virtual void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            Focused = false;
        }

        /// <summary>The tile is chosen: the selection goes to its entity (its business process) with its current element.</summary>
        public virtual void OnSelected()
        {
            MyEntity?.OnSelected(MyEntity.CurrentElement);
        }

        public virtual void OnHovered(object source, View.HoverEventArgs e)
        {
        }

        public virtual void VisibilityChanged(bool isVisible, bool isEntirely)
        {
        }

        public virtual void UpdateDummyResource(bool isDummy)
        {
            IsDummy = isDummy;
        }

        public virtual void UpdateAttribute(string sendData)
        {
            Attribute = sendData;
        }

        public virtual UnitSize UnfocusedUnitSize() => MyFluxView?.UnitSize ?? new UnitSize(0, 0);

        public virtual Size2D FocusedSize() => MyFluxView?.Size2D ?? new Size2D(0, 0);

        /// <summary>Tells the tile view that the plug-in's size changed.</summary>
        protected void NotifySizeChanged() => SizeChangedEvent?.Invoke();

        /// <summary>Sends an event of the plug-in to the page.</summary>
        protected void SendViewPluginEvent(string sendData) => OnViewPluginEvent?.Invoke(sendData);

        protected void NotifyViewPluginEvent(string sendData) => SendViewPluginEvent(sendData);
    }
}
