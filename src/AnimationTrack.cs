/*
 * Describes an animation as a list of keyframes, each holding a time and a pose per bone id, where
 * a pose is a position and a rotation.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Garage;
using Svelto.Observer;
using UnityEngine;

internal sealed class AnimationTrack {
    public struct Keyframe
    {
        public float Time;
        /// <summary>
        /// Maps a bone id to that bone's pose at this keyframe's time.
        /// </summary>
        public Dictionary<int, BonePose> Poses;
    }
    public struct BonePose
    {
        public Vector3 Position;
        public Quaternion Rotation;
    }

    private List<Keyframe> keyframes;

    public void AddKeyframe(Dictionary<int, BonePose> poses, float time)
    {
    }
    public BonePose GetPose(float time, int boneId)
    {
        BonePose result = default(BonePose);
        return result;
    }
}
