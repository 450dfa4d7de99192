/*
 * Declares batch add and remove of Line objects, but update of one line at a time.
 */
using TELTALIA.Models;
using System.Collections.Generic;

namespace TELTALIA.DataAccess
{
    public interface ILineRepository
    {
        void Add(IEnumerable<Line> lines);
        void Update(Line line);
        void Remove(IEnumerable<Line> lines);
    }
}
