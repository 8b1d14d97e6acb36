/*
 * Read side of a service: one item by int id, or all items.
 */
using System.Collections.Generic;

namespace LANRENEX.Services.Interfaces
{
    public interface IReadService<T>
    {
        T Get(int id, bool withIncludes = false);

        IList<T> GetAll();
    }
}
