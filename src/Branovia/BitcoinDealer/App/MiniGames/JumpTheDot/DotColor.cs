namespace Branovia.BitcoinDealer.App.MiniGames.JumpTheDot
{
	public enum DotColor
	{
		None,
		ColorBlueGreen,
		ColorGreen,
		ColorOrange,
	}
}
