/*
 * Key/value record whose key is the primary-key column; two records are equal when their keys
 * match, whatever their values.
 */
#region Header

using System;
using jalriNor.Datas.Sqlites.Orm.Attributes;

#endregion

namespace jalriNor.Excel {
    [Serializable]
    public class DbInfo {
        [Column(IsPrimaryKey = true)] public string key;
        public string value;

        public override bool Equals(object obj) {
            if (null != obj && obj is DbInfo) return key.Equals(((DbInfo) obj).key);
            return false;
        }
    }
}
