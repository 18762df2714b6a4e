/// <summary>
/// Base for weapon stat sets: damage, fire rate and ammo are set at construction and read through
/// virtual getters that subclasses may override, alongside a category and a changeable equipped
/// flag.
/// </summary>
internal abstract class WeaponStats
{
    protected float Damage;

    protected float FireRate;

    protected int Ammo;

    bool isEquipped;

    WeaponCategory category;

    public WeaponStats(float damage, float fireRate, int ammo, WeaponCategory category)
    {
        Damage = damage;
        FireRate = fireRate;
        Ammo = ammo;
        SetCategory(category);
    }

    void SetCategory(WeaponCategory value)
    {
        category = value;
    }

    public WeaponCategory GetCategory()
    {
        return category;
    }

    public bool IsEquipped()
    {
        return isEquipped;
    }
    
    public void SetEquipped(bool value)
    {
        isEquipped = value;
    }

    public virtual float GetDamage()=>Damage;
    public virtual int GetAmmo()=>Ammo;
    public virtual float GetFireRate()=>FireRate;
    
    /// <summary>
    /// A static lookup that needs no instance: the pickup id is cast to a CubeTypeID, and the
    /// category is read from that cube's catalog data.
    /// </summary>
    public static WeaponCategory CategoryOf(uint pickupTypeId, CubeCatalog cc)
    {
        CubeTypeData cubeTypeData = cc.CubeTypeDataOf((CubeTypeID)pickupTypeId);
        return cubeTypeData.cubeData.weaponCategory;
    }
}
