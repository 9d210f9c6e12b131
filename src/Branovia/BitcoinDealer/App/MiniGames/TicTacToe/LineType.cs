/*
 * Eight lines of a three-by-three board, plus None as default.
 */
namespace Branovia.BitcoinDealer.App.MiniGames.TicTacToe
{
    public enum LineType
    {
        None,
        Row1,
        Row2,
        Row3,
        Column1,
        Column2,
        Column3,
        Diagonal1,
        Diagonal2
    }
}
