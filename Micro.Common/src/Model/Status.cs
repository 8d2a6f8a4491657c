namespace Micro.Common.Model
{
    /// <summary>
    /// Outcome stored in Response.Status; its name becomes the message when none is set.
    /// </summary>
    public enum Status
    {
        Success,
        Failed,
        Fail,
        Error,
    }
}
