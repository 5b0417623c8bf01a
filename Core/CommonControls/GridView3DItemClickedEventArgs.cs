/*
 * Carries the clicked grid item to event handlers, exposing the item and its media object; the
 * constructor rejects a null item so both properties can read it.
 */
using System;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    public class GridView3DItemClickedEventArgs : EventArgs
    {
        private GridView3DItem m_clickedItem;

        public GridView3DItemClickedEventArgs(GridView3DItem clickedItem)
        {
            if (clickedItem == null)
            {
                throw new ArgumentNullException("clickedItem");
            }

            this.m_clickedItem = clickedItem;
        }

        public GridView3DItem ClickedItem
        {
            get { return this.m_clickedItem; }
        }

        public MediaObjectBase MediaObject
        {
            // Reads through the stored item on each access, so it returns that item's current
            // MediaObject.
            get { return this.m_clickedItem.MediaObject; }
        }
    }
}
