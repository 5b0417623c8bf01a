/*
 * A serializable value-type pair with settable First and Second. Because it is a struct, it is
 * copied on assignment, so setting a property changes only that copy.
 */
using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core
{
    /// <summary>
    /// 二つの値の組
    /// </summary>
    [Serializable]
    public struct Pair<TFirst, TSecond>
    {
        TFirst m_first;
        TSecond m_second;

        public Pair(TFirst first, TSecond second)
        {
            m_first = first;
            m_second = second;
        }

        public TFirst First
        {
            get { return m_first; }
            set { m_first = value; }
        }

        public TSecond Second
        {
            get { return m_second; }
            set { m_second = value; }
        }
    }
}
