/*
 * Wraps a list of piece categories, each a titled PieceCategoryResponse, without any paging
 * totals.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Micro.Common.Model;

namespace Micro.SOAP.Model.Response
{

    [DataContract]
    public class PieceCategoriesResponse : BaseResponse
    {
        [DataMember]
        public List<PieceCategoryResponse> Categories { get; set; }
    }
}
