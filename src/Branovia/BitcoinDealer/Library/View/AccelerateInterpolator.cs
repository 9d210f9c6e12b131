/*
 * Squares progress for an ease-in, so 0.5 becomes 0.25.
 */
namespace Branovia.BitcoinDealer.Library.View
{
    public class AccelerateInterpolator : IInterpolator
    {
        public float Apply(float a)
        {
            return a * a;
        }
    }
}
