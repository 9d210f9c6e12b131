/*
 * The store behind a data helper: reads every row of a row type, saves (inserts or replaces) and
 * deletes rows by their primary key, deletes a range of rows, empties every table, and writes out
 * whatever is still pending.
 */
using System.Collections.Generic;
using Branovia.BitcoinDealer.Library.Collections;

namespace Branovia.BitcoinDealer.Library.Data
{
    public interface IDataContainer
    {
        IEnumerable<T> GetData<T>();

        void Save(object row);

        void Delete(object row);

        /// <summary>
        /// Deletes the rows of T whose primary key is below the pivot's (or equal to it when inclusive)
        /// and whose named columns hold the given values.
        /// </summary>
        void DeleteAll<T>(T pivot, bool inclusive, List<Tuple<string, object>> where);

        void Clear();

        void Flush();
    }
}
