/*
 * Drives Fabric sound events for cube legs: one-shot sounds keyed by leg tier, and a looping hover
 * sound tied to whether any leg is near or landing. UpdateLegs scans the legs each call and tracks
 * a rounded average tier and the leg whose target crater is nearest the camera. It starts or stops
 * the hover sound only when the near state flips, and moves the child emitter to that leg's
 * landing position.
 */
using System.Collections.Generic;
using Fabric;
using Simulation;
using UnityEngine;

internal sealed class CubeLegAudio {
    /// <summary>
    /// Covers tiers 7 to 10 only; any other tier makes the indexer throw KeyNotFoundException.
    /// </summary>
    private static Dictionary<int, string> _tierToEvent = new Dictionary<int, string>() {
        { 7, "LootSpawn7"},
        { 8, "LootSpawn8"},
        { 9, "LootSpawn9"},
        { 10, "LootSpawn10"}
    };

    private static Dictionary<int, string> _legDeliveryTierToEvent = new Dictionary<int, string>() {
        { 7, "LootDelivery7"},
        { 8, "LootDelivery8"},
        { 9, "LootDelivery9"},
        { 10, "LootDelivery10"}
    };

    private static Dictionary<int, string> _baseHoverEvent = new Dictionary<int, string>() {
        { 7, "BaseCubes7hover"},
        { 8, "BaseCubes8hover"},
        { 9, "BaseCubes9hover"},
        { 10, "BaseCubes10hover"}
    };

    Transform _balancer;
    Transform _cam;
    string _hoverCubeEvent;
    bool _isClose;
    int _closestBaseType = -1;

    public CubeLegAudio(GameObject go)
    {
        // Child object used as the hover sound's emitter, so the sound can move without moving the
        // owner.
        GameObject level = new GameObject("ToolTip");
        _balancer = level.transform;
        _balancer.parent = go.transform;
        _balancer.localPosition = Vector3.zero;
        _balancer.localRotation = Quaternion.identity;

        // Needs a main camera at construction, since its transform is cached for every later
        // distance check.
        _cam = Camera.main.transform;
    }

    public void PlayImpact(CubeLeg cubeLeg)
    {
        EventManager.Instance.PostEvent(_tierToEvent[cubeLeg.tier], EventAction.PlaySound, null, cubeLeg.gameObject);
    }

    public void PlayFootstep(CubeLeg cubeLeg)
    {
        EventManager.Instance.PostEvent(_legDeliveryTierToEvent[cubeLeg.tier], EventAction.PlaySound, null, cubeLeg.gameObject);
    }

    void OnBaseClose(bool v)
    {
        if (v)
        {
            OnBaseIsClose();
        } else
        {
            OnBaseIsFar();
        }
    }

    void OnBaseIsClose()
    {
        // Stops any running hover loop first so only one plays; the initial -1 base type starts
        // nothing.
        OnBaseIsFar();

        if (_closestBaseType >= 0)
        {
            _hoverCubeEvent = _baseHoverEvent[_closestBaseType];
            EventManager.Instance.PostEvent(_hoverCubeEvent, EventAction.PlaySound, null, _balancer.gameObject);
        }
    }

    void OnBaseIsFar()
    {
        if (_hoverCubeEvent != null)
        {
            EventManager.Instance.PostEvent(_hoverCubeEvent, EventAction.StopSound, null, _balancer.gameObject);
            _hoverCubeEvent = null;
        }
    }

    public void UpdateLegs(List<CubeLeg> legs)
    {
        bool isClose = false;

        float tmpAverageTier = 0;
        int tierCount = 0;
        float averageHeight = 0;
        Vector3 camPos = _cam.position;
        float distToCub;
        float minSqrDistance = float.MaxValue; //maintains minimum sqr distance, passing through every legs
        CubeLeg closestLeg = null;

        for(int j=0; j<legs.Count; j++)
        {
            CubeLeg leg = legs[j];
            if(leg.targetCrater == null) { continue; }
            // A leg is near if its interpolator isn't far, or it is landing and not yet landed; &&
            // binds before ||.
            isClose |= !leg.GetInterpolator().w_isFar || leg.GetLandingState().isLanding && !leg.GetLandingState().isLanded;
            averageHeight += leg.GetInterpolator().w_heightPercentage;
            tmpAverageTier += leg.tier;
            tierCount++;
            //calculate squared distance
            distToCub = (leg.targetCrater.position - camPos).sqrMagnitude;
            if (distToCub < minSqrDistance)
            {
                minSqrDistance = distToCub;
                closestLeg = leg;
            }
        }

        // Tiers 7, 7 and 8 average 7.33 and round to 7, selecting BaseCubes7hover.
        _closestBaseType = Mathf.RoundToInt(tmpAverageTier / tierCount);

        // Acting only on a change keeps the hover loop from restarting every call.
        if (_isClose != isClose)
        {
            _isClose = isClose;
            OnBaseClose(isClose);
        }

        if (closestLeg != null)
        {
            _balancer.position = closestLeg.GetLandingPosition();
        }
        
    }
}
