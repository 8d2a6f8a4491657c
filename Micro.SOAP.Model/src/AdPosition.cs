/*
 * Enumerates three ad placements numbered from 1, so the default value 0 matches no member.
 */
namespace Micro.SOAP.Model
{
    public enum AdPosition
    {
        Top = 1,
        Middle = 2,
        Bottom = 3,
    }
}
