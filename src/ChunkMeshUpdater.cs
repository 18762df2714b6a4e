/*
 * Keeps per-cube shading data in the combined chunk meshes in step with cube changes.
 * chunkMeshesByHash maps a cube's grid-location hash to every combined part that draws it. Each
 * part owns seven connection pixels starting at pixelOffset, plus one index pixel found by dividing
 * pixelOffset by GetSeven(). Adds and removes go through UpdateSquares and UpdateCube, which
 * rewrite connection alpha for the cube and its neighbours and then upload faceTexture.
 * Marker and health changes go through ApplyNodeStates or ResetNodeStates and upload indexTexture.
 * Each batch gathers touched parts by meshFilterId, so each texture is uploaded once.
 */
using System;
using Svelto.DataStructures;
using System.Collections.Generic;
using UnityEngine;

public sealed class ChunkMeshUpdater : MonoBehaviour
{
    /// <summary>
    /// A cube needs an entry here before any of its pixels can change; cubes without one are
    /// skipped everywhere.
    /// </summary>
    internal Dictionary<int, List<CubeChunkCombiner.CombinedPart>> chunkMeshesByHash;
    internal GameObject _dummyCuboids;

    internal void RemoveNodes(FasterList<CubeData> behavioursToRemove)
    {
        // Pixels are updated before the entries are removed because UpdateCube needs the lookup;
        // in the reverse order the removed cubes and their neighbours would keep their old pixels.
        UpdateSquares(behavioursToRemove, null);
        
        for (var i = 0; i < behavioursToRemove.Count; ++i)
        {
            chunkMeshesByHash.Remove(behavioursToRemove[i].gridLocation.GetHashCode());
        }
    }

    internal void UpdateNodes(FasterList<CubeData> behavioursToRemove)
    {
        // With a single list, every cube is treated as removed.
        UpdateSquares(behavioursToRemove, null);
    }

    internal void UpdateNodes(FasterList<CubeData> behavioursToRemove, FasterList<CubeData> behavioursToAdd)
    {
        UpdateSquares(behavioursToRemove, behavioursToAdd);
    }
    
    internal void UpdateNodes(IEnumerable<CubeData> behavioursToRemove, IEnumerable<CubeData> behavioursToAdd)
    {
        UpdateSquares(behavioursToRemove, behavioursToAdd);
    }

    /// <summary>
    /// The first list sets marker state, and the second writes health in dig mode, where the value
    /// is not capped. Both write only to indexColors, which is uploaded once at the end.
    /// </summary>
    internal void ApplyNodeStates(FasterList<CubeData> behavioursToAdd, FasterList<CubeData> behavioursToRemove)
    {
        Dictionary<int, CubeChunkCombiner.CombinedPart> chunkMeshesToUpdate = new Dictionary<int, CubeChunkCombiner.CombinedPart>();
        if (behavioursToAdd != null)
            UpdateMarkers(behavioursToAdd, chunkMeshesToUpdate);
        if (behavioursToRemove != null)
            UpdateDigging(behavioursToRemove, chunkMeshesToUpdate, true);
        
        if (chunkMeshesToUpdate.Count > 0)
            UpdateIndexTextures(chunkMeshesToUpdate);
    }

    /// <summary>
    /// Writes health for both lists outside dig mode, so damaged cubes are capped at 0.8; marker
    /// state is left unchanged.
    /// </summary>
    internal void ResetNodeStates(FasterList<CubeData> behavioursToAdd, FasterList<CubeData> behavioursToRemove)
    {
        Dictionary<int, CubeChunkCombiner.CombinedPart> chunkMeshesToUpdate = new Dictionary<int, CubeChunkCombiner.CombinedPart>();
        if (behavioursToAdd != null)
            UpdateDigging(behavioursToAdd, chunkMeshesToUpdate, false);
        if (behavioursToRemove != null)
            UpdateDigging(behavioursToRemove, chunkMeshesToUpdate, false);

        if (chunkMeshesToUpdate.Count > 0)
            UpdateIndexTextures(chunkMeshesToUpdate);
    }

