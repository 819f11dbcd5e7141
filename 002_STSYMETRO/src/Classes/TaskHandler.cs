/*
 * Collects per-item and end-of-run reports from several worker tasks and turns them into one
 * progress callback and one final ready callback. Init resets the shared counters for a run.
 * Workers then call ReportProgress for each item and ReportReady once each, and both calls lock
 * this instance so concurrent reports update the counters consistently. When every expected task
 * has reported, a single combined status goes to the ready handler.
 */
using System.Collections.Generic;

namespace ST.SYMETRO.Classes
{
  internal class TaskHandler
  {
    private int threadCount;
    private int itemsCount;
    private int itemsDone;
    private int itemsOk;

    private Dictionary<int, int> progressData = new Dictionary<int, int>();
    private Dictionary<int, Task.Status> statusData = new Dictionary<int, Task.Status>();

    private Downloader.ProgressHandler progressHandler;
    private Downloader.ReadyHandler readyHandler;

    public TaskHandler(Downloader.ProgressHandler progressHandler, Downloader.ReadyHandler readyHandler)
    {
      this.progressHandler = progressHandler;
      this.readyHandler = readyHandler;
    }

    /// <summary>
    /// Clears shared state without taking the lock, so call it before any worker starts reporting.
    /// </summary>
    public void Init(int threadCount, int itemsCount)
    {
      progressData.Clear();
      statusData.Clear();
      this.threadCount = threadCount;
      this.itemsCount = itemsCount;
      this.itemsDone = 0;       
      this.itemsOk = 0;
    }

    public void ReportProgress(int taskId, TaskItem item, bool ok)
    {      
      lock (this)
      {
        itemsDone++;
        if (ok)
        {
          itemsOk++;
        }        
        Progress(itemsDone, itemsCount);
      }
    }

    public void ReportReady(int taskId, Task.Status status)
    {      
      lock (this)
      {
        // Keyed by task id, so a repeated report from the same task overwrites its status instead
        // of counting twice.
        statusData[taskId] = status;
        // Fires only when exactly threadCount distinct tasks have reported; with threadCount 3 the
        // third distinct id triggers it.
        if (statusData.Count == threadCount)
        {
          int count_cancel = 0;
          int count_ok = 0;
          int count_error = 0;
          foreach (Task.Status item in statusData.Values)
          {
            if (item == Task.Status.Errors)
            {
              count_error++;
            }
            else if (item == Task.Status.Success)
            {
              count_ok++;
            }
            else if (item == Task.Status.Canceled)
            {
              count_cancel++;
            }
          }
          // Cancellation outranks errors, and errors outrank success: statuses Success, Errors and
          // Canceled give Canceled. Success and Errors alone give Errors.
          if (count_cancel > 0)
          {
            // The count passed is itemsOk, the successful items, not itemsDone.
            Ready(Task.Status.Canceled, itemsOk, itemsCount);
          }
          else if (count_error > 0)
          {
            Ready(Task.Status.Errors, itemsOk, itemsCount);
          }
          else
          {
            Ready(Task.Status.Success, itemsOk, itemsCount);
          }
        }
      }
    }

    private void Progress(int done, int total)
    {
      if(progressHandler != null)
      {
        progressHandler(done, total);
      }
    }

    private void Ready(Task.Status status, int count, int totalCount)
    {
      if (readyHandler != null)
      {
        readyHandler(status, count, totalCount);
      }
    }

  }
}
