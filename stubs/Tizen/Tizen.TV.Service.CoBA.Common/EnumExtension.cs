// Stand-in for the CoBA service library's enum helper: an enum value's name.
using System;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class EnumExtension
    {
        public static string GetEnumName(this Enum value) => value?.ToString();
    }
}
