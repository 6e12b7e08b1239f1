using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.ComponentModel;
using System.IO;

namespace AlrarixCacheCleaner
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        // Declare the background worker that implements work flow specific to this class.
        private BackgroundWorker worker;

        public MainWindow()
        {
            InitializeComponent();
        }

        // When 'Yes' button is clicked, start the background worker thread.
        private void OnOkButtonClicked(object sender, RoutedEventArgs e)
        {
            _progressControl.Visibility = Visibility.Visible;
            worker = new BackgroundWorker();
            worker.DoWork += worker_DoWork;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            // RunWorkerAsync is called from the UI thread, so RunWorkerCompleted is raised back on
            // that thread and may update the controls.
            worker.RunWorkerAsync();

            // Disable the buttons till application finishes cache deletion.
            _confirmTextRun.Text = "";
            // Both buttons stay disabled while the worker runs, so a second click can't start a
            // second worker.
            _okButton.IsEnabled = false;
            _cancelButton.IsEnabled = false;
        }

        // Cancel the process and close the main window.
        private void OnCancelButtonClicked(object sender, RoutedEventArgs e)
        {
            Close();
        }

        // Worker thread that does the cache deletion.
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on a thread-pool thread, so it must not touch any window controls.
            CleanupCache();
        }

        // When worker thread is done, hide the progress control,
        // enable the buttons, so the user may close the window.
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The Yes button is hidden so no second run can start. The No button is reused as
            // Done, and it still calls Close.
            _okButton.Visibility = Visibility.Hidden;
            _progressControl.Visibility = Visibility.Hidden;
            _cancelButton.Content = "Done";
            _cancelButton.IsEnabled = true;
        }

        // Perform actual work to find cache folders and delete them
        // with all the contents along the way.
        private static void CleanupCache()
        {
            // Identify user's temp directory.
            string tempDir = System.IO.Path.GetTempPath();

            // Get directories to work with from temp.
            var dirList = new List<string>
            {
                "com.alrarix.xenon.cache*",               // Product build versions 1.4.x and above
                "com.alrarix.color_profile_cache*"        // Product build versions 1.2.x and above
            };

            // Build culled directory list in temp according to the filter.
            foreach (string pattern in dirList)
            {
                // Protect against access violations by use of try-catch.
                try
                {
                    // Loop through the culled directory list and delete the directories
                    // and every resource, file or folder within.
                    // Apparently, you can delete the directory and the sub-directories along with
                    // all the contained resources in just one query, in the DeleteDirectory
                    // method, itself. But, this is more fault-tolerant since, every item gets
                    // checked for possible access violations before deleting it.
                    string[] foundFolders = Directory.GetDirectories(tempDir, pattern, SearchOption.TopDirectoryOnly);
                    // A failure here skips the remaining folders of this pattern only; the next
                    // pattern is still searched.
                    foreach (string folder in foundFolders)
                    {
                        DeleteDirectory(folder);
                    }
                }
                // Protect against IO exceptions and don't freak the user out.
                catch (Exception) { };
            }

            // This is the case of Product's build versions below 1.4.x.
            // Some legacy cache folders.
            var xpressCache = new List<string>
                            {
                                "QXPImageCache",
                                "com.alrarix.GarriTor"
                            };

            // Cache folders of Product build versions between 1.1.x and 1.3.x.
            xpressCache.AddRange(new List<string>
            {
                "com.alrarix.xenon.cache.1_1",
                "com.alrarix.xenon.cache.1_2",
                "com.alrarix.xenon.cache.1_3",
                "com.alrarix.color_profile_cache_2",      // 1.2.x
                "com.alrarix.color_profile_cache_3"       // 1.3.x
            });

            // Deletion is very specific in this case, so having the items in the list
            // won't help. Instead we shall just use foreach like the above cases.
            foreach (string dirPath in xpressCache)
            {
                var path = System.IO.Path.Combine(tempDir, dirPath);
                // This call has no try around it: DeleteDirectory catches its own failures, so one
                // folder that can't be deleted doesn't stop the ones after it.
                DeleteDirectory(path);
            }
        }

        // Check for access violations before deleting the folder and its contents.
        // Return TRUE or FALSE appropriately when it's done with its job.
        private static bool DeleteDirectory(string dirPath)
        {
            // A folder that does not exist counts as success. That makes repeats harmless: the
            // wildcard patterns above already match names like com.alrarix.xenon.cache.1_1 that are
            // listed again below.
            bool delStatus = true;

            // Delete the folder ONLY if it exists.
            if (Directory.Exists(dirPath))
            {
                // Identify problem, if any with deleting the folder first greedily by
                // attempting to delete the folder and when exceptions are thrown, try to
                // handle EVERY sub-item within the folder to identify an access violation.
                delStatus = false;
                // An IOException or an UnauthorizedAccessException (a read-only or locked file) gets
                // the retry in DeleteDirectoryEx; any other exception returns false without a retry.
                try
                {
                    // Plan of action: If there are any zero-byte files inside the folder
                    // that are writable, they may get locked by the company app until
                    // it gets to close the file thereby throwing an UnauthorizedAccessException.
                    // For e.g.: The com.alrarix.xenon.cache.<some_product_version> folder contains two
                    // writable zero byte files *.png<pid>.png.lck and .com.alrarix.i<pid>e.dat.lck.
                    // Make ABSOLUTELY sure that there are no other files within this folder creating access violations.
                    // Once this bit has been defined, handle this exception by calling DeleteDirectoryEx below.
                    Directory.Delete(dirPath, true);
                    delStatus = true;
                }
                // Handle IO and access exceptions.
                catch (Exception err) when (err is IOException || err is UnauthorizedAccessException)
                {
                    // Catch the exception thrown above and work around the access problem
                    // in a more elaborate way by calling DeleteDirectoryEx method below.
                    delStatus = DeleteDirectoryEx(dirPath);
                }
                // Protect against exceptions of type other than IO.
                catch (Exception serr)
                {
                }
            }
            return delStatus;
        }

        // Work around the directory deletion problems looking
        // at each item individually. In this case, modify file attributes,
        // if they are Readonly to make them writable.
        // Then, ask the operating system to delete the folder.
        // Return TRUE or FALSE appropriately when it's done with its job.
        private static bool DeleteDirectoryEx(string dirPath)
        {
            bool delStatus = false;

            // One try wraps the listing and the whole loop, so a folder that can't be listed, or the
            // first file whose attributes can't be read or set, stops the clearing for every file
            // after it; the delete below is still attempted.
            try
            {
                // Retrieve a list of all the files contained within the folder including
                // files in its sub-directories.
                string[] files = Directory.GetFiles(dirPath, "*", SearchOption.AllDirectories);
                // Iterate through the item collection so we can work around this problem, minimally invasively.
                foreach (string file in files)
                {
                    // If the file is Readonly, then make it writable. This is done so the Operating System
                    // can delete the file and Directory.Delete(<folder_path>, true) can try to
                    // recursively delete the folder if it has sub-folders.
                    FileAttributes attributes = File.GetAttributes(file);
                    // Only the ReadOnly bit is removed; Hidden, System and the other attributes
                    // are kept as they were.
                    File.SetAttributes(file, attributes & ~FileAttributes.ReadOnly);
                }
            }
            // Protect against exceptions of type other than IO.
            catch (Exception e1)
            {
            }

            // Ready for deletion attempt. Do it and make sure that
            // the folder is really deleted!
            try
            {
                // With the read-only flags cleared, this recursive delete is tried a second and
                // last time; any failure just leaves the folder and returns false.
                Directory.Delete(dirPath, true);
                delStatus = true;
            }
            // Deletion failed.
            catch (Exception)
            {
                // NOTE: If you find that you didn't get to clean up all the cache folders,
                // MANUALLY delete them OR run the system CCleaner tool to get this cache deleted.
                // Don't forget to reboot your computer for the changes to take effect.
            }

            return delStatus;
        }
    }
}
