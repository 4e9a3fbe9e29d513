namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Base of the row models a list bridge binds to its item views.
    /// </summary>
    public class BaseModel
    {
    }

    /// <summary>
    /// A reset option: its title only.
    /// </summary>
    public class ResetModel : BaseModel
    {
        public ResetModel(string title)
        {
            Title = title;
        }

        public string Title { get; set; }
    }

    /// <summary>
    /// A signed-in account row; selected arrives as the capsule's string ("true" marks the current
    /// account).
    /// </summary>
    public class SSOModel : BaseModel
    {
        public SSOModel(string title, string selected, string iconPath)
        {
            Title = title;
            IsChecked = string.Equals(selected, "true", global::System.StringComparison.OrdinalIgnoreCase);
            IconPath = iconPath;
        }

        public string Title { get; set; }
        public bool IsChecked { get; set; }
        public string IconPath { get; set; }
    }

    /// <summary>
    /// An input source row.
    /// </summary>
    public class SourceModel : BaseModel
    {
        public SourceModel(string title, string subTitle, string iconPath)
        {
            Title = title;
            SubTitle = subTitle;
            IconPath = iconPath;
        }

        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string IconPath { get; set; }
    }

    /// <summary>
    /// A smart-home device row; Number is the 1-based number shown on the row and spoken to pick it.
    /// </summary>
    public class IOTModel : BaseModel
    {
        public IOTModel(string title, string subTitle, string iconPath, int number)
        {
            Title = title;
            SubTitle = subTitle;
            IconPath = iconPath;
            Number = number;
        }

        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string IconPath { get; set; }
        public int Number { get; set; }
    }
}
