/*
 * Keeps the add-in's settings and saves them to Sheet.xml in a data folder whose path is read from
 * HKEY_LOCAL_MACHINE. The settings are nine column widths, a template folder, a template file name
 * and a sheet title. The constructor loads the file; if loading fails, it applies defaults and
 * writes a new file, and a stored folder of "Data" is replaced by the registry data folder. Each
 * property setter rewrites the whole file when its value actually changes. ReadParms passes each
 * Line element to AddValue, and WriteParms rebuilds the file through WriteLine.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using Microsoft.Win32;
using DralaTix.Properties;

namespace DralaTix
{

    public class XmlHandler
    {
        public XmlHandler()
        {
            // When the registry lookup finds nothing, this path is empty or null, and the settings
            // file path becomes just "\Sheet.xml".
            m_sDataPath = GetMainDataPath();
            // Any read failure, including one partway through the file, makes InitializeValues
            // overwrite every field, so values read before the failure are discarded.
            if (!ReadParms()) {
                InitializeValues();
                WriteParms();
            }
            else {
                // "Data" is a placeholder for the registry data folder; it is replaced once and
                // saved, so later loads see the real path.
                if (m_sTemplatePath == "Data") {
                    m_sTemplatePath = m_sDataPath;
                    WriteParms();
                }
            }
        }

        /// <summary>
        /// The getter returns a fresh copy, so changes to the returned array do not reach the
        /// stored widths. The setter reads indices 0 to 8 of value, compares them one by one, and
        /// writes the file only if at least one width differs.
        /// </summary>
        public int[] arSheetColSize
        {
            get 
            {
                int nIndex = 0;
                int[] arOut = new int[9];
                for (; nIndex < 9; nIndex++) {
                    arOut[nIndex] = m_arSheetColSize[nIndex];
                }
                return arOut;
            }
            set
            {
                int nIndex = 0;
                Boolean bChg = false;
                for (; nIndex < 9; nIndex++) {
                    if (m_arSheetColSize[nIndex] != value[nIndex]) {
                        m_arSheetColSize[nIndex] = value[nIndex];
                        bChg = true;
                    }
                }
                if (bChg) {
                    WriteParms();
                }
            }
        }
        public String sSheetTitle
        {
            get { return m_sSheetTitle; }
            set
            {
                int nComp = String.Compare(value, m_sSheetTitle);
                // Null or empty titles are ignored and the stored title is kept.
                if ((nComp != 0) && !String.IsNullOrEmpty(value)) {
                    m_sSheetTitle = value;
                    WriteParms();
                }
            }
        }
        public String sTemplatePath
        {
            get { return m_sTemplatePath; }
            set
            {
                int nComp = String.Compare(value,m_sTemplatePath);
                // An empty string leaves the stored path unchanged and nothing is written.
                if ((nComp != 0) && (value.Length > 0)) {
                    m_sTemplatePath = value;
                    WriteParms();
                }
            }
        }
        public String sTemplate
        {
            get { return m_sTemplate; }
            set
            {
                // The comparison starts from the stored name, so m_sTemplate must already be set,
                // as the constructor ensures by reading or defaulting.
                int nComp = m_sTemplate.CompareTo(value);
                if ((nComp != 0) && (value.Length > 0)) {
                    m_sTemplate = value;
                    WriteParms();
                }
            }
        }

        /// <summary>
        /// Maps one Line element onto a field. Returns true only for a recognised type and name
        /// pair with non-empty attributes; anything else returns false, which stops ReadParms and
        /// makes it report failure. A non-numeric integer value makes Convert.ToInt32 throw, and
        /// ReadParms catches that too.
        /// </summary>
        private bool AddValue(String sName, String sValue, string sType)
        {
            bool ret = false;
            if ((sName == null) || (sValue == null) || (sType == null)) {
                return ret;
            }
            if ((sName.Length > 0) && (sValue.Length > 0) && (sType.Length > 0)) {
                switch (sType) {
                    case "string":
                        switch (sName) {
                            case "Path":
                                m_sTemplatePath = sValue;
                                ret = true;
                                break;
                            case "Template":
                                m_sTemplate = sValue;
                                ret = true;
                                break;
                            case "Sheet Title":
                                m_sSheetTitle = sValue;
                                ret = true;
                                break;
                        }
                        break;
                    case "integer":
                        switch (sName) {
                            case "Col0":
                                m_arSheetColSize[0] = Convert.ToInt32(sValue);
                                ret = true;
                                break;
                            case "Col1":
                                m_arSheetColSize[1] = Convert.ToInt32(sValue);
                                ret = true;
                                break;
                            case "Col2":
                                m_arSheetColSize[2] = Convert.ToInt32(sValue);
                                ret = true;
                                break;
                            case "Col3":
                                m_arSheetColSize[3] = Convert.ToInt32(sValue);
                                ret = true;
                                break;
                            case "Col4":
                                m_arSheetColSize[4] = Convert.ToInt32(sValue);
                                ret = true;
                                break;
                            case "Col5":
                                m_arSheetColSize[5] = Convert.ToInt32(sValue);
                                ret = true;
                                break;
                            case "Col6":
                                m_arSheetColSize[6] = Convert.ToInt32(sValue);
                                ret = true;
                                break;
                            case "Col7":
                                m_arSheetColSize[7] = Convert.ToInt32(sValue);
                                ret = true;
                                break;
                            case "Col8":
                                m_arSheetColSize[8] = Convert.ToInt32(sValue);
                                ret = true;
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
            return ret;
        }

        private bool ReadParms()
        {
            // Starts as true, so a readable file with no Line elements counts as success even
            // though no field was set from it.
            bool ret = true;
            string sName;
            string sValue;
            string sType;
            string sPrmPath = m_sDataPath;
            sPrmPath += @"\Sheet.xml";
            try {
                // A missing or malformed file makes XmlReader throw, which the catch below turns
                // into a false result.
                using (XmlReader reader = XmlReader.Create(sPrmPath)) {
                    while (reader.Read()) {
                        if (reader.IsStartElement()) {
                            if (reader.Name == "Line") {
                                // Find the values chart
                                sName = reader["Name"];
                                sValue = reader["Value"];
                                sType = reader["Type"];
                                if (!AddValue(sName, sValue, sType)) {
                                    ret = false;
                                    break;
                                }
                            }
                        }
                    }
                    reader.Close();
                }
            } catch (Exception) {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Regenerates the whole file from the current fields each time. Any exception, such as an
        /// unwritable folder, is swallowed, so the new values then exist only in memory.
        /// </summary>
        private void WriteParms()
        {
            string sPrmPath = m_sDataPath;
            sPrmPath += @"\Sheet.xml";
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "    ";
            try {
                using (XmlWriter writer = XmlWriter.Create(sPrmPath, settings)) {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("parms");
                    // All ints
                    WriteLine(writer,m_arSheetColSize[0],null,"Col0");
                    WriteLine(writer,m_arSheetColSize[1],null,"Col1");
                    WriteLine(writer,m_arSheetColSize[2],null,"Col2");
                    WriteLine(writer,m_arSheetColSize[3],null,"Col3");
                    WriteLine(writer,m_arSheetColSize[4],null,"Col4");
                    WriteLine(writer,m_arSheetColSize[5],null,"Col5");
                    WriteLine(writer,m_arSheetColSize[6],null,"Col6");
                    WriteLine(writer,m_arSheetColSize[7],null,"Col7");
                    WriteLine(writer,m_arSheetColSize[8],null,"Col8");
                    // All strings
                    WriteLine(writer,-1,m_sTemplatePath,"Path");
                    WriteLine(writer,-1,m_sTemplate,"Template");
                    WriteLine(writer,-1,m_sSheetTitle,"Sheet Title");

                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Writes one self-closing Line element. A number above -1 is written as type "integer",
        /// and a non-null string as type "string". Callers pass -1 for the number when they write a
        /// string. Example: width 8 for Col3 gives Name="Col3" Value="8" Type="integer".
        /// </summary>
        private void WriteLine(XmlWriter writer,int nX,string sX,string sName)
        {
            writer.WriteStartElement("Line");
            writer.WriteAttributeString("Name",sName);
            if (nX > -1) {
                writer.WriteAttributeString("Value", Convert.ToString(nX));
                writer.WriteAttributeString("Type", "integer");
            }
            if (sX != null) {
                writer.WriteAttributeString("Value", sX);
                writer.WriteAttributeString("Type", "string");
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The widths are set in Col0..Col8 order. The template folder defaults to the registry
        /// data folder.
        /// </summary>
        private void InitializeValues()
        {
            int nIndex = 0;
            m_arSheetColSize[nIndex++] = 14;
            m_arSheetColSize[nIndex++] = 55;
            m_arSheetColSize[nIndex++] = 0;
            m_arSheetColSize[nIndex++] = 8;
            m_arSheetColSize[nIndex++] = 14;
            m_arSheetColSize[nIndex++] = 0;
            m_arSheetColSize[nIndex++] = 14;
            m_arSheetColSize[nIndex++] = 14;
            m_arSheetColSize[nIndex++] = 14;
            m_sTemplatePath = m_sDataPath;
            m_sTemplate = "MagiaT.xltx";
            m_sSheetTitle = "ELECTRICAL PRICING SHEET";
        }

        /// <summary>
        /// Gives the folder of the running assembly by taking its CodeBase URI, unescaping the path
        /// part, and dropping the file name.
        /// </summary>
        String AssemblyDirectory
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        private string GetMainDataPath()
        {
            string sMainDataPath = "";
            string sRegPath, sEntry;
            string emp = "Empty";
            sRegPath = Resources.IDS_MAGIA;
            sEntry = Resources.IDS_DATAPATH;
            sMainDataPath = GetHKLMProfileString(sRegPath,sEntry,emp);
            // The "Empty" default means the registry value is missing and is turned into an empty
            // string. If the key itself is missing, Registry.GetValue returns null instead, and
            // that null passes through unchanged.
            if (sMainDataPath == emp) {
                sMainDataPath = "";
            }
            
            return sMainDataPath;
        }

        private String GetHKLMProfileString(String sRegPath,String sItem,String sEmp)
        {
            String sRet;
            String sPath = "HKEY_LOCAL_MACHINE\\" + sRegPath;
            sRet = (String)Registry.GetValue(sPath,sItem,sEmp);
            return sRet;
        }
        
        /// <summary>
        /// One width per column, indexed to match the Col0..Col8 names in Sheet.xml.
        /// </summary>
        private int[] m_arSheetColSize = new int[9];
        private string m_sDataPath;
        String m_sTemplatePath;
        String m_sTemplate;
        String m_sSheetTitle;
    }
}
