/*
 * The minimap of the HUD. It shows the map's texture, an arrow for the local player turned with
 * the machine against the camera's heading, a marker for every other player it is told of (ally,
 * platoon mate or enemy), pulsing for a moment when that player is spotted, the team bases and the fusion
 * towers in their team's colour. Positions come as fractions of the map (0..1 across and up) and
 * are placed on a square of twice halfMapSize, drawn larger while the map is zoomed. Pings may be
 * placed while the full map is shown.
 */
using System.Collections.Generic;
using Simulation;
using Svelto.ES.Legacy;
using UnityEngine;

internal sealed class MinimapView : MonoBehaviour, IMiniMapViewComponent, IComponent
{
    public UITexture mapTexture;
    public Transform markerRoot;
    public Transform playerArrow;
    public GameObject allyMarkerTemplate;
    public GameObject platoonMarkerTemplate;
    public GameObject enemyMarkerTemplate;
    public Transform allyBaseMarker;
    public Transform enemyBaseMarker;
    public UISprite[] towerMarkers = new UISprite[0];
    public Color allyColor = Color.green;
    public Color enemyColor = Color.red;
    public float halfMapSize = 100f;
    public Vector2 pixelOffset;
    public float spottedFlashSeconds = 2f;
    public string[] pingIndicatorNames = new string[0];

    readonly Dictionary<int, GameObject> _markers = new Dictionary<int, GameObject>();
    readonly Dictionary<int, float> _flashUntil = new Dictionary<int, float>();
    float _zoom = 1f;
    bool _mainPlayerRegistered;
    bool _pingContextActive;

    public bool GetIsPingContextActive()
    {
        return _pingContextActive;
    }

    public bool GetCanPing()
    {
        return _mainPlayerRegistered;
    }

    public float GetScaledHalfMapSize()
    {
        return halfMapSize * _zoom;
    }

    public float GetUnscaledHalfMapSize()
    {
        return halfMapSize;
    }

    public Vector2 GetPixelOffset()
    {
        return pixelOffset;
    }

    public string GetPingIndicatorNameOfType(PingType pingType)
    {
        return pingIndicatorNames[(int)pingType];
    }

    public void SetPingContextActive(bool active)
    {
        _pingContextActive = active;
    }

    public float GetZoom()
    {
        return _zoom;
    }

    public void SetZoom(float zoom)
    {
        _zoom = zoom;
        transform.localScale = Vector3.one * zoom;
    }

    public void RegisterMainPlayer()
    {
        _mainPlayerRegistered = true;
        if (playerArrow != null)
        {
            playerArrow.gameObject.SetActive(true);
        }
    }

    public void UnregisterMainPlayer()
    {
        _mainPlayerRegistered = false;
        if (playerArrow != null)
        {
            playerArrow.gameObject.SetActive(false);
        }
    }

    public void OnInitialGuiDisabled()
    {
        gameObject.SetActive(false);
    }

    public void SetTexture(Texture texture)
    {
        if (mapTexture != null)
        {
            mapTexture.mainTexture = texture;
        }
    }

    public void RegisterPlayer(int playerId, bool ally, bool platoonMate)
    {
        GameObject template = platoonMate ? platoonMarkerTemplate : (ally ? allyMarkerTemplate : enemyMarkerTemplate);
        GameObject marker = template != null ? Instantiate(template) : new GameObject(playerId.ToString());
        marker.transform.parent = markerRoot != null ? markerRoot : transform;
        marker.SetActive(false);
        _markers[playerId] = marker;
    }

    public void UnregisterPlayer(int playerId)
    {
        GameObject marker;
        if (_markers.TryGetValue(playerId, out marker))
        {
            Destroy(marker);
            _markers.Remove(playerId);
            _flashUntil.Remove(playerId);
        }
    }

    public void Enable(int playerId, bool enable)
    {
        GameObject marker;
        if (_markers.TryGetValue(playerId, out marker))
        {
            marker.SetActive(enable);
        }
    }


    public void PingSpottedPlayer(int playerId)
    {
        _flashUntil[playerId] = Time.time + spottedFlashSeconds;
    }


    public void UpdatePlayerSprite(Vector2 mapPosition, Quaternion rotation, Quaternion hudRotation)
    {
        if (playerArrow != null)
        {
            playerArrow.localPosition = ToLocal(mapPosition);
            playerArrow.localRotation = Quaternion.Inverse(hudRotation) * rotation;
        }
    }

    public void UpdateSprite(int playerId, Vector2 mapPosition, Quaternion rotation)
    {
        GameObject marker;
        if (_markers.TryGetValue(playerId, out marker))
        {
            marker.transform.localPosition = ToLocal(mapPosition);
            marker.transform.localRotation = rotation;
        }
    }


    public void SetBasePosition(Vector2 mapPosition, bool allied)
    {
        Transform marker = allied ? allyBaseMarker : enemyBaseMarker;
        if (marker != null)
        {
            marker.localPosition = ToLocal(mapPosition);
        }
    }

    public void SetTowerPosition(Vector2 mapPosition, int index)
    {
        if (index < towerMarkers.Length && towerMarkers[index] != null)
        {
            towerMarkers[index].transform.localPosition = ToLocal(mapPosition);
        }
    }

    public void SetTowerTeam(bool allied, int index)
    {
        if (index < towerMarkers.Length && towerMarkers[index] != null)
        {
            towerMarkers[index].color = allied ? allyColor : enemyColor;
        }
    }

    void Update()
    {
        foreach (KeyValuePair<int, float> flash in _flashUntil)
        {
            GameObject marker;
            if (_markers.TryGetValue(flash.Key, out marker))
            {
                float pulse = Time.time < flash.Value ? Mathf.Abs(Mathf.Sin(Time.time * Mathf.PI * 2f)) * 0.5f : 0f;
                marker.transform.localScale = Vector3.one * (1f + pulse);
            }
        }
    }

    Vector3 ToLocal(Vector2 mapPosition)
    {
        return new Vector3(-(mapPosition.x * halfMapSize * 2f), mapPosition.y * halfMapSize * 2f, 0f);
    }
}
