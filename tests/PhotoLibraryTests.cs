/*
 * Exercises the photo library end to end on the UI thread through Ui.Run: importing a shared photo
 * folder, reading the index back, loading thumbnails and laying photos out in the date-based
 * views. Every test first calls EnsureImported, which writes three photos with set capture times,
 * makers and colours and runs one Refresh. The static flag keeps that import to once per process,
 * so later tests, including the search window's, see the same library and may add to it. Checks
 * read state through PhotoApplication.Instance.Items, keyed by full path, and through the
 * service's object set and grid items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Photo;
using Xunit;

namespace MediaSurfing2.Tests
{
    /// <summary>
    /// The photo library: photo folders, refresh and import, the index, thumbnails and the views,
    /// through PhotoService and PhotoApplication as the program joins them.
    /// </summary>
    public class PhotoLibraryTests
    {
        /// <summary>
        /// Set after the first import and never cleared, so the folder is written and refreshed
        /// only once for every test that shares this static state.
        /// </summary>
        static bool s_imported;

        /// <summary>Three photos of two days in the test's photo folder, imported by Refresh.</summary>
        internal static void EnsureImported()
        {
            // Called before the flag check, so each caller has PhotoProgram started even when the
            // import has already run.
            PhotoProgram.Start();
            if (s_imported)
            {
                return;
            }
            TestPhotos.Write(PhotoProgram.PhotoFolder, "a.jpg", new DateTime(2020, 1, 1, 10, 0, 0), "Canon", "EOS 5D", Color.SteelBlue);
            TestPhotos.Write(PhotoProgram.PhotoFolder, "b.jpg", new DateTime(2020, 1, 1, 18, 30, 0), "Canon", "EOS 5D", Color.DarkGreen);
            TestPhotos.Write(PhotoProgram.PhotoFolder, "c.jpg", new DateTime(2021, 5, 3, 12, 0, 0), "Nikon", "Nikon D90", Color.Purple);
            // One Refresh imports all three files: a.jpg and b.jpg share 2020/1/1, and c.jpg is on
            // 2021/5/3.
            PhotoProgram.Refresh();
            s_imported = true;
        }

        /// <summary>
        /// Looks a photo up by its file name under the photo folder. TryGetValue leaves info null
        /// when the path is not in the index, and the deleted-file check relies on that.
        /// </summary>
        static PhotoInfo Info(string name)
        {
            PhotoInfo info;
            PhotoApplication.Instance.Items.TryGetValue(Path.Combine(PhotoProgram.PhotoFolder, name), out info);
            return info;
        }

        [Fact]
        public void RefreshImportsTheFolderAndFindsNewChangedAndDeletedFiles()
        {
            Ui.Run(delegate
            {
                EnsureImported();
                Assert.Equal(new DateTime(2020, 1, 1, 18, 30, 0), Info("b.jpg").PhotographingDateTime);
                Assert.True(File.Exists(Info("b.jpg").ThumbPath));
                // The thumbnail is expected under the program root's data folder, not beside the
                // photo.
                Assert.StartsWith(Path.Combine(PhotoProgram.Root, "data", "Pelvitia", "3DMediaSurfing", "Photo"), Info("b.jpg").ThumbPath);

                TestPhotos.Write(PhotoProgram.PhotoFolder, "new.jpg", new DateTime(2022, 12, 24, 20, 0, 0), "Sony", "Sony A7", Color.Orange);
                TestPhotos.Write(PhotoProgram.PhotoFolder, "changed.jpg", new DateTime(2019, 3, 3, 3, 0, 0), "Sony", "Sony A7", Color.Olive);
                // This Refresh adds new.jpg and changed.jpg to the index, so the next Refresh has
                // one entry to drop and one to update.
                PhotoProgram.Refresh();
                File.Delete(Path.Combine(PhotoProgram.PhotoFolder, "new.jpg"));
                // changed.jpg is rewritten with a new capture time, and its write time is set a
                // minute ahead so that it differs from the file the previous Refresh saw.
                File.SetLastWriteTime(TestPhotos.Write(PhotoProgram.PhotoFolder, "changed.jpg", new DateTime(2019, 4, 4, 4, 0, 0), "Sony", "Sony A7", Color.Olive), DateTime.Now.AddMinutes(1));
                PhotoProgram.Refresh();

                // new.jpg was deleted after it was imported, so Refresh must have removed its
                // entry.
                Assert.Null(Info("new.jpg"));
                Assert.Equal(new DateTime(2019, 4, 4, 4, 0, 0), Info("changed.jpg").PhotographingDateTime);
                // After the adds and removals, the application's index and the service's object
                // set must hold the same number of photos.
                Assert.Equal(PhotoApplication.Instance.Items.Count, PhotoProgram.Service.ObjectLibrary.ObjectSet.Count);
            });
        }

        [Fact]
        public void TheIndexIsReadBackAtTheNextStart()
        {
            Ui.Run(delegate
            {
                EnsureImported();
                List<string> imported = PhotoApplication.Instance.Items.Keys.OrderBy(k => k).ToList();

                // Emptying the in-memory index before Load means the comparison can only see what
                // Load reads back.
                PhotoApplication.Instance.Items.Clear();
                PhotoApplication.Instance.Load();

                // Keys are sorted on both sides, so only the set of paths is compared, not their
                // order.
                Assert.Equal(imported, PhotoApplication.Instance.Items.Keys.OrderBy(k => k).ToList());
                Assert.Equal(new DateTime(2021, 5, 3, 12, 0, 0), Info("c.jpg").PhotographingDateTime);
            });
        }

        [Fact]
        public void EachItemShowsItsPhotosThumbnail()
        {
            Ui.Run(delegate
            {
                EnsureImported();
                // Thumbnails arrive asynchronously, so messages are pumped until each item has one
                // or 20 seconds pass.
                DateTime end = DateTime.Now.AddSeconds(20);
                while (PhotoProgram.Items().Any(i => i.MediaObject.ThumbnailImage.ActualImage == null) && DateTime.Now < end)
                {
                    Application.DoEvents();
                }

                GridView3DItem item = PhotoProgram.Items().First(i => ((PhotoObject)i.MediaObject).PhotoInfo.Path.EndsWith("c.jpg"));
                Bitmap thumbnail = item.MediaObject.ThumbnailImage.ActualImage;
                Assert.NotNull(thumbnail);
                // c.jpg was written in Purple (128, 0, 128). The loose bounds allow for drift from
                // JPEG and scaling while still telling it apart from the other two colours.
                Color corner = thumbnail.GetPixel(2, 2);
                Assert.True(corner.R > 100 && corner.G < 60 && corner.B > 100, corner.ToString());
            });
        }

        [Fact]
        public void AThumbnailLoadedOnTheLoadersThreadLeavesTheGridThePictureItDrawsAndEachPhotoIsLoadedOnce()
        {
            Ui.Run(delegate
            {
                EnsureImported();
                List<MediaObjectBase> photos = PhotoProgram.Items().Select(i => i.MediaObject).ToList();
                foreach (MediaObjectBase photo in photos)
                {
                    // Dropping each visual cache and then refreshing and pumping once makes the
                    // grid draw again and store the picture it draws.
                    photo.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
                }
                PhotoProgram.Window.GridView.Refresh();
                Application.DoEvents();
                // the photos the grid has drawn first, each with the picture it draws
                photos = photos.OrderBy(p => !p.ContainsMetadata(InternalMetadataClassNames.GridView3DItemVisualCache)).ToList();
                // photos[0] is a photo the grid has just drawn, and drawn is the picture held in
                // its cache, which must survive the reload below.
                Image drawn = ((Metadata<Image>)photos[0].GetMetadata(InternalMetadataClassNames.GridView3DItemVisualCache)).Value;
                int loads = 0;
                // Counted with Interlocked because the event can be raised from the loader's
                // thread.
                EventHandler<ServiceEventArgs> loaded = delegate { Interlocked.Increment(ref loads); };
                PhotoProgram.Service.ThumbnailImageUpdated += loaded;
                try
                {
                    foreach (MediaObjectBase photo in photos)
                    {
                        // Nulling each thumbnail makes every photo need loading again. The loader
                        // manager is then reached through ServiceBase's non-public
                        // ImageLoaderManager property and handed the whole list.
                        photo.ThumbnailImage = null;
                    }
                    ((ThumbnailImageLoaderManager)typeof(ServiceBase).GetProperty("ImageLoaderManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PhotoProgram.Service, null)).Load(photos);
                    // the UI thread draws nothing while the loader's thread takes the first thumbnail in
                    for (int i = 0; i < 1000 && loads == 0; i++)
                    {
                        // The UI thread only sleeps here, for at most 1000 × 20 ms = 20 s, so the
                        // first load has to happen without any message pumping.
                        Thread.Sleep(20);
                    }
                    // A further 200 ms lets the loader carry on past the first photo before the
                    // checks run.
                    Thread.Sleep(200);
                    Assert.NotNull(photos[0].ThumbnailImage.ActualImage);
                    // a released picture throws here
                    Assert.True(drawn.Width > 0);

                    // then all loaded, and a second more for any loaded again
                    DateTime settled = DateTime.Now.AddSeconds(1), end = DateTime.Now.AddSeconds(20);
                    // Pumping continues until every thumbnail is in and at least one second has
                    // passed, capped at 20 seconds, so that a second load of any photo has time to
                    // raise the event.
                    while ((photos.Any(p => p.ThumbnailImage.ActualImage == null) || DateTime.Now < settled) && DateTime.Now < end)
                    {
                        Application.DoEvents();
                    }
                    // Exactly one ThumbnailImageUpdated per photo is expected: fewer means a photo
                    // never loaded, and more means one loaded twice.
                    Assert.Equal(photos.Count, loads);
                }
                finally
                {
                    // Unhooked in finally, so the handler does not outlive the test whatever
                    // failed above.
                    PhotoProgram.Service.ThumbnailImageUpdated -= loaded;
                }
            });
        }

        [Fact]
        public void EachViewLaysTheSamePhotosOutByItsOwnCalculators()
        {
            Ui.Run(delegate
            {
                EnsureImported();
                GridView3DContentsSet views = PhotoProgram.Service.GridView3DContentsSet;
                // The number of photos every view must show, taken from the service's object set.
                int photos = PhotoProgram.Service.ObjectLibrary.ObjectSet.Count;
                Dictionary<Type, int> tables = new Dictionary<Type, int>();
                // Only the five photo views are walked. ToList takes a snapshot of the set before
                // SelectedItem is changed inside the loop.
                foreach (GridView3DContents view in views.Items.Where(v => v is DateListViewContents || v is EventViewContents || v is DateTimeViewContents || v is DateHourViewContents || v is SmileFaceViewContents).ToList())
                {
                    views.SelectedItem = view;
                    // Pumping once lets the newly selected view lay the grid out before the items
                    // are counted.
                    Application.DoEvents();
                    Assert.Equal(photos, PhotoProgram.Items().Count);
                    // The number of tables holding at least one photo is recorded per view type,
                    // but only the count of entries is asserted.
                    tables[view.GetType()] = view.AllTables.Count(t => t.Items.Count > 0);
                }

                // a.jpg and b.jpg share a day: one table in the date list view, apart by hour in the date/hour view
                GridView3DContents dateList = views.Items.First(v => v is DateListViewContents);
                // Selecting the date list view again gives the grid its layout before the tables
                // are read.
                views.SelectedItem = dateList;
                GridView3DTable tableA = PhotoProgram.Items().First(i => i.MediaObject.PathText.EndsWith("a.jpg")).OwnerTable;
                Assert.Contains(tableA.Items, i => i.MediaObject.PathText.EndsWith("b.jpg"));
                Assert.DoesNotContain(tableA.Items, i => i.MediaObject.PathText.EndsWith("c.jpg"));
                // Five entries means each of the five view types was found and laid out. A second
                // view of the same type would overwrite its entry.
                Assert.Equal(5, tables.Count);
            });
        }
    }
}
