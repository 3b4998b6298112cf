// Stand-in for GartalioDBConnLib, the Gartalio pricing database (a COM server that cannot be had here):
// its tables are held in memory and priced from catalog.txt, the catalog of the Magia picker stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using MagiaLib;

namespace GartalioDBConnLib
{
    public class DBConn
    {
        private readonly List<string[]> m_Catalog = Catalog.Read();
        private readonly List<string> m_Names = new List<string>();
        private readonly List<Table> m_Tables = new List<Table>();

        // The new table's id, or -1 when a table has that name.
        public int CreateNewTable(string sName)
        {
            if (m_Names.Contains(sName))
                return -1;
            m_Names.Add(sName);
            m_Tables.Add(new Table());
            return m_Tables.Count;
        }

        // Adds the quantity to the code's record; 0 when the code is not in the catalog or there is no such table.
        public int AddRecordToTable(double dQuant, string sCode, int nTable)
        {
            if (nTable < 1 || nTable > m_Tables.Count || !m_Catalog.Any(a => a[0] == sCode))
                return 0;
            m_Tables[nTable - 1].Add(sCode, dQuant);
            return 1;
        }

        public void CombineTables(int nInto, int nFrom, int nOption)
        {
            Table from = m_Tables[nFrom - 1];
            foreach (string sCode in from.Codes)
                m_Tables[nInto - 1].Add(sCode, from.Quant[sCode]);
        }

        // The next record, "code\tqty\tdescription\tUPC\tlab id\tmat ext\tlab ext"; "Done" after the last, then from the first again.
        public string GetMaterialBillRecord(int nTable, int nSkip)
        {
            Table t = m_Tables[nTable - 1];
            if (t.nRead == t.Codes.Count)
            {
                t.nRead = 0;
                return "Done";
            }
            string sCode = t.Codes[t.nRead++];
            double dQuant = t.Quant[sCode];
            string[] a = m_Catalog.First(x => x[0] == sCode);
            return string.Join("\t", sCode, Convert.ToString(dQuant), a[1], a[5], a[6],
                Convert.ToString(dQuant * Convert.ToDouble(a[3])), Convert.ToString(dQuant * Convert.ToDouble(a[4])));
        }

        private class Table
        {
            public readonly List<string> Codes = new List<string>();
            public readonly Dictionary<string, double> Quant = new Dictionary<string, double>();
            public int nRead;

            public void Add(string sCode, double dQuant)
            {
                if (!Quant.ContainsKey(sCode))
                {
                    Codes.Add(sCode);
                    Quant[sCode] = 0;
                }
                Quant[sCode] += dQuant;
            }
        }
    }
}
