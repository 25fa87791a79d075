/*
 * A ScriptableObject asset that finds evaluation tables by id. It fills a dictionary from the
 * serialized array on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;

namespace Game
{
    [CreateAssetMenu(menuName = "Game/EvaluationTablePool")]
    public class EvaluationTablePool : ScriptableObject
    {
        public EvaluationTable Find(string id)
        {
            // The map is filled lazily on the first Find. A duplicate id keeps the later table.
            if (map.Count == 0)
            {
                for (int i = 0; i < tables.Length; i++)
                {
                    var table = tables[i];
                    map[table.Id] = table;
                }
            }
            return map.Find(id);
        }

        //  PRIVATE

        [SerializeField] private EvaluationTable[] tables = default;
        private Dictionary<string, EvaluationTable> map = new Dictionary<string, EvaluationTable>();
    }
}
