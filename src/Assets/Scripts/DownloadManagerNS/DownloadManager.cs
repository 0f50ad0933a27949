/*
 * Keeps locally stored resource files in line with a list served over HTTP. A timer started by the
 * DownloadManager constructor fetches the list into updateresh.xml in the persistent data folder
 * and hands that file to ResUpdate.Run. Run parses each res entry into name-to-action and
 * name-to-size maps, then deletes, keeps or re-downloads each named file. DownloadManager owns the
 * path helpers and the WebClient download that writes bytes to disk. Timer callbacks run on
 * thread-pool threads, not Unity's main thread.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Linq;
using System.Net;

namespace Assets.Scripts.DownloadManagerNS
{
    public class SyncWebRequest
    {
        private string _url;
        private HttpWebRequest _request;
        private IAsyncResult _result;
        /// <summary>
        /// Written by Callback on another thread and polled by DownloadData; volatile makes the
        /// write visible to the polling loop.
        /// </summary>
        private volatile byte[] _data;

        public SyncWebRequest(string url)
        {
            _url = url;
        }

        public byte[] DownloadData()
        {
            _request = (HttpWebRequest)WebRequest.Create(_url);
            _request.Method = "GET";
            _result = _request.BeginGetResponse(Callback, null);
            int counter = 0;
            // Waits for the byte array as well, since the request can report completion before
            // Callback has stored the data. At most ten 500 ms sleeps run, so if there is still no
            // data after about five seconds, the eleventh pass throws.
            while (!_result.IsCompleted || _data == null)
            {
                ++counter;
                if (counter > 10)
                    throw new System.Exception("http exception");
                Thread.Sleep(500);
            }
            return _data;
        }

        private void Callback(object state)
        {
            // Runs when the response is ready. The whole body is copied into memory before _data
            // is set, so the poller never sees a partial array.
            var resp = _request.EndGetResponse(_result);
            var data = new MemoryStream();

            using (var stream = resp.GetResponseStream())
            {
                stream.CopyTo(data);
            }
            _data = data.ToArray();
        }
    }

    public static class ResUpdate
    {
        /// <summary>
        /// Maps name to action and is filled by Init from the update list. A name repeated in the
        /// list makes Dictionary.Add throw.
        /// </summary>
        private static Dictionary<string, string> _dict = new Dictionary<string, string>();
        /// <summary>
        /// Maps name to expected size text. It has the same keys as _dict, because Init adds to
        /// both for each res element.
        /// </summary>
        private static Dictionary<string, string> _dictsizes = new Dictionary<string, string>();

        public static void Run(string fname)
        {
            Init(fname);
            foreach (var pair in _dict)
            {
                // Names that resolve outside the data folder are logged and skipped without
                // touching the disk.
                if (!IsInsideDataPath(pair.Key))
                {
                    Debug.Log("Invalid res name " + pair.Key);
                    continue;
                }

                // Any action other than delete, including advert, falls through to the size check
                // and download.
                if (pair.Value == "delete")
                {
                    File.Delete(DownloadManager.GetFileByName(pair.Key));
                }
                else
                {
                    if (DownloadManager.IsExistresThisFile(pair.Key))
                    {
                        string value = string.Empty;
                        // Init requires a size for every entry, so this lookup finds one.
                        if (!_dictsizes.TryGetValue(pair.Key, out value))
                            continue;

                        // Compares the size as text against the byte length. A mismatch deletes
                        // the file so it is downloaded again below; a match skips it.
                        if (!DownloadManager.IsRightSizeThisFile(pair.Key, value))
                        {
                            Debug.Log("Not fit size " + pair.Key);
                            File.Delete(DownloadManager.GetFileByName(pair.Key));
                        }
                        else
                        {
                            continue;
                        }
                    }
                    // Also reached when the file does not exist yet. The name is appended to the
                    // query as given.
                    DownloadManager.DownloadRes(DownloadManager.RES_LINKDOWNLOAD + "&name=" + pair.Key, pair.Key);
                }
            }        
        }

        private static bool IsInsideDataPath(string name)
        {
            try
            {
                string dataPath = DownloadManager.GetAppDataPath();
                // An empty data path falls back to the current directory.
                string basePath = Path.GetFullPath(string.IsNullOrEmpty(dataPath) ? "." : dataPath);
                // The trailing separator stops a sibling folder whose name merely starts with the
                // data folder's name from passing the prefix test.
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    basePath += Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(DownloadManager.GetFileByName(name));
                // A name such as ../x resolves above the data folder and fails the prefix test.
                // The length test rejects a name that resolves to the folder itself, and any path
                // error returns false below.
                return fullPath.StartsWith(basePath, StringComparison.Ordinal) && fullPath.Length > basePath.Length;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static void Init(string fname)
        {
            _dict.Clear();
            _dictsizes.Clear();

            string text = null;
            try
            {

                using (StreamReader sr = new StreamReader(fname))
                {
                    text = sr.ReadToEnd();
                }
            }
            catch(System.Exception e)
            {
                text = null;
                Debug.Log(e.Message);            
            }
            
            // A read failure is logged and then reported by throwing, so Run processes nothing.
            if (text == null)
            {
                throw new Exception("asset name");
            }

            Debug.Log(text);

            XDocument xDoc = XDocument.Parse(text);
            XElement el = xDoc.Element("updateres");
            if (el == null)
            {
                throw new Exception("XML: Invalid updateress");
            }

            // A missing name, size or action attribute throws, which aborts the whole Run before
            // any file is handled.
            foreach (XElement addEl in el.Elements("res"))
            {
                if (addEl.Attribute("name") == null)
                {
                    throw new Exception("XML: Invalid res name for update");
                }

                if (addEl.Attribute("size") == null)
                {
                    throw new Exception("XML: Invalid res size for update");
                }

                if (addEl.Attribute("action") == null)
                {
                    throw new Exception("XML: Invalid res action for update");
                }

                _dict.Add(addEl.Attribute("name").Value, addEl.Attribute("action").Value);
                _dictsizes.Add(addEl.Attribute("name").Value, addEl.Attribute("size").Value);
            }
        }


    }

    public class DownloadManager
    {
        const string RES_LINKUPDATE = "http://www.studio.example/laserbox/downloadresupdate.php?hard=1";
        public const string RES_LINKDOWNLOAD = "http://www.studio.example/laserbox/downloadres.php?hard=1";

        public const string RES_updateressname = "updateresh.xml";

        #region Singleton
        public static DownloadManager Instance = new DownloadManager();

        #endregion Singleton

        protected static string AppDataPath = Application.persistentDataPath;
        /// <summary>
        /// Relative fallback folder used by GetresFilePath when no downloaded copy exists.
        /// </summary>
        protected static string AltDataPath = "resh";

        /// <summary>
        /// Held by the static Instance, so the timer stays referenced for the life of the process.
        /// </summary>
        private System.Threading.Timer timer;

        private static void TimerCallback(object state)
        {            
            Debug.Log("Timer for download day level for update!!!");
            // The return value is not used; the File.Exists check below decides instead. A list
            // left on disk by an earlier run is therefore processed even when this download wrote
            // no new file.
            DownloadRess(RES_LINKUPDATE, RES_updateressname);
            Thread.Sleep(5000); // ждем пока полностью скачается файл
            if (File.Exists(DownloadManager.AppDataPath + "//" + RES_updateressname))
            {
                try
                {
                    ResUpdate.Run(DownloadManager.AppDataPath + "//" + RES_updateressname);
                }
                catch (System.Exception e)
                {
                    Debug.Log("Exception ResUpdate: " + e);
                }
            }
            
        }

        private DownloadManager()
        {
            // The first callback comes after 5000 ms, on a thread-pool thread.
            timer = new System.Threading.Timer(TimerCallback, null, 5000, 1200000); // каждые 20 мин
        }

        public static void Init()
        {
            // Reading Instance creates the manager, whose constructor starts the update timer.
            var manager = Instance;
        }

        
        public static string GetresFileName(string name, string ext)
        {
            return string.Format("{0}.{1}", name, ext);
        }

        public static string GetresFileNameWOExt(string name)
        {
            return string.Format("{0}", name);
        }

        public static string GetresFilePath(string name, string ext)
        {
            // Example: name lvl1 and ext xml give the persistent-folder path of lvl1.xml if that
            // file exists, and otherwise resh/lvl1 without the extension.
            if (File.Exists(AppDataPath + "//" + GetresFileName(name, ext)))
            {
                return AppDataPath + "//" + GetresFileName(name, ext);
            }
            return AltDataPath + "/" + GetresFileNameWOExt(name);
        }

        public static string GetAppDataPath()
        {
            return AppDataPath;
        }

        public static string GetFileByName(string fn)
        {
            return AppDataPath + "//" + fn;
        }

        public static bool IsExistresThisFile(string name)
        {
            return File.Exists(DownloadManager.AppDataPath + "//" + name);
        }

        public static bool IsRightSizeThisFile(string name, string sz)
        {          
            // Requires an exact text match against the decimal byte count, so "1024" matches but
            // "01024" does not. FileInfo.Length throws if the file is missing, so callers check
            // that it exists first.
            return (new FileInfo(DownloadManager.AppDataPath + "//" + name)).Length.ToString() == sz;
        }

        protected static void Saveres(byte[] data, string filename)
        {
            // FileMode.Create replaces any existing file of that name.
            using(var fs = new BinaryWriter(File.Open(AppDataPath + "//" + filename, FileMode.Create)))
            {
                fs.Write(data);
            }
        }

        protected static bool DownloadRess(string url, string filename)
        {
            DownloadRes(url, filename);
            // Also returns true when an older copy of the file was already on disk.
            if(!File.Exists(AppDataPath + "//" + filename))
            {
                return false;
            }
            return true;
        }

        protected static string GetUpdateresLink()
        {
            return RES_LINKUPDATE;
        }
        protected static string GetresLink()
        {
            return RES_LINKDOWNLOAD;
        }

        public static void DownloadRes(string url, string filename)
        {
            Debug.Log("Downloading url " + url);

            try
            {
                byte[] data = null;
                using (WebClient client = new WebClient())
                {
                    // Blocks the calling thread until the whole body arrives.
                    data = client.DownloadData(url);
                }
                // An empty body writes nothing and leaves any existing file untouched. Exceptions
                // are only logged, so callers learn the outcome by checking the disk.
                if(data != null && data.Length > 0)
                {
                    Saveres(data, filename);
                }
                else
                {
                    Debug.Log("NO data for res: " + url + filename);
                }
                    
            }
            catch (System.Exception e)
            {
                Debug.Log("Exception Downloadres: " + e);
            }
        }
    }
}
