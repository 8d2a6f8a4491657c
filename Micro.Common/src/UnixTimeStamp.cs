namespace Micro.Common
{
    /// <summary>
    /// AppService keeps one of these and calls nothing on it yet.
    /// </summary>
    public class UnixTimeStamp
    {
    }
}
