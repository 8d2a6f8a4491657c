using System.Collections.Generic;

namespace Micro.Common.Model
{
    /// <summary>
    /// One page of items with the paging it was read with; null items give an empty page.
    /// </summary>
    public class PagedList<T> : List<T>
    {
        public PagedList(IEnumerable<T> items, int pageNumber, int pageSize, int totalCount)
            : base(items ?? new List<T>())
        {
            PageNumber = pageNumber;
            PageSize = pageSize;
            TotalCount = totalCount;
        }

        public int PageNumber { get; private set; }
        public int PageSize { get; private set; }
        public int TotalCount { get; private set; }
    }
}
