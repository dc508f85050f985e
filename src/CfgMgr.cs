/*
 * Reads tab-separated text tables into typed row objects by reflection and caches each table the
 * first time it is asked for. GetTable loads on a cache miss; Load maps header names to public
 * fields of the row class and groups rows by the first column's integer; Parse converts each cell
 * to its field's type, recursing for arrays and lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace NFLCfg
{
    /// <summary>
    /// Loads the config tables from Resources/Config/&lt;CfgType&gt;.txt: tab-separated, a header of field
    /// names, then one row per record. The first column is the record's id.
    /// </summary>
    public class CfgMgr : Singleton<CfgMgr>
    {
        /// <summary>
        /// Keyed by CfgType alone, so the first T asked for a table fixes its row class; a later
        /// call with a different T fails its cast.
        /// </summary>
        private readonly Dictionary<CfgType, Dictionary<int, List<object>>> m_Tables = new Dictionary<CfgType, Dictionary<int, List<object>>>();

        /// <summary>
        /// Rows by id, for tables with one row per id.
        /// </summary>
        public Dictionary<int, T> GetUniqueDic<T>(CfgType type)
        {
            Dictionary<int, T> dic = new Dictionary<int, T>();
            foreach (KeyValuePair<int, List<object>> pair in GetTable<T>(type))
            {
                // Builds a fresh dictionary on every call and keeps only the first row of each id.
                dic[pair.Key] = (T)pair.Value[0];
            }
            return dic;
        }

        public T GetFromUniqueDic<T>(CfgType type, int id)
        {
            List<object> rows;
            // An id not in the table returns default(T), which is null for a class row.
            return GetTable<T>(type).TryGetValue(id, out rows) ? (T)rows[0] : default(T);
        }

        /// <summary>
        /// Every row with the id, in file order; null when there is none.
        /// </summary>
        public List<T> GetFromMultipleDic<T>(CfgType type, int id)
        {
            List<object> rows;
            return GetTable<T>(type).TryGetValue(id, out rows) ? rows.ConvertAll(r => (T)r) : null;
        }

        private Dictionary<int, List<object>> GetTable<T>(CfgType type)
        {
            Dictionary<int, List<object>> table;
            if (!m_Tables.TryGetValue(type, out table))
            {
                table = Load(type, typeof(T));
                // A missing file is cached too, as an empty table, so it is not looked up again.
                m_Tables[type] = table;
            }
            return table;
        }

        private static Dictionary<int, List<object>> Load(CfgType type, Type rowType)
        {
            Dictionary<int, List<object>> table = new Dictionary<int, List<object>>();
            TextAsset asset = Resources.Load<TextAsset>("Config/" + type);
            if (asset == null)
            {
                Debug.LogError("Config table not found: " + type);
                return table;
            }
            // Carriage returns are stripped so CRLF files split like LF files; empty lines, such
            // as the one after a final newline, are skipped below.
            string[] lines = asset.text.Replace("\r", "").Split('\n');
            string[] header = lines[0].Split('\t');
            // Header names with no matching public field give null and their columns are ignored;
            // a row shorter than the header leaves its remaining fields at their defaults.
            FieldInfo[] fields = Array.ConvertAll(header, h => rowType.GetField(h.Trim()));
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Length == 0)
                {
                    continue;
                }
                string[] cells = lines[i].Split('\t');
                object row = Activator.CreateInstance(rowType);
                for (int c = 0; c < fields.Length && c < cells.Length; c++)
                {
                    if (fields[c] != null)
                    {
                        fields[c].SetValue(row, Parse(cells[c], fields[c].FieldType));
                    }
                }
                // The id comes from the raw first cell whether or not a field takes it; a
                // non-numeric first cell throws.
                int id = int.Parse(cells[0], CultureInfo.InvariantCulture);
                List<object> rows;
                if (!table.TryGetValue(id, out rows))
                {
                    rows = new List<object>();
                    table[id] = rows;
                }
                rows.Add(row);
            }
            return table;
        }

        private static object Parse(string cell, Type type)
        {
            if (type == typeof(string))
            {
                return cell;
            }
            if (type.IsArray)
            {
                // Cells are comma-separated: "1,2,3" for int[] gives {1, 2, 3}, and an empty cell
                // gives a zero-length array, not null, because this check runs before the
                // empty-cell default.
                string[] parts = cell.Length == 0 ? new string[0] : cell.Split(',');
                Array array = Array.CreateInstance(type.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++)
                {
                    array.SetValue(Parse(parts[i], type.GetElementType()), i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                // A List cell is parsed as an array of its element type, which is passed to the
                // list's collection constructor.
                return Activator.CreateInstance(type, Parse(cell, type.GetGenericArguments()[0].MakeArrayType()));
            }
            if (cell.Length == 0)
            {
                // An empty cell yields a new instance of the type: 0 for numbers and enums, false
                // for bool.
                return Activator.CreateInstance(type);
            }
            if (type.IsEnum)
            {
                // Accepts a member name or a number; names are matched case-sensitively.
                return Enum.Parse(type, cell);
            }
            // Invariant culture keeps "1.5" meaning one and a half whatever the device's locale.
            return Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
        }
    }
}
