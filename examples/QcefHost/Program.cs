using System;
using System.Windows.Forms;
using Alrarix.Qcef;

namespace QcefHost
{
    /// <summary>
    /// A host's part and no more: initialise QCEF, register the common API, show a window holding a
    /// task pane with the first page, open a dialog on the second page and print its response.
    /// Usage: QcefHost taskPanePage dialogPage
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: QcefHost taskPanePage dialogPage");
                return 2;
            }

            QcefApi qcef = QcefApi.GetInstance();
            qcef.InitCEF("", HostApplications.HOST_APPLICATION_QCEF_NET_CLIENT);
            qcef.RegisterCommonApiHandler(HostApplications.HOST_APPLICATION_QCEF_NET_CLIENT);

            Form host = new Form { Text = "QCEF host", Width = 640, Height = 480 };
            TaskPane pane = qcef.CreateTaskPane(args[0]);
            pane.Dock = DockStyle.Fill;
            host.Controls.Add(pane);
            host.Shown += (sender, e) =>
            {
                string response = Utilities.OpenDialog(args[1], "Dialog", 400, 300, true, true);
                Console.WriteLine("OpenDialog response: " + response);
                host.Close();
            };
            Application.Run(host);

            qcef.DeInitQCEF();
            return 0;
        }
    }
}
