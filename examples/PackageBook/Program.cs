using System;
using PackageHelper;

namespace PackageBook
{
    /// <summary>
    /// Packages a folder as a reflowable EPUB or as a fixed-layout XPS book, and prints the result
    /// code with its message.
    /// Usage: PackageBook epub|xps sourceFolder destinationFile
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3 || (args[0] != "epub" && args[0] != "xps"))
            {
                Console.Error.WriteLine("usage: PackageBook epub|xps sourceFolder destinationFile");
                return 2;
            }

            uint result = args[0] == "epub"
                ? Package.CreateEPubPackage(args[1], args[2], new ePubSettings(3, 0, 1, 0, 0, 0, 768, 1024))
                : Package.CreateBlioPackage(args[1], args[2], new settings(1, 90, 0));

            // GetErrorString has no message for success.
            Console.WriteLine(result == PackageErrors.QXP_OK ? result + ": packaged " + args[2] : result + ": " + PackageErrors.GetErrorString(result));
            return result == PackageErrors.QXP_OK ? 0 : 1;
        }
    }
}
