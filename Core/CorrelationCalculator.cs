/*
 * Turns a media object's metadata into an integer correlation value. The generic base binds a
 * calculator to one metadata class name and value type T. Calculate(MediaObjectBase) looks up that
 * metadata by name, Calculate(IMetadata) checks it with SupportsMetadata and casts the value to T,
 * and subclasses supply Calculate(T). Restoring a raw value from a correlation value is off by
 * default and throws unless a subclass overrides it.
 */
using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core
{
    /// <summary>
    /// メディア要素のメタデータから、配置に使う整数の相関値を計算する。
    /// </summary>
    public interface ICorrelationCalculator
    {
        /// <summary>対象のメタデータのクラス名</summary>
        string TargetMetadataClassName { get; }

        /// <summary>相関値から元の値を復元できるかどうか</summary>
        bool CanRestoreRawData { get; }

        int Calculate(MediaObjectBase target);

        int Calculate(IMetadata metadata);

        bool SupportsMetadata(IMetadata metadata);

        object RestoreRawData(int correlationValue);
    }

    /// <summary>
    /// 値の型が T のメタデータに対する相関値計算の基底
    /// </summary>
    public abstract class CorrelationCalculator<T> : ICorrelationCalculator
    {
        string m_targetMetadataClassName;

        protected CorrelationCalculator(string targetMetadataClassName)
        {
            m_targetMetadataClassName = targetMetadataClassName;
        }

        public string TargetMetadataClassName
        {
            get { return m_targetMetadataClassName; }
        }

        public virtual bool CanRestoreRawData
        {
            get { return false; }
        }

        /// <summary>
        /// 対象のメタデータを持たない要素の相関値は 0。
        /// </summary>
        public int Calculate(MediaObjectBase target)
        {
            IMetadata metadata = target.GetMetadata(m_targetMetadataClassName);
            // An object without the metadata yields 0, so it cannot be told apart from one whose
            // value a subclass maps to 0.
            return metadata == null ? 0 : Calculate(metadata);
        }

        public int Calculate(IMetadata metadata)
        {
            if (!SupportsMetadata(metadata))
            {
                throw new ArgumentException("Unsupported metadata.", "metadata");
            }
            return Calculate((T)metadata.Value);
        }

        public bool SupportsMetadata(IMetadata metadata)
        {
            // Both the class name and the runtime type of Value must match, and a null Value fails
            // the is test, so any of these mismatches makes Calculate(IMetadata) throw.
            return metadata != null && metadata.ClassName == m_targetMetadataClassName && metadata.Value is T;
        }

        public abstract int Calculate(T value);

        public virtual T RestoreRawData(int correlationValue)
        {
            throw new NotSupportedException();
        }

        object ICorrelationCalculator.RestoreRawData(int correlationValue)
        {
            return RestoreRawData(correlationValue);
        }
    }
}
