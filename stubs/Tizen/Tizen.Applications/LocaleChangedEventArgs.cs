// Stand-in for the platform's locale change event argument.
using System;

namespace Tizen.Applications
{
    public class LocaleChangedEventArgs : EventArgs
    {
        public LocaleChangedEventArgs(string locale)
        {
            Locale = locale;
        }

        public string Locale { get; }
    }

    public class LowMemoryEventArgs : EventArgs
    {
    }
}
