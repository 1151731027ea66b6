/*
 * Builds the resource-kind tree from WEB_ResourceKind once per KindTree instance, on the first
 * read of Root. Load groups the rows by parent, and rows whose parent is not itself a kind go
 * under the synthetic root RootId. Fill then walks these groups recursively from the root, giving
 * each child its parent's Layer plus one.
 */
using System.Collections.Generic;
using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Business
{
    /// <summary>
    /// 类别树的一个节点
    /// </summary>
    public class KindItem
    {
        public string KindId;
        public string KindName;
        /// <summary>层次，根为 0</summary>
        public int Layer;
        public KindItem[] Childs = new KindItem[0];
    }

    /// <summary>
    /// 资讯类别树（WEB_ResourceKind：KindID，Parent 上级，KindName）：上级不是已有类别的（如 0、01000000）为顶级
    /// </summary>
    public class KindTree
    {
        public const string RootId = "01000000";
        /// <summary>
        /// Stays null until Root is first read. Each instance caches its own tree, so kinds added
        /// later appear only in a new KindTree.
        /// </summary>
        private KindItem _root;

        public KindItem Root
        {
            get
            {
                if (_root == null) _root = Load();
                return _root;
            }
        }

        private static KindItem Load()
        {
            DataTable dt = new DataTable();
            // The returned code is not checked. An empty table yields a root with no children.
            DataSource.Query("Select KindID,Parent,KindName From WEB_ResourceKind Order By KindID", null, dt);
            HashSet<string> ids = new HashSet<string>();
            foreach (DataRow dr in dt.Rows) ids.Add(PublicFuction.CNullToStr(dr["KindID"]));
            Dictionary<string, List<DataRow>> byParent = new Dictionary<string, List<DataRow>>();
            foreach (DataRow dr in dt.Rows)
            {
                string parent = PublicFuction.CNullToStr(dr["Parent"]);
                // For example, a row with Parent 0 has no matching KindID, so it is grouped under
                // RootId and becomes a top-level kind.
                if (!ids.Contains(parent)) parent = RootId;
                if (!byParent.ContainsKey(parent)) byParent[parent] = new List<DataRow>();
                byParent[parent].Add(dr);
            }
            KindItem root = new KindItem { KindId = RootId, KindName = string.Empty, Layer = 0 };
            Fill(root, byParent, new HashSet<string> { RootId });
            return root;
        }

        private static void Fill(KindItem item, Dictionary<string, List<DataRow>> byParent, HashSet<string> seen)
        {
            List<DataRow> rows;
            if (!byParent.TryGetValue(item.KindId, out rows)) return;
            List<KindItem> childs = new List<KindItem>();
            foreach (DataRow dr in rows)
            {
                string id = PublicFuction.CNullToStr(dr["KindID"]);
                // seen starts with RootId and records every id already placed, so a duplicate
                // KindID is attached only once. Kinds in a parent cycle are never reached from the
                // root, which keeps the recursion finite and leaves those kinds out.
                if (!seen.Add(id)) continue;
                KindItem child = new KindItem { KindId = id, KindName = PublicFuction.CNullToStr(dr["KindName"]), Layer = item.Layer + 1 };
                Fill(child, byParent, seen);
                childs.Add(child);
            }
            item.Childs = childs.ToArray();
        }
    }
}
