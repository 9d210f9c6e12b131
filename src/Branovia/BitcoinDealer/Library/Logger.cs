/*
 * The game's log; the scripts import only its name.
 */
namespace Branovia.BitcoinDealer.Library
{
    public static class Logger
    {
    }
}
