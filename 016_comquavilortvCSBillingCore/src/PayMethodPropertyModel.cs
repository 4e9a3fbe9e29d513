/*
 * Bundles fixed properties of one pay method: a sorting priority, an enum and a string form, an
 * analytics event label and a KPI event id, all set once through the constructor and exposed
 * read-only.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public class PayMethodPropertyModel
    {
        private readonly PaymethodType enumDefine;
        private BLKPIEventCategory kpiLogID;
        /// <summary>
        /// Starts at NULL, but the constructor always overwrites it; like kpiLogID it lacks
        /// readonly, yet no member here changes it after construction.
        /// </summary>
        CommonDefines.SortingPriority priorityOfSorting = CommonDefines.SortingPriority.NULL;

        /// <summary>
        /// 지정한 해당 순서의 우선 순위
        /// </summary>
        public CommonDefines.SortingPriority PriorityOfSorting => priorityOfSorting;

        /// <summary>
        ///  enum 형태로 페이를 정의 한것을 반환(text를 enum으로 교체코드를 작성하지 않게 하도록 함)
        /// </summary>
        public PaymethodType EnumDefine => enumDefine;

        /// <summary>
        /// The initializers run first, and the constructor then replaces both values.
        /// </summary>
        private readonly string stringDefine = "";
        private readonly string gaEventLabel = "";
        public string StringDefine => stringDefine;
        public string GAEventLabel => gaEventLabel;
        public BLKPIEventCategory KPILogID => kpiLogID;

        public PayMethodPropertyModel(CommonDefines.SortingPriority sortingPriority, PaymethodType enumDefine
                                        , string stringDefine, string gaEventLabel, BLKPIEventCategory kpiLogID)
        {
            priorityOfSorting = sortingPriority;
            this.enumDefine = enumDefine;
            this.stringDefine = stringDefine;
            this.gaEventLabel = gaEventLabel;
            this.kpiLogID = kpiLogID;

        }
    }
}
