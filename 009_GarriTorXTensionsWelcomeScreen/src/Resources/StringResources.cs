/*
 * Strongly typed access to the welcome screen's localized strings. Each property asks one shared
 * ResourceManager for its key in the culture held by Culture; UIController sets that culture when
 * the host's language changes, and while it is null the lookup uses the thread's current UI
 * culture.
 */
namespace GarriTor.XTensions.WelcomeScreen.Resources
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class StringResources
    {
        /// <summary>
        /// Created on first use of ResourceManager and kept for the rest of the process.
        /// </summary>
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// No instance state; every member is static.
        /// </summary>
        internal StringResources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource's manifest name, or lookups
                    // throw MissingManifestResourceException.
                    System.Resources.ResourceManager manager = new System.Resources.ResourceManager("GarriTor.XTensions.WelcomeScreen.Resources.StringResources.StringResources", typeof(StringResources).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// One static value for the whole process: setting it changes the language of every later
        /// lookup through these properties, while strings already read keep their old text.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Lookups fall back from the chosen culture through its parent cultures to the neutral
        /// resources; a key found nowhere gives null.
        /// </summary>
        public static string ActionItemNewLibrary
        {
            get
            {
                return ResourceManager.GetString("ActionItemNewLibrary", resourceCulture);
            }
        }

        public static string ActionItemNewProject
        {
            get
            {
                return ResourceManager.GetString("ActionItemNewProject", resourceCulture);
            }
        }

        public static string CheckBoxDontShowLabel
        {
            get
            {
                return ResourceManager.GetString("CheckBoxDontShowLabel", resourceCulture);
            }
        }

        public static string DocumentationAlertCaption
        {
            get
            {
                return ResourceManager.GetString("DocumentationAlertCaption", resourceCulture);
            }
        }

        public static string DocumentationAlertMessage
        {
            get
            {
                return ResourceManager.GetString("DocumentationAlertMessage", resourceCulture);
            }
        }

        public static string LabelCreateNew
        {
            get
            {
                return ResourceManager.GetString("LabelCreateNew", resourceCulture);
            }
        }

        public static string LabelOtherProjects
        {
            get
            {
                return ResourceManager.GetString("LabelOtherProjects", resourceCulture);
            }
        }

        public static string LabelRecentProjects
        {
            get
            {
                return ResourceManager.GetString("LabelRecentProjects", resourceCulture);
            }
        }

        public static string LandingPageTitle
        {
            get
            {
                return ResourceManager.GetString("LandingPageTitle", resourceCulture);
            }
        }

        public static string OpenDocumentationLabel
        {
            get
            {
                // OpenDocsController reads this as the title of its documentation entry each time
                // it rebuilds its list.
                return ResourceManager.GetString("OpenDocumentationLabel", resourceCulture);
            }
        }
    }
}