    internal void ResetNodeStates(IEnumerable<CubeData> behavioursToAdd, IEnumerable<CubeData> behavioursToRemove)
    {
        Dictionary<int, CubeChunkCombiner.CombinedPart> chunkMeshesToUpdate = new Dictionary<int, CubeChunkCombiner.CombinedPart>();
        if (behavioursToAdd != null)
            UpdateDigging(behavioursToAdd, chunkMeshesToUpdate, false);
        if (behavioursToRemove != null)
            UpdateDigging(behavioursToRemove, chunkMeshesToUpdate, false);

        if (chunkMeshesToUpdate.Count > 0)
            UpdateIndexTextures(chunkMeshesToUpdate);
    }

    void UpdateMarkers(FasterList<CubeData> activeSquares, Dictionary<int, CubeChunkCombiner.CombinedPart> chunkMeshesToUpdate)
    {
        // Sets the red channel of each part's index pixel to 255 when the cube has any markers and
        // to 0 otherwise.
        for (var i = activeSquares.Count - 1; i >= 0; --i)
        {
            var squareData = activeSquares[i];
            var hash = squareData.gridLocation.GetHashCode();
            byte value = 0;
            if (squareData.markerCount > 0)
                value = 255;

            List<CubeChunkCombiner.CombinedPart> chunkMeshes;
            if (chunkMeshesByHash.TryGetValue(hash, out chunkMeshes))
            {
                for (var cnt = chunkMeshes.Count - 1; cnt >= 0; --cnt)
                {
                    var chunkMesh = chunkMeshes[cnt];

                    var pixels = chunkMesh.indexColors;
                    // The dictionary also removes duplicates, so a part shared by several cubes is
                    // queued once.
                    if (chunkMeshesToUpdate.ContainsKey(chunkMesh.meshFilterId) == false)
                    {
                        chunkMeshesToUpdate[chunkMesh.meshFilterId] = chunkMesh;
                    }

                    var pixel = chunkMesh.pixelOffset / CubeFaceExtensions2.GetSeven();
                    pixels[pixel].r = value;
                }
            }
        }
    }

    void UpdateCubes(Dictionary<int, CubeChunkCombiner.CombinedPart> meshesToUpdate)  
    {
        foreach (var meshData in meshesToUpdate.Values)
        {
            // Apply(false, false) uploads the pixels without rebuilding mipmaps and keeps the
            // texture readable, so later SetPixels32 calls still work.
            meshData.faceTexture.SetPixels32(meshData.faceColors);
            meshData.faceTexture.Apply(false,false);
        }
    }

    void UpdateIndexTextures(Dictionary<int, CubeChunkCombiner.CombinedPart> meshesToUpdate)
    {
        foreach (var meshData in meshesToUpdate.Values)
        {
            meshData.indexTexture.SetPixels32(meshData.indexColors);
            meshData.indexTexture.Apply(false,false);
        }
    }

    void UpdateSquares(FasterList<CubeData> behavioursToRemove, FasterList<CubeData> behavioursToAdd)
    {
        // Added cubes are processed before removed ones, so a cube in both lists ends in the
        // removed state.
        Dictionary<int, CubeChunkCombiner.CombinedPart> chunkMeshesToUpdate = new Dictionary<int, CubeChunkCombiner.CombinedPart>();

        if (behavioursToAdd != null)
            for (var i = behavioursToAdd.Count - 1; i >= 0; --i)
                UpdateCube(behavioursToAdd[i], chunkMeshesToUpdate, true);
        
        if (behavioursToRemove != null)
            for (var i = behavioursToRemove.Count - 1; i >= 0; --i)
                UpdateCube(behavioursToRemove[i], chunkMeshesToUpdate, false);
        
        if (chunkMeshesToUpdate.Count > 0)
            UpdateCubes(chunkMeshesToUpdate);
    }
    
    void UpdateSquares(IEnumerable<CubeData> behavioursToRemove, IEnumerable<CubeData> behavioursToAdd)
    {
        Dictionary<int, CubeChunkCombiner.CombinedPart> chunkMeshesToUpdate = new Dictionary<int, CubeChunkCombiner.CombinedPart>();

        if (behavioursToAdd != null)
            foreach (var squareData in behavioursToAdd)
                UpdateCube(squareData, chunkMeshesToUpdate, true);
        
        if (behavioursToRemove != null)
            foreach (var squareData in behavioursToRemove)
                UpdateCube(squareData, chunkMeshesToUpdate, false);
        
        if (chunkMeshesToUpdate.Count > 0)
            UpdateCubes(chunkMeshesToUpdate);
    }

