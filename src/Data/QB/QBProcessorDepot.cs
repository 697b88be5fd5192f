/*
 * Keeps a process-wide list that pairs a company file path with a QuickBooks request processor
 * instance. ProcessQBRequest adds an entry after each successful OpenConnection, so one path can
 * hold several entries. GetQBProcessor reads the instances back for a path, and CloseConnection
 * closes every one recorded under it. No code removes entries.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Interop.QBXMLRP2;

namespace NorviDex.Data.QB
{
    class QBProcessor
    {
        private String companypath;
        private RequestProcessor2Class instance;
        public String CompanyPath
        {
            get {return companypath;}
            set {companypath = value;}
        }
        public RequestProcessor2Class Instance
        {
            get { return instance; }
            set { instance = value; }
        }
    }

    public static class QBProcessorDepot
    {
        private static List<QBProcessor> list = new List<QBProcessor>();
        public static void AddQBProcessor(String companypath,RequestProcessor2Class instance)
        {
            QBProcessor qbp = new QBProcessor();
            qbp.CompanyPath = companypath;
            qbp.Instance = instance;

            list.Add(qbp);
        }

        /// <summary>
        /// Paths are compared with string ==, which is ordinal and case-sensitive. Matches keep
        /// insertion order, and an unknown path gives an empty array.
        /// </summary>
        public static RequestProcessor2Class[] GetQBProcessor(String companypath)
        {
            List<QBProcessor> matched = new List<QBProcessor>();

            foreach (QBProcessor item in list)
            {
                if (companypath == item.CompanyPath)
                {
                    matched.Add(item);
                }
            }
            QBProcessor[] matchedEntries = matched.ToArray();
            RequestProcessor2Class[] result = new RequestProcessor2Class[matchedEntries.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = matchedEntries[i].Instance;
            }
            return result;
        }

        public static void CloseConnection(String companypath)
        {
            // After a one-second wait, a failure closing one instance is swallowed so the rest are
            // still tried; the entries stay in the list.
            Thread.Sleep(1000);
            for(int i = 0; i < list.Count; i++)
            {
                if (companypath == list[i].CompanyPath)
                {
                    try
                    {
                        list[i].Instance.CloseConnection();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
