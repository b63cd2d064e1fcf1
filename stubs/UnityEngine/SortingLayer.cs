// Stand-in for Unity's SortingLayer : names get ids as the project defines them ("Default" is 0, others numbered as first asked for).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct SortingLayer
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int> { { "Default", 0 } };

        public static int NameToID(string name)
        {
            if (name == null)
            {
                return 0;
            }
            if (!ids.TryGetValue(name, out int id))
            {
                id = ids.Count;
                ids[name] = id;
            }
            return id;
        }
    }
}
