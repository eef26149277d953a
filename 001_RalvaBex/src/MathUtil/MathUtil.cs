/*
 * Clamps a double to 0..1: -0.2 gives 0, and 1.5 gives 1.
 */
namespace MathUtil
{
    public static class MathUtil
    {
        public static double Clamp01(double value)
        {
            // NaN fails both tests and passes through unchanged.
            return value < 0 ? 0 : value > 1 ? 1 : value;
        }
    }
}
