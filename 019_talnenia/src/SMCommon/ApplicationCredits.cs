/*
 * Each member's value equals its length in hours, so casting Hours48 to int gives 48.
 */
namespace SMCommon
{
    public enum ApplicationCredits
    {
        Hours1 = 1,
        Hours24 = 24,
        Hours48 = 48,
        Hours72 = 72
    }
}
