/*
 * Designer-generated settings class; Default returns one shared instance, created once by a static
 * initializer and wrapped by ApplicationSettingsBase.Synchronized so reads and writes are
 * synchronized.
 */
using System.Configuration;

namespace GarriTor.XTensions.WelcomeScreen.Properties 
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
	internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
		
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
		
		public static Settings Default {
			get {
				return defaultInstance;
			}
		}
	}
}