    /// <summary>
    /// Does nothing for a cube without chunk parts, and its neighbours are then left alone too.
    /// Otherwise the neighbours are updated first, showing dig when the cube was removed, and then
    /// the cube's own connection pixels.
    /// </summary>
    void UpdateCube(CubeData squareData, Dictionary<int, CubeChunkCombiner.CombinedPart> chunkMeshesToUpdate, bool added)
    {
        var hash = squareData.gridLocation.GetHashCode();
        List<CubeChunkCombiner.CombinedPart> chunkMeshes;
        if (chunkMeshesByHash.TryGetValue(hash, out chunkMeshes))
        {
            UpdateNeighbours(squareData, chunkMeshesToUpdate, !added);
            UpdateConnectionPixels(squareData, chunkMeshes, chunkMeshesToUpdate, added);
        }
    }

    /// <summary>
    /// For each part drawing the cube, sets all seven connection alphas from pixelOffset to 255 for
    /// a removed cube or 0 for an added one. An added cube then sets 255 on the face pixel toward
    /// each live neighbour whose own face toward it occludes; a neighbour whose direction maps to
    /// face 2 sets pixelOffset + 2.
    /// </summary>
    void UpdateConnectionPixels(CubeData squareData, List<CubeChunkCombiner.CombinedPart> chunkMeshes,
        Dictionary<int, CubeChunkCombiner.CombinedPart> chunkMeshesToUpdate, bool added)
    {
        var connection = squareData.GetConnection();
        for (var cnt = chunkMeshes.Count - 1; cnt >= 0; --cnt)
        {
            var chunkMesh = chunkMeshes[cnt];
            var connectPixels = chunkMesh.faceColors;

            if (chunkMeshesToUpdate.ContainsKey(chunkMesh.meshFilterId) == false)
            {
                chunkMeshesToUpdate[chunkMesh.meshFilterId] = chunkMesh;
            }

            var startPixel = chunkMesh.pixelOffset;
            byte alpha = 255;
            if (added)
                alpha = 0;
            connectPixels[startPixel    ].a = alpha;
            connectPixels[startPixel + 1].a = alpha;
            connectPixels[startPixel + 2].a = alpha;
            connectPixels[startPixel + 3].a = alpha;
            connectPixels[startPixel + 4].a = alpha;
            connectPixels[startPixel + 5].a = alpha;
            connectPixels[startPixel + 6].a = alpha;

            if (added)
            {
                var neighbours = connection.GetNeighbours();
                for (var num = neighbours.Count - 1; num >= 0; --num)
                {
                    var neighbour = neighbours[num];
                    var neighbourCube = neighbour.GetCube();
                    // The face index comes from the connection direction turned by this cube's
                    // rotation, so a rotated cube marks the pixel for the face it actually
                    // presents.
                    Quaternion rotation = CubeInfo.GetRotation(squareData.rotationIndex);
                    ConnectionPoint connectionPoint = connection.GetConnectionPointTo(neighbour);
                    Vector3 direction = rotation * connectionPoint.direction;
                    var face = (int) BoundsUtility.GetFaceFromDirection(direction);
                    if (neighbourCube.IsDestroyed() == false)
                    {
                        Vector3 oppositeDirection = -direction;
                        Quaternion neighbourRotation = CubeInfo.GetRotation(neighbourCube.rotationIndex);
                        // The test uses the opposite direction and the neighbour's own rotation,
                        // which is the neighbour face touching this cube.
                        if (CubeFaceExtensions.IsOccludingFaceTowards(neighbourCube.GetPersistentData(), neighbourRotation, oppositeDirection))
                        {
                            connectPixels[startPixel + face].a = 255;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes the face pixel of each live neighbour that points toward squareData. With showDig
    /// (cube removed) it is cleared to 0. Otherwise it becomes 255 only if squareData's face toward
    /// the neighbour occludes, and stays as it was if not.
    /// </summary>
    void UpdateNeighbours(CubeData squareData,
        Dictionary<int, CubeChunkCombiner.CombinedPart> chunkMeshesToUpdate, bool showDig)
    {
        var connection = squareData.GetConnection();
        var neighbours = squareData.GetConnection().GetNeighbours();
        for (var num = neighbours.Count - 1; num >= 0; --num)
        {
            var neighbour = neighbours[num];
            var neighbourCube = neighbour.GetCube();
            List<CubeChunkCombiner.CombinedPart> chunkMeshes;
            if (neighbourCube.IsDestroyed() == false &&
                chunkMeshesByHash.TryGetValue(neighbourCube.gridLocation.GetHashCode(), out chunkMeshes))
            {
                for (var cnt = 0; cnt < chunkMeshes.Count; ++cnt)
                {
                    var chunkMesh = chunkMeshes[cnt];

                    var pixels = chunkMesh.faceColors;
                    // Skips neighbour parts whose seventh pixel alpha is 255, the value
                    // UpdateConnectionPixels gives all seven pixels of a removed cube.
                    if (pixels[chunkMesh.pixelOffset + 6].a == 255)
                        continue;

                    if (chunkMeshesToUpdate.ContainsKey(chunkMesh.meshFilterId) == false)
                    {
                        chunkMeshesToUpdate[chunkMesh.meshFilterId] = chunkMesh;
                    }

                    Quaternion rotation = CubeInfo.GetRotation(neighbourCube.rotationIndex);
                    ConnectionPoint connectionPoint = neighbour.GetConnectionPointTo(connection);
                    Vector3 direction = rotation * connectionPoint.direction;
                    // The face index is taken from the neighbour's connection point back to this
                    // cube, turned by the neighbour's rotation.
                    var sampleFirstNeighbouringCubeX = (int) BoundsUtility.GetFaceFromDirection(direction);

                    if (showDig)
                        pixels[chunkMesh.pixelOffset + sampleFirstNeighbouringCubeX].a = 0;
                    else if (CubeFaceExtensions.IsOccludingFaceTowards(squareData.GetPersistentData(),
                                 CubeInfo.GetRotation(squareData.rotationIndex),
                                 (neighbourCube.gridLocation - squareData.gridLocation).ToVector3()))
                    {
                        pixels[chunkMesh.pixelOffset + sampleFirstNeighbouringCubeX].a = 255;
                    }
                }
            }
        }
    }

    void UpdateDigging(FasterList<CubeData> activeSquares,
        Dictionary<int, CubeChunkCombiner.CombinedPart> chunkMeshesToUpdate, bool showDig)
    {
        for (var i = activeSquares.Count - 1; i >= 0; --i)
        {
            UpdateHealthPixel(chunkMeshesToUpdate, showDig, activeSquares[i]);
        }
    }

    void UpdateDigging(IEnumerable<CubeData> activeSquares,
        Dictionary<int, CubeChunkCombiner.CombinedPart> chunkMeshesToUpdate, bool showDig)
    {
        foreach (var squareData in activeSquares)
        {
            UpdateHealthPixel(chunkMeshesToUpdate, showDig, squareData);
        }
    }

    /// <summary>
    /// Stores health as the index pixel's alpha: currentHealth / totalHealth × 255, truncated.
    /// Outside dig mode any damaged cube is capped at 0.8: 90 of 100 gives 204, 50 of 100 gives 127
    /// and full health gives 255. In dig mode, 90 of 100 gives 229.
    /// </summary>
    void UpdateHealthPixel(Dictionary<int, CubeChunkCombiner.CombinedPart> chunkMeshesToUpdate, bool showDig, CubeData squareData)
    {
        var hash = squareData.gridLocation.GetHashCode();
        // currentHealth is cast to float before dividing, so the ratio is not truncated to 0 by
        // integer division.
        var meshProportion = (float) squareData.currentHealth / squareData.totalHealth;
        
        if (squareData.currentHealth != squareData.totalHealth && showDig == false)
        {
            meshProportion = Math.Min(meshProportion, 0.8f);
        }

        List<CubeChunkCombiner.CombinedPart> chunkMeshes;
        if (chunkMeshesByHash.TryGetValue(hash, out chunkMeshes))
        {
            for (var cnt = chunkMeshes.Count - 1; cnt >= 0; --cnt)
            {
                var chunkMesh = chunkMeshes[cnt];

                var pixels = chunkMesh.indexColors;

                if (chunkMeshesToUpdate.ContainsKey(chunkMesh.meshFilterId) == false)
                {
                    chunkMeshesToUpdate[chunkMesh.meshFilterId] = chunkMesh;
                }

                var pixel = chunkMesh.pixelOffset / CubeFaceExtensions2.GetSeven();
                pixels[pixel].a = (byte) (meshProportion * 255);
            }
        }
    }

    private struct ChunkCell
    {
        public int Column;
        public int Row;

        public ChunkCell(int column, int row)
        {
            Column = column;
            Row = row;
        }
    }
}
