/*
 * Request contract that carries paging values plus provider, service, user GUID and two tag
 * strings. Like CollectionRequest, it derives from BaseRequest rather than the BaseRequestV2 that
 * most requests here use.
 */
using System;
using System.Runtime.Serialization;
using Micro.Common.Model;

namespace Micro.SOAP.Model.Request
{
    [DataContract]
    public class GetAllCategoriesRequest : BaseRequest
    {
        [DataMember]
        public int PageNumber { get; set; }
        [DataMember]
        public int PageSize { get; set; }
        [DataMember]
        public string Provider { get; set; }
        [DataMember]
        public string Service { get; set; }
        /// <summary>
        /// Guid is a value type, so an omitted UserGuid is Guid.Empty, not null.
        /// </summary>
        [DataMember]
        public Guid UserGuid { get; set; }
        [DataMember]
        public string PeriodicityTag { get; set; }

        [DataMember]
        public string PurchasingTypeTag { get; set; }
    }
}
