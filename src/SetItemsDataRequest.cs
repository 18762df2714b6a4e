/*
 * Request that stores a name-to-RobotSaveData dictionary on Inject and, on Execute, replaces
 * AssetCache.assetsByName with a copy of it.
 */
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal sealed class SetItemsDataRequest : IServiceRequest<Dictionary<string, RobotSaveData>>, ResourceRequest
{
    public void Inject(Dictionary<string, RobotSaveData> dict)
    {
        m_Data = dict;
    }

    public void Execute()
    {
        // Because it is a copy, later edits to the injected dictionary do not reach the cache.
        AssetCache.assetsByName = new Dictionary<string, RobotSaveData>(m_Data);
	}

    Dictionary<string, RobotSaveData> m_Data;
}
