/*
 * Contract mapping one float, a, to another through Apply.
 */
namespace Branovia.BitcoinDealer.Library.View
{
    public interface IInterpolator
    {
        float Apply(float a);
    }
}
