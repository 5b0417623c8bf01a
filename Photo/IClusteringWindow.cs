/*
 * Carries clustering progress from the work to a window that redraws it. The nested args object
 * holds the stage, two counters, a cancel flag and the list of faces being clustered. Invoke sets
 * the stage, hands the window a copy, and then reads back only the copy's cancel flag.
 */
using System;
using System.Collections.Generic;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    public interface IClusteringWindow
    {
        public class ClusteringProcessEventArgs
        {
            public enum ProcessType
            {
                None,
                ProcessBegin,
                ProcessWorking,
                ProcessFinish,
            }

            public IClusteringWindow Window;
            public ProcessType Type;
            public int Now;
            public int All;
            public Boolean Cancel;
            public List<PhotoFaceInfo> PhotoFaceInfoList; // クラスタリング対象の一覧

            /// <summary>
            /// Shallow copy: the face list reference is shared, so both copies see the same list.
            /// </summary>
            public ClusteringProcessEventArgs(ClusteringProcessEventArgs args)
            {
                Window = args.Window;
                Type = args.Type;
                Now = args.Now;
                All = args.All;
                Cancel = args.Cancel;
                PhotoFaceInfoList = args.PhotoFaceInfoList;
            }

            /// <summary>
            /// Starts at stage None with zero counters and an empty list.
            /// </summary>
            public ClusteringProcessEventArgs(IClusteringWindow window)
            {
                Window = window;
                Type = ProcessType.None;
                Now = 0;
                All = 0;
                Cancel = false;
                PhotoFaceInfoList = new List<PhotoFaceInfo>();
            }

            public void Invoke(ProcessType processType)
            {
                Type = processType;
                ClusteringProcessEventArgs newArgs = new ClusteringProcessEventArgs(this);
                Window.ClusteringProcessRedraw(newArgs);

                // A cancel request carries back one way only: once set, a receiver returning false
                // on a later copy does not clear it.
                if (newArgs.Cancel)
                {
                    Cancel = true;
                }
            }
        }

        public delegate void ClusteringProcessEventHandler(ClusteringProcessEventArgs args);

        void ClusteringProcessRedraw(ClusteringProcessEventArgs args);
    }
}
