namespace ST.SYMETRO.Classes
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Net;
  using System.Threading;

  /// <summary>
  /// Downloading task item.
  /// </summary>
  public class TaskItem
  {
    /// <summary>
    /// File is copied from tile.FileName once, here. The path is later built as Folder + File with
    /// no separator added, so Folder must end with one.
    /// </summary>
    public TaskItem(Tile tile, string folder, MapProvider.Provider provider)
    {
      this.Tile = tile;
      this.Folder = folder;
      this.Provider = provider;
      this.File = tile.FileName;
    }

    /// <summary>
    /// Gets tile.
    /// </summary>
    public Tile Tile
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets folder.
    /// </summary>
    public string Folder
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets file.
    /// </summary>
    public string File
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets provider.
    /// </summary>
    public MapProvider.Provider Provider
    {
      get;
      private set;
    }
  }

  /// <summary>
  /// Represents task with downloading.
  /// </summary>
  public class Task
  {
    #region Public delegates

    /// <summary>
    /// Both delegates are called on the thread that runs Run.
    /// </summary>
    public delegate void ReportProgressDelegate(int taskId, TaskItem item, bool ok);
    public delegate void ReportReadyDelegate(int taskId, Status status);

    #endregion


    #region Public inner classes

    /// <summary>
    /// Task result.
    /// </summary>
    public enum Result
    {
      /// <summary>
      /// Success.
      /// </summary>
      Success,
      /// <summary>
      /// Connection error.
      /// </summary>
      ConnectionError,
      /// <summary>
      /// Other error.
      /// </summary>
      OtherError
    }

    /// <summary>
    /// Task status.
    /// </summary>
    public enum Status
    {
      /// <summary>
      /// Run always ends with Success, Errors or Canceled, never NoStatus.
      /// </summary>
      NoStatus,
      Success,
      Errors,
      Canceled
    }

    #endregion


    #region Private data

    /// <summary>
    /// Items.
    /// </summary>
    private List<TaskItem> items = new List<TaskItem>();

    /// <summary>
    /// Cancel event.
    /// </summary>
    private ManualResetEvent cancelEvent = new ManualResetEvent(false);

    /// <summary>
    /// Ready event.
    /// </summary>
    private ManualResetEvent readyEvent = new ManualResetEvent(false);

    #endregion


    #region Constructors

    /// <summary>
    /// Constructs class.
    /// </summary>
    public Task()
    {
    }

    #endregion


    #region Public properties

    /// <summary>
    /// Gets items.
    /// </summary>
    public List<TaskItem> Items
    {
      get
      {
        return this.items;
      }
    }

    /// <summary>
    /// Gets or sets task id.
    /// </summary>
    public int TaskId
    {
      get;
      set;
    }

    /// <summary>
    /// Gets ore sets delegate to report progress.
    /// </summary>
    public ReportProgressDelegate ReportProgress
    {
      get;
      set;
    }

    /// <summary>
    /// Gets ore sets delegate to report ready.
    /// </summary>
    public ReportReadyDelegate ReportReady
    {
      get;
      set;
    }

    /// <summary>
    /// Gets ready event.
    /// </summary>
    public ManualResetEvent ReadyEvent
    {
      get
      {
        return this.readyEvent;
      }
    }

    #endregion


    #region Public methods

    /// <summary>
    /// Run task function.
    /// </summary>
    public void Run()
    {
      bool canceled = false;
      bool succeeded = true;

      // downloading
      foreach (TaskItem item in this.items)
      {
        string fileUrl = MapProvider.GenerateUrl(item.Provider, item.Tile);
        string fileName = item.Folder + item.File;

        bool success = false;
        Result result = Result.Success;

        // Each item gets up to five attempts. The loop stops early on success, on a connection
        // failure, or when Cancel has been called.
        for (int i = 1; i <= 5; i++)
        {
          result = this.Download(fileUrl, fileName);
          success = (result == Result.Success);

          // first success success
          // connection error quit
          // cancel quit
          if (success || result == Result.ConnectionError || this.cancelEvent.WaitOne(0, false))
            break;
        }

        // not all
        succeeded = success ? succeeded : false;

        // A connection failure ends the whole task with no progress report for this item. The
        // status becomes Errors, not Canceled.
        if (result == Result.ConnectionError)
          break;

        // progress
        if (this.ReportProgress != null)
          this.ReportProgress(this.TaskId, item, success);

        // canceled
        if (this.cancelEvent.WaitOne(0, false))
        {
          canceled = true;
          break;
        }
      }

      // status
      Status status = Status.NoStatus;

      // ready
      if (canceled)
      {
        status = Status.Canceled;
      }
      else
      {
        // An empty item list yields Success.
        status = succeeded ? Status.Success : Status.Errors;
      }

      // ReportReady returns before ReadyEvent is set, so anyone waiting on ReadyEvent sees the
      // callback already done.
      if (this.ReportReady != null)
        this.ReportReady(this.TaskId, status);

      // stop task
      this.readyEvent.Set();
    }

    /// <summary>
    /// Cancels task.
    /// </summary>
    public void Cancel()
    {
      // cancelEvent is a manual-reset event and is never reset, so once set it stays set.
      this.cancelEvent.Set();
    }

    /// <summary>
    /// Downloads file from web.
    /// </summary>
    /// <param name="url"></param>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public Result Download(string url, string fileName)
    {
      // Every failure other than WebExceptionStatus.ConnectFailure maps to OtherError, which Run
      // retries.
      Result ret = Result.Success;

      try
      {
        HttpWebRequest myReq = (HttpWebRequest)HttpWebRequest.Create(url);
        // The timeout is in milliseconds, so 10 seconds.
        myReq.Timeout = 10000;
        myReq.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 5.1; de; rv:1.9.2) Gecko/20100115 Firefox/3.6";
        // The response, and so its connection, is closed even when the read or write throws.
        using (WebResponse result = myReq.GetResponse())
        {
          Stream receiveStream = result.GetResponseStream();

          const int Length = 1024;
          byte[] buffer = new byte[Length];
          int bytesRead = 0;

          // FileMode.Create overwrites any existing file of that name.
          using (FileStream sw = new FileStream(fileName, FileMode.Create))
          {
            while ((bytesRead = receiveStream.Read(buffer, 0, Length)) > 0)
              sw.Write(buffer, 0, bytesRead);
          }
        }
      }
      catch (WebException e)
      {
        if (e.Status == WebExceptionStatus.ConnectFailure)
          ret = Result.ConnectionError;
        else
          ret = Result.OtherError;
      }
      catch (Exception)
      {
        ret = Result.OtherError;
      }
      return ret;
    }

    #endregion
  }
}
