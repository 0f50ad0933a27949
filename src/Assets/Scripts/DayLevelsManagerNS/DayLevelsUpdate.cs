/*
 * Deletes downloaded daily level files from the app data folder. Run loads an XML list of named
 * updates, each naming level files; for each update with no marker yet, it deletes those files and
 * then writes an empty Update_<name> marker file, so each update is applied once. The other two
 * methods clear the whole folder, or only the files whose names contain a given year and month.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace Assets.Scripts.DayLevelsManagerNS
{
    public static class DayLevelsUpdate
    {
        /// <summary>
        /// Filled by Init from the list being run.
        /// </summary>
        private static Dictionary<string, List<string>> _dict = new Dictionary<string, List<string>>();

        public static void RemoveAllDayLevels()
        {
            // Deletes each file directly inside the folder; subfolders are left in place.
            DirectoryInfo dir = new DirectoryInfo(DayLevelsManager.GetAppDataPath());
            FileInfo[] files = dir.GetFiles();
            foreach (var f in files)
            {
                f.Delete();
            }
        }

        public static void RemoveMonthDayLevels(DateTime dt)
        {
            // The match text is the year followed by the month padded to two digits, so month 3
            // gives "03"; any file name containing that text is deleted.
            string strCheck = string.Format("{0}{1:D2}", dt.Year, dt.Month);
            DirectoryInfo dir = new DirectoryInfo(DayLevelsManager.GetAppDataPath());
            FileInfo[] files = dir.GetFiles();
            foreach (var f in files)
            {
                if (f.Name.Contains(strCheck))
                {
                    f.Delete();
                }
            }
        }

        public static void Run(string fname)
        {
            // Init must run first: it clears and refills _dict from fname, and throws if the file
            // cannot be read or the XML is malformed.
            Init(fname);
            foreach (var item in _dict.Keys)
            {
                //Check update, if exists -> pass to next update
                string fupd = DayLevelsManager.GetFileByName("Update_" + item);
                // An existing marker means this update was already applied, so its levels are not
                // deleted again; after deleting, File.Create writes an empty marker and its stream
                // is closed at once.
                if (File.Exists(fupd))
                {
                    continue;
                }
                Debug.Log(item);
                List<string> lst;
                // Always succeeds, since item comes from _dict's own keys.
                if (_dict.TryGetValue(item, out lst))
                {
                    foreach (var item2 in lst)
                    {
                        Debug.Log(item2);
                        string fdel = DayLevelsManager.GetFileByName(item2);
                        // Listed files that no longer exist are skipped.
                        if (File.Exists(fdel))
                        {
                            File.Delete(fdel);
                        }
                    }
                }
                //Mark, that update is marked
                File.Create(fupd).Close();
            }
        }

        private static void Init(string fname)
        {
            // Cleared first so a second Run does not keep updates from an earlier list.
            _dict.Clear();

            string content = null;
            try
            {

                using (StreamReader reader = new StreamReader(fname))
                {
                    content = reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                content = null;
                Debug.Log(e.Message);
            }
            // A read failure is logged and then raised as an exception, so Run never goes on with
            // an empty list.
            if (content == null)
            {
                throw new Exception("asset name");
            }
            Debug.Log(content);
            XDocument doc = XDocument.Parse(content);
            // The root must be named updatelevels; an updatelevel with no level children still
            // yields an empty list and gets a marker.
            XElement el = doc.Element("updatelevels");
            if (el == null)
            {
                throw new Exception("XML: Invalid updatelevels");
            }
            foreach (var item in el.Elements("updatelevel"))
            {
                if (item.Attribute("name") == null)
                {
                    throw new Exception("XML: Invalid name of update");
                }
                List<string> lst = new List<string>();
                foreach (var item2 in item.Elements("level"))
                {
                    if (item2.Attribute("name") == null)
                    {
                        throw new Exception("XML: Invalid level name for update");
                    }
                    lst.Add(item2.Attribute("name").Value);
                }
                // Two updates with the same name make Dictionary.Add throw ArgumentException.
                _dict.Add(item.Attribute("name").Value, lst);
            }
        }
    }
}
