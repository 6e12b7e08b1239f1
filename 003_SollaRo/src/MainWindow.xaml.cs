/*
 * Main window that converts documents picked one by one or from a folder. It calls
 * ConversionUtil.ConvertProject for each file on the UI thread while a progress panel shows the
 * current name and count. Construction starts the layout engine on a BackgroundWorker behind a
 * spinner and keeps the convert buttons disabled until initialization reports true. It also sets
 * up the RSS announcement controller for the user's language. During a run, UpdateUI pumps the
 * dispatcher after each status change, so the text repaints and a Cancel click can set
 * mCancelledButtonClicked, which the loop checks before the next file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Globalization;
using SollaRo.Properties;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using System.Windows.Threading;
using System.Text;
using ALRARIX.MANAGED.LAYOUTENGINE;
using SollaRo.Controllers;
using System.ComponentModel;

namespace SollaRo
{
    public partial class MainWindow
    {
        #region Members
        /// <summary>
        /// Created and initialized on the worker thread and read later by DeInit; if it was never
        /// assigned, that call fails and the failure is ignored.
        /// </summary>
        private IApplication mLayoutEngine;
        /// <summary>
        /// Set by Cancel, checked before each file and cleared at the start of each run; it is only
        /// read on the UI thread.
        /// </summary>
        private bool mCancelledButtonClicked = false;


        private SollaRo.Controllers.RSSAnimationController mRSSAncCntlr;
        /// <summary>
        /// RSS language code from Utils.ConvertSystemLangToRSSLang; it stays 0 if that call throws.
        /// </summary>
        private int mCurrentLanguage = 0;
        #endregion

        #region Method
        public MainWindow()
        {
            InitializeComponent();
            try
            {
                // Idle layout: the convert controls are shown but disabled until the engine
                // reports a successful start.
                mProgressPanel.Visibility = Visibility.Hidden;
                mConvertButtons.Visibility = Visibility.Visible;
                mIncludeSubfolders.Visibility = Visibility.Visible;
                mConvertButtons.IsEnabled = false;
                mIncludeSubfolders.IsEnabled = false;

                mSpinnerView.Visibility = Visibility.Visible;
            
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(worker_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                // Started before the RSS setup, so engine start-up runs in parallel with it; the
                // completed handler runs back on the UI thread.
                worker.RunWorkerAsync();

                // Caught on its own, so a failing feed setup leaves conversion unaffected.
                try
                {
                    string lang = CultureInfo.CurrentCulture.IetfLanguageTag;
                    mCurrentLanguage = Utils.ConvertSystemLangToRSSLang(lang);

                    mRSSAncCntlr = new SollaRo.Controllers.RSSAnimationController(mRSSAnnouncements, Section.SectionA, mCurrentLanguage);
                    mRSSAncCntlr.Update(mCurrentLanguage);            

                }
                catch (Exception) { }
            }
            catch (Exception) { }
        }
        #endregion

        #region Events 
        private void rssWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                mRSSAncCntlr = new SollaRo.Controllers.RSSAnimationController(mRSSAnnouncements, Section.SectionA, mCurrentLanguage);
                mRSSAncCntlr.Update(mCurrentLanguage);
            }
            catch (Exception) { }
         }

        private void rssWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
           
        }

        /// <summary>
        /// Runs off the UI thread. Exceptions are swallowed so that RunWorkerCompleted still fires;
        /// it enables the buttons only when Initialize returned true.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
            ApplicationConfiguration config = new ApplicationConfiguration();

            mLayoutEngine = new IApplication();
            // Result stays null if construction or Initialize throws.
            e.Result = mLayoutEngine.Initialize(config);

            }
            catch (Exception) { }
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mSpinnerView.Visibility = Visibility.Hidden;
            // true.Equals accepts only a boxed true. A false result and the null left by a
            // swallowed exception both show the message and keep the buttons disabled. Reading
            // Result does not throw here, because DoWork catches every exception and Error stays
            // null.
            if (!true.Equals(e.Result))
            {
                MessageBox.Show("The layout engine could not be started, so no file can be converted.", "", MessageBoxButton.OK);
                return;
            }
            mConvertButtons.IsEnabled = true;
            mIncludeSubfolders.IsEnabled = true;
        }


        private void DeInit(object sender, EventArgs e)
        {
            try
            {
                mLayoutEngine.Deinitialize();
            }
            catch (Exception) { }
        }
        private void mAboutButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var win = new AboutWindow();
                win.ShowDialog(this);
            }
            catch (Exception) { }
        }

       
        private void beginConvertUI()
        {
            // Each run starts uncancelled with an empty bar, and both pick buttons are disabled
            // while it runs.
            mCancelledButtonClicked = false;
            mSingleFile.IsEnabled = false;
            mMultipleFile.IsEnabled = false;
            mConvertButtons.Visibility = Visibility.Hidden;
            mIncludeSubfolders.Visibility = Visibility.Hidden;

            mProgressPanel.Visibility = Visibility.Visible;

            mProgressBar.Value = 0;
        }

        private void endConvertUI()
        {
            mSingleFile.IsEnabled = true;
            mMultipleFile.IsEnabled = true;
            mProgressPanel.Visibility = Visibility.Hidden;
            // Restores the defaults that FileClick changes for a single file (bar hidden) and
            // hides Cancel, so the next run starts from the same state.
            mProgressBar.Visibility = Visibility.Visible;
            mCancelButton.Visibility = Visibility.Hidden;
            mConvertButtons.Visibility = Visibility.Visible;
            mIncludeSubfolders.Visibility = Visibility.Visible;
        }

        private void FileClick(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new System.Windows.Forms.OpenFileDialog
                                     {
                                         CheckFileExists = true,
                                         CheckPathExists = true,
                                         Multiselect = true,
                                         Filter = "GarriTor Documents |*.qxd;*.qxt;|GarriTor Projects |*.qxp; *.qpt;|All files (*.*)|*.*",
                                     };
            try
            {
                // The dialog filter only guides the user; the extension check below decides what
                // is converted.
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // This notice is shown after every confirmed selection, before anything is
                    // converted.
                    MessageBox.Show(Properties.Resources.AlertDetail, "", MessageBoxButton.OK);

                    try
                    {
                        // Queued on the dispatcher, so this handler returns before the conversion
                        // loop, which runs on the UI thread, begins.
                        Action action = () =>
                        {

                            beginConvertUI();
                            // The extension is matched after lower-casing, and the empty entry
                            // admits names with no extension. Example: Plan.QXP gives .qxp and is
                            // kept; notes.txt is dropped.
                            string[] extensions = { ".qxp", ".qpt", ".qxd", ".qxt", ".qxl", ".qxb", ".a$v", "" };
                            string[] files = openFileDialog.FileNames.Where(f => extensions.Contains(Path.GetExtension(f).ToLower())).ToArray();
                            // This test counts all picked names before filtering, while Maximum
                            // uses the filtered count. Picking 3 files of which 1 is dropped shows
                            // the bar with Maximum 2 and a Cancel button.
                            if (openFileDialog.FileNames.Length > 1)
                            {
                                mCancelButton.Visibility = Visibility.Visible;
                                mProgressBar.Visibility = Visibility.Visible;
                                mProgressBar.Maximum = files.Length;
                            }
                            else
                            {
                                mProgressBar.Visibility = Visibility.Hidden;
                                mCancelButton.Visibility = Visibility.Hidden;
                            }

                            foreach (var file in files)
                            {
                                // A file that throws is skipped and the loop goes on; its progress
                                // step is not counted.
                                try
                                {
                                    // Cancel takes effect between files, so the current conversion
                                    // always finishes first.
                                    if (mCancelledButtonClicked)
                                    {
                                        break;
                                    }

                                    var message = new StringBuilder("GarriTor Project File \"");
                                    // Takes the text after the last backslash; with none, -1 + 1 =
                                    // 0 keeps the whole string.
                                    message.Append(file.Substring(file.LastIndexOf("\\") + 1));

                                    var messageTick = new StringBuilder("Converting ");
                                    messageTick.Append(message.ToString());

                                    mProgressText.Text = messageTick.ToString();
                                    // Lets the new text render before the blocking conversion
                                    // call.
                                    UpdateUI();

                                    bool success = ConversionUtil.ConvertProject(file);
                                    if (success)
                                        message.Append("\" Is Converted");
                                    else
                                        message.Append("\" Failed to Convert");

                                    mProgressText.Text = message.ToString();
                                    mProgressBar.Value = mProgressBar.Value + 1;
                                    UpdateUI();
                                }
                                catch (Exception) { }
                            }

                            endConvertUI();

                        };
                        Dispatcher.BeginInvoke(action, null);

                    }
                    catch (Exception)
                    {
                        // Restores the idle layout if queuing the action fails.
                        endConvertUI();
                    }

                }
            }
            catch (Exception)
            { }
        }

        private void FolderClick(object sender, RoutedEventArgs e)
        {
            // Browsing is limited to the Desktop tree.
            var folderBrowserDialog1 = new FolderBrowserDialog
            {
               RootFolder = Environment.SpecialFolder.Desktop
            };

            try
            {
                if (folderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    MessageBox.Show(Properties.Resources.AlertDetail, "", MessageBoxButton.OK);

                    var folder = new DirectoryInfo(folderBrowserDialog1.SelectedPath);

                    if (folder.Exists)
                    {
                        string[] extensions = { ".qxp", ".qpt", ".qxd", ".qxt", ".qxl", ".qxb", ".a$v", "" };
                        // Recursion into subfolders follows the checkbox, and skips a subfolder
                        // that can't be read. Filtering uses the same extension list as FileClick.
                        FileInfo[] fileInfo =
                            ((mIncludeSubfolders.IsChecked == true) ?
                            GetReadableFiles(folder).Where(f => extensions.Contains(Path.GetExtension(f.Name).ToLower())) :
                            folder.GetFiles().Where(f => extensions.Contains(Path.GetExtension(f.Name).ToLower()))).ToArray();
                        mCancelledButtonClicked = false;

                        // With no matching files the progress UI is never shown; the queued action
                        // then runs no iterations and only calls endConvertUI.
                        if (fileInfo.Length > 0)
                        {
                            beginConvertUI();
                            mCancelButton.Visibility = Visibility.Visible;
                            mProgressBar.Maximum = fileInfo.Length;

                        }

                        try
                        {
                            Action action = () =>
                            {
                            // The cancel flag is tested before each file, so a Cancel click
                            // handled during UpdateUI stops the loop after the current file.
                            for (int iIndex = 0; (iIndex < fileInfo.Length) && (!mCancelledButtonClicked); iIndex++)
                            {
                                try
                                {
                                    var message = new StringBuilder("GarriTor Project File \"");
                                    message.Append(fileInfo[iIndex].FullName.Substring(fileInfo[iIndex].FullName.LastIndexOf("\\") + 1));

                                    var messageTick = new StringBuilder("Converting ");
                                    messageTick.Append(message.ToString());

                                    mProgressText.Text = messageTick.ToString();
                                    UpdateUI();

                                    // Uses the same per-file status text and progress step as
                                    // FileClick.
                                    bool success = ConversionUtil.ConvertProject(fileInfo[iIndex].FullName);
                                    if (success)
                                    {
                                        message.Append("\" Is Converted");
                                    }
                                    else
                                        message.Append("\" Failed to Convert");

                                    mProgressText.Text = message.ToString();
                                    mProgressBar.Value = mProgressBar.Value + 1;
                                    UpdateUI();
                                }
                                catch (Exception) { }
                            }

                            endConvertUI();
                            };
                            Dispatcher.BeginInvoke(action, null);
                        }
                        catch (Exception)
                        {
                            endConvertUI();
                        }
                    }
                }
            }
            catch (Exception)
            { }
            ;
        }

        /// <summary>
        /// The files of a folder and of all its subfolders; a folder that can't be read is left
        /// out instead of ending the whole listing.
        /// </summary>
        private static FileInfo[] GetReadableFiles(DirectoryInfo folder)
        {
            try
            {
                // Each level joins its own files with the recursive listings of its subfolders.
                // GetFiles and GetDirectories both run before Concat, so if either is denied, this
                // folder's own files are dropped along with its subtree. Other exceptions pass up
                // to FolderClick's outer catch.
                return folder.GetFiles().Concat(folder.GetDirectories().SelectMany(GetReadableFiles)).ToArray();
            }
            catch (UnauthorizedAccessException)
            {
                return new FileInfo[0];
            }
        }

        /**
        Update UI: Allow the actions with the highest priority in the Dispatcher thread to run all
        pending activites before returning.
        */
        private void UpdateUI()
        {
            // The nested frame keeps the dispatcher working. The Background-priority callback ends
            // it only after all higher-priority work has run, such as rendering and input like a
            // Cancel click.
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
            new DispatcherOperationCallback(delegate(object parameter)
            {
                frame.Continue = false;
                return null;
            }), null);
            Dispatcher.PushFrame(frame);
        }
        
        private void CancelButtonClicked(object sender, RoutedEventArgs e)
        {
            // Only sets the flag; the running loop sees it before its next file.
            mCancelledButtonClicked = true;
        }
        #endregion
    }
}
