/*
 * Deletes surplus log files in a folder and keeps the newest ones. ClearLog stores its arguments
 * in the static fields before calling getLogFiles, which reads them, so the fields must be set
 * first.
 */
using Sollavex.Einstellung.Laenderprofile;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Isolink.Projekt
{
    public static class LogCleaner
    {
        public static string _LogbuchPfad;
        public static string _LogbuchDateiname;
        public static int _LogbuchDateienMax;

        public static void ClearLog(string LogbuchPfad, string LogbuchDateiname, int LogbuchDateienMax = 5)
        {
            _LogbuchPfad = LogbuchPfad;
            _LogbuchDateiname = LogbuchDateiname;
            _LogbuchDateienMax = LogbuchDateienMax;

            List<FileInfo> l_FileList = getLogFiles();
            // Sorting puts the newest creation time first and breaks ties by full path descending;
            // for example, seven files with the default limit of 5 leave indices 5 and 6, the two
            // oldest, for deletion.
            string[] arr = l_FileList.OrderByDescending(fi => fi.CreationTime).ThenByDescending(fi => fi.FullName).Select(fi => fi.FullName).ToArray();

            for (int i = _LogbuchDateienMax; i < arr.Count(); i++)
            {
                // A file that cannot be deleted is skipped silently, and the loop goes on with the
                // next one.
                try
                {
                    File.Delete(arr[i]);
                }
                catch (Exception)
                {

                }
            }
        }

        private static List<FileInfo> getLogFiles()
        {
            List<FileInfo> t_FileList = new List<FileInfo>();
            if (Directory.Exists(_LogbuchPfad))
            {
                // The pattern matches every file whose name starts with the given name; a missing
                // folder gives an empty list, so nothing is deleted.
                string t_searchPattern = string.Format("{0}*", _LogbuchDateiname);
                string[] t_fileList = Directory.GetFiles(_LogbuchPfad, t_searchPattern);
                foreach (string fileName in t_fileList)
                {
                    t_FileList.Add(new FileInfo(fileName));
                }
            }

            return t_FileList;
        }
    }
}
