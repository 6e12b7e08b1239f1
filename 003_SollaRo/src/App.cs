/*
 * Before startup, sets the UI thread culture, the resource lookup culture and the default Language
 * of every FrameworkElement to the user's current culture, so resources and binding formats follow
 * that locale. OverrideMetadata may run only once per type.
 */
using System.Windows;
using System.Threading;
using System.Globalization;
using System.Windows.Markup;
using SollaRo.Properties;

namespace SollaRo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region Method
        protected override void OnStartup(StartupEventArgs e)
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;
            SollaRo.Properties.Resources.Culture = CultureInfo.CurrentCulture;
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
            base.OnStartup(e);
        }
        #endregion
    }
}
