/*
 * Downloads map tiles on background threads. Download builds a list of tiles, either over a zoom
 * range and a bounding box with a margin or the 8×8 world grid at zoom 3, and skips tiles that are
 * already known and on disk unless a download is forced. It deals the tiles round-robin to five
 * Task objects and starts one named thread per task. The tasks report through a TaskHandler, whose
 * callbacks this class passes to the invoker control's thread with BeginInvoke before raising
 * Progress and Ready. Cancel signals every task and then blocks until each one signals that it is
 * ready.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.IO;

namespace ST.SYMETRO.Classes
{
    public class Downloader
    {
        /// <summary>
        /// Signature of the progress callback handed to TaskHandler; it is also used to carry the
        /// values through BeginInvoke.
        /// </summary>
        public delegate void ProgressHandler(int done, int total);
        public event EventHandler<ProgressEventArgs> Progress;

        public delegate void ReadyHandler(Task.Status status, int count, int totalCount);
        public event EventHandler<ReadyEventArgs> Ready;

        TaskHandler taskHandler;
        int threadCount = 5;
        Task[] tasks;
        bool downloading = false;
        Control invoker = null;
        /// <summary>
        /// Maps each worker thread's name ("task0", "task1", …) to the Task it runs, so the thread
        /// body can find its work.
        /// </summary>
        Dictionary<string, Task> threadData = new Dictionary<string, Task>();

        public Downloader(Control invoker)
        {
            taskHandler = new TaskHandler(new ProgressHandler(Downloader_Progress), new ReadyHandler(Downloader_Ready));
            this.invoker = invoker;
        }

        public bool IsDownloading { get { return downloading; } }

        public bool Download(DownloadData data, bool worldMap)
        {
            // A call made while a run is in progress returns true without queuing anything, so the
            // result doesn't show whether a new run started.
            if (downloading)
                return true;

            // A missing target folder is the only case that returns false.
            if (!Directory.Exists(data.Folder))
                return false;

            List<TaskItem> items = new List<TaskItem>();

            if (!worldMap)
            {
                for (int zoom = data.Zoom1; zoom <= data.Zoom2; zoom++)
                {
                    Tile tile1 = SlippyMapCalc.WorldToTilePos(data.Latitude1, data.Longitude1, zoom);
                    Tile tile2 = SlippyMapCalc.WorldToTilePos(data.Latitude2, data.Longitude2, zoom);

                    // The box is widened by one tile column on each side and two tile rows above
                    // and below. For example, corner tiles (10,20) and (12,21) give x from 9 to 13
                    // and y from 18 to 23, which is 30 tiles at that zoom. If tile1 lies right of
                    // or below tile2, the loops add nothing.
                    for (int x = tile1.X - 1; x <= tile2.X + 1; x++)
                    {
                        for (int y = tile1.Y - 2; y <= tile2.Y + 2; y++)
                        {
                            Tile tile = new Tile(x, y, zoom);

                            TaskItem tItem = new TaskItem(tile, data.Folder, data.Provider);

                            string file = data.Folder + tItem.File;
                            // A tile is queued if it is not in the known-tiles dictionary, if its
                            // file is missing, or if ForceDownload is set.
                            if (!data.Tiles.ContainsKey(tile) || !File.Exists(file) || data.ForceDownload)
                            {
                                items.Add(tItem);
                            }
                        }
                    }
                }
            }
            else
            {
                // At zoom 3 there are 2^3 = 8 tiles per axis, so these 64 tiles cover the whole
                // world.
                for (int x = 0; x < 8; x++)
                {
                    for (int y = 0; y < 8; y++)
                    {
                        Tile tile = new Tile(x, y, 3);
                        TaskItem tItem = new TaskItem(tile, data.Folder, data.Provider);

                        string file = data.Folder + tItem.File;
                        if (!data.Tiles.ContainsKey(tile) || !File.Exists(file) || data.ForceDownload)
                        {
                            items.Add(tItem);
                        }
                    }
                }
            }

            int count = items.Count;

            // Every run builds new Task objects, and threadData is cleared so that the thread
            // names map to this run's tasks.
            tasks = new Task[threadCount];
            threadData.Clear();
            taskHandler.Init(threadCount, count);

            for (int i = 0; i < threadCount; i++)
            {
                tasks[i] = new Task();
                tasks[i].TaskId = i;
                tasks[i].ReportReady = taskHandler.ReportReady;
                tasks[i].ReportProgress = taskHandler.ReportProgress;
            }


            int k = 0;
            foreach (TaskItem item in items)
            {
                // Item k goes to task k % 5. For example, 12 items give 3 each to tasks 0 and 1
                // and 2 each to tasks 2–4.
                int idx = k % threadCount;
                tasks[idx].Items.Add(item);
                k++;
            }

            // Set before any thread starts, so IsDownloading is already true when the first report
            // arrives.
            downloading = true;

            Thread[] threads = new Thread[threadCount];
            for (int x = 0; x < threadCount; x++)
            {
                // The thread body finds its task by its own thread name and doesn't use x, whose
                // value keeps changing as the loop goes on. The dictionary entry is written before
                // Start, so the lookup finds it.
                ThreadStart s = () =>
                    {
                        string name = Thread.CurrentThread.Name;
                        Task t = threadData[name];
                        t.Run();
                    };

                threads[x] = new Thread(s);
                string tname = "task" + x.ToString();
                threads[x].Name = tname;
                threadData[tname] = tasks[x];
                threads[x].Start();
            }
            
            return true;
        }


        /// <summary>
        /// Signals all tasks first and only then waits, so the tasks wind down in parallel. This
        /// call blocks its caller until every ReadyEvent is set.
        /// </summary>
        public void Cancel()
        {
            if (tasks != null)
            {
                for (int i = 0; i < tasks.Length; i++)
                {
                    tasks[i].Cancel();
                }

                foreach (Task task in tasks)
                {
                    task.ReadyEvent.WaitOne();
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread. BeginInvoke queues the report on the invoker's thread without
        /// waiting; with no invoker the report is dropped.
        /// </summary>
        void Downloader_Progress(int done, int total)
        {
            if (invoker != null)
                invoker.BeginInvoke(new ProgressHandler((d, t) => Invoker_Progress(d, t)),done,total);                            
        }

        void Invoker_Progress(int done, int total)
        {
            if (Progress != null)
                Progress(this, new ProgressEventArgs() { Done = done, Total = total });
        }

        void Downloader_Ready(Task.Status status, int count, int totalCount)
        {
            if (invoker != null)            
                invoker.BeginInvoke(new ReadyHandler((s, c, tc) => Invoker_Ready(s, c, tc)),status,count,totalCount);                            
        }

        /// <summary>
        /// Runs on the invoker's thread. IsDownloading turns false the first time a ready report
        /// gets here.
        /// </summary>
        void Invoker_Ready(Task.Status status, int count, int totalCount)
        {
            if (Ready != null)
                Ready(this, new ReadyEventArgs() { Status = status, Count = count, TotalCount = totalCount });

            downloading = false;
        }

        /// <summary>
        /// Deletes only the files directly in the folder, not subfolders. Any error is swallowed
        /// and stops the loop, so some files may remain.
        /// </summary>
        void DeleteAllFiles(string folder)
        {
            try
            {
                string[] files = Directory.GetFiles(folder);
                foreach (string file in files)
                    File.Delete(file);
            }
            catch
            {
            }

        }
    }

    public class ProgressEventArgs : EventArgs
    {
        public int Done { get; set; }
        public int Total { get; set; }
    }

    public class ReadyEventArgs : EventArgs
    {
        public Task.Status Status { get; set; }
        public int TotalCount { get; set; }
        public int Count { get; set; }
    }

    /// <summary>
    /// Input to Download. Latitude1/Longitude1 and Latitude2/Longitude2 give the two corner tiles
    /// for each zoom from Zoom1 to Zoom2, and Tiles holds the tiles already known.
    /// </summary>
    public class DownloadData
    {
        public double Latitude1 { get; set; }
        public double Longitude1 { get; set; }
        public double Latitude2 { get; set; }
        public double Longitude2 { get; set; }

        public int Zoom1 { get; set; }
        public int Zoom2 { get; set; }

        public string Folder { get; set; }
        public MapProvider.Provider Provider { get; set; }

        public Dictionary<Tile, Tile> Tiles { get; set; }
        public bool ForceDownload { get; set; }
    }
}
