/*
 * Numbers the source websites from 1, so the default value 0 matches no member.
 */
namespace TorbeLia.Helpers
{
    public enum WebsiteEnum
    {
        Pathfinder = 1,
        CoverageVerifier = 2,
        Pulse = 3,
        ContractorsEnv = 4,
        ZenvotraBingo = 5,
        PTBlazor = 6
    }
}
