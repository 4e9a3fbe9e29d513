// Stand-in for the SAF data collection base: a list of models; an insert or removal asked to notify raises DataChanged.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.Flux.SAF
{
    public class DataCollectionBase
    {
        public List<object> DataList { get; set; } = new List<object>();

        public int ModelSize => DataList?.Count ?? 0;

        public List<object> GetDataList() => DataList;

        public object GetModel(int index) => DataList != null && index >= 0 && index < DataList.Count ? DataList[index] : null;

        public void AddModel(object model) => DataList.Add(model);

        /// <summary>Raised after an insert or removal whose caller asked to notify (the lists bound to the collection redraw).</summary>
        public event EventHandler DataChanged;

        public void InsertModel(int index, object model, bool notify = false)
        {
            DataList.Insert(Math.Min(Math.Max(index, 0), DataList.Count), model);
            if (notify) DataChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveModel(int index, bool notify = false)
        {
            if (index >= 0 && index < DataList.Count) DataList.RemoveAt(index);
            if (notify) DataChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Removes count models from index (one when count is 0).</summary>
        public void RemoveModel(int index, bool notify, int count)
        {
            if (index < 0 || index >= DataList.Count) return;
            DataList.RemoveRange(index, Math.Min(Math.Max(count, 1), DataList.Count - index));
            if (notify) DataChanged?.Invoke(this, EventArgs.Empty);
        }

        public void MoveModel(int fromIndex, int toIndex)
        {
            if (fromIndex < 0 || fromIndex >= DataList.Count) return;
            object model = DataList[fromIndex];
            DataList.RemoveAt(fromIndex);
            DataList.Insert(Math.Min(Math.Max(toIndex, 0), DataList.Count), model);
        }

        public virtual void ClearAll() => DataList.Clear();
    }
}
