/*
 * Groups person-view conditions under one AND/OR flag and one similarity limit. Each entry can be
 * a single PersonViewCondition or another group, which allows nesting to any depth. The class only
 * stores settings. Because both derived types are named by XmlInclude on the base, a whole tree of
 * groups and conditions can be serialized as IPersonViewCondition.
 */
using System.Collections.Generic;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// ------------------------------------------------------------------------------
    /// <summary>
    /// 人物ビューの条件グループ
    /// </summary>
    /// ------------------------------------------------------------------------------
    public class PersonViewConditionGroup : IPersonViewCondition
    {
        /// ------------------------------------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// ------------------------------------------------------------------------------
        public PersonViewConditionGroup()
        {
            // Created here so ViewConditions is never null; entries are added in place and may
            // themselves be groups.
            this.m_viewConditions = new List<IPersonViewCondition>();
        }

        /// ------------------------------------------------------------------------------
        /// <summary>
        /// フィルタリングするときの似顔度限界値
        /// </summary>
        /// ------------------------------------------------------------------------------
        public override int SimilarityLimitValue
        {
            get
            {
                return this.m_similarityLimitValue;
            }
            set
            {
                // Stored as given; the group's limit is kept separately from the limits of its
                // children.
                this.m_similarityLimitValue = value;
            }
        }

        /// ------------------------------------------------------------------------------
        /// <summary>
        /// 全部含むかどうか判定　そうじゃない場合は似ている人が１人でもいれば含まれる
        /// </summary>
        /// ------------------------------------------------------------------------------
        public override bool IsAndOperation
        {
            get
            {
                return this.m_isAndOperation;
            }
            set
            {
                // Only stored; nothing in this class combines the children using the flag.
                this.m_isAndOperation = value;
            }
        }

        /// ------------------------------------------------------------------------------
        /// <summary>
        /// 条件のリスト
        /// </summary>
        /// ------------------------------------------------------------------------------
        public List<IPersonViewCondition> ViewConditions
        {
            get
            {
                // Returns the live list rather than a copy, so callers that add or remove entries
                // change the group directly.
                return this.m_viewConditions;
            }
        }

        // 許容される似顔度の下限値
        private int m_similarityLimitValue;

        // 全ての条件を満たした時のみ検索結果になるかどうか
        private bool m_isAndOperation;

        // 条件のリスト
        private List<IPersonViewCondition> m_viewConditions;
    }
}
