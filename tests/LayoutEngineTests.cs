/*
 * Drives the layout engine through its managed wrappers. A project file is plain text lines, a
 * type line then one line per layout; it is opened through IProjectCommandsFactory, walked with
 * GetLayoutCount and GetLayoutByIndex, exported through a save command and closed. Each test gets
 * a started engine and a fresh temporary folder from the constructor and gives both back in
 * Dispose. Other tests check failures on bad files and on a stopped engine, and the Module1 file
 * services called with native strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ALRARIX;
using ALRARIX.FILE_SYS;
using ALRARIX.MANAGED.COMMON;
using ALRARIX.MANAGED.IO;
using ALRARIX.MANAGED.LAYOUTENGINE;
using ALRARIX.MANAGED.LAYOUTENGINE.PROJECT;
using Xunit;

namespace Alrarix.Tests
{
    /// <summary>A configuration that leaves the working folder to the engine.</summary>
    public class TestConfiguration : IApplicationConfiguration
    {
        public override IURI GetWorkingDirectory() { return null; }
        public override IURI GetPreferencesDirectory() { return null; }
    }

    // The engine is one per process, so the tests that start and stop it never run in parallel.
    [Collection("LayoutEngine")]
    public class LayoutEngineTests : IDisposable
    {
        /// <summary>
        /// The media types GetLayoutMediaType reports for print and AppStudio layouts, kept as
        /// numbers to compare with its uint result.
        /// </summary>
        private const uint Print = 0x58444F43, AppStudio = 0x58415053;
        private readonly string root = Path.Combine(Path.GetTempPath(), "enginetest_" + Guid.NewGuid().ToString("N"));
        private readonly IApplication engine = new IApplication();

        public LayoutEngineTests()
        {
            Directory.CreateDirectory(root);
            // Initialize must succeed, so every test starts on a running engine.
            Assert.True(engine.Initialize(new TestConfiguration()));
        }

        public void Dispose()
        {
            // Runs after every test, including one that stopped and restarted the engine itself,
            // so the engine is always stopped before the next test starts it.
            engine.Deinitialize();
            Directory.Delete(root, true);
        }

        private IURI Location(string name, params string[] lines)
        {
            string path = Path.Combine(root, name);
            // With no lines nothing is written, so the URI may name a path that doesn't exist, as
            // missing.qxp and the export targets need.
            if (lines.Length > 0)
                File.WriteAllLines(path, lines);
            return new IURI("file", string.Empty, 0, path);
        }

        [Fact]
        public void OpenListExportAndCloseAProject()
        {
            IProjectCommandsFactory factory = new IProjectCommandsFactory();
            IURI source = Location("book.qxp", "Project ", "XDOC Print A", "HTML Web", "XAPS App");
            // GetFileType gives the type line as written, trailing space included.
            Assert.Equal("Project ", factory.GetFileType(source));

            IProject project = null;
            // The count covers every layout in the file, including the one that export drops
            // later.
            Assert.True(factory.OpenProjectFromLocation(source, 6, ref project));
            Assert.Equal(3u, project.GetLayoutCount());
            List<ILayout> kept = new List<ILayout>();
            List<uint> types = new List<uint>();
            // A new ILayout per index, because kept holds on to the wrappers; reusing one would
            // make GetLayoutByIndex release the layout it held, which kept still needs. Only index
            // 1 is left out of kept.
            for (uint i = 0; i < project.GetLayoutCount(); i++)
            {
                ILayout layout = new ILayout();
                Assert.True(project.GetLayoutByIndex(i, layout));
                types.Add(layout.GetLayoutMediaType());
                if (i != 1)
                    kept.Add(layout);
            }
            // Types come back in file order.
            Assert.Equal(new[] { Print, 0x48544D4Cu, AppStudio }, types);
            // Index 3 equals the count, so nothing is found and the call answers false.
            Assert.False(project.GetLayoutByIndex(3, new ILayout()));

            ISaveCommand save = null;
            // The out folder doesn't exist yet, so running the save has to create it.
            string copy = Path.Combine(root, "out", "book_9x.qxp");
            // Running this command writes the type line and only the lines of the layouts in kept,
            // in order.
            Assert.True(factory.CreateExportLayoutsCommand(project, kept, new IURI("file", string.Empty, 0, copy), ref save));
            Assert.True(save.CanExecute());
            Assert.Equal(ErrorCode.kNoErr, save.Execute());
            Assert.Equal(new[] { "Project ", "XDOC Print A", "XAPS App" }, File.ReadAllLines(copy));

            // A second close of the same project fails, and the save command made from it can no
            // longer run: CanExecute turns false and Execute returns kErr_CannotExecute.
            Assert.True(factory.CloseProject(project));
            Assert.False(factory.CloseProject(project));
            Assert.False(save.CanExecute());
            Assert.Equal(ErrorCode.kErr_CannotExecute, save.Execute());
        }

        [Fact]
        public void UnreadableAndUnknownFilesOpenNothing()
        {
            IProjectCommandsFactory factory = new IProjectCommandsFactory();
            IProject project = null;

            // No lines, so no file: the type is empty and nothing opens.
            IURI missing = Location("missing.qxp");
            Assert.Equal(string.Empty, factory.GetFileType(missing));
            Assert.False(factory.OpenProjectFromLocation(missing, 6, ref project));

            // The type is read, but a file of that type doesn't open as a project.
            IURI picture = Location("picture.qxp", "Picture ", "XDOC Print");
            Assert.Equal("Picture ", factory.GetFileType(picture));
            Assert.False(factory.OpenProjectFromLocation(picture, 6, ref project));

            // A layout line too short to hold a four-character type, or one with a non-ASCII
            // character in its type, keeps the file from opening.
            Assert.False(factory.OpenProjectFromLocation(Location("bad.qxp", "Library ", "XD"), 6, ref project));
            Assert.False(factory.OpenProjectFromLocation(Location("wide.qxp", "Library ", "XD\u00D6C Items"), 6, ref project));
            // Every failed open above left project null, so a failed open never assigns through
            // ref.
            Assert.Null(project);

            // Nothing opens once the engine is stopped.
            IURI library = Location("items.qxl", "Library ", "XDOC Items");
            // Stopping the engine mid-test makes both the type lookup and the open fail even for a
            // valid library; after restarting, the same file opens, and Dispose stops the engine
            // again.
            engine.Deinitialize();
            Assert.Equal(string.Empty, factory.GetFileType(library));
            Assert.False(factory.OpenProjectFromLocation(library, 6, ref project));
            Assert.True(engine.Initialize(new TestConfiguration()));
            Assert.True(factory.OpenProjectFromLocation(library, 6, ref project));
        }

        [Fact]
        public void ExportNeedsTheProjectsOwnLayoutsAndAnotherFile()
        {
            IProjectCommandsFactory factory = new IProjectCommandsFactory();
            // Two projects are open at once, so a layout taken from the second is foreign to the
            // first.
            IURI source = Location("a.qxp", "Document ", "XDOC One");
            IProject first = null, second = null;
            Assert.True(factory.OpenProjectFromLocation(source, 6, ref first));
            Assert.True(factory.OpenProjectFromLocation(Location("b.qxp", "Document ", "XDOC Two"), 6, ref second));
            ILayout foreign = new ILayout();
            // The result isn't checked; foreign only needs to point at a layout of second.
            second.GetLayoutByIndex(0, foreign);

            ISaveCommand save = null;
            // A layout from another project makes creating the command fail, and save stays null.
            Assert.False(factory.CreateExportLayoutsCommand(first, new List<ILayout> { foreign }, Location("c.qxp"), ref save));
            Assert.Null(save);
            // No layouts and the source itself as target: the command is still created, but it
            // can't run, and the source file keeps its contents.
            Assert.True(factory.CreateExportLayoutsCommand(first, new List<ILayout>(), source, ref save));
            Assert.False(save.CanExecute());
            Assert.Equal(new[] { "Document ", "XDOC One" }, File.ReadAllLines(Path.Combine(root, "a.qxp")));
        }

        [Fact]
        public unsafe void FileServicesCreateInspectCopyAndDelete()
        {
            // WDir and WFile are structs whose mPath is set from a native string before their
            // addresses go to Module1.
            WDir folder;
            WFile file;
            folder.mPath = NativeMethods.CoreStringCreate(Path.Combine(root, ".cache"));
            file.mPath = NativeMethods.CoreStringCreate(Path.Combine(root, ".cache", "a.txt"));
            ALRARIX.STRING.CoreString* copy = NativeMethods.CoreStringCreate(Path.Combine(root, ".cache", "b.txt"));

            Assert.False(Module1.DirectoryExists(&folder));
            Assert.Equal(0, Module1.CreateDirectory(&folder));
            // Creating the same folder again gives 10 instead of 0.
            Assert.Equal(10, Module1.CreateDirectory(&folder));
            Assert.True(Module1.DirectoryExists(&folder));
            // hidden starts at 7, so the asserts show that each IsHidden call writes its answer, 1
            // for the folder and 0 for the file.
            byte hidden = 7;
            Assert.Equal(0, Module1.IsDirectoryHidden(&folder, &hidden));
            Assert.Equal(1, hidden);

            Assert.Equal(0, Module1.CreateFile(&file));
            Assert.True(Module1.FileExists(&file));
            Assert.Equal(0, Module1.IsFileHidden(&file, &hidden));
            Assert.Equal(0, hidden);
            // Five bytes written outside Module1, which GetFileSize must then report.
            File.WriteAllText(Path.Combine(root, ".cache", "a.txt"), "12345");
            ulong size = 0;
            Assert.Equal(0, Module1.GetFileSize(&file, &size));
            Assert.Equal(5ul, size);
            Assert.Equal(0, Module1.CopyFile(&file, copy));
            // A second copy onto the now existing b.txt gives 18, and b.txt keeps what the first
            // copy wrote.
            Assert.Equal(18, Module1.CopyFile(&file, copy));
            Assert.Equal("12345", File.ReadAllText(Path.Combine(root, ".cache", "b.txt")));

            Assert.Equal(0, Module1.DeleteFile(&file));
            Assert.False(Module1.FileExists(&file));
            // Once the file is deleted, the size lookup gives 2.
            Assert.Equal(2, Module1.GetFileSize(&file, &size));
            // b.txt is still inside, so DeleteDirectory removes a folder together with its
            // contents; a second delete gives 8.
            Assert.Equal(0, Module1.DeleteDirectory(&folder));
            Assert.Equal(8, Module1.DeleteDirectory(&folder));

            SystemDirContainer container;
            // kind is passed by pointer and asks for the temp folder, which comes back in
            // container.mPath as a null-terminated UTF-16 string equal to Path.GetTempPath.
            SystemDirKind kind = SystemDirKind.kTempDirectory;
            Assert.Equal(0, Module1.GetSystemDirectory(&container, &kind));
            Assert.Equal(Path.GetTempPath(), new string((char*)container.mPath));
            // With 3 as the size, the same request gives 2 instead of 0.
            Assert.Equal(2, Module1.GetSystemDirectoryWithSize(&container, 3, &kind));
        }
    }
}
