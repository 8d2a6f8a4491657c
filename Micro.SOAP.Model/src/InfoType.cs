/*
 * Enumerates four kinds of information entry, numbered 1 to 4, so the default value 0 stays
 * unnamed.
 */
namespace Micro.SOAP.Model
{
    public enum InfoType
    {
        Text = 1,
        Image = 2,
        Link = 3,
        TextArea = 4,
    }
}
