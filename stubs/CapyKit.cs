// Stand-in for CapyKit, its maker's package that is not served here.
namespace CapyKit.Extensions;

public static class StringExtensions
{
    public static string IfNullOrWhiteSpace(this string value, string replacement)
    {
        return string.IsNullOrWhiteSpace(value) ? replacement : value;
    }
}
