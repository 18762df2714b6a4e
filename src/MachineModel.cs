/*
 * A robot as it is saved: the list of its cubes (CubeInfo). It is read from and written to the
 * bytes the server keeps, eight bytes a cube: the type id (four bytes, little-endian), the grid
 * cell x, y, z and the rotation index.
 */
using System;

internal sealed class MachineModel
{
    const int BytesPerCube = 8;

    readonly TrackedItemCollection cubes = new TrackedItemCollection();

    public MachineModel()
    {
    }

    public MachineModel(byte[] data)
    {
        if (data == null)
        {
            return;
        }
        for (int i = 0; i + BytesPerCube <= data.Length; i += BytesPerCube)
        {
            CubeInfo cube = new CubeInfo();
            cube.typeId = BitConverter.ToUInt32(data, i);
            cube.gridLocation = new Byte3(data[i + 4], data[i + 5], data[i + 6]);
            cube.rotationIndex = data[i + 7];
            cubes.Add(cube);
        }
    }

    public MachineModel(MachineModel other) : this(other == null ? null : other.GetCompresesdRobotData())
    {
    }

    public TrackedItemCollection GetCubes()
    {
        return cubes;
    }

    public TrackedItemCollection GetCubeMap()
    {
        return cubes;
    }

    public byte[] GetCompresesdRobotData()
    {
        byte[] data = new byte[cubes.GetCount() * BytesPerCube];
        for (int i = 0; i < cubes.GetCount(); i++)
        {
            CubeInfo cube = cubes[i];
            BitConverter.GetBytes(cube.typeId).CopyTo(data, i * BytesPerCube);
            data[i * BytesPerCube + 4] = cube.gridLocation.x;
            data[i * BytesPerCube + 5] = cube.gridLocation.y;
            data[i * BytesPerCube + 6] = cube.gridLocation.z;
            data[i * BytesPerCube + 7] = cube.rotationIndex;
        }
        return data;
    }
}
