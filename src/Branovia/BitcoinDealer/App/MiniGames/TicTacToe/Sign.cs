/*
 * Cell marks X and O, with None as the zero default.
 */
namespace Branovia.BitcoinDealer.App.MiniGames.TicTacToe
{
    public enum Sign
    {
        None,
        X,
        O,
    }
}
