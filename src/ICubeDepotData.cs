/*
 * Contracts for cube depot data and the cube catalog, a currency enum and depot button layout.
 * Both defer work until the catalog is ready, through RunWhenCatalogLoaded and
 * RunWhenCubeCatalogReady.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface ICubeDepotData
{
    Balance GetDepotData(CubeTypeID type);
    bool IsCubeInDepot(CubeTypeID value);
    /// <summary>
    /// Write-only, so callers assign a callback here and cannot read it back.
    /// </summary>
    Action RunWhenCatalogLoaded { set; }
    float sellScale { get; }
}

public interface ICubeCatalog
{
    List<CubeTypeID> cubeKeys { get; }
    CubeTypeData CubeTypeDataOf(CubeTypeID type);
    CubeTypeID GetCubeType(GameObject cube);
    bool IsCubeValid(CubeTypeID type);
    bool IsCubeAlwaysUnlocked(CubeTypeID type);
    CubeTypeID GetUnlockingCube(CubeTypeID type);
    void RunWhenCubeCatalogReady(Action onReady);
}

public enum CurrencyType
{
    SC,
    HC,
    SellSC,
}

public struct DepotButtonData
{
    private Vector2 offset;
    private int row;
    private int column;
}
