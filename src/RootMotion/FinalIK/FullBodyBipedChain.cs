/*
 * Limb chains of a full-body biped: arms, then legs, left before right.
 */
namespace RootMotion.FinalIK
{
    [System.Serializable]
    public enum FullBodyBipedChain
    {
        LeftArm,
        RightArm,
        LeftLeg,
        RightLeg
    }
}
