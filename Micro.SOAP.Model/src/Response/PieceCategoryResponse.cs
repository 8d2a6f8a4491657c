/*
 * Response contract that holds only a piece category's Title on top of BaseResponse.
 */
using System.Runtime.Serialization;
using Micro.Common.Model;

namespace Micro.SOAP.Model.Response
{

    [DataContract]
    public class PieceCategoryResponse : BaseResponse
    {
        [DataMember]
        public string Title { get; set; }




    }
}
