/*
 * Serializable container pairing a format version with string-keyed PhotoInfo entries.
 */
using System;
using System.Collections.Generic;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    [Serializable]
    class PhotoApplicationData
    {
        /// <summary>
        /// Defaults to 1 until the setter changes it.
        /// </summary>
        private int m_version = 1;
        public int Version
        {
            get { return m_version; }
            set { m_version = value; }
        }

        /// <summary>
        /// Never initialized here, so Items stays null until assigned.
        /// </summary>
        Dictionary<string, PhotoInfo> m_items;
        public Dictionary<string, PhotoInfo> Items
        {
            get { return m_items; }
            set { m_items = value; }
        }
    }
}
