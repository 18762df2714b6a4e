/*
 * The rest of the chunk combiner: the routine form of grouping cube meshes by material, which
 * groups them in one step and then tells its completion handler.
 */
internal sealed partial class CubeChunkCombiner
{
    internal sealed partial class AtlasBuilder
    {
        private sealed partial class CombineEnumerator
        {
            public bool MoveNext()
            {
                if (state == 0)
                {
                    state = -1;
                    GroupMeshesByMaterial(targetObject, meshFilterMap, infosMap, rotationMap, scaleMap, chunk, targetType);
                    if (onComplete != null)
                    {
                        onComplete(true);
                    }
                }
                return false;
            }
        }
    }
}
