/*
 * Looks up an advert entry for a chapter and level pair. The first lookup reads updateresh.xml
 * from the persistent data folder. It keeps every res element whose action is advert as an
 * AdConfig in a static list and marks the class as loaded. Later lookups scan that list in file
 * order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;

public class AdConfig
{
    public string name;
    public string link;
    public int[] chapters;
    public int[] levels;
}

public class AdConfigurator {
    public static AdConfigurator Instance = new AdConfigurator();

    
    protected static string AppDataPath = Application.persistentDataPath;

    private static bool isInit = false;
    /// <summary>
    /// Filled by LoadXml and never cleared. Entry order follows the XML, and that order decides
    /// which entry wins when several match.
    /// </summary>
    private static List<AdConfig> config = new List<AdConfig>();   

    private AdConfigurator()
    {
    }

    public static  AdConfig GetAdConfigBy(int ch, int lvl)
    {
        if (!isInit)
        {
            Init();
        }
        // If loading failed, isInit stays false, so the next call reads the file again.
        if (!isInit)
            return null;
        try
        {
            // Takes the first entry whose chapters contain ch and whose levels contain lvl. With
            // entries (chapters 1,2; levels 5) and (chapters 2; levels 5), a call for (2, 5)
            // returns the first one. No match makes First throw, and the catch turns that into
            // null.
            var ac = config.First(x => x.chapters.ToList().Any(cha => cha == ch) && x.levels.ToList().Any(l => l == lvl));
            return ac;
        }
        catch
        {
            return null;
        }
    }

    private static void Init()
    {               
        if (LoadXml())
        {
            isInit = true;
        }       
        
    }



    private static bool LoadXml()
    {        
        string text = null;
        try
        {

            using (StreamReader sr = new StreamReader(AppDataPath + "//updateresh.xml"))
            {
                text = sr.ReadToEnd();
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
            return false;
        }
                
        Debug.Log(text);
        
        XDocument xDoc = XDocument.Parse(text);        
        XElement el = xDoc.Element("updateres");
        if (el == null)
        {
            return false;
        }
        foreach (XElement addEl in el.Elements("res"))
		{
			if (addEl.Attribute("name") == null)
			{
				throw new System.Exception("XML: Invalid res name for update");
            }
            if (addEl.Attribute("action") == null)
            {
                throw new System.Exception("XML: Invalid res action for update");
            }

            if (addEl.Attribute("action").Value != "advert")
            {
                continue;
            }

            AdConfig ac = new AdConfig();
            ac.name = addEl.Attribute("name").Value;
            
            ac.link = addEl.Attribute("link").Value;

            // Empty pieces are dropped, so "1,2," gives [1, 2]. An empty attribute gives an empty
            // array, which no lookup can match.
            ac.chapters = addEl.Attribute("chapters").Value.Split(',').Where(x => !string.IsNullOrEmpty(x)).Select(x => int.Parse(x)).ToArray();
            ac.levels = addEl.Attribute("levels").Value.Split(',').Where(x => !string.IsNullOrEmpty(x)).Select(x => int.Parse(x)).ToArray();
            
            Debug.Log(ac);      
            config.Add(ac);
        }
        return true;       
    }

}
