/*
 * Merges the meshes of a machine's cubes into combined meshes grouped by material, plus small
 * lookup textures that let a shader shade each merged cube per face and per cube.
 * BuildCombinedObject and UpdateCombinedObject run the same pipeline. CollectCubeMeshes gathers
 * mesh filters, rotation and scale per cube, keyed by grid-position hash.
 * AtlasBuilder.GroupMeshesByMaterial then splits the parts into groups under 65000 vertices and
 * builds a child object per group through BuildMaterialGroupObject and MeshBuilder.CombineMeshes.
 * Finally UpdatePartTextures writes health, marker and face-occlusion data into the shared
 * textures, and the key-to-part lists go to a ChunkMeshUpdater.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Svelto.DataStructures;
using UnityEngine;

internal sealed partial class CubeChunkCombiner {
    /// <summary>
    /// Materials and shaders are resolved once, when the class is first used. forgeMaterial and
    /// forgeChunkMaterial serve ForgeRoom targets, and defaultMaterial serves every other target.
    /// The two shaders are swapped into chunk-mode material copies made by FillChunkMaterialColors.
    /// </summary>
    private static UnityEngine.Material forgeMaterial = (UnityEngine.Material)UnityEngine.Resources.Load(StringResolver.ResolveString(85280047), typeof(UnityEngine.Material));
    private static UnityEngine.Material forgeChunkMaterial = (UnityEngine.Material)UnityEngine.Resources.Load(StringResolver.ResolveString(85280214), typeof(UnityEngine.Material));
    private static UnityEngine.Material defaultMaterial = (UnityEngine.Material)UnityEngine.Resources.Load(StringResolver.ResolveString(85280240), typeof(UnityEngine.Material));
    private static UnityEngine.Shader firstReplacementShader = UnityEngine.Shader.Find(StringResolver.ResolveString(85280145));
    private static UnityEngine.Shader secondReplacementShader = UnityEngine.Shader.Find(StringResolver.ResolveString(85280160));
    /// <summary>
    /// Key-to-parts map used by UpdateCombinedObject. It lives across calls, is handed to the
    /// ChunkMeshUpdater as well, and is emptied only by ClearCache.
    /// </summary>
    private static Dictionary<int, List<CombinedPart>> partsCache = new Dictionary<int, List<CombinedPart>>();

    /// <summary>
    /// Builds a fresh combined object for the cubes in childCubes, skipping target. Every map is
    /// local, so nothing carries over from earlier builds. Non-chunk mode is used throughout, so
    /// the index texture is alpha-only and no marker flag is written.
    /// </summary>
    internal static void BuildCombinedObject(Transform transform, FasterList<CubeTransform> childCubes, Transform target, TargetType target2)
    {
        Dictionary<int, MeshFilter[]> meshFilterMap = new Dictionary<int, MeshFilter[]>();
        Dictionary<int, List<CombinedPart>> infosMap = new Dictionary<int, List<CombinedPart>>();
        Dictionary<int, Quaternion> quaternionMap = new Dictionary<int, Quaternion>();
        Dictionary<int, Vector3> scaleMap = new Dictionary<int, Vector3>();
        Dictionary<CubeTypeID, MeshFilter[]> cubeTypeMap = new Dictionary<CubeTypeID, MeshFilter[]>();
        CollectCubeMeshes(childCubes, target, meshFilterMap, infosMap, quaternionMap, scaleMap, cubeTypeMap);
        // This object is positioned and parented in AttachCombinedObject, and the group objects
        // are created as its children.
        var combinedCubeGO = new GameObject(StringResolver.ResolveString(85279862));

        AttachCombinedObject(combinedCubeGO, transform, meshFilterMap, infosMap, quaternionMap, scaleMap, target2);

        // Must follow grouping: pixel offsets and the shared texture arrays exist only once
        // BuildMaterialGroupObject has filled infosMap.
        UpdatePartTextures(childCubes, infosMap, false);
    }

    internal static void ClearCache()
    {
        partsCache.Clear();
    }

    /// <summary>
    /// Rebuilds the combined meshes under an existing object in chunk mode. Parts go into the
    /// static partsCache rather than a new map, and the given updater is pointed at that same
    /// cache. Chunk mode makes the index texture ARGB32, so the marker flag in the red channel is
    /// kept, and it routes materials through FillChunkMaterialColors.
    /// </summary>
    internal static void UpdateCombinedObject(GameObject go, ChunkMeshUpdater chunk_mesh_updater, FasterList<CubeTransform> childCubes, Transform target, TargetType target2)
    {
        Dictionary<int, MeshFilter[]> meshFilterMap = new Dictionary<int, MeshFilter[]>();
        Dictionary<int, Quaternion> quaternionMap = new Dictionary<int, Quaternion>();
        Dictionary<int, Vector3> scaleMap = new Dictionary<int, Vector3>();
        Dictionary<CubeTypeID, MeshFilter[]> cubeTypeMap = new Dictionary<CubeTypeID, MeshFilter[]>();
        // CollectCubeMeshes adds one list per key with Dictionary.Add, which throws if the key is
        // already present. So partsCache must not still hold keys for these cubes.
        CollectCubeMeshes(childCubes, target, meshFilterMap, partsCache, quaternionMap, scaleMap, cubeTypeMap);

        AtlasBuilder.GroupMeshesByMaterial(go, meshFilterMap, partsCache, quaternionMap, scaleMap, true, target2);

        // The updater receives the cache object itself, not a copy, so a later ClearCache empties
        // the updater's map too.
        chunk_mesh_updater.chunkMeshesByHash = partsCache;

        UpdatePartTextures(childCubes, partsCache, true);
    }

    /// <summary>
    /// Groups and builds meshes under combinedCubeGO, then makes it a sibling of transform with
    /// zero local position and rotation. The combined vertices are already placed from grid
    /// positions, so they need no further offset. transform must have a parent. A new
    /// ChunkMeshUpdater is added to that parent on each call and receives infosMap.
    /// </summary>
    private static void AttachCombinedObject(GameObject combinedCubeGO, Transform transform, Dictionary<int, MeshFilter[]> meshFilterMap, Dictionary<int, List<CombinedPart>> infosMap, Dictionary<int, Quaternion> quaternionMap, Dictionary<int, Vector3> scaleMap, TargetType target2)
    {
        AtlasBuilder.GroupMeshesByMaterial(combinedCubeGO, meshFilterMap, infosMap, quaternionMap, scaleMap, false, target2);

        combinedCubeGO.transform.parent = transform.parent;
        combinedCubeGO.transform.localPosition = Vector3.zero;
        combinedCubeGO.transform.localRotation = Quaternion.identity;

        ChunkMeshUpdater chunkMeshUpdater = transform.parent.gameObject.AddComponent<ChunkMeshUpdater>();
        chunkMeshUpdater._dummyCuboids = combinedCubeGO;
        chunkMeshUpdater.chunkMeshesByHash = infosMap;
    }

    /// <summary>
    /// Walks the cubes from last to first. For each cube that is neither excluded nor target, it
    /// records under the cube's GridPosition hash: the MeshFilters of every MeshRenderer below it
    /// (inactive ones included), a rotation, a scale, and an empty part list that
    /// BuildMaterialGroupObject fills later.
    /// </summary>
    private static void CollectCubeMeshes(FasterList<CubeTransform> childCubes, Transform target, Dictionary<int, MeshFilter[]> meshFilterMap, Dictionary<int, List<CombinedPart>> infosMap, Dictionary<int, Quaternion> quaternionMap, Dictionary<int, Vector3> scaleMap, Dictionary<CubeTypeID, MeshFilter[]> cubeTypeMap)
    {
        for (int counter = childCubes.Count - 1; counter >= 0; counter--)
        {
            int num2;
            Transform child = childCubes[counter].transform;
            CubeData component = childCubes[counter].cube;

            if (HasTagToExcludeSubCubeFromBeingCombinedIntoChunkMesh(component, child) ||
                child == target)
            {
                continue;
            }

            // This hash is the key shared by all maps. GroupMeshesByMaterial decodes it back into
            // a grid position with Byte3.KeyGrid, so the same key must reach both.
            num2 = component.GridPosition.GetHashCode();

            // The cube needs at least one MeshRenderer: the first one supplies the rotation and
            // scale below, and an empty array throws at index 0.
            var allCubeMeshRenderers = child.GetComponentsInChildren<MeshRenderer>(true);
            var cubeMeshFilters = new List<MeshFilter>();

            foreach (var renderer in allCubeMeshRenderers)
            {
                // One entry per renderer, kept in the same order as the renderers.
                MeshFilter filter = renderer.GetComponent<MeshFilter>();
                cubeMeshFilters.Add(filter);
            }

            // The rotation is the cube's placement rotation from its RotationIndex followed by the
            // first renderer's local rotation. That one local rotation is applied to every mesh of
            // the cube.
            var rotation = CubeInfo.GetRotation(component.RotationIndex) * allCubeMeshRenderers[0].transform.localRotation;

            // lossyScale is the world scale, so any parent scaling is baked into the combined
            // mesh.
            var scale = allCubeMeshRenderers[0].transform.lossyScale;

            // Add throws on a duplicate key, while the rotation and scale maps below use the
            // indexer and simply overwrite.
            infosMap.Add(num2, new List<CombinedPart>());
            meshFilterMap.Add(num2, cubeMeshFilters.ToArray());
            quaternionMap[num2] = rotation;
            scaleMap[num2] = scale;
        }
    }

    /// <summary>
    /// Writes per-cube data into the shared textures in two passes. The first pass puts health into
    /// alpha and, in chunk mode, a marker flag into red of each part's index pixel. The second sets
    /// a face's alpha to 255 where an attached, also-combined neighbour occludes it. Each pass
    /// keeps one part per combined mesh, keyed by meshFilterId, because parts of a mesh share their
    /// arrays and textures. Each texture is therefore uploaded once. Cubes without a key in
    /// infosMap are skipped.
    /// </summary>
    private static void UpdatePartTextures(FasterList<CubeTransform> childCubes, Dictionary<int, List<CombinedPart>> infosMap, bool chunk)
    {
        Dictionary<int, CombinedPart> dictionary = new Dictionary<int, CombinedPart>();
        for (int counter = 0; counter < childCubes.Count; counter++)
        {
            var component = childCubes[counter].cube;
            int num5 = component.GridPosition.GetHashCode();
            // Full health stays exactly 1 and encodes as alpha 255; any other ratio is capped at
            // MachinePartDarkener.MAX_HEALTH_PERCENT. For example, 50 of 100 health gives 0.5,
            // which becomes alpha (byte)(0.5 * 255) = 127 unless the cap is lower.
            float num2 = ((float)component.Health) / ((float)component.MaxHealth);
            if (num2 != 1f)
            {
                num2 = Mathf.Min(num2, MachinePartDarkener.MAX_HEALTH_PERCENT);
            }
            byte r = 0;
            // The marker flag is written only in chunk mode, where the index texture is ARGB32. In
            // non-chunk mode the texture is Alpha8 and red stays 0.
            if (chunk && component.MarkerCount > 0)
            {
                r = 255;
            }
            Color32 color = new Color32(r, 0, 0, (byte)(num2 * 255f));
            List<CombinedPart> list;
            if (infosMap.TryGetValue(num5, out list))
            {
                for (int num6 = list.Count - 1; num6 >= 0; num6--)
                {
                    CombinedPart info = list[num6];
                    Color32[] colors2 = info.indexColors;
                    if (!dictionary.ContainsKey(info.meshFilterId))
                    {
                        dictionary[info.meshFilterId] = info;
                    }
                    // pixelOffset is partIndex times GetSeven(), so this division recovers
                    // partIndex, the part's single texel in the index texture. Every part of the
                    // cube receives the same color.
                    int num7 = info.pixelOffset / CubeFaceExtensions2.GetSeven();
                    colors2[num7] = color;
                }
            }
        }
        foreach (CombinedPart part2 in dictionary.Values)
        {
            // Apply(false, false) uploads without regenerating mipmaps and keeps the pixel data
            // readable for the next update.
            part2.indexTexture.SetPixels32(part2.indexColors);
            part2.indexTexture.Apply(false, false);
        }

        // Second pass: one representative part per combined mesh again, this time for the face
        // texture.
        Dictionary<int, CombinedPart> dictionary4 = new Dictionary<int, CombinedPart>();
        for (int num8 = 0; num8 < childCubes.Count; num8++)
        {
            CubeData cubeData2 = childCubes[num8].cube;
            CubeConnection connection2 = cubeData2.GetConnection();
            int hashCode = cubeData2.GridPosition.GetHashCode();
            List<CombinedPart> list3;
            if (infosMap.TryGetValue(hashCode, out list3))
            {
                FasterList<CubeConnection> neighbours2 = cubeData2.GetConnection().GetNeighbours();
                for (int num9 = neighbours2.Count - 1; num9 >= 0; num9--)
                {
                    var fp = neighbours2[num9];
                    // Only neighbours that are still attached and are themselves combined count. A
                    // face next to an excluded or detached cube stays unmarked.
                    if (!fp.IsDetached && infosMap.ContainsKey(fp.GetCube().GridPosition.GetHashCode()))
                    {
                        for (int num10 = list3.Count - 1; num10 >= 0; num10--)
                        {
                            CombinedPart info2 = list3[num10];
                            Color32[] colors3 = info2.faceColors;
                            if (!dictionary4.ContainsKey(info2.meshFilterId))
                            {
                                dictionary4[info2.meshFilterId] = info2;
                            }
                            // The connection point's direction is turned by this cube's placement
                            // rotation and mapped to a face index. That index is added to
                            // pixelOffset to pick one of the part's face texels, the same block
                            // that uv2 addresses in CombineMeshes.
                            var rotation2 = CubeInfo.GetRotation(cubeData2.RotationIndex);
                            var connectionPoint = connection2.GetConnectionPointTo(fp);
                            var direction = rotation2 * connectionPoint.direction;
                            var pos = (int)BoundsUtility.GetFaceFromDirection(direction);
                            // Asks whether the neighbour, given its persistent data and rotation,
                            // has an occluding face along the offset from the neighbour to this
                            // cube; if so, alpha 255 marks this face as covered. Alpha is only
                            // ever raised here, never cleared, so a mark lasts as long as the
                            // array.
                            if (CubeFaceExtensions.IsOccludingFaceTowards(fp.GetCube().GetPersistentData(), CubeInfo.GetRotation(fp.GetCube().RotationIndex), ((Int3)cubeData2.GridPosition - (Int3)fp.GetCube().GridPosition).ToVector3()))
                            {
                                colors3[info2.pixelOffset + pos].a = 255;
                            }
                        }
                    }
                }
            }
        }
        // Upload each changed face texture once.
        foreach (CombinedPart part3 in dictionary4.Values)
        {
            part3.faceTexture.SetPixels32(part3.faceColors);
            part3.faceTexture.Apply(false, false);
        }
    }

    /// <summary>
    /// Decides which cubes stay out of the combined mesh: cosmetic cubes, and cubes with an active
    /// child behaviour that is a wheel, weapon, hover blade, enemy radar, jet or light switcher, or
    /// that carries SkipCubeCombining. Skipped cubes are never passed to grouping, so their
    /// renderers are never disabled.
    /// </summary>
    private static bool HasTagToExcludeSubCubeFromBeingCombinedIntoChunkMesh(CubeData cube, Transform transform)
    {
        // includeInactive is not passed, so only components on active objects are returned. The
        // lookup runs even for cosmetic cubes, which return right after.
        MonoBehaviour[] behaviours = transform.GetComponentsInChildren<MonoBehaviour>();
        if (cube.GetPersistentData().category == CubeCategory.Cosmetic)
        {
            return true;
        }
        for (int counter = 0; counter < behaviours.Length; counter++)
        {
            MonoBehaviour behaviour = behaviours[counter];
            if (behaviour is CubeWheel || behaviour is BaseWeapon || behaviour is CubeHoverBlade || behaviour is CubeEnemyRadar || behaviour is CubeJet || behaviour is
                LightSwitcher)
            {
                return true;
            }

            if (behaviour is SkipCubeCombining)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Merges the parts of one material group into a single Mesh. Each part's transform is baked
    /// into vertices, normals and tangents. Material-color lookups are encoded into vertex colors
    /// and face-slot lookups into uv2.
    /// </summary>
    internal sealed class MeshBuilder
    {
        /// <summary>
        /// Reused across calls and cleared at the start of each CombineMeshes.
        /// </summary>
        private static Dictionary<int, List<int>> trianglesBySubMesh = new Dictionary<int, List<int>>();

        /// <summary>
        /// Decodes a source vertex color into a face normal. The first non-zero channel of r, g, b
        /// picks the up/down, forward/back or right/left axis. An exact 1 chooses the positive side
        /// and any other non-zero value the negative, and the result is turned by the part
        /// rotation. For example, (0, 0.5, 0) gives rotation * back. All-zero channels return
        /// Vector3.one.
        /// </summary>
        private static Vector3 GetFaceDirection(Color color, Quaternion local_rotation)
        {
            if (color.r != 0)
            {
                if (color.r == 1)
                {
                    return local_rotation * Vector3.up;
                }
                return local_rotation * Vector3.down;
            }
            if (color.g != 0)
            {
                if (color.g == 1)
                {
                    return local_rotation * Vector3.forward;
                }
                return local_rotation * Vector3.back;
            }
            if (color.b != 0)
            {
                if (color.b == 1)
                {
                    return local_rotation * Vector3.right;
                }
                return local_rotation * Vector3.left;
            }

            return Vector3.one;
        }

        /// <summary>
        /// Uses Unity's approximate Vector3 equality, so only rotations that land on an axis give a
        /// real face. Anything else, including Vector3.one, is Other.
        /// </summary>
        private static CubeFace GetCubeFace(Vector3 direction)
        {
            if (direction == Vector3.up)
            {
                return CubeFace.Up;
            }
            if (direction == Vector3.down)
            {
                return CubeFace.Down;
            }
            if (direction == Vector3.left)
            {
                return CubeFace.Left;
            }
            if (direction == Vector3.right)
            {
                return CubeFace.Right;
            }
            if (direction == Vector3.forward)
            {
                return CubeFace.Front;
            }
            if (direction == Vector3.back)
            {
                return CubeFace.Back;
            }

            return CubeFace.Other;
        }

        /// <summary>
        /// Builds one Mesh from every part in hashCodeMap. Materials in indexMap share submesh 0
        /// and get vertex colors pointing at their entries in the 64-wide material color texture.
        /// Every other material gets its own submesh, numbered from 1 in iteration order, with
        /// black vertex colors. Each part takes a running partIndex; uv2 addresses a block of
        /// GetSeven() texels for that part in the 224-wide face texture, which is pixelHeight rows
        /// tall.
        /// </summary>
        public static Mesh CombineMeshes(Dictionary<Material, List<CombinedPart>> hashCodeMap, Dictionary<Material, int> indexMap, int pixelHeight)
        {
            Mesh mesh;

            // The first pass sums vertex counts so every attribute array is allocated once at its
            // exact size.
            int num = 0;
            foreach (KeyValuePair<Material, List<CombinedPart>> pair in hashCodeMap)
            {
                var infos = pair.Value;
                for (int num4 = 0; num4 < infos.Count; num4++)
                {
                    num += infos[num4].sourceMesh.vertexCount;
                }
            }
            var vertices = new Vector3[num];
            var normals = new Vector3[num];
            var tangents = new Vector4[num];
            var uv = new Vector2[num];
            var uv2 = new Vector2[num];
            var colors = new Color[num];
            mesh = new Mesh();
            mesh.name = StringResolver.ResolveString(85280059);
            // num6 is the current group's destination submesh and num7 the next free submesh
            // number, since submesh 0 is reserved for indexed materials. num8 is the running
            // vertex offset, and partIndex counts parts across all groups.
            int num6 = 0;
            int num7 = 1;
            int num8 = 0;
            int partIndex = 0;
            trianglesBySubMesh.Clear();
            foreach (KeyValuePair<Material, List<CombinedPart>> pair2 in hashCodeMap)
            {
                List<CombinedPart> infos2 = pair2.Value;
                int num10 = -1;
                // Indexed groups go into submesh 0 and remember their entry start. Others open a
                // new submesh, so subMeshCount ends as 1 plus the number of such groups.
                if (indexMap.ContainsKey(pair2.Key))
                {
                    num6 = 0;
                    num10 = indexMap[pair2.Key];
                }
                else
                {
                    num6 = num7++;
                }
                // Parts without a source mesh are skipped here and below, so they add no triangles
                // and take no partIndex.
                int num11 = 0;
                for (int counter = 0; counter < infos2.Count; counter++)
                {
                    CombinedPart info = infos2[counter];
                    if (info.sourceMesh)
                    {
                        num11 += info.sourceMesh.GetTriangles(info.subMeshIndex).Length;
                    }
                }
                var numArray3 = new int[num11];
                int triangleOffset = 0;
                for (int num3 = 0; num3 < infos2.Count; num3++)
                {
                    CombinedPart info2 = infos2[num3];
                    Mesh sourceMesh = info2.sourceMesh;
                    if (sourceMesh)
                    {
                        var identity = info2.transformMatrix;
                        // Normals and tangents use the inverse transpose of the part matrix so
                        // they stay perpendicular to surfaces under non-uniform scale. They are
                        // renormalized after transforming.
                        identity = identity.inverse.transpose;
                        TransformVertices(sourceMesh.vertices, vertices, num8, info2.transformMatrix);
                        TransformNormals(sourceMesh.normals, normals, num8, identity);
                        TransformTangents(sourceMesh.tangents, tangents, num8, identity);
                        CopyUvs(sourceMesh.uv, uv, num8);
                        for (int counter2 = num8;
                             counter2 < (num8 + sourceMesh.vertices.Length);
                             counter2++)
                        {
                            if (num10 >= 0)
                            {
                                // Each channel holds the texel-centre u of one of the material's
                                // consecutive entries in the 64-wide color texture. For an entry
                                // start of 3 the color is (3.5/64, 4.5/64, 5.5/64, 0), the centres
                                // of texels 3, 4 and 5.
                                colors[counter2] = new Color((num10 + 0.5f) / 64f,
                                                             (num10 + 1.5f) / 64f,
                                                             (num10 + 2.5f) / 64f,
                                                             0);
                            }
                            else
                            {
                                colors[counter2] = Color.black;
                            }
                            // Face slot 6 is used when the source mesh has no vertex color for
                            // this vertex. Otherwise the slot is the CubeFace value of the rotated
                            // face direction.
                            int num15 = 6;
                            if (sourceMesh.colors.Length > (counter2 - num8))
                            {
                                num15 = (int)GetCubeFace(GetFaceDirection(sourceMesh.colors[counter2 - num8], info2.rotation));
                            }
                            // The slot index p = partIndex * GetSeven() + face is wrapped into the
                            // 224-wide face texture as column p % 224 and row p / 224. For p = 450
                            // that is column 2, row 2, giving uv2 = (2.5 / 224, 2.5 /
                            // pixelHeight), the centre of that texel.
                            int num16 = ((partIndex * CubeFaceExtensions2.GetSeven()) + num15) % 224;
                            int num17 = Mathf.FloorToInt(((partIndex * CubeFaceExtensions2.GetSeven()) + num15) / 224f);
                            uv2[counter2] = new Vector2((num16 + 0.5f) / 224f, (num17 + 0.5f) / pixelHeight);
                        }
                        // Triangles are read from the source submesh before subMeshIndex is
                        // overwritten below. After that it names the submesh in the combined mesh,
                        // not in sourceMesh.
                        var triangles2 = sourceMesh.GetTriangles(info2.subMeshIndex);
                        // UpdatePartTextures later writes this part's face and index pixels from
                        // this offset.
                        info2.pixelOffset = partIndex * CubeFaceExtensions2.GetSeven();
                        info2.subMeshIndex = num6;
                        for (int num18 = 0; num18 < triangles2.Length; num18++)
                        {
                            // Source indices are shifted by num8, the position of this part's
                            // first vertex in the combined arrays.
                            numArray3[num18 + triangleOffset] = triangles2[num18] + num8;
                        }
                        triangleOffset += triangles2.Length;
                        num8 += sourceMesh.vertexCount;
                        partIndex++;
                    }
                }
                // Every indexed group appends to submesh 0; each other group has its own key.
                if (trianglesBySubMesh.ContainsKey(num6))
                {
                    trianglesBySubMesh[num6].AddRange(numArray3);
                }
                else
                {
                    trianglesBySubMesh.Add(num6, new List<int>(numArray3));
                }
            }
            mesh.vertices = vertices;
            mesh.normals = normals;
            mesh.colors = colors;
            mesh.tangents = tangents;
            mesh.uv = uv;
            mesh.uv2 = uv2;
            // subMeshCount is set before SetTriangles, which needs the submesh index to exist.
            mesh.subMeshCount = num7;
            foreach (int key in trianglesBySubMesh.Keys)
            {
                mesh.SetTriangles(trianglesBySubMesh[key].ToArray(), key);
            }
            return mesh;
        }

        /// <summary>
        /// Applies the full matrix, translation included, writing from offset in the combined
        /// array.
        /// </summary>
        private static void TransformVertices(Vector3[] vertex_info, Vector3[] all_verticies, int offset, Matrix4x4 matrix)
        {
            for (int counter = 0; counter < vertex_info.Length; counter++)
            {
                all_verticies[counter + offset] = matrix.MultiplyPoint(vertex_info[counter]);
            }
        }

        private static void TransformNormals(Vector3[] normal_info, Vector3[] all_normals, int offset, Matrix4x4 matrix)
        {
            for (int counter = 0; counter < normal_info.Length; counter++)
            {
                all_normals[counter + offset] = matrix.MultiplyVector(normal_info[counter]).normalized;
            }
        }

        private static void CopyUvs(Vector2[] uv_info, Vector2[] all_uvs, int offset)
        {
            Array.Copy(uv_info, 0, all_uvs, offset, uv_info.Length);
        }

        private static void CopyColors(Color[] color_info, Color[] all_colors, int offset)
        {
            Array.Copy(color_info, 0, all_colors, offset, color_info.Length);
        }

        /// <summary>
        /// Only xyz is transformed. w, the tangent handedness sign, is copied unchanged.
        /// </summary>
        private static void TransformTangents(Vector4[] tangents, Vector4[] all_tangents, int offset, Matrix4x4 mat)
        {
            for (int counter = 0; counter < tangents.Length; counter++)
            {
                Vector4 vectord = tangents[counter];
                Vector3 vector = new Vector3(vectord.x, vectord.y, vectord.z);
                vector = mat.MultiplyVector(vector).normalized;
                all_tangents[counter + offset] = new Vector4(vector.x, vector.y, vector.z, vectord.w);
            }
        }
    }

    internal sealed partial class AtlasBuilder
    {
        /// <summary>
        /// Creates a data texture without mipmaps, using point filtering and clamping so each texel
        /// is read as written with no blending from neighbours. Also returns a zeroed Color32 array
        /// of width * height to fill and upload. alphaOnly selects Alpha8, otherwise ARGB32.
        /// </summary>
        public static Texture2D CreateDataTexture(int width, int height, out Color32[] cols, bool alphaOnly)
        {
            int num = width;
            int num2 = height;
            TextureFormat format2;
            if (alphaOnly)
            {
                format2 = TextureFormat.Alpha8;
            }
            else
            {
                format2 = TextureFormat.ARGB32;
            }
            Texture2D textured = new Texture2D(num, num2, format2, false);
            textured.filterMode = FilterMode.Point;
            textured.wrapMode = TextureWrapMode.Clamp;

            cols = new Color32[width * height];
            return textured;
        }

        /// <summary>
        /// Turns each mesh filter's material slots into CombinedParts and sorts them into
        /// per-material lists. The lists are flushed into a new child object via
        /// BuildMaterialGroupObject whenever the next part would bring the group total to 65000
        /// vertices or more, and once more at the end. Each renderer is disabled after its slots
        /// are queued. Filters whose renderer or shared mesh is missing are left untouched.
        /// </summary>
        public static void GroupMeshesByMaterial(GameObject go, Dictionary<int, MeshFilter[]> meshFilterMap, Dictionary<int, List<CombinedPart>> infosMap, Dictionary<int, Quaternion> quaternionMap,
                                       Dictionary<int, Vector3> scaleMap, bool chunk, TargetType target_type)
        {
            CombinedPart part;
            int num;
            Dictionary<Material, List<CombinedPart>> hashCodeMap = new Dictionary<Material, List<CombinedPart>>();
            List<Material> list = new List<Material>();
            int num2 = 0;

            int counter;
            Material[] materials;
            MeshFilter filter;
            foreach (KeyValuePair<int, MeshFilter[]> pair in meshFilterMap)
            {
                for (counter = 0; counter < pair.Value.Length; counter++)
                {
                    // The key is decoded back to a grid position and converted to a world position
                    // for the target type; this is the part's base translation.
                    Byte3 byte2 = Byte3.KeyGrid(pair.Key);
                    Vector3 a = VoxelMath.ToWorldPosition(byte2, target_type);
                    Quaternion quaternion = quaternionMap[pair.Key];
                    Vector3 vector2 = scaleMap[pair.Key];
                    filter = pair.Value[counter];
                    MeshRenderer renderer = filter.renderer as MeshRenderer;
                    if ((renderer != null) && (filter.sharedMesh != null))
                    {
                        CubeInstance componentInParent = GameObjectUtility.GetComponentInParents<CubeInstance>(renderer.transform);
                        // The renderer's world offset from its owning CubeInstance, turned by the
                        // cube rotation, is added to that base position.
                        Vector3 b = quaternion * (renderer.transform.position - componentInParent.transform.position);
                        materials = renderer.sharedMaterials;
                        for (num = 0; num < materials.Length; num++)
                        {
                            // One part per material slot: a renderer with three materials yields
                            // three parts sharing one mesh and one matrix.
                            part = new CombinedPart();
                            part.transformMatrix.SetTRS(a + b, quaternion, vector2);
                            part.rotation = quaternion;
                            part.sourceMesh = filter.sharedMesh;
                            part.sourceKey = pair.Key;
                            // Slots beyond the mesh's submesh count reuse its last submesh. For a
                            // mesh with 2 submeshes and 3 materials, the third material draws
                            // submesh 1.
                            part.subMeshIndex = Math.Min(num, part.sourceMesh.subMeshCount - 1);
                            if ((num2 + part.sourceMesh.vertexCount) < 65000L)
                            {
                                List<CombinedPart> list2;
                                if (!hashCodeMap.TryGetValue(materials[num], out list2))
                                {
                                    list2 = new List<CombinedPart>();
                                    list2.Add(part);
                                    hashCodeMap.Add(materials[num], list2);
                                    list.Add(materials[num]);
                                }
                                else
                                {
                                    list2.Add(part);
                                }
                                num2 += part.sourceMesh.vertexCount;
                                continue;
                            }
                            // Flush: BuildMaterialGroupObject copies the part lists into infosMap
                            // before the maps are cleared. Stepping num back retries the same slot
                            // against the empty group with a freshly made part.
                            BuildMaterialGroupObject(infosMap, go, hashCodeMap, list, chunk, target_type);
                            hashCodeMap.Clear();
                            list.Clear();
                            num2 = 0;
                            num--;
                        }
                        renderer.enabled = false;
                    }
                }
            }

            // Builds whatever remains in the current group.
            BuildMaterialGroupObject(infosMap, go, hashCodeMap, list, chunk, target_type);
        }

        /// <summary>
        /// Packs the arguments into a new CombineEnumerator and returns it as an IEnumerator. Every
        /// argument is stored in two fields of it, and func in both callback fields.
        /// </summary>
        [DebuggerHidden]
        public static IEnumerator GroupMeshesRoutine(GameObject go, Dictionary<int, MeshFilter[]> meshFilterMap, Dictionary<int, List<CombinedPart>> infosMap, Dictionary<int, Quaternion> quaternionMap,
                                       Dictionary<int, Vector3> scaleMap, bool chunk, TargetType target_type, Action<bool> func)
        {
            CombineEnumerator iterator = new CombineEnumerator();
            iterator.meshFilterMap = meshFilterMap;
            iterator.targetType = target_type;
            iterator.rotationMap = quaternionMap;
            iterator.scaleMap = scaleMap;
            iterator.infosMap = infosMap;
            iterator.targetObject = go;
            iterator.chunk = chunk;
            iterator.onComplete = func;
            iterator.meshFilterLookup = meshFilterMap;
            iterator.targetTypeLookup = target_type;
            iterator.rotationLookup = quaternionMap;
            iterator.scaleLookup = scaleMap;
            iterator.partLookup = infosMap;
            iterator.targetObjectLookup = go;
            iterator.dynamicFlag = chunk;
            iterator.completeHandler = func;
            return iterator;
        }

        /// <summary>
        /// Packs the color parameters of each material whose shader matches one of two names into
        /// consecutive entries of the 64-entry array, and records the first entry in indexMap. The
        /// first shader takes three entries and the second takes two, so two first-shader materials
        /// use entries 0-2 and 3-5. Other materials, or any that no longer fit, get a copy in
        /// other_materials and later their own submesh.
        /// </summary>
        private static void FillMaterialColors(List<Material> materials, Color32[] array2, ref Dictionary<Material, int> indexMap, out List<Material> other_materials)
        {
            int num = 0;
            other_materials = new List<Material>();
            for (int counter = 0; counter < materials.Count; counter++)
            {
                Material material = materials[counter];
                if (material.shader.name == StringResolver.ResolveString(85281383) && num + 3 <= array2.Length)
                {
                    // materials holds each material once, because GroupMeshesByMaterial adds a
                    // material only the first time it sees it, so Add meets no duplicate here.
                    indexMap.Add(material, num);
                    array2[num++] = material.GetColor(StringResolver.ResolveString(85315126));
                    Color color = material.GetColor(StringResolver.ResolveString(85281330));
                    // The float goes through the Color to Color32 conversion, so it is clamped to
                    // 0..1 and stored in 256 steps.
                    color.a = material.GetFloat(StringResolver.ResolveString(85281315));
                    array2[num++] = color;
                    array2[num++] = material.GetColor(StringResolver.ResolveString(85281488));
                    continue;
                }
                if (material.shader.name == StringResolver.ResolveString(85281476) && num + 2 <= array2.Length)
                {
                    indexMap.Add(material, num);
                    array2[num++] = material.GetColor(StringResolver.ResolveString(85315126));
                    Color color2 = material.GetColor(StringResolver.ResolveString(85281330));
                    color2.a = material.GetFloat(StringResolver.ResolveString(85281315));
                    array2[num++] = color2;
                    continue;
                }
                Material item = new Material(material);
                other_materials.Add(item);
            }
        }

        /// <summary>
        /// Uses the same packing as FillMaterialColors for the two color-texture shaders. For two
        /// further shader names it copies the material and swaps in firstReplacementShader or
        /// secondReplacementShader. Materials matching none of the four names, or not fitting the
        /// array, get no entry in other_materials.
        /// </summary>
        private static void FillChunkMaterialColors(List<Material> materials, Color32[] array2, ref Dictionary<Material, int> indexMap, out List<Material> other_materials)
        {
            Material material;
            int num = 0;
            other_materials = new List<Material>();
            for (int counter = 0; counter < materials.Count; counter++)
            {
                material = materials[counter];
                if (material.shader.name == StringResolver.ResolveString(85281383) && num + 3 <= array2.Length)
                {
                    indexMap.Add(material, num);
                    array2[num++] = material.GetColor(StringResolver.ResolveString(85315126));
                    Color color = material.GetColor(StringResolver.ResolveString(85281330));
                    color.a = material.GetFloat(StringResolver.ResolveString(85281315));
                    array2[num++] = color;
                    array2[num++] = material.GetColor(StringResolver.ResolveString(85281488));
                    continue;
                }
                if (material.shader.name == StringResolver.ResolveString(85281476) && num + 2 <= array2.Length)
                {
                    indexMap.Add(material, num);
                    array2[num++] = material.GetColor(StringResolver.ResolveString(85315126));
                    Color color2 = material.GetColor(StringResolver.ResolveString(85281330));
                    color2.a = material.GetFloat(StringResolver.ResolveString(85281315));
                    array2[num++] = color2;
                    continue;
                }
                if (material.shader.name == StringResolver.ResolveString(85281434))
                {
                    Material material2 = new Material(material);
                    material2.shader = CubeChunkCombiner.firstReplacementShader;
                    other_materials.Add(material2);
                    continue;
                }
                if (material.shader.name == StringResolver.ResolveString(85281449))
                {
                    Material item = new Material(material);
                    item.shader = CubeChunkCombiner.secondReplacementShader;
                    other_materials.Add(item);
                }
            }
        }

        /// <summary>
        /// Counts parts across all groups and allocates the alpha-only face texture, 224 wide with
        /// GetSeven() texels per part, and uploads it zeroed. baseCubeIndex receives the height:
        /// the rows needed plus the value of their low two bits. If 5 rows are needed, 5 &amp; 3 =
        /// 1 gives height 6, while 8 rows stay 8. Returns the part count.
        /// </summary>
        private static int CreateColorTexture(Dictionary<Material, List<CombinedPart>> hashCodeMap, out Color32[] colorArray, out int baseCubeIndex, out Texture2D colorTexture)
        {
            int num = 0;
            foreach (KeyValuePair<Material, List<CombinedPart>> pair in hashCodeMap)
            {
                num += pair.Value.Count;
            }
            baseCubeIndex = Mathf.CeilToInt((num * CubeFaceExtensions2.GetSeven()) / 224f);
            baseCubeIndex += baseCubeIndex & 3;
            colorTexture = CreateDataTexture(224, baseCubeIndex, out colorArray, true);
            colorTexture.SetPixels32(colorArray);
            colorTexture.Apply();
            return num;
        }

        /// <summary>
        /// Allocates the index texture with one texel per part, 32 wide. Its height is ceil(num /
        /// 32) plus that value's low two bits, so 70 parts need 3 rows and get 3 + 3 = 6. It is
        /// ARGB32 when makePixelAlphaChange (chunk mode) is set, else Alpha8.
        /// </summary>
        private static int CreateBaseCubeTexture(out Color32[] baseCubeArray, int num, out Texture2D baseCubeTexture, bool makePixelAlphaChange)
        {
            int height = Mathf.CeilToInt(num / 32f);
            height += height & 3;
            baseCubeTexture = CreateDataTexture(32, height, out baseCubeArray, !makePixelAlphaChange);
            baseCubeTexture.SetPixels32(baseCubeArray);
            baseCubeTexture.Apply();
            return num;
        }

        /// <summary>
        /// Creates one child object under go for a group. It allocates the face, index and 64x1
        /// material color textures, builds the materials with a copy of the forge or default base
        /// material first, and combines the meshes. It then gives every part references to the
        /// shared arrays, textures, filter and countdown, and appends each part to infosMap under
        /// its cube key.
        /// </summary>
        private static void BuildMaterialGroupObject(Dictionary<int, List<CombinedPart>> infosMap, GameObject go, Dictionary<Material, List<CombinedPart>> hashCodeMap, List<Material> materials, bool chunk, TargetType target_type)
        {
            Dictionary<Material, int> indexMap = new Dictionary<Material, int>();

            var mainCubeGO = new GameObject(StringResolver.ResolveString(85280065));
            mainCubeGO.transform.parent = go.transform;

            Color32[] array;
            UnityEngine.Texture2D baseCubeTexture;
            Color32[] array2;
            int num2;

            Texture2D baseCube;

            // num is the part count and num2 the face-texture height, which is passed to
            // CombineMeshes so the uv2 rows line up.
            var num = CreateColorTexture(hashCodeMap, out array, out num2, out baseCube);

            Color32[] baseCubeArray;
            CreateBaseCubeTexture(out baseCubeArray, num, out baseCubeTexture, chunk);

            Texture2D colorTexture = CreateDataTexture(64, 1, out array2, false);

            List<Material> other_materials;
            if (chunk)
            {
                FillChunkMaterialColors(materials, array2, ref indexMap, out other_materials);
            }
            else
            {
                FillMaterialColors(materials, array2, ref indexMap, out other_materials);
            }
            colorTexture.SetPixels32(array2);
            colorTexture.Apply();
            Material material = null;

            if (target_type == TargetType.ForgeRoom)
            {
                Material mat;
                if (chunk)
                {
                    mat = forgeChunkMaterial;
                }
                else
                {
                    mat = forgeMaterial;
                }
                material = new Material(mat);
            }
            else
            {
                material = new Material(defaultMaterial);
            }

            material.SetTexture(StringResolver.ResolveString(85280116), colorTexture);

            // The base material goes to slot 0 to match submesh 0 in CombineMeshes, followed by
            // the extra materials in order.
            other_materials.Insert(0, material);

            // Both data textures are bound on every material, base and extra, so every submesh can
            // read per-part data.
            for (int counter = 0; counter < other_materials.Count; counter++)
            {
                other_materials[counter].SetTexture(StringResolver.ResolveString(85280100), baseCube);
            }
            for (int counter = 0; counter < other_materials.Count; counter++)
            {
                other_materials[counter].SetTexture(StringResolver.ResolveString(85280010), baseCubeTexture);
            }

            MeshFilter mainMeshFilter = mainCubeGO.AddComponent<MeshFilter>();
            MeshRenderer mainMeshRenderer = mainCubeGO.AddComponent<MeshRenderer>();
            mainMeshRenderer.castShadows = true;
            mainMeshRenderer.receiveShadows = false;
            mainMeshRenderer.gameObject.layer = Layers.LayerIndex03;
            var values = new List<List<CombinedPart>>(hashCodeMap.Values);
            mainMeshRenderer.sharedMaterials = other_materials.ToArray();
            // CombineMeshes assigns each part's pixelOffset and rewrites its subMeshIndex, so it
            // must run before the parts are handed out below.
            mainMeshFilter.sharedMesh = CubeChunkCombiner.MeshBuilder.CombineMeshes(hashCodeMap, indexMap, num2);
            // One countdown per group object, created with the group's part count and renderer,
            // shared by every part.
            RendererCountdown rendererCountdown = new RendererCountdown(num, mainMeshRenderer);
            for (int list4Counter = 0; list4Counter < values.Count; list4Counter++)
            {
                for (int info2Counter = 0; info2Counter < values[list4Counter].Count; info2Counter++)
                {
                    values[list4Counter][info2Counter].faceColors = array;
                    values[list4Counter][info2Counter].indexColors = baseCubeArray;
                    values[list4Counter][info2Counter].faceTexture = baseCube;
                    values[list4Counter][info2Counter].indexTexture = baseCubeTexture;
                    values[list4Counter][info2Counter].meshFilter = mainMeshFilter;
                    values[list4Counter][info2Counter].meshFilterId = mainMeshFilter.GetInstanceID();
                    values[list4Counter][info2Counter].atlasRef = rendererCountdown;
                    // infosMap must already hold a list for sourceKey, which CollectCubeMeshes
                    // creates. A cube's list gathers its parts from every group it lands in.
                    infosMap[values[list4Counter][info2Counter].sourceKey].Add(values[list4Counter][info2Counter]);
                }
            }
        }

        private sealed partial class CombineEnumerator : IEnumerator<object>, IEnumerator, IDisposable
        {
            internal Dictionary<Material, List<CubeChunkCombiner.CombinedPart>> materialGroups;

            internal List<Material> materialList;

            internal int vertexTotal;

            internal float elapsed;

            internal Dictionary<int, MeshFilter[]> meshFilterMap;

            /// <summary>
            /// Dictionary enumerator over meshFilterMap. Dispose releases it when state is 1, 2 or
            /// 3.
            /// </summary>
            internal Dictionary<int, MeshFilter[]>.Enumerator meshFilterEnumerator;

            internal KeyValuePair<int, MeshFilter[]> currentPair;

            internal int filterIndex;

            internal Byte3 gridPosition;

            internal TargetType targetType;

            internal Vector3 worldPosition;

            internal Dictionary<int, Quaternion> rotationMap;

            internal Quaternion rotation;

            internal Dictionary<int, Vector3> scaleMap;

            internal Vector3 scale;

            internal MeshFilter meshFilter;

            internal MeshRenderer meshRenderer;

            internal CubeInstance cubeInstance;

            internal Vector3 offset;

            internal Material[] materialArray;

            internal int materialIndex;

            internal CubeChunkCombiner.CombinedPart part;

            internal List<CubeChunkCombiner.CombinedPart> partList;

            internal Dictionary<int, List<CubeChunkCombiner.CombinedPart>> infosMap;

            internal GameObject targetObject;

            internal bool chunk;

            internal float progress;

            internal Action<bool> onComplete;

            /// <summary>
            /// Set to -1 by Dispose.
            /// </summary>
            internal int state;

            internal object current;

            /// <summary>
            /// Second copies of the arguments, set by GroupMeshesRoutine alongside the first set.
            /// </summary>
            internal Dictionary<int, MeshFilter[]> meshFilterLookup;

            internal TargetType targetTypeLookup;

            internal Dictionary<int, Quaternion> rotationLookup;

            internal Dictionary<int, Vector3> scaleLookup;

            internal Dictionary<int, List<CubeChunkCombiner.CombinedPart>> partLookup;

            internal GameObject targetObjectLookup;

            internal bool dynamicFlag;

            internal Action<bool> completeHandler;

            object IEnumerator<object>.Current
            {
                [DebuggerHidden]
                get
                {
                    return this.current;
                }
            }

            object IEnumerator.Current
            {
                [DebuggerHidden]
                get
                {
                    return this.current;
                }
            }

            /// <summary>
            /// Sets state to -1 first, then disposes meshFilterEnumerator only when the previous
            /// state was 1, 2 or 3.
            /// </summary>
            [DebuggerHidden]
            public void Dispose()
            {
                uint previousState = (uint)this.state;
                this.state = -1;
                switch (previousState)
                {
                case 1u:
                case 2u:
                case 3u:
                    this.meshFilterEnumerator.Dispose();
                    break;
                }
            }

            /// <summary>
            /// Resetting is not supported; a fresh enumerator has to come from GroupMeshesRoutine.
            /// </summary>
            [DebuggerHidden]
            public void Reset()
            {
                throw new NotSupportedException();
            }
        }
    }

    /// <summary>
    /// One material slot of one mesh filter inside a combined mesh. Parts of the same group object
    /// share faceColors, indexColors, both textures, meshFilter and atlasRef, so a write through
    /// one part is seen by all.
    /// </summary>
    internal sealed class CombinedPart
    {
        public Mesh sourceMesh;
        public MeshFilter meshFilter;
        /// <summary>
        /// Instance id of the group's MeshFilter. UpdatePartTextures uses it to upload each shared
        /// texture once.
        /// </summary>
        public int meshFilterId;
        public Quaternion rotation;
        public RendererCountdown atlasRef;
        public Texture2D faceTexture;
        public Texture2D indexTexture;
        /// <summary>
        /// Holds the source submesh until CombineMeshes runs, then the destination submesh in the
        /// combined mesh.
        /// </summary>
        public int subMeshIndex;
        public Matrix4x4 transformMatrix;
        /// <summary>
        /// partIndex * GetSeven(): the first face texel of this part. Divided by GetSeven() it
        /// gives the part's index texel.
        /// </summary>
        public int pixelOffset;
        /// <summary>
        /// Grid-position hash of the owning cube, used as the key into infosMap.
        /// </summary>
        public int sourceKey;
        public Color32[] faceColors;
        public Color32[] indexColors;
    }
}
