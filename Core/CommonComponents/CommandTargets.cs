/*
 * Holds, for one service, the ordered elements registered in the command tray and the subset that
 * is checked. Register and Unregister keep both lists in step. They raise the service's
 * registration events only when this instance is the service's own tray list, so temporary lists
 * on the same service stay silent. MoveTargetByIndex and Sort rearrange only the registered list.
 * Selection is kept by membership, so SelectedTargets reports elements in the current tray order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// コマンド トレイに登録されたコマンドの実行対象と、その中でチェックされた (選択された) 対象
    /// </summary>
    public class CommandTargets
    {
        ServiceBase m_service;
        List<MediaObjectBase> m_targets = new List<MediaObjectBase>();
        /// <summary>
        /// Selection is stored in the order elements were checked, but it is only read by
        /// membership.
        /// </summary>
        List<MediaObjectBase> m_selectedTargets = new List<MediaObjectBase>();

        public CommandTargets(ServiceBase service)
        {
            m_service = service;
        }

        /// <summary>登録された対象 (トレイの並び順)</summary>
        public ReadOnlyCollection<MediaObjectBase> Targets
        {
            get { return m_targets.AsReadOnly(); }
        }

        /// <summary>選択された対象 (トレイの並び順)</summary>
        public ReadOnlyCollection<MediaObjectBase> SelectedTargets
        {
            // Filters the registered list by membership in the selection, so the result follows
            // tray order, not the order of checking.
            get { return m_targets.FindAll(m_selectedTargets.Contains).AsReadOnly(); }
        }

        public void Register(MediaObjectBase target)
        {
            Register(new MediaObjectBase[] { target });
        }

        /// <summary>
        /// サービスが扱える、まだ登録されていない要素を登録する。登録した要素は選択状態になる。
        /// </summary>
        public void Register(IEnumerable<MediaObjectBase> targets)
        {
            List<MediaObjectBase> registered = new List<MediaObjectBase>();
            foreach (MediaObjectBase target in targets)
            {
                // Duplicates and elements the service can't handle are skipped without notice; a
                // second copy in the same input is skipped because the first copy is already
                // added.
                if (!m_targets.Contains(target) && m_service.IsSupportedObjectType(target))
                {
                    m_targets.Add(target);
                    m_selectedTargets.Add(target);
                    registered.Add(target);
                }
            }
            // トレイに知らせるのは、サービスのトレイの一覧だけ (一時の一覧は知らせない)
            if (registered.Count > 0 && m_service.CommandTargets == this)
            {
                m_service.OnCommandTargetRegistered(new CommandTargetRegistrationEventArgs(registered));
            }
        }

        public void Unregister(MediaObjectBase target)
        {
            Unregister(new MediaObjectBase[] { target });
        }

        public void Unregister(IEnumerable<MediaObjectBase> targets)
        {
            List<MediaObjectBase> unregistered = new List<MediaObjectBase>();
            // Iterating over a copy of the input lets a caller pass Targets itself, which is a
            // live read-only view of the list that Remove changes.
            foreach (MediaObjectBase target in new List<MediaObjectBase>(targets))
            {
                if (m_targets.Remove(target))
                {
                    m_selectedTargets.Remove(target);
                    unregistered.Add(target);
                }
            }
            if (unregistered.Count > 0 && m_service.CommandTargets == this)
            {
                m_service.OnCommandTargetUnregistered(new CommandTargetRegistrationEventArgs(unregistered));
            }
        }

        public bool IsSelected(MediaObjectBase target)
        {
            return m_selectedTargets.Contains(target);
        }

        public void Select(MediaObjectBase target)
        {
            // Only registered elements can be selected, and an element is never added to the
            // selection twice.
            if (m_targets.Contains(target) && !m_selectedTargets.Contains(target))
            {
                m_selectedTargets.Add(target);
            }
        }

        public void Deselect(MediaObjectBase target)
        {
            // Deselecting an element that isn't selected does nothing.
            m_selectedTargets.Remove(target);
        }

        /// <summary>
        /// 指定した位置の対象を、並びの中の指定した位置の前へ移す。
        /// </summary>
        public void MoveTargetByIndex(List<int> indexes, int insertIndex)
        {
            // The indexes are sorted so the moved elements keep their relative tray order.
            List<int> sorted = new List<int>(indexes);
            sorted.Sort();
            List<MediaObjectBase> moving = sorted.ConvertAll(delegate(int i) { return m_targets[i]; });
            // Each moved index below insertIndex shifts the insertion point one place left once
            // removed: with [a, b, c, d, e], moving {0, 3} before index 2 removes a and d, gives
            // before = 1, inserts at 1, and yields [b, a, d, c, e].
            int before = sorted.FindAll(delegate(int i) { return i < insertIndex; }).Count;
            foreach (MediaObjectBase target in moving)
            {
                // Register never adds an element twice, so removing by value takes out exactly the
                // element chosen by its index.
                m_targets.Remove(target);
            }
            // Math.Min sends an insertIndex past the end to the end of the list.
            m_targets.InsertRange(Math.Min(insertIndex - before, m_targets.Count), moving);
        }

        /// <summary>列の並べ替えの状態に従って並べ替える (安定な並べ替え)。</summary>
        public void Sort(CommandListItemManager itemManager)
        {
            List<KeyValuePair<int, MediaObjectBase>> indexed = new List<KeyValuePair<int, MediaObjectBase>>();
            for (int i = 0; i < m_targets.Count; i++)
            {
                indexed.Add(new KeyValuePair<int, MediaObjectBase>(i, m_targets[i]));
            }
            // List.Sort isn't stable, so ties from the manager's Compare fall back to the original
            // index and equal elements keep their previous order.
            indexed.Sort(delegate(KeyValuePair<int, MediaObjectBase> x, KeyValuePair<int, MediaObjectBase> y)
            {
                int result = itemManager.Compare(x.Value, y.Value);
                return result != 0 ? result : x.Key.CompareTo(y.Key);
            });
            // The list is replaced, not sorted in place; selection is unaffected because it is
            // kept by membership.
            m_targets = indexed.ConvertAll(delegate(KeyValuePair<int, MediaObjectBase> pair) { return pair.Value; });
        }
    }
}
