// Stand-in for the CoBA home's presentation menu item: the id of a view database menu item row.
namespace Tizen.TV.Service.CoBA.BPI
{
    public class PresentationMenuItem
    {
        public string ID { get; set; }

        public PresentationMenuItem(TableMenuItem item)
        {
            ID = item?.menuItemID;
        }
    }
}
