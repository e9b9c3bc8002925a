/*
 * Enumerates black hole egg clips; the four Broken stages are consecutive and take values 3 to 6.
 */
namespace Paris.AnimationData
{
    public enum VonguueggAnimList
    {
        VonguuBlackholeeggIdle,
        VonguuBlackholeeggActive,
        VonguuBlackholeeggActivate,
        VonguuBlackholeeggBroken01,
        VonguuBlackholeeggBroken02,
        VonguuBlackholeeggBroken03,
        VonguuBlackholeeggBroken04
    }
}
