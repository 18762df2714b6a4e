/*
 * Holds one fixed set of stat values, filled once by the constructor and afterwards only read. The
 * constructor passes each argument to a private setter, and since every setter is private and
 * called only from the constructor, no value changes after construction. Callers read values
 * through the matching public getters. No setter checks or converts its input, so each getter
 * returns exactly what was passed in. The extras dictionary is the one value wrapped rather than
 * stored directly.
 */
using System.Collections.Generic;
using Svelto.DataStructures;

internal sealed class CubeTypeStats
{
    double range;
    
    /// <summary>
    /// Unsigned like ammoCount, maxLevel and cooldownMs, so these counts can never hold a negative
    /// value.
    /// </summary>
    uint magazineSize;

    float spread;

    int damage;

    int pellets;

    uint cooldownMs;

    float reloadTime;

    WeaponCategory category;

    uint ammoCount;

    bool isAutomatic;
    
    bool isScoped;

    bool canSilence;
    
    bool isHeavy;

    bool isLocked;

    uint maxLevel;

    float sway;

    float kickback;

    float zoom;

    bool isTwoHanded;

    bool isSilent;

    /// <summary>
    /// Not checked for null, so it may be null if the constructor received null.
    /// </summary>
    string displayName;

    /// <summary>
    /// Stays null when the constructor gets a null extras dictionary.
    /// </summary>
    ReadOnlyDictionary<string, object> extras;

    /// <summary>
    /// The parameter order differs from the field order: _reloadTime comes third and _cooldownMs
    /// comes just before _extras. Positional callers must follow this parameter order, because
    /// several neighbouring parameters share a type and a swap would still compile.
    /// </summary>
    public CubeTypeStats(
        double _range,
        uint _magazineSize,
        float _reloadTime,
        float _spread,
        int _damage,
        int _pellets,
        WeaponCategory _category,
        uint _ammoCount,
        bool _isAutomatic,
        bool _isScoped,
        bool _canSilence,
        bool _isHeavy,
        bool _isLocked,
        uint _maxLevel,
        float _sway,
        float _kickback,
        float _zoom,
        bool _isTwoHanded,
        bool _isSilent,
        uint _cooldownMs,
        Dictionary<string, object> _extras,
        string _displayName)
    {
        // Each setter only assigns its own field and none reads another, so the order of these
        // calls does not affect the result.
        SetRange(_range);
        SetMagazineSize(_magazineSize);
        SetReloadTime(_reloadTime);
        SetSpread(_spread);
        SetDamage(_damage);
        SetPellets(_pellets);
        SetCategory(_category);
        SetAmmoCount(_ammoCount);
        SetIsAutomatic(_isAutomatic);
        SetIsScoped(_isScoped);
        SetCanSilence(_canSilence);
        SetIsHeavy(_isHeavy);
        SetIsLocked(_isLocked);
        SetMaxLevel(_maxLevel);
        SetSway(_sway);
        SetKickback(_kickback);
        SetZoom(_zoom);
        SetIsTwoHanded(_isTwoHanded);
        SetIsSilent(_isSilent);
        SetCooldownMs(_cooldownMs);
        // A null argument is skipped rather than wrapped, which leaves extras at its default null.
        if (_extras != null)
            SetExtras(new ReadOnlyDictionary<string, object>(_extras));
        SetDisplayName(_displayName);
    }
	
	public double GetRange()
    {
        return range;
    }
	
    private void SetRange(double a)
    {
        range = a;
    }

    public uint GetMagazineSize()
    {
        return magazineSize;
    }
    private void SetMagazineSize(uint a)
    {
        magazineSize = a;
    }

    public float GetSpread()
    {
        return spread;
    }
    private void SetSpread(float a)
    {
        spread = a;
    }

    /// <summary>
    /// Signed and unchecked, so a negative damage value passed to the constructor is stored and
    /// returned as is.
    /// </summary>
    public int GetDamage()
    {
        return damage;
    }
    private void SetDamage(int a)
    {
        damage = a;
    }

    /// <summary>
    /// Also signed and unchecked, so zero or negative pellet counts are kept unchanged.
    /// </summary>
    public int GetPellets()
    {
        return pellets;
    }
    private void SetPellets(int a)
    {
        pellets = a;
    }

    public uint GetCooldownMs()
    {
        return cooldownMs;
    }
    private void SetCooldownMs(uint a)
    {
        cooldownMs = a;
    }

    public float GetReloadTime()
    {
        return reloadTime;
    }
    private void SetReloadTime(float a)
    {
        reloadTime = a;
    }

    public WeaponCategory GetCategory()
    {
        return category;
    }
    private void SetCategory(WeaponCategory a)
    {
        category = a;
    }

    public uint GetAmmoCount()
    {
        return ammoCount;
    }
    private void SetAmmoCount(uint a)
    {
        ammoCount = a;
    }

    public bool GetIsAutomatic()
    {
        return isAutomatic;
    }
    private void SetIsAutomatic(bool a)
    {
        isAutomatic = a;
    }

    public bool GetIsScoped()
    {
        return isScoped;
    }
    private void SetIsScoped(bool a)
    {
        isScoped = a;
    }

    public bool GetCanSilence()
    {
        return canSilence;
    }
    private void SetCanSilence(bool a)
    {
        canSilence = a;
    }

    public bool GetIsHeavy()
    {
        return isHeavy;
    }
    private void SetIsHeavy(bool a)
    {
        isHeavy = a;
    }

    public bool GetIsLocked()
    {
        return isLocked;
    }
    private void SetIsLocked(bool a)
    {
        isLocked = a;
    }

    public uint GetMaxLevel()
    {
        return maxLevel;
    }
    private void SetMaxLevel(uint a)
    {
        maxLevel = a;
    }

    public float GetSway()
    {
        return sway;
    }
    private void SetSway(float a)
    {
        sway = a;
    }

    public float GetKickback()
    {
        return kickback;
    }
    private void SetKickback(float a)
    {
        kickback = a;
    }

    public float GetZoom()
    {
        return zoom;
    }
    private void SetZoom(float a)
    {
        zoom = a;
    }

    public bool GetIsTwoHanded()
    {
        return isTwoHanded;
    }
    private void SetIsTwoHanded(bool a)
    {
        isTwoHanded = a;
    }

    public bool GetIsSilent()
    {
        return isSilent;
    }
    private void SetIsSilent(bool a)
    {
        isSilent = a;
    }

    /// <summary>
    /// Returns null when the constructor was given a null name.
    /// </summary>
    public string GetDisplayName()
    {
        return displayName;
    }
    private void SetDisplayName(string a)
    {
        displayName = a;
    }

    /// <summary>
    /// Returns the wrapper stored at construction, the same instance on every call, or null when no
    /// extras were supplied, so callers must check for null.
    /// </summary>
    public ReadOnlyDictionary<string,object> GetExtras()
    {
        return extras;
    }
    private void SetExtras(ReadOnlyDictionary<string,object> a)
    {
        extras = a;
    }
}
