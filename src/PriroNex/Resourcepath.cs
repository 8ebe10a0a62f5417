/*
 * Maps numeric ids to resource path strings with a description, keeping the rows in a serialized
 * list and rebuilding an Id-keyed dictionary from it whenever Unity deserializes the asset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriroNex
{
	[System.Serializable]
	public class ResourcePath
	{
		public int Id;
		public string Path;
		public string Des;
	}
	public class ResourcePathSerialize : ScriptableObject, ISerializationCallbackReceiver
	{
		public Dictionary<int,ResourcePath> DicResourcePaths = new Dictionary<int, ResourcePath>();
		public List<ResourcePath> mResourcePaths = new List<ResourcePath>();

		public ResourcePath GetResourcePathData(int id)
		{
			ResourcePath resourcepath = null;
			DicResourcePaths.TryGetValue(id, out resourcepath);
			return resourcepath;
		}
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            // Without this Clear a second deserialize would hit existing keys and Add would throw.
            DicResourcePaths.Clear();

            ResourcePath resourcepath = null;
			for (int i = 0; i < mResourcePaths.Count; ++i)
			{
                resourcepath = mResourcePaths[i];
                DicResourcePaths.Add(resourcepath.Id, resourcepath);

			}
        }
	}
}
