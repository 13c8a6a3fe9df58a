/*
 * Loads a collection into a GameDb table keyed by Id, in int and long variants. The table is
 * created if absent or emptied if present, its Id index is dropped and rebuilt, and the items are
 * inserted, so afterward the table holds only the given items.
 */
using System;
using System.Collections.Generic;
using Beltelio.Data;


namespace Solnelix.Models
{
    public static class UniqueDataExtensions
    {
        public static void CreateTable<TData>(this IEnumerable<TData> data) where TData : class, IUnique<int>
        {
            if (!GameDb.TableExists<TData>())
            {
                GameDb.CreateTable<TData>();
            }
            else
            {
                GameDb.From<TData>().DeleteAll();
            }

            var table = GameDb.From<TData>();
            // The index is rebuilt on every load, keyed by the boxed Id.
            table.RemoveIndex<int>();
            Func<TData, object> selector = d => d.Id;
            table.CreateIndex(typeof(int), selector);

            table.InsertRange(data);
        }

        public static void CreateTableLong<TData>(this IEnumerable<TData> data) where TData : class, IUnique<long>
        {
            if (!GameDb.TableExists<TData>())
            {
                GameDb.CreateTable<TData>();
            }
            else
            {
                GameDb.From<TData>().DeleteAll();
            }

            var table = GameDb.From<TData>();
            table.RemoveIndex<long>();
            Func<TData, object> selector = d => d.Id;
            table.CreateIndex(typeof(long), selector);

            table.InsertRange(data);
        }
    }
}
