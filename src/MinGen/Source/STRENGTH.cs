/*
 * Strength kinds that decide how merge and agreement treat a feature.
 */
namespace MinGen
{
    public enum STRENGTH
    {
        WEAK,
        REMERGE_MAXIMAL,
        ADJOIN_MINIMAL
    }
}
