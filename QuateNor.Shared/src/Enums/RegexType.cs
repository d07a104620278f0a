/*
 * Maps each pattern kind to a regular expression held in its Description attribute.
 */
using System.ComponentModel;

namespace QuateNor.Shared.Enums
{
    public enum RegexType
    {
        [Description("[\\w.%+-]+@[A-Za-z0-9.-]+\\.[A-Za-z]{2,}")]
        Email,
    }
}
