namespace QuickLaunch.Common
{
    /// <summary>
    /// This class represents a way to store all the Menu and submenu's status that decides if your Menu Item will show up
    /// if it should be enabled or disabled etc.
    /// </summary>
    public class MenuItemStatus
    {
        /// <summary>
        /// This bool is just to help in decsion making
        /// </summary>
        public bool? m_bParentEnable;
        /// <summary>
        /// This bool is helpful in determining if our feature is enabled or disabled. if a feature is enabled we push in
        /// QuickLaunchMenuList. If It's not enabled all the views from that Menu node should be Greyed. If all the views 
        /// from that menu node is disabled (Greyed) then we don't push that Menu feature in the list.
        /// </summary>
        public bool? m_bEnable;
        /// <summary>
        /// This bool is helpful in determining if our feature is visible or not. if a feature is visible we push in
        /// QuickLaunchMenuList. If It's not visible we don't push it in the list. We decide if a Menu feature is visible
        /// or not from StateInfo.Visible column. Ideally Enable systembool and visible systembool should be on and off together.
        /// </summary>
        public bool? m_bVisible;
        /// <summary>
        /// This value is whatever current value of the Menu feature is. For example if the menu name is Timer then our
        /// m_value should be current time. Now time can be current time or something like 14:52:00 etc.
        /// </summary>
        public string m_value = "";

        /// <summary>
        /// Constructor for MenuItemStatus
        /// </summary>
        /// <param name="bParentEnable"> This is whether the parent Item is enable or not. that means if the parent
        /// menu item's first submenu is enabled/disabled or not</param>
        /// <param name="bEnable"> the feature is enable or not </param>
        /// <param name="bVisible"> the feature is visible or not</param>
        /// <param name="value"> the value of the property</param>
        public MenuItemStatus(bool? bParentEnable, bool? bEnable, bool? bVisible, string value)
        {
            this.m_bParentEnable = bParentEnable;
            this.m_bEnable = bEnable;
            this.m_bVisible = bVisible;
            // The value is stored as given, so passing null replaces the empty-string default.
            this.m_value = value;
        }

        /// <summary>
        /// Whether a Menu item is enabled or not.
        /// </summary>
        /// <returns>true if enabled, false otherwise</returns>
        public bool IsMenuEnabled()
        {
            // A null Enable or Visible counts as disabled. Both must be true for the item to be
            // enabled, and ParentEnable plays no part in the result.
            return this.m_bEnable != null && this.m_bVisible != null && (bool)this.m_bEnable && (bool)this.m_bVisible;
        }

        /// <summary>
        /// Returns the full string to print all values of MenuItemStatus.
        /// </summary>
        /// <returns>string to print values</returns>
        public override string ToString()
        {
            // Null flags print as empty text, for example "Enable: ," when m_bEnable is null.
            return $"ParentEnable: {this.m_bParentEnable}, Enable: {this.m_bEnable}, Visible: {this.m_bVisible},"
                + $" value: {this.m_value}";
        }
    }
}
