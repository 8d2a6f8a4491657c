using System.Runtime.Serialization;

namespace Micro.Common.Model
{
    /// <summary>
    /// Base of the requests that carry only their own members.
    /// </summary>
    [DataContract]
    public class BaseRequest
    {
    }
}
