using UnityEngine;
using System.Collections.Generic;

namespace Castle
{
    /// <summary>
    /// The Dynamic Text Manager is a singleton that keeps track of its instances.
    /// 
    /// There can be many manager instances, but they
    /// can only read data from one source.
    /// 
    /// Grants access to texts via its UIDs.
    /// 
    /// dynamicTexts are stored via a string UID.
    /// </summary>
    public class dtManager
    {
        //=== Variables
        public List<dtReaderInterface> sources = new List<dtReaderInterface>();
        private List<dtManager> linkedManagers = new List<dtManager>();
        #region 'Backing Stores'
        // Backing store for fonts with uids
        protected Dictionary<string, dtFontInterface> fontDict = new Dictionary<string, dtFontInterface>();
        // Backing store for texts with uids
        protected Dictionary<string, dtTextInterface> textDict = new Dictionary<string, dtTextInterface>();
        // Backing store for readers. for cleanup
        protected List<dtReaderInterface> dtReaderList = new List<dtReaderInterface>();
        #endregion
        //=== Variables

        //=== Constructors
        #region 'Constructors'
        public dtManager()
        {
            
        }
        #endregion
        //=== Constructors

        //=== Methods

        #region 'Singleton Methods'
        protected static dtManager manager = null;

        /// <summary>
        /// The static dtm method. otherclasses tend to use DT quite a bit, so its a bit shorter.
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static string dtCheck(string uid)
        {
            string result = getDTManager().getTextValue(uid);
            if (result == string.Empty)
                result = uid;

            return result;
        }

        /// <summary>
        /// Get the singleton instance of the dynamic text manager.
        /// </summary>
        /// <returns></returns>
        public static dtManager getDTManager()
        {
            if (manager == null)
            {
                manager = new dtManager();
                dtAutoLoader.Load();
            }

            return manager;
        }
        #endregion

        #region 'Manager Linking'

        public void linkManager(dtManager linkTo)
        {
            if (!linkTo.linkedManagers.Contains(this))
            {
                linkTo.linkedManagers.Add(this);
            }

            if (!linkedManagers.Contains(linkTo))
            {
                linkedManagers.Add(linkTo);
            }
        }

        public void unlinkManager(dtManager unlink)
        {
            unlink.linkedManagers.Remove(this);
            linkedManagers.Remove(unlink);
        }

        #endregion

        #region 'Interface'

        #region 'Data Fetching'

