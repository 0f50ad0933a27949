/*
 * Runs an HTTP GET through the asynchronous API and blocks the calling thread until the body
 * arrives or a timeout passes. The completion callback reads the whole response stream into memory
 * and publishes it through a volatile field. The waiting loop checks that field every half second.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Assets.Scripts.DayLevelsManagerNS {
  public class SyncWebRequest {
    private String _url = null;
    private HttpWebRequest _request = null;
    private IAsyncResult _result = null;
    /// <summary>
    /// Volatile so the polling thread sees the array written on the callback thread.
    /// </summary>
    private volatile byte[] _data = null;

    public SyncWebRequest(string url) {
      _url = url;
    }

    public byte[] DownloadData() {
      _request = (HttpWebRequest) HttpWebRequest.Create(_url);
      _request.Method = "GET";
      _result = _request.BeginGetResponse(new AsyncCallback(Callback), null);

      int cnt = 0;

      // Waits for both completion and data. If the callback throws, _data stays null and the loop
      // ends in the timeout exception.
      while(!_result.IsCompleted || _data == null) {
        cnt++;

        // Exceptions start on the eleventh check, after ten sleeps of 500 ms, about five seconds
        // in all.
        if(cnt > 10) {
          throw new Exception("http exception");
        }

        Thread.Sleep(500);
      }

      return _data;
    }

    private void Callback(object state) {
      // The callback takes the request from the field instead of its state argument, so each
      // object should run one request at a time.
      WebResponse response = _request.EndGetResponse(_result);

      var data = new MemoryStream();

      using(Stream stream = response.GetResponseStream()) {
        stream.CopyTo(data);
      }

      _data = data.ToArray();
    }
  }
}
