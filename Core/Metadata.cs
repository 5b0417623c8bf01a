/*
 * Defines metadata as a class name paired with a value. Metadata<T> stores both at construction
 * and gives no way to change them afterwards. It exposes the value typed as T and, through
 * IMetadata, as object, which CorrelationCalculator<T> tests with an is check.
 */
using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core
{
    /// <summary>
    /// メディア要素に付くメタデータ
    /// </summary>
    public interface IMetadata
    {
        /// <summary>メタデータのクラス名</summary>
        string ClassName { get; }

        /// <summary>値</summary>
        object Value { get; }
    }

    /// <summary>
    /// 型付きのメタデータ
    /// </summary>
    public class Metadata<T> : IMetadata
    {
        string m_className;
        T m_value;

        public Metadata(string className, T value)
        {
            m_className = className;
            m_value = value;
        }

        public string ClassName
        {
            get { return m_className; }
        }

        public T Value
        {
            get { return m_value; }
        }

        object IMetadata.Value
        {
            get { return m_value; }
        }
    }
}
