namespace MultiControlApp.Data
{
    public partial class MCPacketContainer_
    {
        /// <summary>
        /// Reads MSG, PARAM and FROM as MCPacketContainer does, since both have the same wire shape.
        /// </summary>
        private void Parse(string data)
        {
            MCPacketContainer container = new MCPacketContainer(data);
            MSG = container.MSG;
            PARAM = container.PARAM;
            FROM = container.FROM;
        }
    }
}