        /// <summary>
        /// given a font that is valid, return a fontinterface font
        /// if it exists, else return null.
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public dtFontInterface getFont(string uid)
        {
            if (hasFont(uid))
            {
                return fontDict[uid];
            }
            else
            {
                foreach (dtManager manager in linkedManagers)
                {
                    if (manager.hasFont(uid))
                    {
                        return manager.getFont(uid);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Given the uid, will provide the dtText from the set of dtTexts.
        /// if it exists, else return a clean text.
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public dtTextInterface getText(string uid)
        {
            if (textDict.ContainsKey(uid))
            {
                return textDict[uid];
            }
            else
            {
                foreach (dtManager manager in linkedManagers)
                {
                    if (manager.hasText(uid))
                    {
                        return manager.getText(uid);
                    }
                }
            }

            return dtText.makeText(uid, string.Empty);
        }

        /// <summary>
        /// Does this manager have a text via this uid?
        /// Defaults to checking the texts only.
        /// <params name="uid"> UID for text to check </params>
        /// <retruns> bool </returns>
        /// </summary>
        public bool hasText(string uid)
        {
            return textDict.ContainsKey(uid);
        }

        /// <summary>
        /// Does this manager have a text via this uid or if it's linked?
        /// Defaults to checking the texts only.
        /// <params name="uid"> UID for text to check </params>
        /// <retruns> bool </returns>
        /// </summary>
        public bool existsText(string uid)
        {
            if (textDict.ContainsKey(uid))
            {
                return true;
            }
            else
            {
                foreach (dtManager manager in linkedManagers)
                {
                    if (manager.hasText(uid))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Does this manager have a font via this uid or if it's linked?
        /// <params name="uid"> UID for text to check </params>
        /// <retruns> bool </returns>
        /// </summary>
        public bool existsFont(string uid)
        {
            if (fontDict.ContainsKey(uid))
            {
                return true;
            }
            else
            {
                foreach (dtManager manager in linkedManagers)
                {
                    if (manager.hasFont(uid))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Does this manager have a font via this uid?
        /// <params name="uid"> UID for text to check </params>
        /// <retruns> bool </returns>
        /// </summary>
        public bool hasFont(string uid)
        {
            return fontDict.ContainsKey(uid);
        }

        /// <summary>
        /// Returns the read value of the text.
        /// <para>Returns EmptyText if it does not exist.</para>
        /// </summary>
        /// <param name="uid">UID for the dtText to find</param>
        public string getTextValue(string uid)
        {
            return this.getText(uid).Value;
        }

        /// <summary>
        /// Return all the text interfaces that are in this manager.
        /// </summary>
        /// <returns></returns>
        public List<dtTextInterface> getAllText()
        {
            return new List<dtTextInterface>(this.textDict.Values);
        }

        /// <summary>
        /// Return all the font interfaces that are in this manager.
        /// </summary>
        /// <returns></returns>
        public List<dtFontInterface> getAllFont()
        {
            return new List<dtFontInterface>(this.fontDict.Values);
        }
        #endregion

        #region 'Data Writing'
        /// <summary>
        /// Add a font to the manager. Usually used in the dtFont.ctor.
        /// </summary>
        /// <param name="font">The font to add</param>
        public void addFont(dtFontInterface font)
        {
            if (font.getUID() != string.Empty)
            {
                fontDict[font.getUID()] = font;
            }
        }

        /// <summary>
        /// Add a text to the manager. Usually used in the dtText.ctor.
        /// </summary>
        /// <param name="text">The text to add</param>
        public void addText(dtTextInterface text)
        {
            if (text.getUID() != string.Empty)
            {
                textDict[text.getUID()] = text;
            }
        }
        /// <summary>
        /// Remove a font from the manager.
        /// </summary>
        /// <param name="font">The font to remove</param>
        public void removeFont(dtFontInterface font)
        {
            fontDict.Remove(font.getUID());
        }
        /// <summary>
        /// Remove a text from the manager.
        /// </summary>
        /// <param name="text">The text to remove</param>
        public void removeText(dtTextInterface text)
        {
            textDict.Remove(text.getUID());
        }

        /// <summary>
        /// Change the uid of the font to a new one
        /// provided the font uid does not already exist.
        /// </summary>
        /// <param name="font"></param>
        /// <param name="newUID"></param>
        public void changeFontUID(dtFontInterface font, string newUID)
        {
            if (this.getFont(newUID) == null)
            {
                this.removeFont(font);
                ((dtFont)font).setUID(newUID);
                this.addFont(font);
            }
        }
        /// <summary>
        /// Change the uid of the text to a new one
        /// provided the text uid does not already exist.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="newUID"></param>
        public void changeTextUID(dtTextInterface text, string newUID)
        {
            if (!this.existsText(newUID))
            {
                this.removeText(text);
                ((dtText)text).setUID(newUID);
                this.addText(text);
            }
        }
        #endregion

        #region 'Loaders'
        /// <summary>
        /// Loads a data source (via path, which for mobile WILL only mean 
        /// asset resources, sources[]).
        /// </summary>
        /// <param name="path">The path to load from</param>
        /// <returns>Status of read. False if failed</returns>
        public bool loadSourceFromResource(string path)
        {
            dtReaderInterface read = new dtReader_CSharpXML();
            bool result = read.loadFromResource(path);
            if (result)
            {
                this.readSourceFile(read);
                this.sources.Add(read); // Doesn't handle reloads correctly isn't important for resources.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads a data source (via path, which is a local path for non-mobile dev).
        /// </summary>
        /// <param name="path">The path to load from</param>
        /// <returns>Status of read. False if failed</returns>
        public bool loadSourceFromPath(string path)
        {
            dtReaderInterface read = new dtReader_CSharpXML();
            bool result = read.loadFromPath(path);
            if (result)
            {
                this.readSourceFile(read);
                this.sources.Add(read);
                return true;
            }

            return false;
        }


        /// <summary>
        /// Load a data source from a string value, probably from
        /// another dtManager's textValue. Allows "pirating" text content.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public bool loadSourceFromValue(string text)
        {
            dtReaderInterface read = new dtReader_CSharpXML();
            // Do not check the result because probs this doesn't exist on a file
            // and never will.
            read.loadValue(text);
            this.readSourceFile(read);

            return true;
        }

        #endregion

        #region 'Clear Methods'
        /// <summary>
        /// Clears the dtManager.
        /// </summary>
        public void clearAll()
        {
            textDict.Clear();
            fontDict.Clear();
        }

        /// <summary>
        /// Clears the text dictionary of the dtManager.
        /// </summary>
        public void clearText()
        {
            textDict.Clear();
        }

        /// <summary>
        /// Clears the font dictionary of the dtManager.
        /// </summary>
        public void clearFont()
        {
            fontDict.Clear();
        }
        #endregion

        #region 'Flush Methods'
        public void flush()
        {
        }
        #endregion

        #endregion

        #region <<<  HELPERS  >>>

        private void readSourceFile(dtReaderInterface dtReader)
        {
            //parse
            dtReader.read();
            var fonts = dtReader.getFonts();
            var aliases = dtReader.getFontAliases();
            var texts = dtReader.getTexts();

            //create and place on manager.
            foreach (dtFontData fd in fonts)
            {
                dtFactory.makeFont(this, fd);
            }
            foreach (dtFontAliasData fad in aliases)
            {
                dtFactory.makeFontAlias(this, fad);
            }
            foreach (dtTextData td in texts)
            {
                dtFactory.makeText(this, td);
            }

            //save the reader
            dtReaderList.Add(dtReader);
        }
        #endregion

        #region 'Handy Dandies'
        public string getAllUID()
        {
            string s = string.Empty;

            foreach (dtTextInterface t in this.textDict.Values)
            {
                s += t.getUID() + "\n";
            }

            return s;
        }

        public List<dtTextData> getTextData()
        {
            List<dtTextData> ret = new List<dtTextData>();
            foreach (dtTextInterface ti in this.textDict.Values)
            {
                ret.Add(((dtText)ti).getTextData());
            }

            return ret;
        }

        public List<dtFontData> getFontData()
        {
            List<dtFontData> ret = new List<dtFontData>();
            foreach (dtFontInterface ti in this.fontDict.Values)
            {
                if (ti is dtFont)
                {
                    ret.Add(((dtFont)ti).getFontData());
                }
            }

            return ret;
        }

        public List<dtFontAliasData> getFontAliasData()
        {
            List<dtFontAliasData> ret = new List<dtFontAliasData>();
            foreach (dtFontInterface ti in this.fontDict.Values)
            {
                if (ti is dtFontAlias)
                {
                    ret.Add(((dtFontAlias)ti).getFontAliasData());
                }
            }

            return ret;
        }
        #endregion
    }
}
