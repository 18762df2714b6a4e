/*
 * Holds one robot's listing data, built locally, copied from another record, or read from a byte
 * array. isLocalRobot decides where GetDisplayName gets its name: the session's user id for local
 * robots, ownerName for the rest. Equipped and locked sit behind accessors; the other listing
 * fields are public.
 */
using UnityEngine;

sealed class RobotSaveData
{
  bool isLocalRobot;
  public string Name;
  public string Creator;
  public uint Cost;
  public uint Score;
  public float Weight;
  public int Rank;
  public int Level;
  public WeaponCategory Weapon;
  public uint Slot;
  public RobotClass Archetype;
  public byte[] ImageData;
  public byte[] ModelData;
  bool equipped;
  bool locked;
  public RobotSaveData(string name, string creator, uint cost, float weight, WeaponCategory weapon)
  {
    this.Name = name;
    this.Creator = creator;
    this.Cost = cost;
    this.Weight = weight;
    this.Rank = 0;
    this.Weapon = weapon;
    this.isLocalRobot = true;
  }

  public RobotSaveData(string name, WeaponCategory weapon, uint slot, RobotClass archetype)
  {
    this.Name = name;
    this.Weapon = weapon;
    this.Slot = slot;
    this.Archetype = archetype;
    this.isLocalRobot = false;
  }

  /// <summary>
  /// Another owner's copy of a robot.
  /// </summary>
  public RobotSaveData(string ownerName, RobotSaveData robot) : this(robot.Name, robot.Weapon, robot.Slot, robot.Archetype)
  {
    this.ownerName = ownerName;
    // The arrays are assigned, not copied, so this record and robot refer to the same image and
    // model bytes.
    this.ImageData = robot.ImageData;
    this.ModelData = robot.ModelData;
  }
  public RobotSaveData(byte[] data)
  {
    this.isLocalRobot = false;
    this.Deserialize(data);
  }

  public bool GetEquipped()
  {
    return this.equipped;
  }

  public void SetEquipped(bool value)
  {
    this.equipped = value;
  }

  public bool GetLocked()
  {
    return this.locked;
  }

  public void SetLocked(bool value)
  {
    this.locked = value;
  }

  string ownerName;
  public string GetDisplayName()
  {
    if (this.isLocalRobot)
    {
      return PlayerIOSession.GetInstance().GetUserId();
    }
    else
    {
      return this.ownerName;
    }
  }

  void Deserialize(byte[] data)
  {
    using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data))
    {
      using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream))
      {
        // The layout is read in order: three BinaryReader length-prefixed strings (owner, name,
        // creator); single bytes for cost and score; a 4-byte float for weight; single bytes for
        // rank, level, weapon, slot, archetype, equipped and locked; then two
        // Int32-length-prefixed byte blocks for image and model.
        this.ownerName = reader.ReadString();
        this.Name = reader.ReadString();
        this.Creator = reader.ReadString();
        this.Cost = reader.ReadByte();
        this.Score = reader.ReadByte();
        this.Weight = reader.ReadSingle();
        this.Rank = reader.ReadByte();
        this.Level = reader.ReadByte();
        this.Weapon = (WeaponCategory)reader.ReadByte();
        this.Slot = reader.ReadByte();
        this.Archetype = (RobotClass)reader.ReadByte();
        // Only a byte of exactly 1 counts as true; 0 or any other value reads as false.
        this.SetEquipped(reader.ReadByte() == 1);
        this.SetLocked(reader.ReadByte() == 1);
        int length = reader.ReadInt32();
        // A length of zero or less leaves the array null.
        if (length > 0)
        {
          this.ImageData = reader.ReadBytes(length);
        }

        length = reader.ReadInt32();
        if (length > 0)
        {
          this.ModelData = reader.ReadBytes(length);
        }
      }
    }
  }
}
