/*
 * Static file helpers: whole-file regex search and replace in UTF-8 without a byte order mark,
 * recursive copy and delete of folders, single-file copy, and a relative path built from two
 * absolute paths. CopyDirectory can filter files by format through ImageUtility.IsImageFile; the
 * other methods stand alone.
 */
using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace PackagerInternal
{
    public class FileUtility
    {
        /// <summary>
        /// searchText is a regular expression, not plain text, so characters such as '.' or '['
        /// keep their pattern meaning. The whole file is read into memory first.
        /// </summary>
        public static bool FindInFile(string filePath, string searchText)
        {
            UTF8Encoding noBomEncoding = new UTF8Encoding(false);
            StreamReader sr = new StreamReader(filePath, noBomEncoding);
            string content = sr.ReadToEnd();
            sr.Close();

            return Regex.IsMatch(content, searchText);
        }

        public static void ReplaceInFile ( string filePath, string searchText, string replaceText )
        {
            UTF8Encoding noBomEncoding = new UTF8Encoding(false);
            StreamReader sr = new StreamReader(filePath, noBomEncoding);
            string content = sr.ReadToEnd();
            sr.Close();

            // Every match is replaced. replaceText is a replacement pattern, so '$' sequences in
            // it act as substitutions. The file is then overwritten in place.
            content = Regex.Replace(content, searchText, replaceText);
            using (StreamWriter sw = new StreamWriter(filePath, false, noBomEncoding))
            {
                sw.Write(content);
            }
        }

        public static void CopyDirectory( string sourceDir, string destinationDir, bool onlyCopyImages )
        {
            // destinationDir must be non-empty. The separator is appended so that file names can
            // be joined below by plain concatenation.
            if ( destinationDir[destinationDir.Length - 1] != Path.DirectorySeparatorChar )
                destinationDir += Path.DirectorySeparatorChar;

            if ( !Directory.Exists( destinationDir ) )
                Directory.CreateDirectory( destinationDir );

            string[] fileList = Directory.GetFileSystemEntries( sourceDir );
            foreach ( string file in fileList )
            {
                if ( Directory.Exists( file ) )
                {
                    // Recurses into each subfolder and carries the image-only filter down. Files
                    // that already exist in the destination are overwritten.
                    CopyDirectory( file, destinationDir + Path.GetFileName( file ), onlyCopyImages );
                }
                else
                {
                    if ( onlyCopyImages )
                    {
                        if ( ImageUtility.IsImageFile( file ) )
                            File.Copy( file, destinationDir + Path.GetFileName( file ), true );
                    }
                    else
                        File.Copy( file, destinationDir + Path.GetFileName( file ), true );
                }
            }
        }

        public static void CopyFile(string sourceFile, string destinationDir)
        {
            // A missing source file is ignored without error.
            if (File.Exists(sourceFile))
            {
                if (!Directory.Exists(destinationDir))
                {
                    Directory.CreateDirectory(destinationDir);
                }

                string fileName = Path.GetFileName(sourceFile);
                string destinationFile = Path.Combine(destinationDir, fileName);

                File.Copy(sourceFile, destinationFile, true);
            }
        }

        /// <summary>
        /// Both arguments must be absolute paths, as the Uri constructor requires. Example:
        /// filePath C:\a\b\c.txt with folder C:\a gives b/c.txt, using forward slashes, with
        /// escapes such as %20 turned back into spaces.
        /// </summary>
        public static string GetRelativePath(string filePath, string folder)
        {
            Uri pathUri = new Uri(filePath);
            // Folders must end in a slash
            if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()) && !folder.EndsWith("\\"))
            {
                // Without the trailing separator, MakeRelativeUri treats the last folder as a
                // file, and the result starts with that folder's name, as in a/b/c.txt.
                folder += Path.DirectorySeparatorChar;
            }
            Uri folderUri = new Uri(folder);
            return Uri.UnescapeDataString(folderUri.MakeRelativeUri(pathUri).ToString().Replace('\\', '/'));
        }

        /// <summary>
        /// Deletes depth-first: subfolders first, then files. File attributes are reset to Normal
        /// so read-only files can be removed, and a file that still fails to delete is skipped.
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            foreach (string directory in Directory.GetDirectories(path))
            {
                DeleteDirectory(directory);
            }

            string[] files = Directory.GetFiles(path);
            foreach (string file in files)
            {
                File.SetAttributes(file, FileAttributes.Normal);
                try
                {
                    File.Delete(file);
                }
                catch (Exception)
                {
                }
            }

            // The final recursive delete is tried once more after an IO or access error. If the
            // retry also fails, its exception reaches the caller.
            try
            {
                Directory.Delete(path, true);
            }
            catch (IOException)
            {
                Directory.Delete(path, true);
            }
            catch (UnauthorizedAccessException)
            {
                Directory.Delete(path, true);
            }
        }
    }
}
