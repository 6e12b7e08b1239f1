/*
 * Condition that is true while a file exists at the stored path, checked anew by File.Exists on
 * every Result read.
 */
using System;
using System.IO;

namespace SollaRo.ActionItems
{
    public class FilePredicate : Predicate
    {
        public FilePredicate(string filePath)
        {
            mFilePath = filePath;
        }

        public string mFilePath;

        public override bool Result
        {
            get
            {
                return File.Exists(mFilePath);
            }
        }
    }
}
