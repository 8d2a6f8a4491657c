/*
 * Minimal response carrying a Title; artist responses use it for category and country, and piece
 * responses use it for category.
 */
using System.Runtime.Serialization;
using Micro.Common.Model;

namespace Micro.SOAP.Model.Response
{

    [DataContract]
    public class TitleResponse : BaseResponse
    {
        [DataMember]
        public string Title { get; set; }
    }
}
