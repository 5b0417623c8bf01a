/*
 * Holds the library's media objects, the current selection, and cached correlation values for each
 * registered calculator. The object list is replaced or edited under a lock and is handed out only
 * as copies. The selection is also handed out as copies, and SelectedObjectsChanged is raised when
 * the selection actually changes. The exception is SetSelectedObject, which always raises the
 * event. CalculateCorrelations fills the cache from a snapshot of the objects, and GetCorrelation
 * falls back to a live calculation for anything not cached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// サービスが扱うメディア要素の集合と、その中で選択されている要素の集合
    /// </summary>
    public class MediaObjectLibrary
    {
        /// <summary>
        /// m_sync guards the m_objects reference and its contents.
        /// </summary>
        readonly object m_sync = new object();
        List<MediaObjectBase> m_objects = new List<MediaObjectBase>();
        List<MediaObjectBase> m_selectedObjects = new List<MediaObjectBase>();

        /// <summary>選択されている要素が変わったときに発生する</summary>
        public event EventHandler SelectedObjectsChanged;

        /// <summary>すべての要素</summary>
        public ReadOnlyCollection<MediaObjectBase> ObjectSet
        {
            get
            {
                lock (m_sync)
                {
                    // The copy is taken under the lock, so callers can enumerate it while other
                    // threads add or remove objects.
                    return new List<MediaObjectBase>(m_objects).AsReadOnly();
                }
            }
        }

        /// <summary>
        /// 選択されている要素。ドラッグ アンド ドロップのデータにもなるので
        /// ReadOnlyCollection&lt;MediaObjectBase&gt; の写しを返す。
        /// </summary>
        public ReadOnlyCollection<MediaObjectBase> SelectedObjectSet
        {
            get { return new List<MediaObjectBase>(m_selectedObjects).AsReadOnly(); }
        }

        List<ICorrelationCalculator> m_calculators = new List<ICorrelationCalculator>();
        /// <summary>
        /// Maps each calculator to a table of object-to-value pairs. CalculateCorrelations replaces
        /// this whole table at once.
        /// </summary>
        Dictionary<ICorrelationCalculator, Dictionary<MediaObjectBase, int>> m_correlations = new Dictionary<ICorrelationCalculator, Dictionary<MediaObjectBase, int>>();

        /// <summary>相関値を計算しておく計算機を加える。</summary>
        public void AddCalculator(ICorrelationCalculator calculator)
        {
            m_calculators.Add(calculator);
        }

        /// <summary>加えた計算機で、すべての要素の相関値を計算し直す。</summary>
        public void CalculateCorrelations()
        {
            // The new table is filled separately and assigned only at the end, so GetCorrelation
            // sees either the previous table or the complete new one, never a partly filled one.
            Dictionary<ICorrelationCalculator, Dictionary<MediaObjectBase, int>> correlations = new Dictionary<ICorrelationCalculator, Dictionary<MediaObjectBase, int>>();
            foreach (ICorrelationCalculator calculator in m_calculators)
            {
                Dictionary<MediaObjectBase, int> values = new Dictionary<MediaObjectBase, int>();
                // Each calculator takes its own snapshot of ObjectSet. An object added during the
                // run can therefore appear only in the tables of later calculators.
                foreach (MediaObjectBase target in this.ObjectSet)
                {
                    values[target] = calculator.Calculate(target);
                }
                correlations[calculator] = values;
            }
            m_correlations = correlations;
        }

        /// <summary>要素の相関値。計算しておいた値があればそれを、無ければ計算して返す。</summary>
        public int GetCorrelation(ICorrelationCalculator calculator, MediaObjectBase target)
        {
            Dictionary<MediaObjectBase, int> values;
            int value;
            // Values are computed live, and not stored, when the calculator was never added or the
            // object arrived after the last CalculateCorrelations.
            if (m_correlations.TryGetValue(calculator, out values) && values.TryGetValue(target, out value))
            {
                return value;
            }
            return calculator.Calculate(target);
        }

        /// <summary>要素の絞り込み条件 (ビューに並べる要素が満たす条件)</summary>
        public ISearchCondition Filter { get; set; }

        /// <summary>要素を置き換える。選択は解除する。</summary>
        public void SetObjects(IEnumerable<MediaObjectBase> objects)
        {
            lock (m_sync)
            {
                // The caller's sequence is copied, so later changes to it do not reach the
                // library.
                m_objects = new List<MediaObjectBase>(objects);
            }
            // This runs outside the lock and raises the event only if something was selected.
            ClearSelectedObjectSet();
        }

        public void AddObject(MediaObjectBase target)
        {
            lock (m_sync)
            {
                m_objects.Add(target);
            }
        }

        public void RemoveObject(MediaObjectBase target)
        {
            lock (m_sync)
            {
                m_objects.Remove(target);
            }
            // A removed object is also dropped from the selection, and subscribers are told only
            // when it was actually selected.
            if (m_selectedObjects.Remove(target))
            {
                OnSelectedObjectsChanged();
            }
        }

        public void Select(MediaObjectBase target)
        {
            // Selecting an object that is already selected is ignored, and no event is raised.
            if (!m_selectedObjects.Contains(target))
            {
                m_selectedObjects.Add(target);
                OnSelectedObjectsChanged();
            }
        }

        public void CancelSelect(MediaObjectBase target)
        {
            if (m_selectedObjects.Remove(target))
            {
                OnSelectedObjectsChanged();
            }
        }

        public void ClearSelectedObjectSet()
        {
            if (m_selectedObjects.Count > 0)
            {
                m_selectedObjects.Clear();
                OnSelectedObjectsChanged();
            }
        }

        public void SetSelectedObject(List<MediaObjectBase> targets)
        {
            // The list is copied so the caller can reuse its own. The event is raised even when
            // the new selection equals the old one or is empty.
            m_selectedObjects = new List<MediaObjectBase>(targets);
            OnSelectedObjectsChanged();
        }

        protected virtual void OnSelectedObjectsChanged()
        {
            EventHandler handler = SelectedObjectsChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
