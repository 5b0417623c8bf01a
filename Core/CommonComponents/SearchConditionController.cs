/*
 * Combines a list of search conditions into one AND condition. Satisfy returns false at the first
 * non-null member that rejects the target. It returns true when the controller is inactive or no
 * member rejects, including when the list is empty. Load, Save and LoadDefault pass through to
 * each non-null member in list order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// 複数の検索条件をまとめた検索条件。有効なときは、すべての条件を満たす要素だけが満たす。
    /// </summary>
    public class SearchConditionController : Component, ISearchCondition
    {
        /// <summary>
        /// The live list is handed out through SearchConditions, so callers add and remove members
        /// directly. Null entries are allowed and are skipped by every method here.
        /// </summary>
        List<ISearchCondition> m_searchConditions = new List<ISearchCondition>();
        bool m_active = true;

        public List<ISearchCondition> SearchConditions
        {
            get { return m_searchConditions; }
        }

        public virtual bool Active
        {
            get { return m_active; }
            set { m_active = value; }
        }

        public virtual bool Satisfy(MediaObjectBase target)
        {
            // An inactive controller accepts every target without asking any member.
            if (!this.Active)
            {
                return true;
            }
            // Stops at the first rejection, so later members are not evaluated. For example, with
            // members A (accepts), B (rejects) and C, the result is false and C is never called.
            foreach (ISearchCondition condition in m_searchConditions)
            {
                if (condition != null && !condition.Satisfy(target))
                {
                    return false;
                }
            }
            return true;
        }

        public virtual void Load()
        {
            ForEach(delegate(ISearchCondition c) { c.Load(); });
        }

        public virtual void Save()
        {
            ForEach(delegate(ISearchCondition c) { c.Save(); });
        }

        public virtual void LoadDefault()
        {
            ForEach(delegate(ISearchCondition c) { c.LoadDefault(); });
        }

        /// <summary>
        /// Shared loop for Load, Save and LoadDefault, so all three skip null entries the same way.
        /// </summary>
        void ForEach(Action<ISearchCondition> action)
        {
            foreach (ISearchCondition condition in m_searchConditions)
            {
                if (condition != null)
                {
                    action(condition);
                }
            }
        }
    }
}
