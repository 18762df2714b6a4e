/*
 * Holds the values of one robot record. All of them are set once from the constructor through
 * private setters and read back through public getters. The only value that can change later is
 * the parent ValueSet, which is unset until ResolveParent looks it up from a list using this
 * record's level. Weight and power are doubles, the created and updated times are DateTime values,
 * and the other numbers are uints.
 */
using System;
using System.Collections.Generic;

sealed class RobotRecord
{
    ValueSet _parent;
    uint _id;
    string _name;
    string _title;
    string _slug;
    uint _level;
    double _weight;
    double _power;
    uint _rank;
    RobotClass _robotClass;
    uint _stock;
    DateTime _created;
    bool _locked;
    bool _visible;
    string _note;
    DateTime _updated;
    uint _slot;
    uint _cost;
    uint _capacity;

    /// <summary>
    /// Each argument goes straight into its field in parameter order, without checks, so null
    /// strings and any DateTime values are stored exactly as passed.
    /// </summary>
    public RobotRecord(uint id, string name, string title, string slug, uint level, double weight,
        double power, uint rank, RobotClass robotClass, uint stock, DateTime created, bool locked, bool visible, string note,
        DateTime updated, uint slot, uint cost, uint capacity)
    {
        setId(id);
        setName(name);
        setTitle(title);
        setSlug(slug);
        setLevel(level);
        setWeight(weight);
        setPower(power);
        setRank(rank);
        setClass(robotClass);
        setStock(stock);
        setCreated(created);
        setLocked(locked);
        setVisible(visible);
        setNote(note);
        setUpdated(updated);
        setSlot(slot);
        setCost(cost);
        setCapacity(capacity);
    }

    public ValueSet GetParent()
    {
        return _parent;
    }

    /// <summary>
    /// ValueSetLookup.Find receives the list and this record's level; calling this again replaces
    /// the earlier parent with the new result.
    /// </summary>
    public void ResolveParent(List<ValueSet> parents)
    {
        _parent = ValueSetLookup.Find(parents, GetLevel());
    }
    
    void setId(uint id)
    {
        _id = id;
    }
    
    public uint GetId()
    {
        return _id;
    }

    void setName(string name)
    {
        _name = name;
    }

    public string GetName()
    {
        return _name;
    }

    void setTitle(string title)
    {
        _title = title;
    }

    public string GetTitle()
    {
        return _title;
    }

    void setSlug(string slug)
    {
        _slug = slug;
    }

    public string GetSlug()
    {
        return _slug;
    }

    void setLevel(uint level)
    {
        _level = level;
    }

    public uint GetLevel()
    {
        return _level;
    }

    void setWeight(double weight)
    {
        _weight = weight;
    }
    public double GetWeight()
    {
        return _weight;
    }

    void setPower(double power)
    {
        _power = power;
    }
    public double GetPower()
    {
        return _power;
    }

    void setRank(uint rank)
    {
        _rank = rank;
    }

    public uint GetRank()
    {
        return _rank;
    }

    void setClass(RobotClass robotClass)
    {
        _robotClass = robotClass;
    }

    public RobotClass GetClass()
    {
        return _robotClass;
    }

    void setStock(uint stock)
    {
        _stock = stock;
    }

    public uint GetStock()
    {
        return _stock;
    }

    void setCreated(DateTime created)
    {
        _created = created;
    }

    public DateTime GetCreated()
    {
        return _created;
    }

    void setLocked(bool locked)
    {
        _locked = locked;
    }

    public bool IsLocked()
    {
        return _locked;
    }

    void setVisible(bool visible)
    {
        _visible = visible;
    }

    public bool IsVisible()
    {
        return _visible;
    }

    void setNote(string note)
    {
        _note = note;
    }

    public string GetNote()
    {
        return _note;
    }

    void setUpdated(DateTime updated)
    {
        _updated = updated;
    }

    public DateTime GetUpdated()
    {
        return _updated;
    }

    void setSlot(uint slot)
    {
        _slot = slot;
    }

    public uint GetSlot()
    {
        return _slot;
    }

    void setCost(uint cost)
    {
        _cost = cost;
    }

    public uint GetCost()
    {
        return _cost;
    }

    void setCapacity(uint capacity)
    {
        _capacity = capacity;
    }

    public uint GetCapacity()
    {
        return _capacity;
    }
}
