// Stand-in for the TV UI framework's page template: a root layout on the given layer holding one
// layout per area ("TOP", "NECK", "BODY", "BUTTONS", and others when first asked for); items are
// added to the named area.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class Template : IDisposable
    {
        private static readonly string[] AreaNames = { "TOP", "NECK", "BODY", "BUTTONS" };
        private readonly RootLayout root;
        private readonly Dictionary<string, Layout> areas = new Dictionary<string, Layout>();

        public Template(Layer layer, string templateType)
        {
            TemplateType = templateType;
            root = new RootLayout(layer, LayoutTypes.VerticalFlow) { Name = templateType };
            foreach (string name in AreaNames)
            {
                var area = new Layout(LayoutTypes.VerticalFlow) { Name = name, UnitSize = new UnitSize(0, 0) };
                areas[name] = area;
                root.Add(area);
            }
        }

        public string TemplateType { get; }

        public bool BackgroundEnabled { get; set; }

        /// <summary>"RootLayout" gives the root; another area is made when first asked for.</summary>
        public Layout GetAreaLayout(string area)
        {
            if (area == "RootLayout") return root;
            if (area == null) return null;
            if (!areas.TryGetValue(area, out Layout layout))
            {
                layout = new Layout(LayoutTypes.VerticalFlow) { Name = area, UnitSize = new UnitSize(0, 0) };
                areas[area] = layout;
                root.Add(layout);
            }
            return layout;
        }

        public void AddItem(string area, View item)
        {
            GetAreaLayout(area)?.Add(item);
        }

        public void RemoveItem(string area, View item)
        {
            GetAreaLayout(area)?.Remove(item);
        }

        public void Update() => root.UpdateLayout();

        public void UpdateLayout() => root.UpdateLayout();

        public void Show() => root.Show();

        public void Hide() => root.Hide();

        public void Dispose() => root.Dispose();
    }
}
