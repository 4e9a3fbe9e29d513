/*
 * Lazily created shared holder of response-view sizes. UpdataResponseViewUnitSize switches every
 * field between a portrait set and a landscape set based on CommonDefine.UI.ORIENTATION. The
 * initial field values equal the landscape set, so before the first update, readers get landscape
 * sizes. Readers only see an orientation change after this method runs again.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    class ResponseViewUnitSize
    {
        private static ResponseViewUnitSize m_Instance = null;

        public static ResponseViewUnitSize GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new ResponseViewUnitSize();
            }
            return m_Instance;
        }

        public int BGVIEW_HEIGHT = 40;
        public int BGVIEW_TOP_PADDING = 23;
        public int TEXT_AREA_MAX_WIDTH = 216;
        public int TEXT_AREA_MAX_HEIGHT = 6;
        public UnitSize TEXT_AREA_UNITSIZE = new UnitSize(216, 6);

        public void UpdataResponseViewUnitSize ()
        {
            if (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Portrait)
            {
                BGVIEW_HEIGHT = 75;
                BGVIEW_TOP_PADDING = 31;
                TEXT_AREA_MAX_WIDTH = 118;
                TEXT_AREA_MAX_HEIGHT = 0;
                // The unit size is not derived from the width field: 120 here against 118.
                TEXT_AREA_UNITSIZE = new UnitSize(120, 6);
            }else
            {
                BGVIEW_HEIGHT = 40;
                BGVIEW_TOP_PADDING = 23;
                TEXT_AREA_MAX_WIDTH = 216;
                TEXT_AREA_MAX_HEIGHT = 6;
                TEXT_AREA_UNITSIZE = new UnitSize(216, 6);
            }
        }
    }
}
