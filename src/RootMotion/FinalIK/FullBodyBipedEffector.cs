/*
 * Full-body biped effectors: body first, then shoulders, thighs, hands and feet, each with left
 * before right.
 */
namespace RootMotion.FinalIK
{
    [System.Serializable]
    public enum FullBodyBipedEffector
    {
        Body,
        LeftShoulder,
        RightShoulder,
        LeftThigh,
        RightThigh,
        LeftHand,
        RightHand,
        LeftFoot,
        RightFoot
    }
}
