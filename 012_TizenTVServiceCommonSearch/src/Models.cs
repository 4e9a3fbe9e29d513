using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>A recommended (UG) or recently viewed content item; the view type comes from the row it is in.</summary>
    public class UgModel : BaseModel
    {
        public UgModel(SafeJsonElement model, int viewType, string groupTag) : base(model)
        {
            itemViewType = viewType;
        }
    }

    /// <summary>A USB content item found by the content service; rawData holds it under "CSFData".</summary>
    public class MyContentModel : BaseModel
    {
        public CSFModel csfModel;
        public string fileName;
        public string contentpath;

        public MyContentModel(CSFModel model, SafeJsonElement data) : base(data)
        {
            csfModel = model;
            fileName = model?.title;
            contentpath = model?.filePath;
            itemViewType = 12;
        }
    }

    /// <summary>A search result category: its items in server order.</summary>
    public class CategoryCollection : List<object>
    {
        public int originalItemCount;
    }

    /// <summary>The result categories by name.</summary>
    public class CategoryCollections
    {
    }

    /// <summary>The result domains (categories) in the order the server gives them.</summary>
    public class DomainCollection
    {
    }

    /// <summary>The generic result tile: a thumbnail with its title.</summary>
    internal class ThumbBaseView : Component
    {
        public ThumbBaseView(string presetName = "C_ImageTileBasic_01")
        {
            Preset = presetName;
            Focusable = true;
        }
    }
}
