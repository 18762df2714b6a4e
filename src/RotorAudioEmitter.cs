/*
 * Drives one looping rotor sound per rigidbody through Fabric events. The constructor creates an
 * emitter object parented to the rigidbody. Tick keeps that object at the centre of mass and
 * pushes the volume parameter every frame. Adding or removing a rotor recomputes the average rotor
 * audio level; the sound switches only when the resulting event name changes, and it stops when no
 * rotors remain.
 */
using Fabric;
using System.Collections.Generic;
using Svelto.Ticker;
using UnityEngine;

internal sealed class RotorAudioEmitter : ITickable
{
    private Rigidbody physics;
    private Transform transform;
    private GameObject emitterObject;
    private float volume;
    private List<Simulation.CubeRotor> cubeRotors = new List<Simulation.CubeRotor>();
    private int audioLevel = 1;
    /// <summary>
    /// Name of the event currently playing; it is empty when nothing plays.
    /// </summary>
    private string fabricGuidLastPlayed = string.Empty;
    public RotorAudioEmitter(Rigidbody phys)
    {
        physics = phys;
        emitterObject = new GameObject(StringResolver.ResolveString(85244488));
        transform = emitterObject.transform;
        transform.parent = physics.GetComponent<Transform>();
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }
    private float GetVolume()
    {
        return volume;
    }
    public void SetVolume(float value)
    {
        volume = value;
    }
    public void AddRotor(Simulation.CubeRotor cr)
    {
        cubeRotors.Add(cr);
        RecalculateRotorAudioLevel();
    }
    public void RemoveRotor(Simulation.CubeRotor cr)
    {
        cubeRotors.Remove(cr);
        RecalculateRotorAudioLevel();
    }
    public void Tick(float deltaTime)
    {
        // Rigidbody.centerOfMass is relative to the rigidbody's transform, which matches
        // localPosition because the emitter is parented to that transform.
        transform.localPosition = physics.centerOfMass;
        EventManager.Instance.SetParameter(fabricGuidLastPlayed, StringResolver.ResolveString(85279770), GetVolume(), emitterObject);
    }
    private void RecalculateRotorAudioLevel()
    {
        if (cubeRotors.Count == 0)
        {
            EventManager.Instance.PostEvent(fabricGuidLastPlayed, EventAction.StopSound, null, emitterObject);
            fabricGuidLastPlayed = string.Empty;
            return;
        }
        var num = 0f;
        for (var i = 0; i < cubeRotors.Count; i++)
        {
            num += cubeRotors[i].audioLevel;
        }
        // Mathf.RoundToInt rounds halves to the nearest even number. For example, rotor levels 2
        // and 3 average 2.5, which gives level 2.
        audioLevel = Mathf.RoundToInt(num / cubeRotors.Count);
        var text = StringResolver.ResolveString(85244537) + audioLevel;
        // The old event is stopped before the new one plays, so at most one level sound plays per
        // emitter.
        if (text != fabricGuidLastPlayed)
        {
            EventManager.Instance.PostEvent(fabricGuidLastPlayed, EventAction.StopSound, null, emitterObject);
            fabricGuidLastPlayed = text;
            EventManager.Instance.PostEvent(fabricGuidLastPlayed, EventAction.PlaySound, null, emitterObject);
        }
    }
}
