/// <summary>
/// Holds one record of thirteen values: id, type id, level and count as uints; name, description,
/// url, tag, key, label, value and extra as strings; and an enabled flag. The constructor sets all
/// of them through the setters. Id, type id, name, description, url, level and count have private
/// setters, so they are fixed after construction. Tag, key, label, value, extra and enabled have
/// public setters and can be changed later. No setter checks its input, so null strings are kept as
/// given.
/// </summary>
sealed class RecordEntry
{
    uint _id;
    uint _typeId;
    string _name;
    string _description;
    string _url;
    uint _level;
    uint _count;
    string _tag;
    string _key;
    string _label;
    string _value;
    string _extra;
    bool _enabled;
    
    public RecordEntry(uint id, uint typeId, string name, string description, string url, uint level, uint count, string tag, string key, string label, string value, string extra, bool enabled)
    {
        setId(id);
        setTypeId(typeId);
        setName(name);
        setDescription(description);
        setUrl(url);
        setLevel(level);
        setCount(count);
        SetTag(tag);
        SetKey(key);
        SetLabel(label);
        SetValue(value);
        SetExtra(extra);
        SetEnabled(enabled);
    }

    void setId(uint id)
    {
        _id = id;
    }

    public uint GetId()
    {
        return _id;
    }

    void setTypeId(uint typeId)
    {
        _typeId = typeId;
    }

    public uint GetTypeId()
    {
        return _typeId;
    }

    void setName(string name)
    {
        _name = name;
    }

    public string GetName()
    {
        return _name;
    }

    void setDescription(string description)
    {
        _description = description;
    }

    public string GetDescription()
    {
        return _description;
    }

    void setUrl(string url)
    {
        _url = url;
    }

    public string GetUrl()
    {
        return _url;
    }

    void setLevel(uint level)
    {
        _level = level;
    }

    public uint GetLevel()
    {
        return _level;
    }

    void setCount(uint count)
    {
        _count = count;
    }

    public uint GetCount()
    {
        return _count;
    }

    public void SetTag(string tag)
    {
        _tag = tag;
    }

    public string GetTag()
    {
        return _tag;
    }

    public void SetKey(string key)
    {
        _key = key;
    }

    public string GetKey()
    {
        return _key;
    }
    
    public void SetLabel(string label)
    {
        _label = label;
    }
    
    public string GetLabel()
    {
        return _label;
    }
    
    public void SetValue(string value)
    {
        _value = value;
    }
    
    public string GetValue()
    {
        return _value;
    }
    
    public void SetExtra(string extra)
    {
        _extra = extra;
    }
    
    public string GetExtra()
    {
        return _extra;
    }
    
    public void SetEnabled(bool enabled)
    {
        _enabled = enabled;
    }
    
    public bool IsEnabled()
    {
        return _enabled;
    }
}
