/*
 * Single-method contract, Reset, for objects kept in a collections pool.
 */
namespace Branovia.BitcoinDealer.Library.Collections
{
    public interface IPoolable
    {
        void Reset();
    }
}
